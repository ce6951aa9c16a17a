// A card-terminal recharge retried before it was paid.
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
            typeof(BaseBiz).GetMethod("RemoveAllCache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(UserBiz.Instance, null);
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
    }
}
