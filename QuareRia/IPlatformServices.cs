/*
 * Declares platform-specific hooks for library naming, the current culture and text measurement.
 */
using Xamarin.Forms;
using System.Globalization;
using System.Net.Sockets;

namespace QuareRia
{
    public interface IPlatformServices
    {
        string PrepareLibName(string baseName);
        System.Globalization.CultureInfo GetCurrentLocale();

        Size MeasureText(string text, double fontSize, string fontName = "");
    }
}
