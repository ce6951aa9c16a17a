// Bills handed to external systems: the 银狐POS order as saved for a resend.
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services.ExternalSystems;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    public class ExternalSystemsTests
    {
        // A saved order whose payment entry under an order line holds fractional amounts reads back with them.
        [Fact]
        public void YinHuPosOrderLinePaymentKeepsFractionalAmounts()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".errortxt");
            File.WriteAllText(file, "{\"orderNo\":\"B1\",\"items\":[{\"order\":{\"payItems\":[{\"amount\":10,\"discountAmount\":1.5,\"refundAmount\":2.25}]}}]}");
            try
            {
                var pay = SerializerUtil.DeserializeFormFileWithJSON<YinHuPosData>(file).items[0].order.payItems[0];
                Assert.Equal<decimal>(1.5m, pay.discountAmount);
                Assert.Equal<decimal>(2.25m, pay.refundAmount);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
