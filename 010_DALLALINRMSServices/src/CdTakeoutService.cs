/*
 * Turns a stored third-party takeout order into a cashier order, and can reverse it later. The
 * constructor loads the stored takeout record, any cashier order already linked to it, and the
 * dish list. That list comes from the cashier order, or else from the record's JSON products
 * converted through a dish mapping table. Settle works inside one database transaction: it opens a
 * snack order on the default takeout table, attaches the dishes and pays the full amount with a
 * payment pattern chosen by source type, then records a delivery and prints kitchen tickets. After
 * committing it confirms acceptance through the takeout API. CancelOrder and BeginRefund reverse a
 * linked order in one transaction through ToSettle and a snack return, and every public method
 * relies on the DbOrder, RMSOrder and Dishes values filled at construction.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using LeShuaPay;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.CanDao;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    public class CdTakeoutService
    {
        /// <summary>
        /// Lunch box dish and portion read from configuration; the meal fee becomes a real dish
        /// line only when both are non-null, otherwise it becomes a hand-made line or an error.
        /// </summary>
        private DishInfo _dishBox = null;
        private DishPortionsInfo _dishBoxUnit = null;
        /// <summary>
        /// When true, products whose base dish or portion cannot be found become hand-made lines
        /// instead of throwing, and a missing lunch box setup is tolerated; the single-argument
        /// constructor passes true.
        /// </summary>
        private bool _convertDishNoError = false;

        public CdTakeoutOrderInfo DbOrder { set; get; }
        public List<OrderDishViewModel> Dishes { set; get; }
        public DiningOrderInfo RMSOrder { set; get; }

        /// <summary>
        /// Reloads the record by its OrderId rather than using the passed object, with lenient dish
        /// conversion.
        /// </summary>
        public CdTakeoutService(CdTakeoutOrderInfo order) : this(order.OrderId, true)
        {
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the API service exists before any
        /// loading happens.
        /// </summary>
        private CanDaoApiService _takeoutApiService = CanDaoApiService.CreateService();

        /// <summary>
        /// The order of loading matters: the lunch box must be read before LoadDishes, which uses
        /// it, and RMSOrder must be loaded first because the linked-order branch of LoadDishes
        /// needs its BusinessDate. Throws a MessageException when no stored record matches orderId.
        /// </summary>
        public CdTakeoutService(string orderId, bool convertDishNoError)
        {
            _convertDishNoError = convertDishNoError;
            LoadLunchDishBox();
            DbOrder = CdTakeoutBiz.Instance.GetByThirdOrderId(orderId);
            if (DbOrder == null)
                throw new MessageException("未找到饿了么订单");
            LoadRMSOrder();
            LoadDishes();
        }

        private void LoadLunchDishBox()
        {
            // The value is read as "dishId,portionId", so "101, 7" yields dish 101 and portion 7;
            // a non-numeric part becomes 0.
            string dish = ROMConfig.TakeoutLunchBoxDishAndUnitId;
            if (string.IsNullOrWhiteSpace(dish))
                return;
            // A value without a comma throws on the second index before any lookup, and the catch
            // then leaves both fields null.
            try
            {
                int dishId = TryConvertUtil.ToInt(dish.Split(',')[0].Trim(), 0);
                int dishUintId = TryConvertUtil.ToInt(dish.Split(',')[1].Trim(), 0);
                _dishBox = DishBiz.Instance.GetDish(dishId);
                _dishBoxUnit = DishDealBiz.Instance.GetPortionsById(dishUintId);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 加载收银的订单
        /// </summary>
        private void LoadRMSOrder()
        {
            if (DbOrder == null)
                return;
            // With no linked cashier order RMSOrder stays null, which CancelOrder treats as
            // nothing to reverse.
            if (DbOrder.DiningOrderId > 0)
            {
                RMSOrder = OrderBiz.Instance.GetOrderIncludeHistory(DbOrder.DiningOrderId);
            }
        }

        /// <summary>
        /// 加载菜品
        /// </summary>
        private void LoadDishes()
        {
            if (DbOrder == null)
                return;
            // No cashier order yet, so the dishes are built from the stored JSON products.
            if (DbOrder.DiningOrderId <= 0)
            {
                Dishes = GetFromOrderDishes();
                return;
            }
            // If the linked order could not be loaded, Dishes stays null.
            if (RMSOrder != null)
                Dishes = OrderBiz.Instance.GetOrderDishesByOrderId(DbOrder.DiningOrderId, RMSOrder.BusinessDate);
        }

        /// <summary>
        /// 结算
        /// </summary>
        public PrintGridDTO<long> Settle()
        {
            // Filled through the out parameter of SaveTakeoutOrder and used afterwards for kitchen
            // printing.
            PrtOrderCollection print = null;
            PrintGridDTO<long> collect = null;
            PaymentPatternInfo pay = null;
            var paylist = PaymentPatternBiz.Instance.FindPaymentPatternList();

            // Source 20 needs an enabled pattern of type 128 with third type 9, and sources 21 and
            // 31 need third type 8. Any other source uses the configured pattern id, then the
            // first pattern of type 1.
            if (DbOrder.FromType == 20)
                pay = paylist.Find(o => o.PaymentPatternType == 128 && o.ThirdPaymentType == 9 && o.IsEnable == 1);
            else if (DbOrder.FromType == 21 || DbOrder.FromType == 31)
                pay = paylist.Find(o => o.PaymentPatternType == 128 && o.ThirdPaymentType == 8 && o.IsEnable == 1);
            else//外卖(大鱼)选择配置中的收款方式
            {
                var sysmapping = new SystemKeyValueCollect();
                var ppid = sysmapping.GetCanDaoPaymentId();
                if (ppid > 0)
                    pay = paylist.Find(o => o.PaymentPatternId == ppid);
                if (pay==null)
                    pay = paylist.Find(o => o.PaymentPatternType == 1);
                if (pay == null)
                    throw new MessageException("未找到餐道的结算方式");
            }

            // Covers the first two branches, which set no fallback.
            if (pay == null)
                throw new MessageException("未找到饿了么代收或美团代收的付款方式");
            // An already linked order is not settled again. Only acceptance is repeated, the
            // existing order id is returned with no print results, and an API failure here is
            // raised to the caller.
            if (DbOrder.DiningOrderId > 0)
            {
                try
                {
                    _takeoutApiService.ExtAcceptOrder(DbOrder.OrderId.ToBigInt());
                }
                catch (Exception err)
                {
                    LogUtil.Error("确认接单错误", err);
                    throw new MessageException("接单错误");
                }
                return new PrintGridDTO<long>(DbOrder.DiningOrderId, new List<LocalPrintReturnResult>());
            }

            DiningTableInfo table = TableBiz.Instance.GetDefaultThirdTakeoutSnackTable();
            if (table == null)
                throw new MessageException("未定义快餐餐台");
            try
            {
                // Everything from creating the snack order through kitchen printing shares this
                // transaction, so any exception undoes the order, the status change on the takeout
                // record and the delivery together.
                DbUtil.DataManager.BeginTransaction();
                long orderId = ConsumptionSettle.CreateSanckOrder(table.DiningTableId, false);
                ConsumptionSettle settle = new ConsumptionSettle(orderId);
                settle.NeedSmall = false;
                settle.NeedFullCutAmount = false;
                settle.Mode = SettleMode.FoodPlatformOrder;
                // Dishes is repointed at the new order id before being added; it must be non-null
                // here, which holds when LoadDishes took the products branch.
                Dishes.ForEach(o => o.DiningOrderId = orderId);
                settle.MainOrder.AllDishes.AddRange(Dishes);
                // InitSettle applies the delivery fee and the discount and recalculates, so
                // TotalObligationAmount afterwards is the amount paid in full below.
                InitSettle(ref settle);
                // The pattern found in the full list must also be offered among this settlement's
                // payment items.
                var payItem = settle.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == pay.PaymentPatternId);
                if (payItem == null)
                    throw new MessageException("未找到饿了么代收的付款方式");
                settle.SelectPaymentItem(payItem);
                // A fixed remark is attached only when PayType is 1.
                settle.PaymentAmount(settle.TotalObligationAmount, DbOrder.PayType == 1 ? "货到付款" : "");
                collect = settle.SaveTakeoutOrder(0, null, false, true, out print);
                //更新第三方订单状态
                DbOrder.RmsOrderStatus = 1;
                DbOrder.DiningOrderId = orderId;
                CdTakeoutBiz.Instance.Update(DbOrder, "RmsOrderStatus,DiningOrderId");
                //订单来源-第三方来源
                //消费数据额外信息的来源
                if (DbOrder.FromType == 20)
                    settle.MainOrder.Order.OrderSource = 5;
                else if (DbOrder.FromType == 21 || DbOrder.FromType == 31)
                    settle.MainOrder.Order.OrderSource = 4;
                else
                    settle.MainOrder.Order.OrderSource = 20;
                settle.MainOrder.Order.ThirdOrderId = DbOrder.OrderId;
                settle.MainOrder.Order.SnackType = 3;
                // The take number prefers ThirdSn and falls back to Sn when ThirdSn is blank.
                settle.MainOrder.Order.SnackTakeNumber = string.IsNullOrWhiteSpace(DbOrder.ThirdSn) ? DbOrder.Sn : DbOrder.ThirdSn;
                OrderBiz.Instance.UpdateOrder(settle.MainOrder.Order);
                // CreateDelivery throws when a delivery for this third order and type already
                // exists, which rolls back the whole transaction.
                CreateDelivery(settle);

                // When the configuration settles takeout orders on sending, the order is left
                // unsettled here.
                if (!new SystemKeyValueCollect().IsTakeoutSettleForSent())
                    settle.SubmitSettle();

                if (print != null)
                {
                    var kitchen = BusinessService.Instance.PrintKitBill(print, true, false);
                    // Kitchen print results replace the list in collect, keeping the same order
                    // id.
                    collect = new PrintGridDTO<long>(collect.Data, kitchen);
                }
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception err)
            {
                LogUtil.Error("处理订单错误！订单数据：" + JsonConvert.SerializeObject(DbOrder), err);
                DbUtil.DataManager.RollbackTransaction();
                throw err;
            }
            // Acceptance is confirmed only after commit; a failure is only logged, and the local
            // order stays created.
            try
            {
                _takeoutApiService.ExtAcceptOrder(DbOrder.OrderId.ToBigInt());
            }
            catch (Exception err)
            {
                LogUtil.Error("确认接单错误", err);
            }
            return collect;
        }

        /// <summary>
        /// 转到结算
        /// </summary>
        public void ToSettle()
        {
            // Requires RMSOrder to be loaded; an order with status 99 is left as it is.
            if (RMSOrder.OrderStatus != 99)
            {
                ConsumptionSettle settle = new ConsumptionSettle(RMSOrder.OrderId);
                settle.NeedSmall = false;
                settle.NeedFullCutAmount = false;
                settle.Mode = SettleMode.FoodPlatformOrder;
                InitSettle(ref settle);
                //消费数据额外信息的来源
                settle.MainOrder.Order.OrderSource = 20;
                if (DbOrder.FromType == 20)
                    settle.MainOrder.Order.OrderSource = 5;
                else if (DbOrder.FromType == 21 || DbOrder.FromType == 31)
                    settle.MainOrder.Order.OrderSource = 4;
                settle.MainOrder.Order.ThirdOrderId = DbOrder.OrderId;
                settle.MainOrder.Order.SnackType = 3;
                settle.SubmitSettle();
            }
        }

        /// <summary>
        /// 创建配送
        /// </summary>
        /// <param name="settle"></param>
        private void CreateDelivery(ConsumptionSettle settle)
        {
            // DeliveryFee copies settle.ServiceFee, which InitSettle set to the order's delivery
            // fee plus DeliveryDisTotalPrice.
            TakeoutDeliveryInfo delivery = new TakeoutDeliveryInfo()
            {
                CreatedBy = settle.EnterOrder.Order.CreatedBy,
                CreatedOn = RMSDateTime.Now,
                DeliveryEndTime = Consts.NullDateTime,
                DeliveryFee = settle.ServiceFee,
                DeliveryManId = 0,
                DeliveryStartTime = Consts.NullDateTime,
                DeliveryStatus = 1,
                DeliveryTime = DbOrder.SendTime,
                RecipientAddress = DbOrder.Address,
                RecipientName = DbOrder.Name,
                RecipientPhone = DbOrder.Phone,
                RmsOrderId = settle.EnterOrder.Order.OrderId,
                StatusCode = 1,
                ThirdOrderId = DbOrder.OrderId,
                ThirdTakeoutType = GetDeliveryThirdTakeoutType(DbOrder.FromType),
                TakeoutDeliveryId = SnowFlakeUtil.GetId()
            };
            // One delivery per third order id and takeout type; a second attempt fails with a
            // message.
            if (TakeoutDeliveryBiz.Instance.Exists(delivery.ThirdOrderId, delivery.ThirdTakeoutType))
                throw new MessageException("下单失败，单据已处理");
            TakeoutDeliveryBiz.Instance.Create(delivery);
        }

        /// <summary>
        /// 获取配送第三方类型
        /// </summary>
        /// <param name="fromType">订单来源，饿了么和美团，其他为其他类型</param>
        /// <returns></returns>
        public static int GetDeliveryThirdTakeoutType(int fromType)
        {
            // For example fromType 31 gives 4, 20 gives 5, and 0 gives 6.
            int takeoutType = 6;//其他类型
            if (fromType == 20)
                takeoutType = 5;
            else if (fromType == 21 || fromType == 31)
                takeoutType = 4;
            return takeoutType;
        }

        /// <summary>
        /// 固定餐厅菜品
        /// </summary>
        private List<OrderDishViewModel> FixedDishes(List<OrderDishViewModel> dishes)
        {
            // Works on a deep copy so the caller's list is untouched. Package children are skipped
            // in the main loop and re-added right after their package head from
            // CalculatePackageSubDishPrice.
            List<OrderDishViewModel> copyDishes = ObjectCopyUtil.DeepCloneByEmit(dishes);
            List<OrderDishViewModel> newDishes = new List<OrderDishViewModel>();
            foreach (OrderDishViewModel dish in copyDishes)
            {
                if (dish.IsPackageDishChild)
                    continue;
                newDishes.Add(dish);
                if (dish.IsMainPackage)
                {
                    List<OrderDishViewModel> subDishes = copyDishes.GetPackageChildDishes(dish.OrderDishId);
                    foreach (OrderDishViewModel subDish in subDishes)
                    {
                        // Each child's original price is reset to the default portion price of its
                        // base dish, when that dish and portion exist.
                        var baseDish = DishBiz.Instance.FindDishViewList().Find(t => t.Dish.DishId == subDish.DishId);
                        if (baseDish != null)
                        {
                            var secUnit = baseDish.Portions.Find(t => t.IsDefault);
                            if (secUnit != null)
                                subDish.DishPriceOrg = secUnit.Price;
                        }
                    }
                    // The package head's cooking price becomes the sum of its children's cooking
                    // prices, e.g. 1 and 2 give 3.
                    dish.CookingPrice = dish.ActualCookingPrice = subDishes.Sum(o=>o.CookingPrice);
                    newDishes.AddRange(OrderBiz.Instance.CalculatePackageSubDishPrice(dish, subDishes));
                }
                // Amounts are recalculated for every top-level line, package or not.
                OrderBiz.Instance.CalculateDishInfoAmount(dish);
            }
            return newDishes;
        }

        /// <summary>
        /// 初始化结算
        /// </summary>
        /// <param name="settle"></param>
        private void InitSettle(ref ConsumptionSettle settle)
        {
            settle.NeedSmall = false;
            settle.NeedFullCutAmount = false;
            // Service fee is the delivery fee plus DeliveryDisTotalPrice, e.g. 6 and 2 give 8;
            // LastServiceFee is kept equal to it.
            settle.MainOrder.ServiceFee = DbOrder.DeliveryFee + DbOrder.DeliveryDisTotalPrice;
            settle.MainOrder.LastServiceFee = DbOrder.DeliveryFee + DbOrder.DeliveryDisTotalPrice;

            var total = default(decimal);
            // The discount is taken as a positive full-cut amount whatever its stored sign, so
            // -3.5 and 3.5 both give 3.5.
            total = Math.Abs(DbOrder.DiscountTotalPrice);
            settle.Consumption.FullCutAmount = total;
            settle.MainOrder.Order.FullCutAmount = total;
            settle.SmallAmount = 0;

            // Both recalculations run after the fees and discount are set so the totals include
            // them.
            settle.CalculateOrderProperty();
            settle.RefreshAllAmount();
        }

        /// <param name="refund"> 退款对象存在是要同意退款，不存在是取消订单 </param>
        public void CancelOrder(int reasonId, CdTakeoutOrderRefundInfo refund = null)
        {
            //收银订单没有创建
            if (refund == null)
            {
                // Without a refund, a cancel proceeds only when a cashier order is loaded, linked
                // and marked processed (status 1); otherwise it returns silently.
                if (RMSOrder == null || DbOrder.DiningOrderId <= 0 || DbOrder.RmsOrderStatus != 1)
                    return;
            }
            else
            {
                // The platform refund is agreed first; if that call fails nothing local has
                // changed and a MessageException is raised.
                try
                {
                    _takeoutApiService.AgreeRefund(refund.OrderId.ToBigInt());
                }
                catch (Exception err)
                {
                    LogUtil.Error("同意退款错误", err);
                    throw new MessageException("退意退款失败！");
                }

                // A refund with HandleStatus above 1 is treated as already handled locally, so
                // only the API call is made.
                if (refund.HandleStatus > 1)
                    return;
            }

            try
            {
                // Settling, marking the refund handled, the snack return and status 3 are
                // committed together or not at all.
                DbUtil.DataManager.BeginTransaction();
                ToSettle();
                if (refund != null)
                {
                    refund.HandleStatus = 2;
                    CdTakeoutBiz.Instance.Update(refund, "HandleStatus");
                }
                // Needs a current user in ServiceContext; its staff id is recorded on the return.
                ConsumptionSettle.SubmitSettleBySnackReturnOrder(RMSOrder.OrderId, reasonId, (int)ServiceContext.Current.User.StaffId);
                DbOrder.RmsOrderStatus = 3;
                CdTakeoutBiz.Instance.Update(DbOrder, "RmsOrderStatus");
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception err)
            {
                LogUtil.Error("处理退款错误！", err);
                // Failures are logged, rolled back and rethrown, so the caller sees when the local
                // return failed.
                DbUtil.DataManager.RollbackTransaction();
                throw;
            }
        }

        public void BeginRefund(int reasonId)
        {
            // Only a refund not yet handled is taken; with none a MessageException is raised.
            CdTakeoutOrderRefundInfo refund = CdTakeoutBiz.Instance.GetUnHandleRefundByThirdOrderId(DbOrder.OrderId);
            if (refund == null)
                throw new MessageException("没有退款申请记录");
            CancelOrder(reasonId, refund);
        }

        /// <summary>
        /// 从Order表中菜品转换
        /// </summary>
        /// <returns></returns>
        private List<OrderDishViewModel> GetFromOrderDishes()
        {
            // A null or empty product list yields no product lines, leaving only a possible box
            // fee line.
            var carts = JsonConvert.DeserializeObject<List<GetOrderResult.Product>>(DbOrder.Products);
            var allDishes = new List<OrderDishViewModel>();
            var allBaseDishes = DishBiz.Instance.FindDishViewList();
            // Mapping set 1 links third-party dish and unit ids to local dish and portion ids.
            var dishMapping = JuTakeoutBiz.Instance.FindDishMapping(1);
            if (carts != null && carts.Count > 0)
            {
                foreach (var cart in carts)
                {
                    var dishList = ConvertToOrderDishViewModel(cart, dishMapping, allBaseDishes);
                    // A product with nested products is a package. Its first converted line
                    // becomes the head (DishProperty 5), and every nested line becomes a child
                    // (DishProperty 2) linked through BelongOrderDishId.
                    if (cart.products != null && cart.products.Count > 0)
                    {
                        var taocan = dishList[0];
                        taocan.DishProperty = 5;
                        allDishes.Add(taocan);
                        foreach (var product in cart.products)
                        {
                            var taocancait = ConvertToOrderDishViewModel(product, dishMapping, allBaseDishes);
                            foreach (var t in taocancait)
                            {
                                t.DishProperty = 2;
                                t.BelongOrderDishId = taocan.OrderDishId;
                                allDishes.Add(t);
                            }
                        }
                        continue;
                    }
                    allDishes.AddRange(dishList);
                }
            }
            // A positive meal fee adds one box line priced at MealFee with no cooking price.
            if (DbOrder.MealFee > 0)
            {
                if (_dishBox == null || _dishBoxUnit == null)
                {
                    // In strict mode a missing box setup stops conversion; in lenient mode a
                    // hand-made line without a dish id is added.
                    if (!_convertDishNoError)
                        throw new MessageException("未设置餐盒对应的商品或设置的餐盒商品不存在");

                    OrderDishViewModel dish_N = new OrderDishViewModel()
                    {
                        DishProperty = 1,
                        DishName = "餐盒费",
                        DishPortions = "个",
                        IsConfirmWeight = 1,
                        Discount = 100,
                        MemberDiscount = 100,
                        NormalDiscount = 100,
                        DishNum = 1
                    };
                    dish_N.CookingPrice = dish_N.ActualCookingPrice = 0;
                    dish_N.SpecialPrice = dish_N.DishPriceOrg = DbOrder.MealFee;
                    dish_N.MemberPrice = dish_N.SalePrice = DbOrder.MealFee;
                    allDishes.Add(dish_N);
                }
                else
                {
                    OrderDishViewModel boxDish = null;
                    // The box line is cloned from the first line so it keeps that line's
                    // order-level fields, then its dish, portion, requests and prices are
                    // overwritten; at least one line must exist here.
                    boxDish = ObjectCopyUtil.DeepCloneByEmit(allDishes[0]);
                    boxDish.DishName = "餐盒费";
                    boxDish.DishId = _dishBox.DishId;
                    boxDish.PackageDishId = 0;
                    boxDish.DishProperty = 1;
                    boxDish.DishNum = 1m;
                    boxDish.DishRequestList = new List<OrderDishRequestMappingInfo>();
                    boxDish.DishPortionsId = _dishBoxUnit.DishPortionsId;
                    boxDish.DishPortions = _dishBoxUnit.DishPortionsName;
                    boxDish.NormalDiscount = boxDish.MemberDiscount = boxDish.Discount = new decimal(100);
                    boxDish.CookingPrice = boxDish.ActualCookingPrice = 0;
                    boxDish.SpecialPrice = boxDish.DishPriceOrg = DbOrder.MealFee;
                    boxDish.MemberPrice = boxDish.SalePrice = DbOrder.MealFee;
                    OrderBiz.Instance.CalculateDishInfoAmount(boxDish);
                    if (boxDish != null)
                        allDishes.Add(boxDish);
                }
            }
            // FixedDishes then reprices package children and recalculates amounts on every line.
            allDishes = FixedDishes(allDishes);
            return allDishes;
        }

        /// <summary>
        /// 换换为扫码点菜的菜品
        /// </summary>
        /// <param name="product"></param>
        /// <param name="dishMapping"></param>
        /// <param name="baseDishes"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        private List<OrderDishViewModel> ConvertToOrderDishViewModel(GetOrderResult.Product product, List<JuTakeoutDishMappingInfo> dishMapping, List<DishViewModel> baseDishes)
        {
            List<OrderDishViewModel> allDishes = new List<OrderDishViewModel>();
            int thirdDishId = product.pid;
            List<CanDaoUnitInfo> units = new List<CanDaoUnitInfo>();
            // Each requirement becomes one unit with its own count, starting at the product price.
            if (product.listRequirements != null)
            {
                decimal totalNum = default(decimal);
                foreach (var item in product.listRequirements)
                {
                    var unit = new CanDaoUnitInfo();
                    unit.Num = item.num;
                    unit.Price = product.price;
                    var jiajia = product.realTimePrice;
                    unit.Cookings = new List<CanDaoCookings>();
                    // The count is cumulative. Once it exceeds product.num, the standard option
                    // search is skipped and the unit keeps product.price and Id 0. For example,
                    // with num 2 and requirements of 1 and 2, the second reaches 3 and is skipped.
                    totalNum += item.num;

                    foreach (var p in item.propertys)
                    {
                        if (totalNum > product.num) continue;
                        if (p.items != null && p.items.Count > 0)
                        {
                            var option = p.items[0];
                            // The first property whose first option is standard sets the unit id
                            // and name, and its price becomes that option's price plus the
                            // product's realTimePrice.
                            if (option.isStandardType)
                            {
                                unit.Id = option.uid;
                                unit.Name = option.name;
                                unit.Price = option.realTimePrice + jiajia;
                                break;
                            }
                        }
                    }
                    // Every non-standard option, whatever the count, becomes a cooking with its
                    // own price.
                    foreach (var p in item.propertys)
                    {
                        if (p.items != null && p.items.Count > 0)
                            p.items.ForEach(option =>
                            {
                                if (!option.isStandardType)
                                    unit.Cookings.Add(new CanDaoCookings() { Name = option.name, Price = option.realTimePrice });
                            });
                    }
                    units.Add(unit);
                }
            }
            else if (product.listRequirements == null || product.listRequirements.Count == 0)
            {
                // With no requirements there is one unit with Id 0, so the mapping must use "0" as
                // the third unit id. A non-null empty list takes the first branch and yields no
                // units.
                units.Add(new CanDaoUnitInfo { Num = product.num, Price = product.realTimePrice });
            }

            foreach (var unit in units)
            {
                string uid = unit.Id.ToString();
                // The lookup matches both the third dish id and the unit id as strings. A missing
                // mapping throws in both modes.
                var mInfo = dishMapping.Find(o => o.ThirdDishId == thirdDishId.ToString() && o.ThirdUnitId == uid);
                if (mInfo == null)
                {
                    throw new MessageException("商品[" + product.name + "-" + unit.Name + "]没有映射！");
                }
                var dish = baseDishes.Find(t => t.Dish.DishId == mInfo.DishId);
                var portion = dish?.Portions.Find(t => t.PortionsId == mInfo.UnitId);
                if (dish == null || portion == null)
                {
                    // Lenient mode adds a hand-made line named after the product, with the unit
                    // name as its portion and only cooking prices set.
                    if (_convertDishNoError)
                    {
                        var dishName = unit.Name;
                        OrderDishViewModel orderDishView = new OrderDishViewModel()
                        {
                            DishProperty = 1,
                            DishName = product.name,
                            DishPortions = dishName,
                            IsConfirmWeight = 1,
                            Discount = 100,
                            MemberDiscount = 100,
                            NormalDiscount = 100,
                            DishNum = unit.Num
                        };
                        CreateHandDishCooking(orderDishView, unit.Cookings);
                        allDishes.Add(orderDishView);
                        continue;
                    }
                    else
                    {
                        throw new MessageException("商品[" + product.name + "-" + unit.Name + "]数据不存在！");
                    }
                }
                var tmpDishes = BusinessService.Instance.OrderDish(dish.ToDishPriceModel(), portion.PortionsId, unit.Num);

                // With nested products or a single returned line, only the first line is kept and
                // priced at the unit price. Otherwise the line at index 1 gets the cookings and
                // every returned line is added.
                if ((product.products != null && product.products.Count > 0) || tmpDishes.Count == 1)
                {
                    var orderDishView = tmpDishes[0];
                    // The cooking price is taken from the requests OrderDish produced and
                    // recomputed if cookings are appended below.
                    orderDishView.CookingPrice = orderDishView.ActualCookingPrice = orderDishView.DishRequestList.Sum(t => t.RequestNum * t.RequestPrice);
                    if (tmpDishes.Count > 0)
                        orderDishView = tmpDishes[0];
                    orderDishView.IsConfirmWeight = 1;
                    orderDishView.Discount = orderDishView.MemberDiscount = orderDishView.NormalDiscount = new decimal(100);

                    // The third-party unit price overrides the base dish prices, with every
                    // discount at 100.
                    orderDishView.SpecialPrice = orderDishView.DishPriceOrg = unit.Price;
                    orderDishView.MemberPrice = orderDishView.SalePrice = unit.Price;
                    CreateHandDishCooking(orderDishView, unit.Cookings);
                    OrderBiz.Instance.CalculateDishInfoAmount(orderDishView);
                    allDishes.Add(orderDishView);
                }
                else
                {
                    var orderDishView = tmpDishes[1];
                    CreateHandDishCooking(orderDishView, unit.Cookings);
                    orderDishView.CookingPrice = orderDishView.ActualCookingPrice = orderDishView.DishRequestList.Sum(t => t.RequestPrice * t.RequestNum);
                    OrderBiz.Instance.CalculateDishInfoAmount(orderDishView);
                    allDishes.AddRange(tmpDishes);
                }
            }
            return allDishes;
        }

        /// <summary>
        /// Each cooking is appended as a free-text request with count 1. The cooking price is then
        /// the sum of price times count across the whole list, including requests already present.
        /// For example, an existing request of 2 × 1 plus a new cooking of 3 gives 5.
        /// </summary>
        private void CreateHandDishCooking(OrderDishViewModel orderDishView, List<CanDaoCookings> cookies)
        {

            if (cookies != null && cookies.Count > 0)
            {
                if (orderDishView.DishRequestList == null)
                    orderDishView.DishRequestList = new List<OrderDishRequestMappingInfo>();
                foreach (var cook in cookies)
                {
                    orderDishView.DishRequestList.Add(new OrderDishRequestMappingInfo()
                    {
                        MappingId = SnowFlakeUtil.GetId(),
                        OrderDishId = orderDishView.OrderDishId,
                        RequestId = 0,
                        RequestName = cook.Name.Trim(),
                        RequestNum = 1,
                        RequestPrice = cook.Price,
                        ReturnRequestNum = 0,
                        StatusCode = 1
                    });
                    orderDishView.CookingPrice = orderDishView.ActualCookingPrice = orderDishView.DishRequestList
                        .Sum(t => t.RequestPrice * t.RequestNum);
                }
            }
        }

        /// <summary>
        /// One priced portion line parsed from a product: its count, standard option id and name
        /// (Id 0 when none was chosen), unit price and cookings.
        /// </summary>
        private class CanDaoUnitInfo
        {
            public decimal Num { get; set; }
            public long Id { get; set; }
            public string Name { get; set; }
            public decimal Price { get; set; }
            public List<CanDaoCookings> Cookings { get; set; }
        }

        /// <summary>
        /// A non-standard option carried as a named cooking with its own price.
        /// </summary>
        private class CanDaoCookings
        {
            public string Name { get; set; }
            public decimal Price { get; set; }
        }
    }
}
