/*
 * Turns one takeout platform order into a local snack order, with its dishes, payment, delivery
 * record and revenue figures, and handles its later refund. A new order comes in through
 * CreateService, which maps the platform payload and stores it if its Id is not yet saved. An
 * already stored order comes in through the public constructor, which loads it by Id. Both paths
 * then load the linked local order and build Dishes, either from that order or from the platform
 * item groups. Settle and BeginRefund rely on DbOrder, RMSOrder and Dishes as these loaders leave
 * them, and each runs its writes inside a DbUtil.DataManager transaction.
 */
using Garlavex.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// Holds the state of one platform order while it is converted. The _baseDishes initializer
    /// runs before any constructor body, so LoadLunchDishBox and the dish mapping can always search
    /// the base dish list.
    /// </summary>
    public class ElmTakeoutService
    {
        #region Properties
        /// <summary>
        /// 饿了么外卖Order
        /// </summary>
        public ElmOrderViewModel DbOrder { get; set; }

        /// <summary>
        /// 下单菜品列表
        /// </summary>
        public List<OrderDishViewModel> Dishes { get; set; }

        /// <summary>
        /// Set only by LoadLunchDishBox from ROMConfig.TakeoutLunchBoxDishAndUnitId. It stays null
        /// when that setting is blank or cannot be parsed.
        /// </summary>
        DishInfo _dishBox;
        /// <summary>
        /// 下单餐盒商品
        /// </summary>
        private DishInfo DishBox { get { return _dishBox; } }

        /// <summary>
        /// Filled together with _dishBox. GetFromOrderDishes needs both before it can build a box
        /// line from the matched dish.
        /// </summary>
        DishPortionsInfo _dishBoxUnit;
        /// <summary>
        /// 下单餐盒单位
        /// </summary>
        private DishPortionsInfo DishBoxUnit { get { return _dishBoxUnit; } }

        /// <summary>
        /// RMS Order
        /// </summary>
        public DiningOrderInfo RMSOrder { get; set; }

        /// <summary>
        /// 基础菜品数据
        /// </summary>
        List<DishViewModel> _baseDishes = DishBiz.Instance.FindDishViewList();
        /// <summary>
        /// 转换菜品Sku出错时处理规则
        /// </summary>
        bool _convertDishNoError;
        #endregion

        #region ElmTakeoutService
        /// <summary>
        /// 默认店内菜品
        /// </summary>
        DishViewModel _defaultNormalEmptyDish;

        /// <summary>
        /// 默认店内菜品单位
        /// </summary>
        DishPortionsMappingViewModel _defaultNormalEmptyUnit;

        /// <summary>
        /// Private, so it is reached only through CreateService. _convertDishNoError keeps its
        /// default of false on this path, so a platform item with no matching dish or unit throws
        /// instead of becoming a placeholder line.
        /// </summary>
        ElmTakeoutService(ElmOrderViewModel order)
        {
            if (order == null)
            {
                throw new MessageException("order错误");
            }

            // The box and default-dish settings must be loaded first, because
            // CreateTakeoutOrderInfo ends by building Dishes, and that step reads them.
            LoadLunchDishBox();
            CreateTakeoutOrderInfo(order);
        }

        /// <summary>
        /// Maps the received payload field by field. The groups, the order activities and the phone
        /// list are stored as JSON strings. Boolean flags become 1 or 0. Deliver time and
        /// secret-phone expiry fall back to DateTime.MinValue when TryConvertUtil cannot parse
        /// them. The local link fields (DiningOrderId, TakeoutOrderId, OrderStatus) start at 0, and
        /// StatusCode starts at 1.
        /// </summary>
        static ElmOrderViewModel ConvertToElmOrderViewModel(ElmReceiveOrderViewModel order)
        {
            return new ElmOrderViewModel
            {
                Detail = new ElmTakeoutOrderDetailInfo
                {
                    Groups = JsonConvert.SerializeObject(order.groups),
                    OrderActivities = JsonConvert.SerializeObject(order.orderActivities),
                    TakeoutOrderId = 0
                },
                Order = new ElmTakeoutOrderInfo
                {
                    ActiveAt = order.activeAt,
                    ActivityTotal = order.activityTotal,
                    Address = order.address,
                    Book = order.book ? 1 : 0,
                    Consignee = order.consignee,
                    CreatedAt = order.createdAt,
                    CreatedOn = DateTime.Now,
                    DaySn = order.daySn,
                    DeliverFee = order.deliverFee,
                    DeliverTime = TryConvertUtil.ToDateTime(order.deliverTime, DateTime.MinValue),
                    DeliveryGeo = order.deliveryGeo,
                    DeliveryPoiAddress = order.deliveryPoiAddress,
                    Description = order.description,
                    DiningOrderId = 0,
                    Downgraded = order.downgraded ? 1 : 0,
                    ElemePart = order.elemePart,
                    Hongbao = order.hongbao,
                    Id = order.id,
                    Income = order.income,
                    Invoice = order.invoice,
                    Invoiced = order.invoiced ? 1 : 0,
                    InvoiceType = order.invoiceType,
                    OnlinePaid = order.onlinePaid ? 1 : 0,
                    OpenId = order.openId,
                    OrderStatus = 0,
                    OriginalPrice = order.originalPrice,
                    PackageFee = order.packageFee,
                    PhoneList = JsonConvert.SerializeObject(order.phoneList),
                    RefundStatus = order.refundStatus,
                    SecretPhoneExpireTime = TryConvertUtil.ToDateTime(order.secretPhoneExpireTime, DateTime.MinValue),
                    ServiceFee = order.serviceFee,
                    ServiceRate = order.serviceRate,
                    ShopId = order.shopId,
                    ShopName = order.shopName,
                    ShopPart = order.shopPart,
                    Status = order.status,
                    StatusCode = 1,
                    SyncStatus = 0,
                    TakeoutOrderId = 0,
                    TaxpayerId = order.taxpayerId,
                    TotalPrice = order.totalPrice,
                    UserId = order.userId,
                    VipDeliveryFeeDiscount = order.vipDeliveryFeeDiscount
                }
            };
        }

        /// <summary>
        /// Entry point for a newly received order. If an order with the same Id is already stored,
        /// the stored copy is used and the payload is not saved again.
        /// </summary>
        public static ElmTakeoutService CreateService(ElmReceiveOrderViewModel order)
        {
            return new ElmTakeoutService(ConvertToElmOrderViewModel(order));
        }

        /// <summary>
        /// Loads an order that is already stored. When convertDishNoError is true, platform items
        /// that cannot be matched to a local dish become plain placeholder lines instead of
        /// throwing.
        /// </summary>
        public ElmTakeoutService(string elmOrderId, bool convertDishNoError)
        {
            _convertDishNoError = convertDishNoError;
            LoadLunchDishBox();

            // The lookup runs after LoadLunchDishBox so that a missing order still fails fast,
            // with the box settings already in place.
            DbOrder = ElmTakeoutOrderBiz.Instance.GetByElmOrderId(elmOrderId);
            if (DbOrder == null)
            {
                throw new MessageException("未找到饿了么订单");
            }

            //订单已处理
            LoadRMSOrder();
            //获取菜品
            LoadDishes();
        }

        /// <summary>
        /// 加载餐盒信息
        /// </summary>
        void LoadLunchDishBox()
        {
            // Reads the fallback dish and unit used for unmatched items. Both ids must be
            // positive. If the dish is not in _baseDishes, the unit lookup yields null through ?.,
            // and the fallback stays off.
            var cm = new SystemKeyValueCollect();
            var mdish = cm.DouyinTakeoutDefaultProduct();
            if(mdish != null && mdish.Item1 > 0 && mdish.Item2 > 0)
            {
                _defaultNormalEmptyDish = _baseDishes.Find(t => t.Dish.DishId == mdish.Item1);
                _defaultNormalEmptyUnit = _defaultNormalEmptyDish?.Portions?.Find(t => t.PortionsId == mdish.Item2);
            }

            // Expects the form "dishId,unitId". For example, "101, 2" gives dish 101 and unit 2.
            var str = ROMConfig.TakeoutLunchBoxDishAndUnitId;
            if (string.IsNullOrWhiteSpace(str))
            {
                return;
            }
            // A value with no comma makes index 1 throw, and the catch then leaves the box fields
            // unset instead of failing construction. Non-numeric parts become 0 through
            // TryConvertUtil.
            try
            {
                var dishId = TryConvertUtil.ToInt(str.Split(',')[0].Trim(), 0);
                var unitId = TryConvertUtil.ToInt(str.Split(',')[1].Trim(), 0);
                _dishBox = DishBiz.Instance.GetDish(dishId);
                _dishBoxUnit = DishDealBiz.Instance.GetPortionsById(unitId);
            }
            catch
            {
                return;
            }
        }

        void LoadRMSOrder()
        {
            if (DbOrder == null)
            {
                return;
            }
            // DiningOrderId is above 0 only after Settle has linked a local order. Until then
            // RMSOrder stays null.
            if (DbOrder.Order.DiningOrderId > 0)
            {
                //有saas订单
                RMSOrder = OrderBiz.Instance.GetOrderIncludeHistory(DbOrder.Order.DiningOrderId);
            }
        }

        /// <summary>
        /// The result depends on the link state. An unlinked order builds Dishes from the platform
        /// groups. A linked order reads the local order's dishes for its business date. A linked
        /// order whose local order was not found leaves Dishes null.
        /// </summary>
        void LoadDishes()
        {
            if (DbOrder == null)
                return;
            if (DbOrder.Order.DiningOrderId <= 0)
            {
                Dishes = GetFromOrderDishes();
                return;
            }
            if (RMSOrder != null)
            {
                Dishes = OrderBiz.Instance.GetOrderDishesByOrderId(DbOrder.Order.DiningOrderId, RMSOrder.BusinessDate);
            }
        }

        void CreateTakeoutOrderInfo(ElmOrderViewModel order)
        {
            // Uses the stored record when the Id is already known, so a repeated push does not
            // create a second row.
            DbOrder = ElmTakeoutOrderBiz.Instance.GetByElmOrderId(order.Order.Id);
            if (DbOrder == null)
            {
                DbOrder = new ElmOrderViewModel();

                // Deep copies keep the stored record separate from the caller's model. The link
                // and status fields are then reset to their unprocessed values before Create.
                DbOrder.Order = ObjectCopyUtil.DeepCloneByEmit(order.Order);
                DbOrder.Detail = ObjectCopyUtil.DeepCloneByEmit(order.Detail);
                DbOrder.Order.OrderStatus = 0;
                DbOrder.Order.StatusCode = 1;
                DbOrder.Order.TakeoutOrderId = 0;
                DbOrder.Order.CreatedOn = RMSDateTime.Now;
                DbOrder.Order.DiningOrderId = 0;
                ElmTakeoutOrderBiz.Instance.Create(DbOrder);
            }

            //订单已处理
            LoadRMSOrder();
            //获取菜品
            LoadDishes();
        }
        #endregion

        #region Methods

        /// <summary>
        /// 结算订单
        /// 1.处理账目(根据订单金额与应付比较是否多退）
        /// </summary> 
        public PrintGridDTO<long> Settle(bool confirmOrderThrowExcetion = true)
        {
            PrtOrderCollection prt = null;
            PrintGridDTO<long> result = null;
            //饿了么代收付款方式
            var mtPay = PaymentPatternBiz.Instance.FindPaymentPatternList().Find(o => o.PaymentPatternType == (int)DALLALIN.RMS.DTO.PaymentPatternType.ThirdPlatFormPay && o.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.ElmTakeoutPay && o.IsEnable == 1);
            if (mtPay == null)
            {
                throw new MessageException("未找到饿了么代收的付款方式");
            }
            // An order already linked to a local order is not built again. Only the acceptance is
            // re-sent, its errors are logged and swallowed, and the existing order id is returned
            // with an empty print list.
            if (DbOrder.Order.DiningOrderId > 0)
            {
                //已关联订单号，不需要重新生成外卖订单
                try
                {
                    // Passes confirmOrderThrowExcetion through to ConfirmOrder.
                    InternalElmTakeout.ConfirmOrder(DbOrder.Order.Id, DbOrder.Order.DiningOrderId, confirmOrderThrowExcetion);
                }
                catch (Exception e)
                {
                    LogUtil.Error("确认接单错误", e);
                }
                return new PrintGridDTO<long>(DbOrder.Order.DiningOrderId, new List<LocalPrintReturnResult>());
            }

            // Every new platform order is placed on the default third-party takeout snack table.
            // Without that table nothing can be created.
            DiningTableInfo takeoutTable = TableBiz.Instance.GetDefaultThirdTakeoutSnackTable();
            if (takeoutTable == null)
            {
                throw new MessageException("未定义快餐餐台");
            }
            // Declared outside the try because the revenue pass after the first transaction only
            // runs when an order was actually created.
            long orderId = 0;
            // Everything from creating the order to the kitchen print happens in one transaction.
            // Any exception, including a failed acceptance, rolls it all back and is rethrown.
            try
            {
                //开事务
                DbUtil.DataManager.BeginTransaction();

                //创建快餐单
                orderId = ConsumptionSettle.CreateSanckOrder(takeoutTable.DiningTableId);

                //菜品数据
                ConsumptionSettle settle = new ConsumptionSettle(orderId);
                settle.NeedSmall = false;
                settle.NeedFullCutAmount = false;
                // 快餐模式
                settle.Mode = SettleMode.FoodPlatformOrder;

                // The built dishes must carry the new order id before they are attached to the
                // settlement, or they would not belong to the snack order.
                Dishes.ForEach(o => o.DiningOrderId = orderId);

                settle.MainOrder.AllDishes.AddRange(Dishes);

                // Applies the delivery fee and the platform discount before payment is computed,
                // so TotalObligationAmount already reflects what the platform charged.
                InitSettle(ref settle);

                //计算付款
                SettlePayment paymentItem = settle.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == mtPay.PaymentPatternId);
                // The enabled pattern found earlier must also be offered by this settlement.
                // Otherwise the order cannot be paid through the platform collection.
                if (paymentItem == null)
                {
                    throw new MessageException("未找到饿了么代收的付款方式");
                }
                settle.SelectPaymentItem(paymentItem);
                // Pays the whole amount owed through the platform collection. A remark is added
                // only when OnlinePaid is 0.
                settle.PaymentAmount(settle.TotalObligationAmount, DbOrder.Order.OnlinePaid == 0 ? "货到付款" : "");

                // Saves the order and fills prt with the kitchen tickets that are printed further
                // down.
                result = settle.SaveTakeoutOrder(0, null, false, true, out prt);

                //更新饿了么订单
                DbOrder.Order.OrderStatus = 1;
                // Stores the link in the platform record, so a later Settle call takes the
                // early-return path instead of creating a duplicate order.
                DbOrder.Order.DiningOrderId = orderId;
                ElmTakeoutOrderBiz.Instance.Update(DbOrder.Order, "OrderStatus,DiningOrderId", null, null);

                //收款完成
                settle.MainOrder.Order.OrderSource = (int)OrderSourceType.ELETakeout;
                // Marks the local order with its platform source, platform order id, send snack
                // type, day serial number as take number, and the customer's description as
                // remark.
                settle.MainOrder.Order.ThirdOrderId = DbOrder.Order.Id.ToString();
                settle.MainOrder.Order.SnackType = (int)SnackOrderType.Send;
                settle.MainOrder.Order.SnackTakeNumber = DbOrder.Order.DaySn.ToString();
                settle.MainOrder.Order.DiningRemark = DbOrder.Order.Description;

                OrderBiz.Instance.UpdateOrder(settle.MainOrder.Order);
                //kds菜品数据
                if (KdsCrossDishBiz.EnabledKds)
                {
                    // When KDS is enabled, the cross-dish rows already saved for this order are
                    // refreshed with the updated order fields.
                    var exitsDishList = KdsCrossDishBiz.Instance.FindByOrderId(settle.MainOrder.Order.OrderId);
                    if (exitsDishList.Count > 0)
                    {
                        KdsCrossOrderDish.InitCrossDishData(exitsDishList, settle.MainOrder.Order);
                        KdsCrossDishBiz.Instance.Update(exitsDishList);
                    }
                }
                //创建配送信息
                CreateDelivery(settle);

                // When IsTakeoutSettleForSent is true, the bill is not submitted here.
                var smc = new SystemKeyValueCollect();
                if (!smc.IsTakeoutSettleForSent())
                {
                    //账单数据
                    settle.SubmitSettle(false);
                }

                //确认接单
                try
                {
                    // Acceptance is confirmed with the platform only after all local writes
                    // succeed. Its error is rethrown here, so the outer catch rolls back the new
                    // order.
                    InternalElmTakeout.ConfirmOrder(DbOrder.Order.Id, orderId, confirmOrderThrowExcetion);
                }
                catch (Exception e)
                {
                    LogUtil.Error("确认接单错误", e);
                    throw e;
                }

                // Kitchen printing happens before the commit. Its results replace the empty print
                // list in the returned DTO.
                if (prt != null)
                {
                    // 打印厨打
                    var printResults = DALLALIN.RMS.Services.BusinessService.Instance.PrintKitBill(prt);
                    result = new PrintGridDTO<long>(result.Data, printResults);
                }

                //提交事务
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception e)
            {
                // The whole platform order is serialized into the log so that the failing input
                // can be inspected.
                LogUtil.Error("处理订单错误！订单数据：" + JsonConvert.SerializeObject(DbOrder), e);
                DbUtil.DataManager.RollbackTransaction();
                throw e;
            }

            // A second, separate transaction recomputes revenue. Its failure is logged and rolled
            // back but not rethrown, so the order created above stays committed.
            try
            {
                if (orderId > 0)
                {
                    //重新计算营收金额
                    LogUtil.Debug("更新饿了么的营收/非营收");
                    var pps = PaymentPatternBiz.Instance.FindPaymentPatternList();
                    // This search skips the IsEnable test used for mtPay, so it can match a
                    // disabled pattern too.
                    var eleTakeoutPay = pps.Find(x => x.PaymentPatternType == (int)DALLALIN.RMS.DTO.PaymentPatternType.ThirdPlatFormPay && x.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.ElmTakeoutPay);

                    DbUtil.DataManager.BeginTransaction();
                    ConsumptionSettle tempSetSsettle = new ConsumptionSettle(orderId);
                    // The pattern's PaymentProperty chooses how revenue is set. Commission
                    // settlement takes the platform Income. Normal settlement takes the absolute
                    // NeedPayAmount. Free of settlement sets 0. Any other value keeps the stored
                    // SaleIncome.
                    if (eleTakeoutPay.PaymentProperty == (int)PaymentPropertyEnum.CommissionSettlement)
                    {
                        //按支付金额录入
                        tempSetSsettle.Consumption.SaleIncome = DbOrder.Order.Income;
                    }
                    else if (eleTakeoutPay.PaymentProperty == (int)PaymentPropertyEnum.NormalSettlement)
                    {
                        //记为赊账
                        tempSetSsettle.Consumption.SaleIncome = Math.Abs(tempSetSsettle.Consumption.NeedPayAmount);
                    }
                    else if (eleTakeoutPay.PaymentProperty == (int)PaymentPropertyEnum.FreeOfSettlement)
                    {
                        //不计营收
                        tempSetSsettle.Consumption.SaleIncome = 0;
                    }
                    LogUtil.Debug($"更新饿了么的营收/非营收，营收模式:{eleTakeoutPay.PaymentProperty},订单营收金额:{tempSetSsettle.Consumption.SaleIncome}");
                    // Spreads the order revenue across the dish lines before the consumption row
                    // is saved.
                    tempSetSsettle.CalcDishSaleIncome(tempSetSsettle.Consumption);
                    ConsumptionBiz.Instance.UpdateConsumption(tempSetSsettle.Consumption);

                    //更新付款的营收金额
                    if (tempSetSsettle.ConsumptionPayments != null && tempSetSsettle.ConsumptionPayments.Count > 0)
                    {
                        // Each payment takes the order revenue and keeps its own sign. For
                        // example, with revenue 30, a payment at 12 becomes 30 and one at -5
                        // becomes -30.
                        tempSetSsettle.ConsumptionPayments.ForEach(pay =>
                        {
                            if (pay.SaleIncome >= 0)
                            {
                                pay.SaleIncome = tempSetSsettle.Consumption.SaleIncome;
                            }
                            else
                            {
                                pay.SaleIncome = tempSetSsettle.Consumption.SaleIncome * -1;
                            }
                            ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(pay);
                        });
                    }
                    DbUtil.DataManager.CommitTransaction();
                }
            }
            catch (Exception e)
            {
                LogUtil.Error("饿了么订单计算营收金额error", e);
                DbUtil.DataManager.RollbackTransaction();
            }
            return result;
        }

        /// <summary>
        /// 根据已有的订单进行结账
        /// </summary>
        public void ToSettle()
        {
            // An RMSOrder whose OrderStatus is 99 is left as it is. Any other status gets a
            // settlement built and submitted from the stored dishes.
            if(RMSOrder.OrderStatus != 99)
            {
                ConsumptionSettle settle = new ConsumptionSettle(RMSOrder.OrderId);

                settle.NeedSmall = false;
                settle.NeedFullCutAmount = false;
                //快餐模式
                settle.Mode = SettleMode.FoodPlatformOrder;
                // Runs the same discount and delivery-fee setup as Settle, so the submitted bill
                // matches what the platform charged.
                InitSettle(ref settle);
                //收款完成
                settle.MainOrder.Order.OrderSource = (int)OrderSourceType.ELETakeout;
                settle.MainOrder.Order.ThirdOrderId = DbOrder.Order.Id.ToString();
                settle.MainOrder.Order.SnackType = (int)SnackOrderType.Send;

                //账单数据
                settle.SubmitSettle(false);
            }
        }

        /// <summary>
        /// Records delivery details for the new order, using the settlement's service fee as
        /// delivery fee and the JSON phone list as recipient phone.
        /// </summary>
        void CreateDelivery(ConsumptionSettle settle)
        {
            TakeoutDeliveryInfo delivery = new TakeoutDeliveryInfo
            {
                CreatedBy = settle.EnterOrder.Order.CreatedBy,
                CreatedOn = RMSDateTime.Now,
                DeliveryEndTime = Consts.NullDateTime,
                DeliveryFee = settle.ServiceFee,
                DeliveryManId = 0,
                DeliveryStartTime = Consts.NullDateTime,
                DeliveryStatus = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutDeliveryStatus.PendingDelivery,
                DeliveryTime = DbOrder.Order.DeliverTime,
                RecipientAddress = DbOrder.Order.DeliveryPoiAddress,
                RecipientName = DbOrder.Order.Consignee,
                RecipientPhone = DbOrder.Order.PhoneList,
                RmsOrderId = settle.EnterOrder.Order.OrderId,
                StatusCode = 1,
                ThirdOrderId = DbOrder.Order.Id,
                ThirdTakeoutType = 2,
                TakeoutDeliveryId = SnowFlakeUtil.GetId()
            };
            // Only one delivery row may exist per platform order and takeout type. The throw
            // happens inside Settle's transaction, so the new order is rolled back as well.
            if (TakeoutDeliveryBiz.Instance.Exists(delivery.ThirdOrderId, delivery.ThirdTakeoutType))
            {
                throw new MessageException("下单失败，单据已处理");
            }
            TakeoutDeliveryBiz.Instance.Create(delivery);
        }

        /// <summary>
        /// Works on a deep copy so the caller's list is left untouched. Package child lines from
        /// the input are dropped, and each main package is followed by children recomputed by
        /// CalculatePackageSubDishPrice.
        /// </summary>
        List<OrderDishViewModel> FixedDishes(List<OrderDishViewModel> dishes)
        {
            //分离可能存在的套餐临时菜
            List<OrderDishViewModel> temp = ObjectCopyUtil.DeepCloneByEmit(dishes);
            List<OrderDishViewModel> list = new List<OrderDishViewModel>();
            temp.ForEach(item =>
            {
                // Child lines reach the result only through the package branch below, after
                // recalculation.
                if (!item.IsPackageDishChild)
                {
                    list.Add(item);
                    if (item.IsMainPackage)
                    {
                        //主菜，取得子菜
                        var childDishes = temp.GetPackageChildDishes(item.OrderDishId);
                        //需要重新绑定数据,用minus价区分好同类商品
                        foreach (var subDish in childDishes)
                        {
                            //重新计算套菜单价
                            var dishTemp = DishBiz.Instance.FindDishViewList().Find(t => t.Dish.DishId == subDish.DishId);
                            // Resets each child's original price to the default-unit price of its
                            // base dish. A child without a base dish or default unit keeps its
                            // current price.
                            if (dishTemp != null)
                            {
                                var unit = dishTemp.Portions.Find(t => t.IsDefault);
                                if (unit != null)
                                {
                                    subDish.DishPriceOrg = unit.Price;
                                }
                            }
                        }
                        // The main package's cooking price becomes the sum of its children's
                        // cooking prices, before the combined prices are calculated.
                        item.CookingPrice = item.ActualCookingPrice = childDishes.Sum(o => o.CookingPrice);
                        //计算组合价
                        list.AddRange(OrderBiz.Instance.CalculatePackageSubDishPrice(item, childDishes));
                    }
                    // Amounts are recalculated for every kept line, including packages and
                    // ordinary dishes.
                    OrderBiz.Instance.CalculateDishInfoAmount(item);
                }
            });

            return list;
        }

        /// <summary>
        /// Takes settle by ref, but the same object is used and updated in place by the caller.
        /// </summary>
        void InitSettle(ref ConsumptionSettle settle)
        {
            settle.NeedSmall = false;           //是否处理抹零
            settle.NeedFullCutAmount = false;   //是否处理满减
            // The platform delivery fee becomes both the current and last service fee, and the
            // discount formula below reads the last service fee.
            settle.MainOrder.ServiceFee = DbOrder.Order.DeliverFee; //配送费
            settle.MainOrder.LastServiceFee = DbOrder.Order.DeliverFee;

            //计算满减金额 = 原价(没有用原价,用菜品求和) - 订单实付
            var fullcut = (decimal)0;
            // With a positive original price, the discount is the amount above the platform total,
            // and never negative. For example, original 50 and total 42 give 8. If the original is
            // not above the total, it stays 0.
            if (DbOrder.Order.OriginalPrice > 0)
            {
                if (DbOrder.Order.OriginalPrice > DbOrder.Order.TotalPrice)
                {
                    fullcut = DbOrder.Order.OriginalPrice - DbOrder.Order.TotalPrice;
                }
            }
            else
            {
                //计算优惠金额
                settle.CalculateOrderProperty();
                // Without an original price, amounts are calculated first, and then dish sales
                // plus delivery fee, minus the platform total, gives the discount. For example, 45
                // + 5 - 42 = 8. This result can be negative.
                settle.RefreshAllAmount();
                fullcut = (settle.DishSaleAmount + settle.MainOrder.LastServiceFee) - DbOrder.Order.TotalPrice;
            }

            // The discount is written to both the consumption and the order, rounding off is
            // cleared, and the totals are recalculated so the amount owed matches the platform
            // total.
            settle.Consumption.FullCutAmount = fullcut;
            settle.MainOrder.Order.FullCutAmount = fullcut;
            settle.SmallAmount = 0;
            settle.CalculateOrderProperty();
            settle.RefreshAllAmount();
        }

        /// <summary>
        /// 快餐退单功能
        /// </summary>
        /// <param name="order"></param>
        /// <param name="reasonId"></param>
        public void BeginRefund(ElmReceiveOrderViewModel order, int reasonId)
        {
            // The incoming payload is converted only to read its RefundStatus.
            ElmOrderViewModel orderViewMode = ConvertToElmOrderViewModel(order);
            // A refund needs a linked and loaded local order. It is refused once OrderStatus is
            // already 3, which this method sets on success.
            if (this.RMSOrder == null || this.DbOrder.Order.DiningOrderId <= 0 || this.DbOrder.Order.OrderStatus == 3)
            {
                throw new BusinessException("订单状态错误");
            }

            // Bill conversion, snack return, the status update and the revenue fix share one
            // transaction.
            try
            {
                //开事务
                DbUtil.DataManager.BeginTransaction();

                //转换账单
                ToSettle();
                //退快餐单
                ConsumptionSettle.SubmitSettleBySnackReturnOrder(this.RMSOrder.OrderId, reasonId,
                    (int)ServiceContext.Current.User.StaffId);

                //保存退款状态
                this.DbOrder.Order.RefundStatus = orderViewMode.Order.RefundStatus;
                //更新外卖订单状态
                this.DbOrder.Order.OrderStatus = 3;
                // Only OrderStatus and RefundStatus are written, so the other stored fields stay
                // as they are.
                ElmTakeoutOrderBiz.Instance.Update(this.DbOrder.Order, "OrderStatus,RefundStatus", null, null);

                #region 重新计算退单营收
                // A failure while fixing revenue is only logged, so the refund itself still
                // commits.
                try
                {
                    //重新计算营收金额
                    var payItems = ConsumptionPaymentBiz.Instance.GetByConsumptionId(this.RMSOrder.ConsumptionId, false);
                    var pps = PaymentPatternBiz.Instance.FindPaymentPatternList();
                    var eleTakeoutPay = pps.Find(x => x.PaymentPatternType == (int)DALLALIN.RMS.DTO.PaymentPatternType.ThirdPlatFormPay && x.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.ElmTakeoutPay);

                    if (eleTakeoutPay != null)
                    {
                        // The original platform payment is the positive one and the reversal is
                        // the negative one. The reversal's revenue mirrors the original. For
                        // example, original revenue 30 gives -30.
                        var sourceItem = payItems.Find(x => x.PaymentTypeId == eleTakeoutPay.PaymentPatternId && x.PaymentMoney > 0);
                        var returnItem = payItems.Find(x => x.PaymentTypeId == eleTakeoutPay.PaymentPatternId && x.PaymentMoney < 0);
                        if (sourceItem != null && returnItem != null)
                        {
                            returnItem.SaleIncome = Math.Abs(sourceItem.SaleIncome) * -1;
                            ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(returnItem);
                        }
                    }
                }
                catch (Exception e)
                {
                    LogUtil.Error("饿了么退单后付款记录重新计算营收金额error", e);
                }
                #endregion

                //提交事务
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception e)
            {
                // Errors are logged, rolled back and rethrown, so the caller learns that the
                // refund failed.
                LogUtil.Error("处理退款错误！", e);
                DbUtil.DataManager.RollbackTransaction();
                throw;
            }
        }
        #endregion

        #region Get Dishes

        /// <summary>
        /// 取得订单中花费订单
        /// </summary>
        /// <returns>The order dishes.</returns>
        List<OrderDishViewModel> GetFromOrderDishes()
        {
            // Walks every item of every platform group and turns it into order dish lines. At the
            // end the list passes through FixedDishes.
            List<OGoodsGroup> groups = DbOrder.Groups;
            List<OrderDishViewModel> listDishes = new List<OrderDishViewModel>();
            DishBiz.Instance.FindDishViewList();
            if (groups != null && groups.Count > 0)
            {
                foreach (var group in groups)
                {
                    foreach (var o in group.items)
                    {
                        // Items that pass this id and sku test become the configured box dish
                        // instead of a mapped dish.
                        if (o.id == -70000 && (o.skuId == -1 || o.skuId == 0))
                        {//饿了么的餐盒费
                            // Without box settings, the item either throws or, when placeholders
                            // are allowed, becomes an unlinked line priced at the order's
                            // PackageFee with quantity 1, ignoring the item's own price and
                            // quantity.
                            if (DishBox == null || DishBoxUnit == null)
                            {
                                if (!_convertDishNoError)
                                {
                                    throw new MessageException("未设置餐盒对应的商品或设置的餐盒商品不存在");
                                }
                                else
                                {
                                    var dishError = new OrderDishViewModel()
                                    {
                                        DishProperty = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.DishPropertyType.Common,
                                        DishName = "餐盒",
                                        DishPortions = "个",
                                        IsConfirmWeight = 1,
                                        Discount = 100,
                                        MemberDiscount = 100,
                                        NormalDiscount = 100,
                                        ActualCookingPrice = 0,
                                        CookingPrice = 0,
                                        DishPriceOrg = DbOrder.Order.PackageFee,
                                        SpecialPrice = DbOrder.Order.PackageFee,
                                        SalePrice = DbOrder.Order.PackageFee,
                                        MemberPrice = DbOrder.Order.PackageFee,
                                        DishNum = 1
                                    };
                                    listDishes.Add(dishError);
                                    continue;
                                }
                            }
                            //构造临时菜品
                            OrderDishViewModel temp = null;
                            // The box line copies the first dish already built as a template, or
                            // starts blank when none exists, then overwrites its identity, unit,
                            // discounts and price.
                            temp = listDishes.Count > 0 ? ObjectCopyUtil.DeepCloneByEmit(listDishes[0]) : new OrderDishViewModel { IsConfirmWeight = 1 };
                            // Each box line gets a fresh id, so it does not share the template's
                            // id.
                            temp.OrderDishId = SnowFlakeUtil.GetId();
                            temp.DishName = DishBox.DishName;
                            temp.DishId = DishBox.DishId;
                            temp.PackageDishId = 0;
                            temp.DishProperty = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.DishPropertyType.Common;
                            // The box line uses the item's quantity and its unit price.
                            // CalculateDishInfoAmount then derives the line amounts from these.
                            temp.DishNum = o.quantity;

                            temp.DishRequestList = new List<OrderDishRequestMappingInfo>();
                            temp.DishPortionsId = DishBoxUnit.DishPortionsId;
                            temp.DishPortions = DishBoxUnit.DishPortionsName;
                            temp.Discount = temp.MemberDiscount = temp.NormalDiscount = 100;
                            temp.ActualCookingPrice = temp.CookingPrice = 0;
                            decimal mprice = temp.DishPriceOrg = temp.SpecialPrice = temp.SalePrice = temp.MemberPrice = o.price;
                            OrderBiz.Instance.CalculateDishInfoAmount(temp);
                            if (temp != null)
                            {
                                listDishes.Add(temp);
                            }
                            continue;
                        }
                        // This test comes after the box check, so a box item inside a discount
                        // group is still added. All other items in such a group are skipped.
                        if (group.type == "discount")//Type类型为discount的为抵扣项
                        {
                            continue;
                        }
                        var sfd = o.ToElmDishItem();
                        // Items with foodType 7 and a non-empty foodGroup become one temporary
                        // package line with children. With an empty foodGroup they fall through to
                        // normal handling.
                        if (o.foodType == 7 && o.foodGroup != null)
                        {
                            //判断这临时套餐中是否有对应的商品，没有则按普通商品处理
                            //比如餐盒费：99元下单，优惠x券-n元兑现金，这两个没有对应一个商品可以加到临时套餐中，
                            //但实际金额中已经算入这两项了，再加临时套餐时则重复了
                            //由于临时套餐须传一个商品ID，所以不匹配商品的数据以临时套餐形式加入会不匹配
                            if (o.foodGroup.SelectMany(m => m).Count() > 0)
                            {

                                // The first enabled base dish with the Group package category
                                // serves as the package. Without one, the whole order fails.
                                var dishTemp = _baseDishes.Find(x => x.Dish.PackageCategory == (int)PackageCategoryType.Group && x.Dish.IsEnable == 1);
                                if (dishTemp == null)
                                {
                                    throw new MessageException("饿了么接单失败，没有找到临时套餐商品，请添加临时套餐商品后再接单!");
                                }
                                // Cloned before renaming, so the shared _baseDishes entry keeps
                                // its own name. originalName takes priority over name when it is
                                // present.
                                dishTemp = ObjectCopyUtil.DeepCloneByEmit(dishTemp);
                                dishTemp.Dish.DishName = o.name;
                                if (!string.IsNullOrWhiteSpace(o.originalName))
                                {
                                    dishTemp.Dish.DishName = o.originalName;
                                }
                                var unit = dishTemp.ToDishPriceModel()?.Units?.Find(z => z.IsDefault);
                                var orderDish = BusinessLogicBiz.OrderOneDish(dishTemp.ToDishPriceModel(), unit, o.quantity);
                                orderDish.DishProperty = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.DishPropertyType.GroupPackageDish;
                                // The package line carries the platform item price. Children are
                                // linked to it through BelongOrderDishId.
                                orderDish.DishPriceOrg = orderDish.SpecialPrice = orderDish.SalePrice = orderDish.MemberPrice = o.price;
                                listDishes.Add(orderDish);
                                //价钱处理
                                o.foodGroup.SelectMany(m => m).ToList().ForEach(x => {
                                    
                                    var orderDishs = CreateOrderDishListByElmDish(_baseDishes, group.items, x.ToElmDishItem());
                                    // Child quantities are multiplied by the package quantity. For
                                    // example, 2 per package times 3 packages gives 6.
                                    orderDishs.ForEach(z => { z.BelongOrderDishId = orderDish.OrderDishId; z.DishProperty = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.DishPropertyType.ChildDish; z.DishNum *= o.quantity; });
                                    listDishes.AddRange(orderDishs);
                                });
                                continue;
                            }
                        }

                        // foodType 3 items are skipped and add no line.
                        if (o.foodType == 3)//服务项
                        {
                            continue;
                        }
                        // Remaining items are matched to local dishes through their extendCode.
                        // Their attributes and ingredients become requests.
                        List<OrderDishViewModel> elmOrderDish = CreateOrderDishListByElmDish(_baseDishes, group.items, o.ToElmDishItem());
                        listDishes.AddRange(elmOrderDish);
                    }
                }
            }
            //对套菜处理
            listDishes = FixedDishes(listDishes);

            return listDishes;
        }


        /// <summary>
        /// Returns one or more lines for a single platform item. The item price is always written
        /// to the first line, while requests and cooking price go to the second line when there is
        /// more than one.
        /// </summary>
        List<OrderDishViewModel> CreateOrderDishListByElmDish(List<DishViewModel> baseDishes, List<OGoodsItem> goodsItemList, ElmDishItem o)
        {
            var extendCode = o.extendCode;
            int dishId = 0;
            int unitId = 0;
            // extendCode has the form dishId "s" unitId. For example, "123s45" gives dish 123 and
            // unit 45. A code without 's', or a null one, leaves both ids at 0, so the lookups
            // below normally fail.
            if (extendCode?.IndexOf('s') > -1)
            {
                dishId = TryConvertUtil.ToInt(extendCode.Split('s')[0], 0);
                unitId = TryConvertUtil.ToInt(extendCode.Split('s')[1], 0);
            }
            //取得saas商品信息列表
            DishViewModel baseDish = baseDishes.Find(t => t.Dish.DishId == dishId);
            DishPortionsMappingViewModel baseDishUnit = baseDish == null ? null : baseDish.Portions.Find(t => t.PortionsId == unitId);
            List<OrderDishViewModel> orderDishView = new List<OrderDishViewModel>();
            // When no dish or unit matches, there are three outcomes. The configured default dish
            // is used under the platform name. Or, when allowed, a bare placeholder line is built.
            // Otherwise an exception names the item and its first spec.
            if (baseDish == null || baseDishUnit == null)
            {
                if (_defaultNormalEmptyDish != null && _defaultNormalEmptyUnit != null)
                {
                    //有默认商品设置
                    baseDish = ObjectCopyUtil.DeepCloneByEmit(_defaultNormalEmptyDish);
                    baseDishUnit = ObjectCopyUtil.DeepCloneByEmit(_defaultNormalEmptyUnit);
                    orderDishView = MapToOrderDishViewModel(baseDish, baseDishUnit.PortionsId, o.quantity);
                    foreach (var d in orderDishView)
                    {
                        d.DishName = o.name;
                    }
                    LogUtil.WriteBizLog($"商品{o.name}未关联sku,使用默认设置的商品下单");
                }
                else
                {
                    //商品单位未找到，可能平台规格信息未更新，新增规格时进行通知数据同步即可
                    string dishPortions = o.newSpecs?.Count > 0 ? o.newSpecs[0].value : string.Empty;
                    // The placeholder has no DishId or unit id. Only its name, spec text, quantity
                    // and discounts are set.
                    if (_convertDishNoError)
                    {
                        OrderDishViewModel retVM = new OrderDishViewModel()
                        {
                            DishProperty = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.DishPropertyType.Common,
                            DishName = o.name,
                            DishPortions = dishPortions,
                            IsConfirmWeight = 1,
                            Discount = 100,
                            MemberDiscount = 100,
                            NormalDiscount = 100,
                            DishNum = o.quantity
                        };
                        orderDishView.Add(retVM);
                    }
                    else
                    {
                        throw new MessageException($"商品[{o.name}]或者单位[{dishPortions}]数据不存在！");
                    }
                }
            }
            else
            {
                // Reached only when both the dish and the unit matched. The overload parses the
                // unit again from the same extendCode.
                orderDishView = MapToOrderDishViewModel(o, baseDish);
            }
            // Sets all four price fields to the platform price, which overrides the local menu
            // price.
            orderDishView[0].DishPriceOrg = orderDishView[0].SpecialPrice = orderDishView[0].SalePrice = orderDishView[0].MemberPrice = o.price;
            var dish = (OrderDishViewModel)null;
            // When the order call returns several lines, the second one receives the requests.
            if (orderDishView.Count == 1)
            {
                dish = orderDishView[0];
            }
            else
            {
                dish = orderDishView[1];
            }
            CreateHandDishCooking(dish, o.attributes);
            CreateHandDishCookingFromIngredient(dish, goodsItemList, o.ingredients);
            // The cooking price is the total of all requests. For example, attributes at 0 plus an
            // ingredient with quantity 2 at price 3 give 6.
            dish.ActualCookingPrice = dish.CookingPrice = dish.DishRequestList.Sum(t => t.RequestNum * t.RequestPrice);
            OrderBiz.Instance.CalculateDishInfoAmount(dish);
            return orderDishView;
        }

        /// <summary>
        /// Used for the default dish. Discounts are fixed at 100 so that no local discount changes
        /// the platform price.
        /// </summary>
        List<OrderDishViewModel> MapToOrderDishViewModel(DishViewModel baseDish, int unitId, decimal num)
        {
            var dishes = BusinessService.Instance.OrderDish(baseDish.ToDishPriceModel(), unitId, num);
            dishes.ForEach(dish =>
            {
                dish.IsConfirmWeight = 1;
                dish.Discount = 100;
                dish.MemberDiscount = 100;
                dish.NormalDiscount = 100;
            });
            return dishes;
        }


        /// <summary>
        /// 处理菜谱
        /// </summary>
        /// <param name="orderDishView"></param>
        /// <param name="cookies"></param>
        void CreateHandDishCooking(OrderDishViewModel orderDishView, List<OGroupItemAttribute> cookies)
        {
            // Each attribute becomes one free request with count 1, named by its trimmed value. A
            // null or empty list adds nothing.
            if (cookies != null && cookies.Count > 0)
            {
                if (orderDishView.DishRequestList == null)
                {
                    orderDishView.DishRequestList = new List<OrderDishRequestMappingInfo>();
                }

                foreach (var c in cookies)
                {
                    orderDishView.DishRequestList.Add(new OrderDishRequestMappingInfo
                    {
                        MappingId = SnowFlakeUtil.GetId(),
                        OrderDishId = orderDishView.OrderDishId,
                        RequestId = 0,
                        RequestName = c.value.Trim(),
                        RequestNum = 1,
                        RequestPrice = 0,
                        ReturnRequestNum = 0,
                        StatusCode = 1
                    });
                }
            }
        }

        /// <summary>
        /// Each ingredient becomes a request with its own quantity and the price of the group item
        /// that has the same uniqueId, or 0 when none matches.
        /// </summary>
        void CreateHandDishCookingFromIngredient(OrderDishViewModel orderDishView, List<OGoodsItem> goodsItemList, List<OIngredient> ingredients)
        {
            if(ingredients != null && ingredients.Count > 0)
            {
                if(orderDishView.DishRequestList == null)
                {
                    orderDishView.DishRequestList = new List<OrderDishRequestMappingInfo>();
                }

                foreach (var ingredient in ingredients)
                {
                    OGoodsItem gti = goodsItemList.FirstOrDefault(m => m.uniqueId == ingredient.uniqueId);

                    orderDishView.DishRequestList.Add(new OrderDishRequestMappingInfo
                    {
                        MappingId = SnowFlakeUtil.GetId(),
                        OrderDishId = orderDishView.OrderDishId,
                        RequestId = 0,
                        RequestName = ingredient.name.Trim(),
                        RequestNum = ingredient.quantity,
                        RequestPrice = gti?.price ?? 0,
                        ReturnRequestNum = 0,
                        StatusCode = 1
                    });
                }
            }
        }

        /// <summary>
        /// ELM标准商品数据转换OrderDishViewModel
        /// </summary>
        /// <param name="info"></param>
        /// <param name="baseDish"></param>
        /// <returns></returns>
        List<OrderDishViewModel> MapToOrderDishViewModel(ElmDishItem info, DishViewModel baseDish)
        {
            // The unit is taken from extendCode, while the dish itself comes from baseDish, which
            // the caller already matched.
            int dishId = 0;
            int unitId = 0;
            var extendCode = info.extendCode;
            if (extendCode.IndexOf('s') > -1)
            {
                dishId = TryConvertUtil.ToInt(extendCode.Split('s')[0], 0);
                unitId = TryConvertUtil.ToInt(extendCode.Split('s')[1], 0);
            }
            // Discounts are set to 100 on every returned line, so the platform prices written
            // later by the caller are not reduced.
            var dishes = BusinessService.Instance.OrderDish(baseDish.ToDishPriceModel(), unitId, info.quantity);
            dishes.ForEach(dish =>
            {
                dish.IsConfirmWeight = 1;
                dish.Discount = 100;
                dish.MemberDiscount = 100;
                dish.NormalDiscount = 100;
            });
            return dishes;
        }
        #endregion
    }
}
