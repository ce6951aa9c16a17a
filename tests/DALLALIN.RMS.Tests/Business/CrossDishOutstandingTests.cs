using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Business;
using Xunit;

namespace DALLALIN.RMS.Tests.Business
{
    // The outstanding quantities of uncrossed dishes the kitchen cross panel sums up.
    [Collection("ShopDatabase")]
    public class CrossDishOutstandingTests
    {
        private readonly ShopDatabase _db;

        public CrossDishOutstandingTests(ShopDatabase db)
        {
            _db = db;
            // Lists cached by the business classes from earlier rows of the shared database are dropped.
            ShopDatabase.ForgetCaches();
        }

        [Fact]
        public void DeletedCrossRowOfAnActiveDishIsNotOutstanding()
        {
            // One active order dish with an uncrossed row of 3 and a deleted uncrossed row of 2.
            _db.Execute(@"INSERT INTO dish (dish_id, dish_name) VALUES (47930, 'D47930');
INSERT INTO dish_portions (dish_portions_id, dish_portions_name) VALUES (47930, 'P');
INSERT INTO order_dish (order_dish_id, dining_order_id, dish_id, dish_portions_id) VALUES (47931, 47930, 47930, 47930);
INSERT INTO cross_order_dish (order_dish_id, dish_num, cross_status, status_code) VALUES (47931, 3, 0, 1), (47931, 2, 0, 0);");

            var dish = CrossDishBiz.Instance.SumNoCrossDishes(new List<int> { 47930 }).Single(d => d.Name == "D47930(P)");

            Assert.Equal(3m, dish.Num);
        }
    }
}
