/*
 * Checks that the Loc and Strings resources fall back to English text, that Loc output is cleaned
 * of a trailing period and entities, and that the UTF-8 marshalling helpers round-trip non-ASCII
 * text.
 */
using System.Globalization;
using System.Runtime.InteropServices;
using OI_Runtime;
using ResourceLib;
using Xunit;

namespace QuareRia.Tests
{
    public class ResourceTests
    {
        [Theory]
        [InlineData(null)]
        [InlineData("cs-CZ")]
        public void LocAndStringsGiveEnglishTextAlsoForCultureWithoutResources(string culture)
        {
            // A null row stands for the invariant culture; cs-CZ is a culture expected to have no
            // resources of its own.
            var ci = culture == null ? CultureInfo.InvariantCulture : new CultureInfo(culture);
            Loc.Culture = ci;
            Strings.Culture = ci;
            Assert.Equal("Energy", Loc.andi_energy);
            Assert.Equal("kW", Loc.kw);
            Assert.Equal("Settings", Strings.LabelBtnSettings);
        }

        [Fact]
        public void LocDropsGeneratorPeriodAndDecodesEntities()
        {
            Loc.Culture = CultureInfo.InvariantCulture;
            // The expected text has plain quotes and the apostrophe decoded from entities.
            Assert.Equal("Uploading device's dictionary. Please, click \"Connect\" to continue...", Loc.oi_runtime_localization_cominf_di_uploading);
            Assert.Equal("Connecting..", Loc.inf_connecting);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Utf8HelpersRoundTripNonAscii(bool explicitLength)
        {
            const string text = "Přebytek °C – ☀";
            var ptr = LibInvoke.NativeUtf8FromString(text);
            try
            {
                // Zero takes the helper's path without a byte count; otherwise the exact UTF-8
                // byte count of the text is passed.
                int length = explicitLength ? System.Text.Encoding.UTF8.GetByteCount(text) : 0;
                Assert.Equal(text, LibInvoke.StringFromNativeUtf8(ptr, length));
            }
            finally { Marshal.FreeHGlobal(ptr); }
        }
    }
}
