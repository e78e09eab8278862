using AIProofread.Model;
using Xunit;

namespace AIProofread.Tests
{
    [Collection("host")]
    public class StartTests
    {
        private readonly Host host;

        public StartTests(Host host)
        {
            this.host = host;
        }

        [Fact]
        public void RibbonIsRegisteredAtStart()
        {
            Assert.NotNull(Globals.ThisAddIn.ribbon);
            Assert.Same(Globals.ThisAddIn.ribbon, host.AddIn.Ribbons[0]);
        }
    }
}
