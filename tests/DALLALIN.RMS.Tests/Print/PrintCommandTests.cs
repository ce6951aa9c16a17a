using System.Runtime.InteropServices;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.UsbHid;
using Xunit;

namespace DALLALIN.RMS.Tests.Print
{
    // Printer command sets (bold for deep printing) and the keyboard input layout handed to SendInput.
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

        [Fact]
        public void InputUnionSitsWhereSendInputReadsIt()
        {
            // Native INPUT: the union follows type at pointer alignment; the struct is 28 bytes (32-bit) or 40 (64-bit).
            var union = typeof(UsbScanBox.INPUT).GetFields()[1].Name;
            Assert.Equal(IntPtr.Size, (int)Marshal.OffsetOf(typeof(UsbScanBox.INPUT), union));
            Assert.Equal(IntPtr.Size == 8 ? 40 : 28, Marshal.SizeOf(typeof(UsbScanBox.INPUT)));
        }
    }
}
