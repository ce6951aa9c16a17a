using System.Collections.Generic;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using Xunit;

namespace DALLALIN.RMS.Tests.Business
{
    // The daily discount limit of a role with no per-order limit.
    [Collection("ShopDatabase")]
    public class KitchenAndDiscountLimitTests
    {
        private readonly ShopDatabase _db;

        public KitchenAndDiscountLimitTests(ShopDatabase db)
        {
            _db = db;
            // Lists cached by the business classes from earlier rows of the shared database are dropped.
            typeof(BaseBiz).GetMethod("RemoveAllCache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(UserBiz.Instance, null);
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
            var earlier = new OrderDishViewModel { OrderDishId = 1, DiningOrderId = 7, DiscountAmount = 10 };
            earlier.OperationAuthorizers.Add(new OrderDishOperationAuthorizerInfo { OperationType = (int)OperationAuthoredType.Discount, Authorizer = 60620 });
            var now = new OrderDishViewModel { OrderDishId = 2, DiningOrderId = 8, DiscountAmount = 15, Discount = 90 };

            var result = OrderBiz.Instance.CheckDishDiscountRole(new List<OrderDishViewModel> { earlier }, new List<OrderDishViewModel> { now }, 60620);

            Assert.False(result.flag);
        }
    }
}
