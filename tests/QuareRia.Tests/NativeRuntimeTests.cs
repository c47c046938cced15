using OI_Runtime;
using Xunit;

namespace QuareRia.Tests
{
    /// <summary>The runtime stand-in built into build/native loads and reports the interface the binding expects.</summary>
    public class NativeRuntimeTests
    {
        [Fact]
        public void LibCheckPassesAgainstTheBuiltLibrary()
        {
            Assert.True(LibInvoke.LibCheck());
        }
    }
}
