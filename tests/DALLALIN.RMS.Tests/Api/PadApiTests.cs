/*
 * Drives the pad HTTP API end to end against one shared shop server and checks each reply and the
 * rows it leaves in the database. Every test opens or creates its own orders through the fixture
 * and then calls endpoints in the order a pad would, such as ordering before settling, settling
 * before printing and reading a message before serving it. Ok is used where a reply's data is
 * read, and Pad where its ResultCode or Message is checked. Row reads single values back with SQL,
 * and helpers build order bodies, decode Zstd/Base64 payloads and capture what a LAN printer
 * receives.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Services.PadApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    // The pad API's jobs, one test a group, as a pad drives them over HTTP against the shop server of Data/shop.sql:
    // dishes 1 宫保鸡丁 38, 3 麻婆豆腐 22 (大份 unit 4: 32), 4 矿泉水 3, 5 可乐 6, 6 清蒸鲈鱼 68 a 斤 (weighed),
    // 7 双人套餐 88 (宫保鸡丁 + 麻婆豆腐 + 2 可乐); payment patterns 1 cash, 2 bank card, 4 card box, 5 WeChat, 6 groupon.
    // Each test works on tables of its own.
    [Collection("ShopServer")]
    public class PadApiTests
    {
        /// <summary>
        /// Business timespan id that every table-opening call in these tests passes.
        /// </summary>
        private const int Dinner = 2;
        /// <summary>
        /// Server fixture shared by the "ShopServer" collection, so the tables used here must not
        /// clash with other tests in that collection.
        /// </summary>
        private readonly ShopServer _shop;

        public PadApiTests(ShopServer shop)
        {
            _shop = shop;
        }

        /// <summary>
        /// The steps share state in order: order a moves from table 1 to 2, which leaves table 1
        /// free for the dirty-table row added later and keeps table 2 occupied for the second
        /// clean-up.
        /// </summary>
        [Fact]
        public void TablesOpenSwapMergeCutLockAndClearUp()
        {
            long a = _shop.Open(1);
            // Expects table 1, order_status 1 and 2 people, for an order opened with only a table
            // id.
            Assert.Equal("1|1|2", Row("SELECT CONCAT(dining_table_id,'|',order_status,'|',people_num) FROM dining_order WHERE order_id=" + a));

            _shop.Ok("SwapTable", new { OriginalOrderId = a, AimTableId = 2, ForceOpen = 1 });
            Assert.Equal("2", Row("SELECT dining_table_id FROM dining_order WHERE order_id=" + a));

            long b = _shop.Open(3);
            // After the merge, b points at a through whole_bill_id and a is flagged as the main
            // order.
            _shop.Ok("MergeTable", new { MainOrderId = a, MergeOrderIds = b.ToString() });
            Assert.Equal(a.ToString(), Row("SELECT whole_bill_id FROM dining_order WHERE order_id=" + b));
            Assert.Equal("1", Row("SELECT is_main FROM dining_order WHERE order_id=" + a));

            // Cutting occupied table 3 adds a virtual table with serial 1, which is still open
            // (status_code 1).
            _shop.Ok("CutTable", new { DiningTableId = 3, PeopleNum = 1, BusinessTimespanId = Dinner });
            Assert.Equal("1", Row("SELECT COUNT(*) FROM dining_order WHERE dining_table_id=3 AND virtual_table_serial=1 AND status_code=1"));
            // Tables 2 and 3 hold orders, so neither is offered as a place to move order a; free
            // table 4 is offered.
            var offered = _shop.Ok("QueryCanUseChangeOrderTable", new { DiningOrderId = a })["tables"].Select(t => (int)t["tableId"]).ToList();
            Assert.Contains(4, offered);
            Assert.DoesNotContain(2, offered);
            Assert.DoesNotContain(3, offered);

            // The first lock returns an empty string. The second, from the waiter, names 8001 店长
            // as the one settling. Once the manager force-unlocks, the waiter's lock succeeds as
            // well.
            Assert.Equal("", (string)_shop.Ok("LockTableForSettle", new { WholeOrderId = a }));
            Assert.Contains("此台正在被8001【店长】进行结账", (string)_shop.Ok("LockTableForSettle", new { WholeOrderId = a }, "waiter"));
            _shop.Ok("ForceUnLockTable", new { });
            Assert.Equal("", (string)_shop.Ok("LockTableForSettle", new { WholeOrderId = a }, "waiter"));
            _shop.Ok("ForceUnLockTable", new { }, "waiter");

            // A01 is dirty from a bill settled there; A02 is occupied by order a.
            _shop.Execute("INSERT INTO table_status_mapping (dining_table_id, dining_order_id, table_status, created_on) VALUES (1, 9001, 4, NOW())");
            // The dirty mapping is removed, so table 1 has no status rows left.
            _shop.Ok("CleanUpTable", new { TableId = 1, OrderId = 9001 });
            Assert.Equal("0", Row("SELECT COUNT(*) FROM table_status_mapping WHERE dining_table_id=1"));
            // Pad is used because this call is not expected to succeed: the occupied table keeps
            // its mapping at table_status 2.
            _shop.Pad("CleanUpTable", new { TableId = 2, OrderId = a });
            Assert.Equal("2", Row("SELECT table_status FROM table_status_mapping WHERE dining_table_id=2 AND dining_order_id=" + a));
        }

        /// <summary>
        /// Table 5 holds this test's order. Table 16 is expected to be free (status 1).
        /// </summary>
        [Fact]
        public void TableAndFloorStatus()
        {
            long order = _shop.Open(5, 6);

            var tables = _shop.Ok("GetDiningTablesStatus", new { })["table_list"];
            var room = tables.Single(t => (int)t["TableId"] == 5);
            Assert.Equal(2, (int)room["TableStatus"]);
            Assert.Equal(6, (int)room["PeopleNum"]);
            Assert.Equal(order, (long)room["DiningOrderId"]);
            Assert.Equal(1, (int)tables.Single(t => (int)t["TableId"] == 16)["TableStatus"]);
            // Floors come back in this order.
            Assert.Equal(new[] { "大厅", "包间" }, _shop.Ok("FindFloors", new { }).Select(f => (string)f["floor_name"]));
            var basic = _shop.Ok("GetDiningTables", new { });
            // Table 5 is on floor 2.
            Assert.Equal(2, (int)basic["DiningTableList"].Single(t => (int)t["TableId"] == 5)["FloorId"]);
        }

        /// <summary>
        /// The steps run in order: sold-out is set, then an order for that dish is refused, then
        /// Type 2 lifts the flag again, so the menu shows SalesOutType 0 at the end.
        /// </summary>
        [Fact]
        public void MenuAndSoldOut()
        {
            var menu = _shop.Ok("GetDishList", new { DiningTableId = 7 });
            // Only one sub-type, 热菜, sits under the 菜品 type.
            Assert.Equal(new[] { "热菜" }, menu["DishType"].Single(t => (string)t["DishTypeName"] == "菜品")["SubDishType"].Select(t => (string)t["DishTypeName"]));
            // Dish 3 has two portions priced 22 and 32.
            Assert.Equal(new[] { 22m, 32m }, Dish(menu, 3)["Portions"].Select(p => (decimal)p["Price"]));
            // The basic list is sorted before comparing, so the order the server returns is not
            // checked.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, _shop.Ok("GetDishBasicList", new { })["DishList"].Select(d => (int)d["DishId"]).OrderBy(i => i));
            // Each child's DishNum is a decimal in the reply and is cast to int for the text, so
            // 2.00 becomes "2".
            Assert.Equal(new[] { "宫保鸡丁 1", "麻婆豆腐 1", "可乐 2" },
                _shop.Ok("GetPackageDishInfo", new { PackageId = 7 }).Select(d => (string)d["DishName"] + " " + (int)(decimal)d["DishNum"]));

            _shop.Ok("DishSaleOut", new { DishId = 2, Type = 1, PortionsMode = 0 });
            Assert.Equal(1, (int)Dish(_shop.Ok("GetDishList", new { DiningTableId = 7 }), 2)["SalesOutType"]);
            Assert.Equal(new[] { 2 }, _shop.Ok("GetOutDishList", new { })["OutDishList"].Select(d => (int)d["DishId"]));
            // The order is refused and its message contains 已沽清.
            var refused = _shop.Pad("DoOrder", DoOrder(_shop.Open(7), "soldout-1", new DishLine(2, 1)));
            Assert.Contains("已沽清", (string)refused["Message"]);

            _shop.Ok("DishSaleOut", new { DishId = 2, Type = 2 });
            Assert.Equal(0, (int)Dish(_shop.Ok("GetDishList", new { DiningTableId = 7 }), 2)["SalesOutType"]);
        }

        /// <summary>
        /// Mode 1 allows 3 of the dish, and an order for 4 is refused. Mode 2 allows 3 of unit 1
        /// and 2 of unit 4: 4 of unit 1 is refused, and 2+1 of unit 4 is refused too, because the
        /// counts add up across lines. Each mode that passes orders 3 units of dish 3, so the two
        /// passes total 6.
        /// </summary>
        [Fact]
        public void PortionSoldOutInBothPadModesAllowsThreeOfThree()
        {
            // Pad mode 1: 3 of the dish, a 小份 counting 1; mode 2: 3 小份 and 2 大份 available (5 of the dish).
            var modes = new[]
            {
                new { DishId = 3, Type = 1, PortionsMode = 1, Num = 3, DishPortionSaleout = new[] { new { DishPortionsId = 1, Num = 1, AvailableNum = 0 } } },
                new { DishId = 3, Type = 1, PortionsMode = 2, Num = 0, DishPortionSaleout = new[] { new { DishPortionsId = 1, Num = 0, AvailableNum = 3 }, new { DishPortionsId = 4, Num = 0, AvailableNum = 2 } } }
            };
            long order = _shop.Open(4);
            foreach (var mode in modes)
            {
                // Each mode is set on a dish cleared by the Type 2 call at the end of the previous
                // round, so the limits do not build on each other.
                _shop.Ok("DishSaleOut", mode);
                // DishLine(3, 4) is 4 of unit 1, one more than either mode allows.
                Assert.Contains("下单失败", (string)_shop.Pad("DoOrder", DoOrder(order, "portions-4-" + mode.PortionsMode, new DishLine(3, 4)))["Message"]);
                if (mode.PortionsMode == 2)
                {
                    // Mode 2 counts a unit over all its lines: 3 大份 in two lines are refused, 3 小份 in three lines pass.
                    Assert.Contains("下单失败", (string)_shop.Pad("DoOrder", DoOrder(order, "portions-big-2", new DishLine(3, 2, 4), new DishLine(3, 1, 4)))["Message"]);
                    _shop.Ok("DoOrder", DoOrder(order, "portions-3-2", new DishLine(3, 1), new DishLine(3, 1), new DishLine(3, 1)));
                }
                else
                {
                    _shop.Ok("DoOrder", DoOrder(order, "portions-3-" + mode.PortionsMode, new DishLine(3, 3)));
                }
                _shop.Ok("DishSaleOut", new { DishId = 3, Type = 2 });
            }
            Assert.Equal("6.0000", Row("SELECT SUM(dish_num) FROM order_dish WHERE dish_id=3 AND dining_order_id=" + order));
        }

        /// <summary>
        /// The set (dish 7, DishProperty 1) and its children (DishProperty 2) are sent as one
        /// request, and the server stores the children linked to the set row it creates.
        /// </summary>
        [Fact]
        public void ClassicPadOrderingWritesDishesAndSetChildren()
        {
            long order = _shop.Open(8);
            // The pad sends the set's children itself, each under its set line (BelongOrderDishId) and package row.
            var request = new
            {
                OrderToken = "classic-1", DiningOrderIds = order.ToString(),
                DishInfo = JsonConvert.SerializeObject(new object[]
                {
                    new { OrderDishId = 1, DishId = 1, DishNum = 2, DishPortionsId = 1 },
                    new { OrderDishId = 2, DishId = 7, DishNum = 1, DishPortionsId = 5, DishProperty = 1 },
                    new { OrderDishId = 3, DishId = 1, DishNum = 1, DishPortionsId = 1, DishProperty = 2, BelongOrderDishId = 2, PackageDishId = 1 },
                    new { OrderDishId = 4, DishId = 3, DishNum = 1, DishPortionsId = 1, DishProperty = 2, BelongOrderDishId = 2, PackageDishId = 2 },
                    new { OrderDishId = 5, DishId = 5, DishNum = 2, DishPortionsId = 2, DishProperty = 2, BelongOrderDishId = 2, PackageDishId = 3 }
                })
            };

            _shop.Ok("DoOrder", request);
            // Sending the same body again with the same OrderToken is answered with ResultCode 99,
            // so a repeated submit does not order twice.
            Assert.Equal(99, (int)_shop.Pad("DoOrder", request)["ResultCode"]);

            string set = Row("SELECT order_dish_id FROM order_dish WHERE dish_id=7 AND dining_order_id=" + order);
            // belong_order_dish_id=0 picks the top-level 宫保鸡丁 line, leaving out the child of the
            // same dish inside the set.
            Assert.Equal("宫保鸡丁 2.00 38.00", Row("SELECT CONCAT(dish_name,' ',FORMAT(dish_num,2),' ',FORMAT(sale_price,2)) FROM order_dish WHERE belong_order_dish_id=0 AND dish_id=1 AND dining_order_id=" + order));
            // The children are grouped under the set's stored order_dish_id, and their quantities
            // are kept as sent: 1, 1 and 2.
            Assert.Equal("1:1.00,3:1.00,5:2.00", Row("SELECT GROUP_CONCAT(CONCAT(dish_id,':',FORMAT(dish_num,2)) ORDER BY dish_id) FROM order_dish WHERE belong_order_dish_id=" + set));
            Assert.Equal(1, (int)_shop.Ok("IsOrderHasDishes", new { DiningOrderId = order }));
        }

        /// <summary>
        /// The cart steps run in order: the order's dishes are loaded (and cleared) first, a line
        /// is added, its unit is changed, and only SaveOrderDishes writes the cart back to
        /// order_dish.
        /// </summary>
        [Fact]
        public void CartOrderingKeepsUnitAndPriceChanges()
        {
            long order = _shop.Open(9);
            _shop.Ok("LoadOrderDishDatas", new { OrderIds = "[" + order + "]", NeedClearOrderDish = true });
            long line = (long)_shop.Ok("AddOrderDishes", new { OrderId = order, DishId = 3, UnitId = 1, DishNum = 1 })["List"][0]["OrderDishId"];

            var cart = _shop.Ok("ChangeOrderDishInfoForShoppingCar", new { OrderDishId = line, OrderId = order, UnitId = 4 })["List"];
            Assert.Equal(32m, (decimal)cart.Single(d => (long)d["OrderDishId"] == line)["SalePrice"]);
            // The cart list is posted back exactly as returned, so the unit and price changes made
            // in the cart reach the database.
            _shop.Ok("SaveOrderDishes", new { SessionId = Guid.NewGuid().ToString(), OrderIds = "[" + order + "]", Dishes = cart.ToString(), IsPrint = true });
            Assert.Equal("4 32.00", Row("SELECT CONCAT(dish_portions_id,' ',FORMAT(sale_price,2)) FROM order_dish WHERE dish_id=3 AND dining_order_id=" + order));

            long saved = long.Parse(Row("SELECT order_dish_id FROM order_dish WHERE dish_id=3 AND dining_order_id=" + order));
            // A direct price change afterwards sets sale_price to 30, overriding the unit price of
            // 32.
            _shop.Ok("ChangeOrderDishPrice", new { OrderDishId = saved, Price = 30 });
            Assert.Equal("30.00", Row("SELECT FORMAT(sale_price,2) FROM order_dish WHERE order_dish_id=" + saved));
        }

        [Fact]
        public void DishMovesToAnotherOpenTable()
        {
            long from = _shop.Open(6), to = _shop.Open(20);
            _shop.Ok("DoOrder", DoOrder(from, "movedish-1", new DishLine(1, 1)));
            long dish = long.Parse(Row("SELECT order_dish_id FROM order_dish WHERE dining_order_id=" + from));
            // Only the line's dining_order_id changes to the target order.
            _shop.Ok("ChangeDishDiningTable", new { OrderDishId = dish, OriginalTableId = 6, OriginalDiningOrderId = from, AimTableId = 20, AimOrderId = to });
            Assert.Equal(to.ToString(), Row("SELECT dining_order_id FROM order_dish WHERE order_dish_id=" + dish));
            // 芙蓉厅 (6), left without dishes, is free again for the pad V2 test.
            _shop.Ok("CancelTable", new { OrderId = from });
        }

        /// <summary>
        /// Four lines: 宫保鸡丁 ×2 (76), 麻婆豆腐 ×1 (22), 矿泉水 ×1 in unit 2, and the weighed 清蒸鲈鱼 ×1 in
        /// unit 3.
        /// </summary>
        [Fact]
        public void DishOperationsReturnFreeDiscountAndWeight()
        {
            long order = _shop.Open(10);
            _shop.Ok("DoOrder", DoOrder(order, "dishops-1", new DishLine(1, 2), new DishLine(3, 1), new DishLine(4, 1, 2), new DishLine(6, 1, 3)));
            // Each dish appears once in this order, so one dish id finds exactly one line.
            Func<int, long> line = dish => long.Parse(Row("SELECT order_dish_id FROM order_dish WHERE dish_id=" + dish + " AND dining_order_id=" + order));
            Func<int, string, string> column = (dish, name) => Row("SELECT " + name + " FROM order_dish WHERE order_dish_id=" + line(dish));

            _shop.Ok("ReturnDish", new { DiningOrderId = order, OrderDishId = line(4), DishNum = 1, DishReturnReason = "点错" });
            Assert.Equal("1.0000", column(4, "dish_return_count"));

            // The free 麻婆豆腐 drops out of the amount due but is still recorded as a gift when the
            // order is settled.
            _shop.Ok("SetOrCanelFreeDish", new { DiningOrderId = order, OrderDishId = line(3), DishNum = 1 });
            Assert.Equal("1", column(3, "is_free_dish"));

            _shop.Ok("SetDishDiscount", new { OrderDishId = line(1), Discount = 80 });
            // Discount 80 on 76 gives 76 × 0.8 = 60.8.
            Assert.Equal("80.0000 60.8000", column(1, "CONCAT(discount,' ',dish_sale_amount)"));

            _shop.Ok("ConfirmWeight", new { OrderDishId = line(6), Weight = 1.5m });
            // Confirming 1.5 斤 sets dish_num to 1.5 and the amount to 68 × 1.5 = 102.
            Assert.Equal("1.5000 102.0000", column(6, "CONCAT(dish_num,' ',dish_sale_amount)"));

            // The settle records the gift (type PresentDish 1) with the gifted dish's amount.
            _shop.Ok("SettlePayment", new { OrderId = order, PaymentPatternId = 1, Amount = 162.8m });
            // The cash payment of 162.8 is 60.8 + 102. The returned water and the free 麻婆豆腐 add
            // nothing.
            _shop.Ok("SubmitSettle", new { OrderId = order, SettleMode = 1 });
            Assert.Equal("麻婆豆腐 22.0000", Row("SELECT CONCAT(dish_name,' ',exception_amount) FROM upload_order_exception WHERE exception_type=1 AND consumption_id=" + order));
        }

        /// <summary>
        /// A business error thrown for an unknown order dish reaches the pad as its text in
        /// Message.
        /// </summary>
        [Fact]
        public void BusinessErrorCodeReachesThePadAsItsText()
        {
            Assert.Equal("订单商品不存在！", (string)_shop.Pad("SetFinishOrderDish", new { OrderDishId = 999 })["Message"]);
        }

        [Fact]
        public void ShopConfigAndBaseData()
        {
            // The shop name comes from the seeded shop config.
            Assert.Equal("达拉林示范餐厅", (string)_shop.Ok("GetShopConfigInfo", new { })["ShopName"]);
            Assert.Equal(new[] { "午市 10:00:00", "晚市 16:00:00" },
                _shop.Ok("GetBusinessTimespanList", new { })["BusinessTimespans"].Select(t => (string)t["BusinessTimespanName"] + " " + (string)t["BeginTime"]));
            // Entries with StaffId 0 or less are filtered out, leaving only the real staff.
            Assert.Equal(new[] { "8001[店长]", "8002[服务员]" },
                _shop.Ok("GetAllWaiters", new { }).Where(w => (int)w["StaffId"] > 0).Select(w => (string)w["StaffDisplayName"]));

            // The tablet's base data: MessagePack, Zstd, Base64; sent again with the fingerprints it returned, the staff
            // list is left out as unchanged.
            var first = BaseData(new PadV2Requests.PadGetBaseDataRequest());
            Assert.Contains("店长", first.Response.Staffs.Select(s => s.StaffName));
            Assert.Null(BaseData(first.Request).Response.Staffs);

            // The pad's menu cache: the sets with their dishes, a plain set (7) among them.
            var sets = _shop.Ok("LoadBaseDataCache", new { })["dishPackageFlags"]["Result"];
            // Set 7's children are listed by dish id: 1, 3 and 5.
            Assert.Equal(new[] { 1, 3, 5 }, sets.Single(p => (int)p["DishId"] == 7)["PackageMains"].Select(m => (int)m["PackageDish"]["DishId"]));
        }

        /// <summary>
        /// A waiter without the 取消整单 right is refused and the order stays open (status_code 1).
        /// Once 8001 verifies that operation under the waiter's session, the same cancel goes
        /// through and status_code becomes 0.
        /// </summary>
        [Fact]
        public void WaiterWithoutTheRightCancelsATableOnceAManagerVerifies()
        {
            long order = _shop.Open(11);

            var refused = _shop.Pad("CancelTable", new { OrderId = order }, "waiter");
            Assert.Contains("没有【取消整单】操作权限", (string)refused["Message"]);
            Assert.Equal("1", Row("SELECT status_code FROM dining_order WHERE order_id=" + order));

            _shop.Ok("VerifyOperation", new { LoginName = "8001", Password = "123456", OperationType = (int)POSSystem.Operation.取消整单 }, "waiter");
            _shop.Ok("CancelTable", new { OrderId = order }, "waiter");
            Assert.Equal("0", Row("SELECT status_code FROM dining_order WHERE order_id=" + order));
        }

        /// <summary>
        /// Dishes total 38×2 + 22 = 98. The 90 discount is applied before the cut of 8: 98 × 0.9 =
        /// 88.2, and 88.2 − 8 = 80.2.
        /// </summary>
        [Fact]
        public void BillShowsCutMoneyAndDiscountAndIsPreBilledOnceServed()
        {
            long order = _shop.Open(12);
            _shop.Ok("DoOrder", DoOrder(order, "bill-1", new DishLine(1, 2), new DishLine(3, 1)));

            _shop.Ok("SetManualCutMoney", new { OrderId = order, Amount = 8 });
            _shop.Ok("ApplyDiscount", new { OrderId = order, Discount = 90 });

            var bill = _shop.Ok("GetSettleInfo", new { OrderId = order, AllowGetPayment = true });
            Assert.Equal(80.2m, (decimal)bill["TotalPayableAmount"]);
            Assert.Contains("(-)减免金额 8.00", bill["AmountInfo"].Select(a => (string)a["Name"] + " " + (string)a["Value"]));
            // The consumption view reports the same 80.2 as the bill.
            Assert.Equal(80.2m, (decimal)_shop.Ok("GetConsumptionInfo", new { ConsumptionId = order })["TotalOrderAmount"]);
            Assert.Equal("98.0000 8.0000 80.2000", Row("SELECT CONCAT(consumption_amount,' ',manual_cut_money,' ',need_pay_amount) FROM consumption WHERE consumption_id=" + order));

            // Pre-billing (预结) needs every dish crossed off as served.
            foreach (var dish in Row("SELECT GROUP_CONCAT(order_dish_id) FROM order_dish WHERE dining_order_id=" + order).Split(','))
            {
                _shop.Ok("SetFinishOrderDish", new { OrderDishId = long.Parse(dish) });
            }
            // Pre-billing moves the order to order_status 2 and the table to status 3. Cancelling
            // it puts them back to 1 and 2.
            Assert.Equal("预结成功", (string)_shop.Ok("PayOrCancelOrder", new { OrderId = order, IsPay = 1 }));
            Assert.Equal("2 3", Row("SELECT CONCAT(o.order_status,' ',m.table_status) FROM dining_order o JOIN table_status_mapping m ON m.dining_order_id=o.order_id WHERE o.order_id=" + order));
            Assert.Equal("取消预结成功", (string)_shop.Ok("PayOrCancelOrder", new { OrderId = order, IsPay = 0 }));
            Assert.Equal("1 2", Row("SELECT CONCAT(o.order_status,' ',m.table_status) FROM dining_order o JOIN table_status_mapping m ON m.dining_order_id=o.order_id WHERE o.order_id=" + order));
        }

        /// <summary>
        /// The bill of 98 is paid as 50 cash plus 48 by bank card, which leaves 0 owing before the
        /// settle is submitted.
        /// </summary>
        [Fact]
        public void SettleByCashAndCardPrintsTheBillAndReverses()
        {
            long order = _shop.Open(13);
            _shop.Ok("DoOrder", DoOrder(order, "settle-1", new DishLine(1, 2), new DishLine(3, 1)));

            _shop.Ok("SettlePayment", new { OrderId = order, PaymentPatternId = 1, Amount = 50 });
            Assert.Equal(0m, (decimal)_shop.Ok("SettlePayment", new { OrderId = order, PaymentPatternId = 2, Amount = 48 })["TotalObligationAmount"]);
            _shop.Ok("SubmitSettle", new { OrderId = order, SettleMode = 1 });

            // A settled order has order_status 99.
            Assert.Equal("99 98.0000 98.0000", Row("SELECT CONCAT(order_status,' ',consumption_amount,' ',need_pay_amount) FROM dining_order WHERE order_id=" + order));
            Assert.Equal("1:50.0000,2:48.0000", Row("SELECT GROUP_CONCAT(CONCAT(payment_type_id,':',payment_money) ORDER BY payment_type_id) FROM consumption_payment WHERE status_code=1 AND consumption_id=" + order));
            // The cash bill print data names the table A11 and the total 98.00.
            string cashBill = _shop.Ok("GetPrintBill", new { ConsumptionId = order, BillId = 1, BillType = 1 }).ToString();
            Assert.Contains("A11", cashBill);
            Assert.Contains("98.00", cashBill);

            // Reversing the settle returns both the order and its consumption to status 1.
            _shop.Ok("ReverseSettle", new { ConsumptionId = order });
            Assert.Equal("1 1", Row("SELECT CONCAT(o.order_status,' ',c.consumption_status) FROM dining_order o JOIN consumption c ON c.consumption_id=o.consumption_id WHERE o.order_id=" + order));
        }

        /// <summary>
        /// The snack order is priced from the dishes the pad sends: 38 + 2 × 3 = 44. Paying 20
        /// leaves 24, and paying those 24 covers the bill.
        /// </summary>
        [Fact]
        public void PayFirstSnackOrderIsSettledWithItsDishes()
        {
            long order = (long)_shop.Ok("CreateSnackOrder", new { })["OrderId"];
            var dishes = new[] { PadDish(order, 1, "宫保鸡丁", 1, 1, 38, 1), PadDish(order, 4, "矿泉水", 2, 2, 3, 2) };
            Assert.Equal(44m, (decimal)_shop.Ok("GetSnackSettle", new { OrderId = order, Dishes = JsonConvert.SerializeObject(dishes) })["TotalPayableAmount"]);
            Assert.Equal(24m, (decimal)_shop.Ok("SettlePayment", new { OrderId = order, PaymentPatternId = 1, Amount = 20 })["TotalObligationAmount"]);
            _shop.Ok("SettlePayment", new { OrderId = order, PaymentPatternId = 1, Amount = 24 });
            _shop.Ok("SubmitSettle", new { OrderId = order, SettleMode = 2 });

            // The snack order sits on table 17. The dishes the pad sent are written to order_dish
            // when it is settled.
            Assert.Equal("99 17", Row("SELECT CONCAT(order_status,' ',dining_table_id) FROM dining_order WHERE order_id=" + order));
            Assert.Equal("1 1.0000,4 2.0000", Row("SELECT GROUP_CONCAT(CONCAT(dish_id,' ',dish_num) ORDER BY dish_id) FROM order_dish WHERE dining_order_id=" + order));
            Assert.Equal("99 44.0000 44.0000", Row("SELECT CONCAT(c.consumption_status,' ',c.consumption_amount,' ',c.need_pay_amount) FROM consumption c JOIN dining_order o ON o.consumption_id=c.consumption_id WHERE o.order_id=" + order));
        }

        /// <summary>
        /// The dishes are priced before they are ordered: 38 + 2 × 6 = 50. That sum is paid with
        /// IsPayToOrder set, and then saved as a pre-consumption.
        /// </summary>
        [Fact]
        public void PayToOrderPreOrderListsAndPrintsItsDishes()
        {
            long order = _shop.Open(21);
            var dishes = new[] { PadDish(order, 1, "宫保鸡丁", 1, 1, 38, 1), PadDish(order, 5, "可乐", 2, 2, 6, 2) };
            Assert.Equal(50m, (decimal)_shop.Ok("GetConsumptionPaySettle", new { OrderId = order, Dishes = JsonConvert.SerializeObject(dishes) })["TotalPayableAmount"]);
            Assert.Equal(new[] { "宫保鸡丁 38", "可乐 12" }, _shop.Ok("GetPayToOrderDishes", new { OrderId = order }).Select(d => (string)d["DishName"] + " " + (decimal)d["DishSaleAmount"]));
            _shop.Ok("SettlePayment", new { OrderId = order, PaymentPatternId = 1, Amount = 50, IsPayToOrder = true });

            _shop.Ok("SaveConsumptionPaySettle", new { OrderId = order });
            // The saved pre-consumption has pre_status 3 and a dish amount of 50. Its id is needed
            // to fetch the print data.
            long pre = long.Parse(Row("SELECT pre_consumption_id FROM pre_consumption WHERE pre_status=3 AND dish_amount=50 AND consumption_id=" + order));
            string grid = _shop.Ok("GetPayToOrderPrintData", new { PreConsumptionId = pre, CashBillId = 21 }).ToString();
            Assert.Contains("宫保鸡丁", grid);
            Assert.Contains("可乐", grid);
        }

        /// <summary>
        /// The message is inserted straight into the database with id 11 and type 4, which is the
        /// type the query below filters on.
        /// </summary>
        [Fact]
        public void GuestMessageIsReadAndServed()
        {
            long order = _shop.Open(14);
            _shop.Execute("INSERT INTO consumption_message (consumption_message_id, order_id, message_type, message_text, created_on, status_code) VALUES (11, " + order + ", 4, 'A12 呼叫服务', NOW(), 1)");

            Assert.Equal(1, (int)_shop.Ok("GetAllNewMessageCount", new { })["OrganMessage"]);
            Assert.Equal("A12", (string)_shop.Ok("FindConsumptionMessages", new { ConsumptionMessageType = 4, PageIndex = 1, PageSize = 10 }).Single()["TableName"]);

            _shop.Ok("SetMessageReader", new { MessageId = 11 });
            // Reading the message records this fixture's device as reader, and the new-message
            // count falls back to 0.
            Assert.Equal(ShopServer.Device, Row("SELECT terminal_code FROM consumption_message_reader WHERE consumption_message_id=11"));
            Assert.Equal(0, (int)_shop.Ok("GetAllNewMessageCount", new { })["OrganMessage"]);

            _shop.Ok("SetMessageToServiced", new { MessageId = 11 });
            // Marking it served records staff 1001, the id 8001 logs in as.
            Assert.Equal("1001", Row("SELECT service_user_id FROM consumption_message WHERE consumption_message_id=11"));
        }

        /// <summary>
        /// The flow runs in order: create the box payment, confirm it with a trade number, cancel
        /// it, then record the cancel's trade number. Each later call uses the ids the earlier ones
        /// returned.
        /// </summary>
        [Fact]
        public void CardBoxPaymentIsRecordedAndCancelled()
        {
            long order = _shop.Open(15);
            _shop.Ok("DoOrder", DoOrder(order, "box-1", new DishLine(1, 1)));

            var created = _shop.Ok("CreateBoxPay", new { ConsumptionId = order, PaymentPatternId = 4, PaymentType = 1, Amount = 38 });
            long boxPay = (long)created["OnlineBankPayId"];
            Assert.Equal("38.0000", Row("SELECT trade_money FROM online_bank_pay WHERE online_bank_pay_id=" + boxPay));

            _shop.Ok("UpdateBoxPay", new { OnlineBankPayId = boxPay, IsOk = true, TradeNo = "T0001", PaymentPatternId = 4, UsedPaymentType = 1 });
            // Confirming the box payment adds a consumption_payment row with the trade number in
            // remark and links it back to the online_bank_pay row.
            long payment = long.Parse(Row("SELECT payment_id FROM consumption_payment WHERE remark='T0001' AND payment_type_id=4 AND consumption_id=" + order));
            Assert.Equal(payment.ToString(), Row("SELECT payment_id FROM online_bank_pay WHERE online_bank_pay_id=" + boxPay));

            Assert.Equal("T0001", (string)_shop.Ok("CancelBoxPay", new { PaymentId = payment, ConsumptionId = order })["TradeNo"]);
            _shop.Ok("UpdateCancelBoxPay", new { PaymentId = payment, ConsumptionId = order, OutTradeNo = "C0001" });
            Assert.Equal("C0001", Row("SELECT cancel_trade_no FROM online_bank_pay WHERE online_bank_pay_id=" + boxPay));
            // After the cancel is recorded, no active payment row with that id is left.
            Assert.Equal("0", Row("SELECT COUNT(*) FROM consumption_payment WHERE status_code=1 AND payment_id=" + payment));
        }

        [Fact]
        public void WineIsStoredAndFetched()
        {
            // Six bottles are stored for a customer. Fetching 2 leaves 4 and writes a take record
            // naming the same customer.
            _shop.Ok("AddSaveWineStorage", new
            {
                Mobile = "13900000001", CustomerName = "王先生", ExpiryDate = DateTime.Today.AddYears(1),
                Details = new[] { new { DishId = 4, DishName = "矿泉水", UnitId = 2, UnitName = "瓶", SaveNum = 6, AssessPrice = 3 } }
            });
            string detail = Row("SELECT d.save_detail_id FROM wine_storage_save_detail d JOIN wine_storage_save s ON s.storage_save_id=d.storage_save_id WHERE s.mobile='13900000001'");
            // The storage_save_id is read back from the detail row so the fetch can name both.
            long save = long.Parse(Row("SELECT storage_save_id FROM wine_storage_save_detail WHERE save_detail_id=" + detail));
            Assert.Contains("王先生", _shop.Ok("GetSaveWineList", new { BeginTime = DateTime.Today.AddDays(-1), EndTime = DateTime.Today.AddDays(1), keyWord = "", Status = -1 }).ToString());

            _shop.Ok("AddFetchWine", new { StorageSaveId = save, FetchUserName = "王先生", FetchDetails = new[] { new { SaveDetailId = long.Parse(detail), DishName = "矿泉水", FetchNum = 2 } } });
            Assert.Equal("2.0000 4.0000", Row("SELECT CONCAT(fetch_num,' ',left_num) FROM wine_storage_save_detail WHERE save_detail_id=" + detail));
            Assert.Equal("王先生 2.0000", Row("SELECT CONCAT(t.take_customer_name,' ',d.fetch_num) FROM wine_storage_take_detail d JOIN wine_storage_take t ON t.storage_take_id=d.storage_take_id WHERE d.save_detail_id=" + detail));
        }

        [Fact]
        public void ClientLogsReachTheServerLog()
        {
            // Random suffixes keep these log texts apart from those of any earlier run in the same
            // log files.
            string error = "pad-js-" + Guid.NewGuid().ToString("N"), note = "pad-note-" + Guid.NewGuid().ToString("N");

            _shop.Ok("SaveJsLog", new { ErrorMsg = error, LogType = 0 });
            Assert.Contains(error, ServerLog());

            // The debug level the setting asks for is applied by the host's log-level timer just after the start.
            for (int i = 0; i < 20 && !ServerLog().Contains("MPOS前端日志:" + note); i++)
            {
                // The note goes in the query string, with an empty body. Calls are retried every
                // 500 ms, up to 20 times (about 10 s), until the note shows up.
                _shop.Ok("AddLog?content=" + note, new { });
                Thread.Sleep(500);
            }
            Assert.Contains("MPOS前端日志:" + note, ServerLog());
        }

        /// <summary>
        /// Table 6 must be free here, which the dish-move test ensures by cancelling its order.
        /// </summary>
        [Fact]
        public void PadV2OpensOrdersAndSettlesATable()
        {
            Assert.Contains("芙蓉厅", Unzip((string)_shop.Ok("PadFindDiningTableList", new { })));
            // PadOpenTable replies with the new order id.
            long order = (long)_shop.Ok("PadOpenTable", new { diningTableIds = new[] { 6 }, peopleNum = 4, businessTimespanId = Dinner });

            var dishes = new[] { PadDish(order, 1, "宫保鸡丁", 2, 1, 38, 1), PadDish(order, 4, "矿泉水", 1, 2, 3, 2) };
            // The saved dishes' table bill (format 31) goes to the pad's LAN printer, once.
            string tableBill = Printed(port => _shop.Ok("PadSaveOrderDishes", new { SessionId = Guid.NewGuid().ToString(), Dishes = Convert.ToBase64String(CompressUtil.CompressByZstd(JsonConvert.SerializeObject(dishes))), OrderIds = new[] { order }, EnabledKitPrint = false, PrinterIp = "127.0.0.1", PrinterPort = port, TableBillId = 31 }));
            Assert.Single(Regex.Matches(tableBill, "宫保鸡丁").Cast<Match>());
            Assert.Contains("矿泉水", tableBill);
            // Two 宫保鸡丁 at 38 come to 76.
            Assert.Equal("2.0000 76.0000", Row("SELECT CONCAT(dish_num,' ',dish_sale_amount) FROM order_dish WHERE dish_id=1 AND dining_order_id=" + order));
            long water = long.Parse(Row("SELECT order_dish_id FROM order_dish WHERE dish_id=4 AND dining_order_id=" + order));
            _shop.Ok("PadReturnDish", new { DiningOrderId = order, OrderDishId = water, DishNum = 1 });
            Assert.Equal("1.0000", Row("SELECT dish_return_count FROM order_dish WHERE order_dish_id=" + water));

            // The table is locked for settling (StatusType 2) before its settle data is fetched
            // and paid.
            _shop.Ok("PadLockTable", new { WholeBillId = order, StatusType = 2 });
            Assert.Contains("宫保鸡丁", Unzip((string)_shop.Ok("PadGetSettleData", new { Id = order })));
            // Paying 76 in cash covers the bill, since the water was returned.
            _shop.Ok("PadSettlePayment", new { OrderId = order, PaymentPatternId = 1, Amount = 76 });
            // The cash bill goes to the pad's LAN printer (a listener here), once.
            string cashBill = Printed(port => Assert.True((bool)_shop.Ok("PadSubmitSettle", new { OrderId = order, CashBillId = 1, PrinterIp = "127.0.0.1", PrinterPort = port })));
            Assert.Single(Regex.Matches(cashBill, "芙蓉厅").Cast<Match>());
            // The order is settled at order_status 99, with 76 to pay.
            Assert.Equal("99 76.0000", Row("SELECT CONCAT(order_status,' ',need_pay_amount) FROM dining_order WHERE order_id=" + order));

            // A per-person line (TeaType 1) saved to two tables at once: the table ordering for the first time takes its
            // people count, the table already ordering keeps the quantity sent.
            long first = (long)_shop.Ok("PadOpenTable", new { diningTableIds = new[] { 22 }, peopleNum = 3, businessTimespanId = Dinner });
            long second = (long)_shop.Ok("PadOpenTable", new { diningTableIds = new[] { 23 }, peopleNum = 5, businessTimespanId = Dinner });
            // Saves lines to one or more orders in the pad's compressed form, without kitchen
            // printing.
            Func<long[], object[], object> save = (ids, lines) => _shop.Ok("PadSaveOrderDishes", new { SessionId = Guid.NewGuid().ToString(), Dishes = Convert.ToBase64String(CompressUtil.CompressByZstd(JsonConvert.SerializeObject(lines))), OrderIds = ids, EnabledKitPrint = false });
            save(new[] { second }, new[] { PadDish(second, 1, "宫保鸡丁", 1, 1, 38, 1) });
            var perPerson = JObject.FromObject(PadDish(first, 4, "矿泉水", 2, 2, 3, 2));
            perPerson["TeaType"] = 1;
            // The second order already has a dish, so only the first takes its people count of 3.
            // The first is opened first, so ordering by dining_order_id is expected to list it
            // before the second.
            save(new[] { first, second }, new object[] { perPerson });
            Assert.Equal("3.0000 2.0000", Row("SELECT GROUP_CONCAT(dish_num ORDER BY dining_order_id SEPARATOR ' ') FROM order_dish WHERE dish_id=4 AND dining_order_id IN (" + first + "," + second + ")"));

            // A line priced lower than the menu now asks is refused with the dishes named, and nothing is ordered.
            var stale = _shop.Pad("PadSaveOrderDishes", new { SessionId = Guid.NewGuid().ToString(), Dishes = Convert.ToBase64String(CompressUtil.CompressByZstd(JsonConvert.SerializeObject(new[] { PadDish(first, 1, "宫保鸡丁", 1, 1, 30, 1) }))), OrderIds = new[] { first }, EnabledKitPrint = false });
            Assert.Contains("宫保鸡丁]的价格或折扣已发生变化", (string)stale["Message"]);
            Assert.Equal("0", Row("SELECT COUNT(*) FROM order_dish WHERE dish_id=1 AND dining_order_id=" + first));
        }

        /// <summary>What the pad's LAN printer (a listener here) receives while <paramref name="print"/> runs.</summary>
        private static string Printed(Action<string> print)
        {
            // Port 0 lets the system pick a free port, which is passed to the call as the printer
            // port.
            var printer = new TcpListener(IPAddress.Loopback, 0);
            printer.Start();
            var received = new MemoryStream();
            // Accepts a single connection and copies it until the sender closes it, so the test
            // waits for the whole job.
            var reading = Task.Run(() => { using (var client = printer.AcceptTcpClient()) client.GetStream().CopyTo(received); });
            print(((IPEndPoint)printer.LocalEndpoint).Port.ToString());
            // Fails the test if no complete print arrives within 10 seconds.
            Assert.True(reading.Wait(10000));
            printer.Stop();
            // The printer bytes are decoded as GBK text so that Chinese names can be matched.
            return Encoding.GetEncoding("GBK").GetString(received.ToArray());
        }

        /// <summary>
        /// The member search reaches the cloud call ExactFindMember, which refuses it, and that
        /// refusal comes back as ResultCode 0.
        /// </summary>
        [Fact]
        public void MemberSearchEndsAtTheCloudsRefusal()
        {
            var reply = _shop.Pad("SearchMembers", new { Keyword = "13900000001" });
            Assert.Equal(0, (int)reply["ResultCode"]);
            Assert.Contains("ExactFindMember", (string)reply["Message"]);
        }

        [Fact]
        public void OnlinePayIsRecordedAndReportedUnpaid()
        {
            long order = _shop.Open(18);
            _shop.Ok("DoOrder", DoOrder(order, "online-1", new DishLine(1, 1)));

            // The bar-code payment is stored at once, with its amount and main table 18, before
            // the gateway answers.
            long pay = (long)_shop.Ok("BeginOnlinePay", new { OrderId = order, ThirdPaymentType = 2, PaymentPatternId = 5, Amount = 38, BarCode = "134567890123456789" })["PayResult"];
            Assert.Equal("38.0000 18", Row("SELECT CONCAT(trade_money,' ',main_table_id) FROM consumption_online_pay WHERE consumption_online_pay_id=" + pay));

            // The payment runs in the background; the gateway's answer reaches the pad when it asks for the result.
            JToken result = null;
            // Polls every 200 ms, up to 50 times (about 10 s), while the status is still 1. The
            // test then expects a status other than 3, with an error message.
            for (int i = 0; i < 50 && (result == null || (int)result["Status"] == 1); i++)
            {
                Thread.Sleep(200);
                result = _shop.Ok("CheckOnlinePayResult", new { OnlinePayId = pay });
            }
            Assert.NotEqual(3, (int)result["Status"]);
            Assert.False(string.IsNullOrEmpty((string)result["ErrMsg"]), result.ToString());
        }

        /// <summary>
        /// The coupon check ends at the cloud call CouponPrepare, which refuses it with ResultCode
        /// 0.
        /// </summary>
        [Fact]
        public void GrouponCheckEndsAtTheCloudsRefusal()
        {
            long order = _shop.Open(19);
            _shop.Ok("DoOrder", DoOrder(order, "groupon-1", new DishLine(1, 1)));

            var reply = _shop.Pad("CheckGrouponCode", new { PaymentPatternId = 6, Code = "123456789012", OrderId = order, ThirdPaymentType = 4 });
            Assert.Equal(0, (int)reply["ResultCode"]);
            Assert.Contains("CouponPrepare", (string)reply["Message"]);
        }

        /// <summary>
        /// The recharge-present lookup is refused by the cloud in the same way, with the call name
        /// in the message.
        /// </summary>
        [Fact]
        public void RechargePresentEndsAtTheCloudsRefusal()
        {
            var reply = _shop.Pad("GetRechargePresent", new { Amount = 100, CardId = 1 });
            Assert.Equal(0, (int)reply["ResultCode"]);
            Assert.Contains("GetRechargePresent", (string)reply["Message"]);
        }

        /// <summary>
        /// Builds a classic DoOrder body. Lines are numbered 1, 2, … in the order given, and the
        /// dishes are serialized into DishInfo as a JSON string.
        /// </summary>
        private static object DoOrder(long order, string token, params DishLine[] dishes)
        {
            return new { OrderToken = token, DiningOrderIds = order.ToString(), DishInfo = JsonConvert.SerializeObject(dishes.Select((d, i) => new { OrderDishId = i + 1, d.DishId, d.DishNum, d.DishPortionsId })) };
        }

        // A dish line as the pads price it themselves from the base data (sale scheme 1).
        private static object PadDish(long order, int dishId, string name, decimal num, int unit, decimal price, int type)
        {
            // OrderDishId is 9000 + dishId, so the ids stay unique only while each dish appears
            // once in a call. All prices are set to the one price given, and all discounts to 100.
            return new { OrderDishId = 9000 + dishId, DishId = dishId, DishName = name, DishNum = num, DishPortionsId = unit, DiningOrderId = order, SalePrice = price,
                DishPriceOrg = price, MemberPrice = price, SpecialPrice = price, Discount = 100, NormalDiscount = 100, MemberDiscount = 100, PriceType = 1, PriceOfferId = 1, DishTypeId = type };
        }

        /// <summary>
        /// Single throws unless the menu holds exactly one entry with that dish id.
        /// </summary>
        private static JToken Dish(JToken menu, int dishId)
        {
            return menu["DishList"].Single(d => (int)d["DishId"] == dishId);
        }

        /// <summary>
        /// Reverses the base-data encoding: Base64, then Zstd, then MessagePack into the response
        /// type. Its Request is what the test sends back for the second call.
        /// </summary>
        private PadV2Responses.GetBaseDataResponse BaseData(PadV2Requests.PadGetBaseDataRequest request)
        {
            var data = CompressUtil.UnCompressByZstd(Convert.FromBase64String((string)_shop.Ok("PadGetBaseData", request)));
            return data.MessagePackDeserialize<PadV2Responses.GetBaseDataResponse>();
        }

        /// <summary>
        /// Same decoding for endpoints that return compressed JSON text, read as UTF-8.
        /// </summary>
        private static string Unzip(string data)
        {
            return Encoding.UTF8.GetString(CompressUtil.UnCompressByZstd(Convert.FromBase64String(data)));
        }

        private static string ServerLog()
        {
            // Opens each API_*.txt under the test's Log folder with FileShare.ReadWrite, so files
            // the server still holds open can be read, and joins them all into one text.
            return string.Concat(Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log"), "API_*.txt")
                .Select(f => { using (var r = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) return r.ReadToEnd(); }));
        }

        /// <summary>
        /// Converts the scalar to text. A null result comes back as an empty string, so a missing
        /// row reads as "".
        /// </summary>
        private string Row(string sql)
        {
            return Convert.ToString(_shop.Scalar(sql));
        }

        /// <summary>
        /// One classic order line. The unit defaults to 1 when none is given.
        /// </summary>
        private class DishLine
        {
            public DishLine(int dishId, decimal dishNum, int unit = 1)
            {
                DishId = dishId;
                DishNum = dishNum;
                DishPortionsId = unit;
            }

            public int DishId { get; }
            public decimal DishNum { get; }
            public int DishPortionsId { get; }
        }

        /// <summary>
        /// The call is made over raw HTTP so the SessionID header can be set by hand. An unknown
        /// session gets the ShopCode but no Key, while the fixture's device session gets the Key.
        /// </summary>
        [Fact]
        public void BnShopConfigInfoGivesTheShopKeyToALoggedInSessionOnly()
        {
            Func<string, JToken> get = session =>
            {
                var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + DALLALIN.RMS.Services.ServerHostService.WebAPIPort + "/PadApi/GetBnShopConfigInfo");
                // The reply can be gzip-compressed, and this setting unpacks it before it is
                // parsed.
                request.AutomaticDecompression = DecompressionMethods.GZip;
                request.Headers.Add("SessionID", session);
                request.Headers.Add("Cyterel-Header", "DeviceId=" + ShopServer.Device + ";DeviceType=1");
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    return JObject.Parse(reader.ReadToEnd())["Data"];
                }
            };
            var anonymous = get("not-logged-in");
            Assert.Equal("86000000010001", (string)anonymous["ShopCode"]);
            Assert.Null((string)anonymous["Key"]);
            Assert.Equal("7c9e2f4a1b6d4e8f9a3c5b7d1e2f4a6c", (string)get(ShopServer.Device)["Key"]);
        }

        /// <summary>
        /// The right password returns staff 1001. A wrong one is refused with ResultCode 0 and the
        /// 用户名或密码错误！ message.
        /// </summary>
        [Fact]
        public void CheckUserRoleWantsTheLoginPassword()
        {
            Assert.Equal(1001, (long)_shop.Ok("PadCheckUserRole", new { LoginName = "8001", Password = "123456", Operation = (int)POSSystem.Operation.取消整单 })["StaffId"]);
            var reply = _shop.Pad("PadCheckUserRole", new { LoginName = "8001", Password = "654321", Operation = (int)POSSystem.Operation.取消整单 });
            Assert.Equal("0 用户名或密码错误！", (int)reply["ResultCode"] + " " + (string)reply["Message"]);
        }
    }
}
