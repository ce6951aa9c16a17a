/*
 * Turns a 13-digit value into a 15-character deposit barcode, then checks that decoding recognises
 * it as a deposit code and not a coupon code, and gives the same value back.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using Xunit;

namespace DALLALIN.RMS.Tests.BusinessLogicCommon
{
    // Barcodes are a 4-character flag plus 11 characters carrying the value; decoding gives both back.
    public class BarcodeTests
    {
        [Fact]
        public void DepositBarcodeDecodesToItsValue()
        {
            var code = new EncodeBarcodeRule(1234567890123L).DespositBarcode;
            Assert.Equal(15, code.Length);

            var decoded = new DecodeBarcodeRule(code);
            Assert.True(decoded.IsDallalinBarcode);
            Assert.True(decoded.IsDespositBarcode);
            Assert.False(decoded.IsCouponBarcode);
            Assert.Equal(1234567890123L, decoded.Barcode);

            // A string that does not carry the barcode flag is not taken as one of the program's
            // barcodes.
            Assert.False(new DecodeBarcodeRule("A001-not-a-code").IsDallalinBarcode);
        }
    }
}
