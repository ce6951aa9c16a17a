using DALLALIN.RMS.Print;
using Xunit;

namespace DALLALIN.RMS.Tests.Print
{
    // Printer command sets (bold for deep printing).
    public class PrintCommandTests
    {
        [Theory]
        [InlineData("通用")]
        [InlineData("新北洋")]
        public void NeedleDeepPrintingIsBoldAndNormalIsNot(string brand)
        {
            // ESC ! n: bit 3 (8) is emphasized (bold), as on the thermal deep command.
            byte Mode(bool deep) => EscPosCommandHelper.ParseEscPosCommand(EscPosCommandHelper.GetCommandByPrinterBrand(brand, 1, deep).DeepenCommand)[2];
            Assert.Equal(8, Mode(true) & 8);
            Assert.Equal(0, Mode(false) & 8);
        }
    }
}
