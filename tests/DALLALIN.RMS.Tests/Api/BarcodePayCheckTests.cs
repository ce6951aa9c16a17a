using DALLALIN.RMS.Business;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Tests.Business;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    // The barcode-pay check job (HttpServerHost.StartCheckBarcodePayResult) asks for the payments still pending from the
    // last hour, leaving the last five minutes to the pay flow; the query writes its times into the SQL in the format of
    // the culture the programs run under (zh-CN, see build.sh).
    [Collection("ShopDatabase")]
    public class BarcodePayCheckTests
    {
        private readonly ShopDatabase _db;

        public BarcodePayCheckTests(ShopDatabase db)
        {
            _db = db;
        }

        [Fact]
        public void FindsThePendingPaymentsOfTheLastHour()
        {
            Func<int, string> ago = minutes => "'" + RMSDateTime.Now.AddMinutes(-minutes).ToString("yyyy-MM-dd HH:mm:ss") + "'";
            // Pending 30 minutes, pending 2 minutes, pending 2 hours, paid (3) 30 minutes ago.
            _db.Execute("INSERT INTO consumption_online_pay (consumption_online_pay_id, trade_money, pay_serial_num, pay_status, status_code, terminal_id, created_by, created_on, trade_time, pay_platform, check_status) VALUES " +
                "(71, 10, 'p71', 1, 1, 0, 0, " + ago(30) + ", " + ago(30) + ", 133, 0)," +
                "(72, 10, 'p72', 1, 1, 0, 0, " + ago(2) + ", " + ago(2) + ", 133, 0)," +
                "(73, 10, 'p73', 1, 1, 0, 0, " + ago(120) + ", " + ago(120) + ", 133, 0)," +
                "(74, 10, 'p74', 3, 1, 0, 0, " + ago(30) + ", " + ago(30) + ", 133, 0)");

            var pending = ConsumptionOnlinePayBiz.Instance.GetNeedCheckScanbarPay(60);

            Assert.Equal(new long[] { 71 }, pending.Select(p => p.ConsumptionOnlinePayId));
        }
    }
}
