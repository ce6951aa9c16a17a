/*
 * Turns one takeout order from the third-party channel, held as a WemallTakeoutOrderInfo record,
 * into a restaurant snack order, and later cancels that order. The constructor loads four things
 * in a fixed order: the configured lunch-box dish, the channel record, any linked restaurant
 * order, and then the dish lines, which depend on the first three. Settle creates the restaurant
 * order, its payment, a delivery record and the kitchen print inside one database transaction,
 * then confirms receipt with the channel. CancelOrder settles, reverses and marks the order
 * cancelled in a transaction, then confirms the cancellation with the channel. DbOrder's
 * DiningOrderId and RmsOrderStatus are the shared state that tells each method whether the order
 * is already converted or accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using Newtonsoft.Json;
using Evt.Framework.Common;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// All state is loaded once in the constructor, and the methods read those snapshots rather
    /// than reloading them; only Settle and CancelOrder write changes back through DbOrder.
    /// </summary>
    public class WeMallTakeoutService
    {
        /// <summary>
        /// The channel record. The code treats a DiningOrderId of 0 or less as not yet converted,
        /// and Settle and CancelOrder change its status and link through this object.
        /// </summary>
        public WemallTakeoutOrderInfo DbOrder
        {
            get;
            set;
        }

        /// <summary>
        /// Dish lines for the order, built from the channel's product JSON while the order is
        /// unconverted, or read from the restaurant order once it is converted. It stays null if
        /// the order is converted but RMSOrder could not be loaded.
        /// </summary>
        public List<OrderDishViewModel> Dishes
        {
            get;
            set;
        }

        /// <summary>
        /// The restaurant order linked by DbOrder.DiningOrderId, loaded with
        /// GetOrderIncludeHistory. It is null while the order is unconverted.
        /// </summary>
        public DiningOrderInfo RMSOrder
        {
            get;
            set;
        }

        /// <summary>
        /// The configured lunch-box dish and portion. Both stay null when the setting is blank or a
        /// lookup fails, and GetFromOrderDishes treats that as not configured.
        /// </summary>
        private DishInfo _dishBox;
        private DishPortionsInfo _dishBoxUnit;

        /// <summary>
        /// When true, channel lines that cannot be matched to local dishes become placeholder lines
        /// instead of raising an error.
        /// </summary>
        private bool _convertDishNoError;

        /// <summary>
        /// Passes on only the order id, so the record is reloaded by its third-party id, with error
        /// tolerance switched on.
        /// </summary>
        public WeMallTakeoutService(WemallTakeoutOrderInfo order) : this(order.OrderId, true) { }

        public WeMallTakeoutService(string orderId, bool convertDishNoError)
        {
            _convertDishNoError = convertDishNoError;
            // The box dish has to be loaded before LoadDishes, because converting the channel
            // lines reads it.
            LoadLunchDishBox();
            DbOrder = WeMallTakeoutBiz.Instance.GetByThirdOrderId(orderId);
            if (DbOrder == null)
            {
                throw new MessageException("未找到聚微量订单");
            }
            // RMSOrder is loaded before the dishes because LoadDishes needs its BusinessDate for
            // converted orders.
            LoadRMSOrder();
            LoadDishes();
        }
        /// <summary>
        /// 获取餐盒
        /// </summary>
        private void LoadLunchDishBox()
        {
            // The setting has the form "dishId,unitId"; for example "12,5" gives dish 12 and
            // portion 5.
            string dishAndPortionIds = ROMConfig.TakeoutLunchBoxDishAndUnitId;
            if (string.IsNullOrWhiteSpace(dishAndPortionIds))
                return;
            // Any failure is swallowed and leaves the box unset. A value with no comma, for
            // instance, throws at index [1] before either lookup runs.
            try
            {
                int dishId = TryConvertUtil.ToInt(dishAndPortionIds.Split(',')[0].Trim());
                int unitId = TryConvertUtil.ToInt(dishAndPortionIds.Split(',')[1].Trim());
                _dishBox = DishBiz.Instance.GetDish(dishId);
                _dishBoxUnit = DishDealBiz.Instance.GetPortionsById(unitId);
            }
            catch { }
        }
        /// <summary>
        /// 加载餐厅订单
        /// </summary>
        private void LoadRMSOrder()
        {
            if (DbOrder == null)
                return;
            // A nonpositive id means the order has not been converted, so RMSOrder stays null.
            if (DbOrder.DiningOrderId > 0)
            {
                RMSOrder = OrderBiz.Instance.GetOrderIncludeHistory(DbOrder.DiningOrderId);
            }
        }

        private void LoadDishes()
        {
            if (DbOrder == null)
                return;
            // Unconverted orders get their lines from the channel JSON; converted ones read the
            // saved lines for the order's business date.
            if (DbOrder.DiningOrderId <= 0)
            {
                Dishes = GetFromOrderDishes();
            }
            else
            {
                if (RMSOrder != null)
                    Dishes = OrderBiz.Instance.GetOrderDishesByOrderId(DbOrder.DiningOrderId, RMSOrder.BusinessDate);
            }
        }

        /// <summary>
        /// 接单或自动接单
        /// </summary>
        /// <returns></returns>
        public PrintGridDTO<long> Settle()
        {
            PrtOrderCollection printOrder = null;
            PrintGridDTO<long> orderResult = null;

            // Needs an enabled payment pattern of this channel's third-party payment type; if
            // there is none, the method throws before any order is created.
            var payList = PaymentPatternBiz.Instance.FindPaymentPatternList();
            var pay = payList.Find(o => o.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay
                  && o.ThirdPaymentType == (int)ThirdPaymentType.WeMallTakeoutPay && o.IsEnable == 1);// 根据名称不能确定付款方式，使用类型确定

            if (pay == null)
                throw new MessageException("未找到聚微量代收的付款方式");

            WeMallApi service = new WeMallApi();
            #region 更新状态
            // If the order is already converted, this only confirms receipt with the channel again
            // and returns the existing order id with an empty print list. A failure here reaches
            // the caller, unlike the confirmation that follows a new conversion.
            if (DbOrder.DiningOrderId > 0)
            {
                try
                {
                    service.ConfirmReceive(long.Parse(DbOrder.OrderId));
                }
                catch (Exception err)
                {
                    LogUtil.Error("确认接单错误", err);
                    throw new MessageException("接单错误");
                }
                return new PrintGridDTO<long>(DbOrder.DiningOrderId, new List<LocalPrintReturnResult>());
            }
            #endregion
            #region 转换成餐厅订单
            var table = TableBiz.Instance.GetDefaultThirdTakeoutSnackTable();
            if (table == null)
                throw new MessageException("未定义快餐餐台");
            try
            {
                // Every database step from creating the order to building the print data is in one
                // transaction, so a failure at any step, including the duplicate-delivery check,
                // rolls back the new order.
                DbUtil.DataManager.BeginTransaction();
                var orderId = ConsumptionSettle.CreateSanckOrder(table.DiningTableId);
                var cSettle = new ConsumptionSettle(orderId);
                cSettle.NeedSmall = false;
                cSettle.NeedFullCutAmount = false;
                cSettle.Mode = SettleMode.FoodPlatformOrder;
                // Lines built by GetFromOrderDishes carry no order id yet, so they are stamped
                // with the new one before being added to the main order.
                Dishes.ForEach(o => o.DiningOrderId = orderId);
                cSettle.MainOrder.AllDishes.AddRange(Dishes);
                // Runs after the dishes are added so the recalculated totals include them.
                InitSettle(ref cSettle);
                var pItem = cSettle.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == pay.PaymentPatternId);
                if (pItem == null)
                {
                    throw new MessageException("未找到聚微量代收的付款方式");
                }
                cSettle.SelectPaymentItem(pItem);
                // Pays the whole outstanding amount with the channel payment. The remark depends
                // on DbOrder.PayWay: a value of 1 takes the first label, and any other value takes
                // the second.
                cSettle.PaymentAmount(cSettle.TotalObligationAmount, DbOrder.PayWay == 1 ? "微信支付" : "支付宝支付", null, false, true);
                // Saves the order and outputs the kitchen print data used further down.
                orderResult = cSettle.SaveTakeoutOrder(0, null, false, true, out printOrder);

                // Links the channel record to the new order; once this is committed, a repeat call
                // to Settle takes the early-return path above.
                DbOrder.RmsOrderStatus = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutOrderStatus.Accepted;
                DbOrder.DiningOrderId = orderId;
                WeMallTakeoutBiz.Instance.Update(DbOrder, "RmsOrderStatus,DiningOrderId");
                // Marks the restaurant order with the channel source, the channel's order id and
                // its Daysn as the pickup number.
                cSettle.MainOrder.Order.OrderSource = (int)OrderSourceType.WeMallTakeout;
                cSettle.MainOrder.Order.ThirdOrderId = DbOrder.OrderId;
                cSettle.MainOrder.Order.SnackType = (int)SnackOrderType.OnlineApp;
                cSettle.MainOrder.Order.SnackTakeNumber = DbOrder.Daysn.ToString();
                OrderBiz.Instance.UpdateOrder(cSettle.MainOrder.Order);
                #region 添加配送单
                // Throws if a delivery already exists for this channel order, which rolls back the
                // whole conversion.
                CreateDelivery(cSettle);
                #endregion
                //会提交结算单据以保存付款数据，并且保存订单。
                //因此需要以上一步的程序更新订单来源数据。
                if (!new SystemKeyValueCollect().IsTakeoutSettleForSent())
                { 
                    // Skipped when the takeout settle-for-sent setting is on. In that case
                    // CancelOrder settles the order through ToSettle before reversing it.
                    cSettle.SubmitSettle();
                }

                // printOrder is null when SaveTakeoutOrder produced nothing to print; otherwise
                // the kitchen print results become the print list of the result.
                if (printOrder != null)
                {
                    var list = BusinessService.Instance.PrintKitBill(printOrder, true);
                    orderResult = new PrintGridDTO<long>(orderResult.Data, list);
                }

                DbUtil.DataManager.CommitTransaction();//提交事务
            }
            catch (Exception ex)
            {
                // Logs the whole channel record as JSON so the failed order can be traced, then
                // rolls back and rethrows.
                LogUtil.Error("处理订单错误！订单数据：" + JsonConvert.SerializeObject(DbOrder), ex);
                DbUtil.DataManager.RollbackTransaction();//回滚事务
                throw ex;
            }
            #endregion

            try
            {
                // Runs only after the commit. A failure is just logged, so the local order stays
                // accepted even though the channel has not been told.
                service.ConfirmReceive(long.Parse(DbOrder.OrderId));
            }
            catch (Exception err)
            {
                LogUtil.Error("确认接单错误", err);
            }

            return orderResult;
        }

        /// <summary>
        /// 确认结算
        /// </summary>
        public void ToSettle()
        {
            // Skips orders whose status is 99. Otherwise it rebuilds a settlement for the existing
            // order, applies the channel fee and deduction, stamps the source fields and submits
            // it. RMSOrder must be loaded before this is called.
            if (RMSOrder.OrderStatus != 99)
            {
                var cSettle = new ConsumptionSettle(RMSOrder.OrderId);
                cSettle.NeedSmall = false;
                cSettle.NeedFullCutAmount = false;
                cSettle.Mode = SettleMode.FoodPlatformOrder;
                InitSettle(ref cSettle);
                cSettle.MainOrder.Order.OrderSource = (int)OrderSourceType.WeMallTakeout;
                cSettle.MainOrder.Order.ThirdOrderId = DbOrder.OrderId;
                cSettle.MainOrder.Order.SnackType = (int)SnackOrderType.OnlineApp;
                //会提交结算单据以保存付款数据，并且保存订单。
                //因此需要以上一步的程序更新订单来源数据。
                cSettle.SubmitSettle();
            }
        }

        /// <summary>
        /// 创建配送单
        /// </summary>
        /// <param name="settle"></param>
        private void CreateDelivery(ConsumptionSettle settle)
        {
            // The delivery starts with no courier and with null start and end times. Its delivery
            // time is the channel order's creation time, its fee is the settlement's ServiceFee,
            // and its id is a new snowflake id.
            TakeoutDeliveryInfo delivery = new TakeoutDeliveryInfo
            {
                CreatedBy = settle.EnterOrder.Order.CreatedBy,
                CreatedOn = RMSDateTime.Now,
                DeliveryEndTime = Consts.NullDateTime,
                DeliveryFee = settle.ServiceFee,
                DeliveryManId = 0,
                DeliveryStartTime = Consts.NullDateTime,
                DeliveryStatus = new int[] { (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutDeliveryStatus.Delivering, (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutDeliveryStatus.Delivering, (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutDeliveryStatus.Delivering }.Contains(DbOrder.LogisticType) ? (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutDeliveryStatus.Delivering : (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutDeliveryStatus.Delivering,
                DeliveryTime = DbOrder.CreatedOn,
                RecipientAddress = DbOrder.Address,
                RecipientName = DbOrder.ContactName,
                RecipientPhone = DbOrder.ContactMobile,
                RmsOrderId = settle.EnterOrder.Order.OrderId,
                StatusCode = 1,
                ThirdOrderId = DbOrder.OrderId,
                ThirdTakeoutType = (int)DevliveryThirdTakeoutType.Wemall,
                TakeoutDeliveryId = SnowFlakeUtil.GetId()
            };
            // Guards against converting the same channel order twice, keyed by third-party order
            // id plus delivery type.
            if (TakeoutDeliveryBiz.Instance.Exists(delivery.ThirdOrderId, delivery.ThirdTakeoutType))
                throw new MessageException("下单失败，单据已处理");
            TakeoutDeliveryBiz.Instance.Create(delivery);
        }

        public static int GetDeliveryThirdTakeoutType(int fromType)
        {
            // Maps a channel source code to a delivery type: MTBT gives BaiduTakeout, EleBT and
            // EleFL give Elem, and any other value, including unknown ones, falls back to Tel.
            int convertValue = (int)DevliveryThirdTakeoutType.Tel;
            if (fromType == (int)WeMallTakeoutFrom.MTBT)
            {
                convertValue = (int)DevliveryThirdTakeoutType.BaiduTakeout;
            }
            else if (fromType == (int)WeMallTakeoutFrom.EleBT ||
                fromType == (int)WeMallTakeoutFrom.EleFL)
            {
                convertValue = (int)DevliveryThirdTakeoutType.Elem;
            }
            return convertValue;
        }

        private List<OrderDishViewModel> FixedDishes(List<OrderDishViewModel> dishes)
        {
            // Works on a deep copy so the caller's list is left unchanged. Package children are
            // skipped in the outer loop and re-added right after their main package with
            // recalculated prices; for example, [A, P, c1, c2] with P as a main package becomes
            // [A, P, c1', c2'].
            var copyDishes = ObjectCopyUtil.DeepCloneByEmit(dishes);
            List<OrderDishViewModel> list = new List<OrderDishViewModel>();
            foreach (OrderDishViewModel orderDishViewModel in copyDishes)
            {
                if (!orderDishViewModel.IsPackageDishChild)
                {
                    list.Add(orderDishViewModel);
                    if (orderDishViewModel.IsMainPackage)
                    {
                        List<OrderDishViewModel> packageChildDishes = OrderDishExtend.GetPackageChildDishes(copyDishes, orderDishViewModel.OrderDishId);
                        foreach (var subDish in packageChildDishes)
                        {
                            // Each child's original price is reset to the default-portion price of
                            // its base dish. Children with no base dish, or no default portion,
                            // keep the price they had.
                            var dish = DishBiz.Instance.FindDishViewList().Find(t => t.Dish.DishId == subDish.DishId);
                            if (dish != null)
                            {
                                var portion = dish.Portions.Find(t => t.IsDefault);
                                if (portion != null)
                                {
                                    subDish.DishPriceOrg = portion.Price;
                                }
                            }
                            
                        }
                        // The package's cooking price is the sum of its children's; children at 2
                        // and 3 give 5. The child lines returned by CalculatePackageSubDishPrice
                        // are then appended after it.
                        orderDishViewModel.CookingPrice = orderDishViewModel.ActualCookingPrice = packageChildDishes.Sum(o => o.CookingPrice);
                        list.AddRange(OrderBiz.Instance.CalculatePackageSubDishPrice(orderDishViewModel, packageChildDishes));
                    }
                    // Amounts are recalculated for every top-level line, and for packages this
                    // happens after their cooking price has been changed.
                    OrderBiz.Instance.CalculateDishInfoAmount(orderDishViewModel);
                }
            }
            return list;
        }

        private void InitSettle(ref ConsumptionSettle settle)
        {
            // Applies the channel's delivery fee and deduction to the settlement, then recomputes.
            // CalculateOrderProperty and RefreshAllAmount run last so they see these values.
            settle.NeedSmall = false;
            settle.NeedFullCutAmount = false;
            settle.MainOrder.ServiceFee = DbOrder.LogisticsFee;
            settle.MainOrder.LastServiceFee = DbOrder.LogisticsFee;
            // 满减金额为负或0，因此取绝对值后赋值
            decimal fullCutAmount = 0;
            // For example, a deduction of -5 is stored as 5; a positive value is kept as it is.
            fullCutAmount = Math.Abs(DbOrder.DeductionMoney);
            settle.Consumption.FullCutAmount = fullCutAmount;
            settle.MainOrder.Order.FullCutAmount = fullCutAmount;
            // Zeroed together with NeedSmall being set to false, so no small amount enters the
            // totals.
            settle.SmallAmount = 0;
            settle.CalculateOrderProperty();
            settle.RefreshAllAmount();
        }

        /// <summary>
        /// 确认退款
        /// </summary>
        public void CancelOrder(int reasonId)
        {
            // Does nothing unless the order was converted, its restaurant order is loaded, and the
            // channel record is still Accepted. A second call after a successful cancel returns
            // here because the status is then Cancelled.
            if (RMSOrder == null ||
                DbOrder.DiningOrderId <= 0 ||
                DbOrder.RmsOrderStatus != (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutOrderStatus.Accepted)
                return;
            #region 确认退款
            WeMallApi service = new WeMallApi();
            if (DbOrder.RmsOrderStatus == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutOrderStatus.Cancelled)
            {
                try
                {
                    service.ConfirmCancel(long.Parse(DbOrder.OrderId));
                }
                catch (Exception err)
                {
                    LogUtil.Error("同意退款错误", err);
                    throw new MessageException("退意退款失败！");
                }
            }
            #endregion
            #region 反结算
            try
            {
                // In one transaction, settles the order first, since settlement may have been
                // deferred at acceptance, then submits the snack return with the given reason and
                // the current user's staff id, and marks the record cancelled.
                DbUtil.DataManager.BeginTransaction();
                ToSettle();
                ConsumptionSettle.SubmitSettleBySnackReturnOrder(RMSOrder.OrderId, reasonId
                    , (int)ServiceContext.Current.User.StaffId, true);
                DbOrder.RmsOrderStatus = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutOrderStatus.Cancelled;
                WeMallTakeoutBiz.Instance.Update(DbOrder, "RmsOrderStatus");
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                LogUtil.Error("处理退款错误！", ex);
                DbUtil.DataManager.RollbackTransaction();
                throw ex;
            }
            #endregion
            try
            {
                // The channel confirmation comes after the local commit. If it fails, the caller
                // gets an error even though the local cancellation is already saved.
                service.ConfirmCancel(long.Parse(DbOrder.OrderId));
            }
            catch (Exception err)
            {
                LogUtil.Error("同意退款错误", err);
                throw new MessageException("退意退款失败！");
            }
        }

        /// <summary>
        /// 开始退款
        /// </summary>
        public void BeginRefund(int reasonId)
        {
            // A refund runs the same path as a cancellation, including its early-return
            // conditions.
            CancelOrder(reasonId);
        }

        /// <summary>
        /// 从订单内获取菜品
        /// </summary>
        /// <returns></returns>
        private List<OrderDishViewModel> GetFromOrderDishes()
        {
            // Products holds the channel's line items as JSON. A null or empty list produces an
            // empty result.
            var products = JsonConvert.DeserializeObject<List<ApiOrderDetailModel>>(DbOrder.Products);
            List<OrderDishViewModel> listDishes = new List<OrderDishViewModel>();
            // The local dish list is loaded once and reused to match every line.
            var baseDishes = DishBiz.Instance.FindDishViewList();
            if (products != null && products.Count > 0)
            {
                products.ForEach(o =>
                {
                    #region 处理餐盒费
                    // A line with goods_id -1000 and no SKU is handled as the box fee and never
                    // goes through dish matching. The return below ends only this line's lambda,
                    // not the loop.
                    if (o.goods_id == -1000 && string.IsNullOrWhiteSpace(o.third_goods_sku))
                    {
                        if (_dishBox == null || _dishBoxUnit == null)
                        {
                            // When errors are tolerated, an unmapped box fee still becomes a
                            // priced line of the channel's quantity so the settled total keeps
                            // matching what the channel collected.
                            if (!_convertDishNoError)
                                throw new MessageException("未设置餐盒对应的商品或设置的餐盒商品不存在");
                            else
                            {
                                OrderDishViewModel dish = new OrderDishViewModel
                                {
                                    DishProperty = (int)DALLALIN.RMS.DTO.DishProperty.NormalDish,
                                    DishName = o.goods_name,
                                    DishPortions = "个",
                                    IsConfirmWeight = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes,
                                    Discount = 100,
                                    MemberDiscount = 100,
                                    NormalDiscount = 100,
                                    DishNum = o.goods_num,
                                    ActualCookingPrice = 0,
                                    CookingPrice = 0,
                                    DishPriceOrg = o.price,
                                    SpecialPrice = o.price,
                                    SalePrice = o.price,
                                    MemberPrice = o.price
                                };
                                listDishes.Add(dish);
                            }
                        }
                        else
                        {
                            OrderDishViewModel dish = null;
                            // The clone starts from the first dish already converted, or blank
                            // when a lunch-box line is listed before any goods line; every field
                            // that must differ is then overwritten below.
                            dish = listDishes.Count > 0 ? ObjectCopyUtil.DeepCloneByEmit(listDishes[0]) : new OrderDishViewModel { IsConfirmWeight = 1 };
                            dish.OrderDishId = SnowFlakeUtil.GetId();
                            dish.DishName = o.goods_name;
                            dish.DishId = _dishBox.DishId;
                            dish.PackageDishId = 0;
                            dish.DishProperty = (int)DALLALIN.RMS.DTO.DishProperty.NormalDish;
                            dish.DishNum = o.goods_num;
                            dish.DishRequestList = new List<OrderDishRequestMappingInfo>();
                            dish.DishPortionsId = _dishBoxUnit.DishPortionsId;
                            dish.DishPortions = _dishBoxUnit.DishPortionsName;
                            dish.Discount = dish.MemberDiscount = dish.NormalDiscount = 100;
                            dish.CookingPrice = dish.ActualCookingPrice = 0;
                            dish.DishPriceOrg = dish.SpecialPrice = dish.SalePrice = dish.MemberPrice = o.price;
                            OrderBiz.Instance.CalculateDishInfoAmount(dish);
                            if (dish != null)
                            {
                                listDishes.Add(dish);
                            }
                        }
                        return;
                    }
                    #endregion
                    // The SKU has the form dishId_unitId; for example, "105_3" gives dish 105 and
                    // portion 3. Without an underscore both ids stay 0.
                    var dishInt = o.third_goods_sku;
                    int dishId = 0, unitId = 0;
                    if (!string.IsNullOrEmpty(dishInt) && dishInt.IndexOf('_') > -1)
                    {
                        unitId = TryConvertUtil.ToInt(o.third_goods_sku.Split('_')[1]);
                        dishId = TryConvertUtil.ToInt(o.third_goods_sku.Split('_')[0]);
                    }
                    var baseDish = baseDishes.Find(t => t.Dish.DishId == dishId);
                    // The portion is matched by PortionsId only within the dish that was found.
                    var unit = baseDish == null ? null :
                        baseDish.Portions.Find(t => t.PortionsId == unitId);
                    var orders = new List<OrderDishViewModel>();
                    if (baseDish == null || unit == null)
                    {
                        // The placeholder has no DishId and no price until the channel price is
                        // assigned below.
                        if (_convertDishNoError)
                        {
                            OrderDishViewModel dish = new OrderDishViewModel
                            {
                                DishProperty = (int)DALLALIN.RMS.DTO.DishProperty.NormalDish,
                                DishName = o.goods_name,
                                DishPortions = o.unit_name,
                                IsConfirmWeight = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes,
                                Discount = 100,
                                MemberDiscount = 100,
                                NormalDiscount = 100,
                                DishNum = o.goods_num
                            };
                            orders.Add(dish);
                        }
                        else
                            throw new MessageException(string.Concat("商品[" + o.goods_name + "]或单位[" + o.unit_name + "]数据不存在！"));
                    }
                    else
                    {
                        // May return more than one line for a single channel item.
                        orders = MapToOrderDishViewModel(o, baseDish);
                    }
                    // Only the first returned line gets the channel price and an amount
                    // recalculation. Any further lines keep the prices OrderDish gave them until
                    // FixedDishes runs.
                    orders[0].DishPriceOrg = orders[0].SpecialPrice = orders[0].SalePrice
                        = orders[0].MemberPrice = o.price;
                    OrderBiz.Instance.CalculateDishInfoAmount(orders[0]);
                    listDishes.AddRange(orders);
                });
            }
            // Package lines are normalised last, after every channel line has been converted.
            listDishes = FixedDishes(listDishes);
            return listDishes;
        }

        private List<OrderDishViewModel> MapToOrderDishViewModel(ApiOrderDetailModel info, DishViewModel baseDish)
        {
            int unitId = 0;
            // The portion id is the second underscore segment, so "105_3" gives 3; the dish itself
            // comes from baseDish.
            if (info.third_goods_sku.Contains("_"))
            {
                unitId = TryConvertUtil.ToInt(info.third_goods_sku.Split('_')[1]);
            }
            var dishPrice = baseDish.ToDishPriceModel();
            // Builds the order line or lines for this portion and the channel's quantity.
            var orders = BusinessService.Instance.OrderDish(dishPrice, unitId, info.goods_num);

            // Every returned line is marked weight-confirmed, with all three discounts set to 100,
            // the same as the placeholder lines.
            orders.ForEach(dish =>
            {
                dish.IsConfirmWeight = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes;
                dish.Discount = 100;
                dish.MemberDiscount = 100;
                dish.NormalDiscount = 100;
            });

            return orders;
        }
    }
}
