using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using Xunit;

namespace DALLALIN.RMS.Tests.Business
{
    // The kitchen cross panel in whole-order mode, and the daily discount limit of a role with no per-order limit.
    [Collection("ShopDatabase")]
    public class KitchenAndDiscountLimitTests
    {
        private readonly ShopDatabase _db;

        public KitchenAndDiscountLimitTests(ShopDatabase db)
        {
            _db = db;
            // Lists cached by the business classes from earlier rows of the shared database are dropped.
            ShopDatabase.ForgetCaches();
        }

        [Fact]
        public void WholeOrderKitchenModeDropsAnOrderWhoseOnlyUncrossedRowWasDeleted()
        {
            // Order 60600: one crossed row and one deleted uncrossed row. Order 60610: one uncrossed row.
            // The two columns are added to a shop database by the program's upgrades V8120220725 and V8120230613.
            _db.Execute(@"ALTER TABLE cross_order_dish ADD COLUMN IF NOT EXISTS is_payvoice TINYINT NOT NULL DEFAULT 0;
ALTER TABLE cross_order_dish ADD COLUMN IF NOT EXISTS current_scene TINYINT NOT NULL DEFAULT 0;
INSERT INTO dining_table (dining_table_id, table_name) VALUES (60600, 'K1');
INSERT INTO dish (dish_id, dish_name) VALUES (60600, 'D');
INSERT INTO dish_portions (dish_portions_id, dish_portions_name) VALUES (60600, 'P');
INSERT INTO dining_order (order_id, dining_table_id, snack_type) VALUES (60600, 60600, 1), (60610, 60600, 1);
INSERT INTO order_dish (order_dish_id, dining_order_id, dish_id, dish_portions_id) VALUES (60601, 60600, 60600, 60600), (60611, 60610, 60600, 60600);
INSERT INTO cross_order_dish (order_dish_id, cross_status, status_code) VALUES (60601, 1, 1), (60601, 0, 0), (60611, 0, 1);");

            var orderIds = CrossDishBiz.Instance.FindCrossDishes(CrossDishMode.Detail, false, true).Rows.Cast<DataRow>().Select(r => System.Convert.ToInt64(r["OrderId"])).ToList();

            Assert.Contains(60610L, orderIds);
            Assert.DoesNotContain(60600L, orderIds);
        }

        [Fact]
        public void EarlierDiscountCountsAgainstTheDailyLimitWithoutAPerOrderLimit()
        {
            // No per-order limit, daily limit 20: 10 given earlier and 15 now come to 25.
            var org = ShopConfig.Instance.ShopOrg;
            _db.Execute($@"INSERT INTO `user` (staff_id, is_system, is_enable) VALUES (60620, 0, 1);
INSERT INTO pl_stafflogin_organization_map (staff_id, organization_id) VALUES (60620, {org});
INSERT INTO role (role_id, role_organization_id) VALUES (60620, {org});
INSERT INTO user_role_map (role_id, user_id) VALUES (60620, 60620);
INSERT INTO role_permission_limit (role_id, single_discount_limit, daily_discount_limit, monthly_discount_limit) VALUES (60620, -1, 20, -1);");
            ShopDatabase.ForgetCaches();
            var earlier = new OrderDishViewModel { OrderDishId = 1, DiningOrderId = 7, DiscountAmount = 10 };
            earlier.OperationAuthorizers.Add(new OrderDishOperationAuthorizerInfo { OperationType = (int)OperationAuthoredType.Discount, Authorizer = 60620 });
            var now = new OrderDishViewModel { OrderDishId = 2, DiningOrderId = 8, DiscountAmount = 15, Discount = 90 };

            var result = OrderBiz.Instance.CheckDishDiscountRole(new List<OrderDishViewModel> { earlier }, new List<OrderDishViewModel> { now }, 60620);

            Assert.False(result.flag);
            Assert.StartsWith("您今天", result.Message);
        }
    }
}
