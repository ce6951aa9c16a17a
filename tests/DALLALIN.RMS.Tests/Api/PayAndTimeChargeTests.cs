// A card-terminal recharge retried before it was paid, a table's time charge for a timer without an offer of its own,
// and the paging of the 餐道 takeout order pull.
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Text;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Tests.Business;
using DALLALIN.RMS.Tests.Cloud;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    [Collection("ShopDatabase")]
    public class PayAndTimeChargeTests
    {
        private readonly ShopDatabase _db;

        public PayAndTimeChargeTests(ShopDatabase db)
        {
            _db = db;
            // Lists cached by the business classes from earlier rows of the shared database are dropped.
            ShopDatabase.ForgetCaches();
        }

        // A card-terminal (拉卡拉) recharge still not recharged: the terminal never reported a payment, so no credit is asked for.
        [Fact]
        public void UnpaidCardTerminalRechargeIsNotCreditedOnRetry()
        {
            // The columns the program's upgrades V8120220725 and V8120241120 add to payment_pattern and mem_recharge_record.
            _db.Execute(@"ALTER TABLE payment_pattern ADD COLUMN IF NOT EXISTS is_fixed_ticket TINYINT UNSIGNED NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS fixed_ticket_number MEDIUMINT UNSIGNED NOT NULL DEFAULT 0;
ALTER TABLE mem_recharge_record ADD COLUMN IF NOT EXISTS recharge_reward_activity_id MEDIUMINT UNSIGNED NOT NULL DEFAULT 0;
INSERT INTO payment_pattern (payment_pattern_id, payment_pattern_name, payment_pattern_type, third_payment_type, is_enable, is_all_organization) VALUES (9470, 'L', 4, 14, 1, 1);
INSERT INTO mem_recharge_record (mem_recharge_record_id, serial_number, amount, payment_amount, total_amount, member_card_id, member_id, payment_pattern_id, recharge_status)
 VALUES (9470, 'R9470', 100, 100, 100, 1, 1, 9470, 0);");

            Assert.ThrowsAny<Exception>(() => Recharge.CreateRecharge(9470).RetryRecharge());

            int status = Convert.ToInt32(DbUtil.DataManager.IData.ExecuteScalar("SELECT recharge_status FROM mem_recharge_record WHERE mem_recharge_record_id=9470"));
            _db.Execute("DELETE FROM mem_recharge_record WHERE mem_recharge_record_id=9470; DELETE FROM payment_pattern WHERE payment_pattern_id=9470");
            Assert.Equal(0, status);
        }

        // A table that charges time, and a timer with no offer: the table's offer (a first hour of 30) is charged.
        [Fact]
        public void TimerWithoutOfferIsChargedByTheTableOffer()
        {
            _db.Execute("INSERT INTO bm_time_charge_offer (time_charge_offer_id, offer_name, enable_first_time, first_time_minute, first_time_amount) VALUES (9460, 'T', 1, 60, 30)");
            var tableType = new DiningTableTypeInfo { TimeChargeType = 1, TimeChargeOfferId = "9460" };
            var now = new DateTime(2026, 3, 2, 12, 0, 0);
            var timer = new DiningOrderTimerInfo { DiningOrderTimerId = 1, BeginTime = now.AddHours(-2), EndTime = now };

            var service = new TimingChargeService(0, tableType, new List<DiningOrderTimerInfo> { timer });

            Assert.Equal(30, service.RealAmount);
        }

        // The server marks the first page of unread orders as continued: the next page is asked from that page's timestamp.
        // The settle stops an order's timer at the settle time through ModifyDiningOrderTimer, whose column list names
        // modified_on and modified_by that the timer row does not hold: the end time is written.
        [Fact]
        public void SettleStopsTheOrderTimer()
        {
            _db.Execute("INSERT INTO dining_order_timer (dining_order_timer_id, dining_order_id, begin_time, end_time) VALUES (9480, 9480, '2026-03-02 10:00:00', '2026-03-02 11:00:00')");
            var timer = new DiningOrderTimerInfo { DiningOrderTimerId = 9480, BeginTime = new DateTime(2026, 3, 2, 10, 0, 0), EndTime = new DateTime(2026, 3, 2, 12, 0, 0) };

            DiningOrderTimerBiz.Instance.ModifyDiningOrderTimer(timer);

            Assert.Equal(timer.EndTime, Convert.ToDateTime(DbUtil.DataManager.IData.ExecuteScalar("SELECT end_time FROM dining_order_timer WHERE dining_order_timer_id=9480")));
        }

        [Fact]
        public void UnreadOrderPagesFollowTheTimestampOfThePageBefore()
        {
            _db.Execute("INSERT INTO ju_takeout_binder (access_key, secret, third_store_id, platform, status_code) VALUES ('k', 's', '5', 1, 1)");
            var asked = new List<string>();
            int port = CloudStandIn.FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var appSettings = new NameValueCollection(ConfigurationManager.AppSettings);
            appSettings["CanDao_URL"] = "http://127.0.0.1:" + port + "/OpenAction";
            var config = CloudStandIn.OverrideAppSettings(appSettings);
            var platform = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var context = listener.GetContext();
                        var request = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
                        object answer = new { status = 0, msg = "no" };
                        if ((string)request["actionName"] == "candao.orderStandard.getUnreadOrder")
                        {
                            string from = (string)JObject.Parse((string)request["content"])["lastRequestDate"];
                            asked.Add(from);
                            // Three pages at most, so that a pull asking the same window again ends.
                            bool more = from != "2026-03-01 10:00:00" && asked.Count < 3;
                            answer = new { status = 1, data = new { timestamp = more ? "2026-03-01T10:00:00" : "2026-03-01T10:05:00", isContinue = more, data = new object[0] } };
                        }
                        byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // The listener was closed.
                }
            }) { IsBackground = true };
            platform.Start();
            try
            {
                new InternalCDTakeout().PullOrders();
            }
            finally
            {
                CloudStandIn.RestoreAppSettings(config);
                listener.Close();
                _db.Execute("DELETE FROM ju_takeout_binder");
            }

            Assert.Equal(2, asked.Count);
            Assert.Equal("2026-03-01 10:00:00", asked[1]);
        }
    }
}
