/*
 * Turns a Douyin takeout order into a restaurant dining order, settles it against the Douyin
 * collected-payment method, and later returns it when the platform refunds. A service is built
 * either from a pushed platform order, which is saved as a pending record if its platform id is
 * new, or from a platform order id whose stored record must already exist. Both paths then load
 * the linked dining order and its dishes when the record points at one. Otherwise they build
 * dishes from the platform products by matching names against the dish catalogue. BeginRefund
 * needs a service created after Settle has written the dining order id back to the record, because
 * RMSOrder is only loaded during construction. Settle and BeginRefund each wrap their database
 * writes in one transaction that is rolled back and rethrown on error.
 */
using Evt.Framework.Common;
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
    public class DyTakeoutService
    {
        /// <summary>
        /// Stored platform order record. Its DiningOrderId stays 0 until Settle links a dining
        /// order, and that value decides both how dishes are loaded and whether Settle creates a
        /// new order.
        /// </summary>
        public DyOrderViewModel DbOrder { get; set; }
        /// <summary>
        /// Dishes handed to settlement by Settle; stays null when the record has a dining order id
        /// but that order could not be loaded.
        /// </summary>
        public List<OrderDishViewModel> Dishes { get; set; }
        /// <summary>
        /// Linked dining order, loaded only when the record's DiningOrderId is positive; ToSettle
        /// reads it without a null check, BeginRefund checks it first.
        /// </summary>
        public DiningOrderInfo RMSOrder { get; set; }
        private DishInfo _dishBox;
        private DishPortionsInfo _dishBoxUnit;
        /// <summary>
        /// Set only by the public constructor, so a service made through CreateService keeps false.
        /// When false, a product matching neither a catalogue dish nor a configured default dish
        /// makes GetFromOrderDishes throw.
        /// </summary>
        private bool _convertDishNoError;
        /// <summary>
        /// Catalogue snapshot taken for each instance; only the default-dish lookup in
        /// LoadLunchDishBox searches it, while GetFromOrderDishes and FixedDishes fetch their own
        /// lists.
        /// </summary>
        private List<DishViewModel> _baseDishes = DishBiz.Instance.FindDishViewList();
        /// <summary>
        /// Stays null unless both configured ids are positive and the dish id is found;
        /// GetFromOrderDishes uses it only when the unit below was found too.
        /// </summary>
        private DishViewModel _defaultNormalEmptyDish = null; //抖音默认菜品
        private DishPortionsMappingViewModel _defaultNormalEmptyUnit = null; //抖音默认单位
        private DishInfo DishBox => _dishBox;
        private DishPortionsInfo DishBoxUnit => _dishBoxUnit;
        /// <summary>
        /// Loads the default dish before CreateTakeoutOrderInfo because building dishes for a new
        /// record may fall back on it.
        /// </summary>
        private DyTakeoutService(DyOrderViewModel order)
        {
            if (order == null)
            {
                throw new MessageException("order错误");
            }
            LoadLunchDishBox();
            CreateTakeoutOrderInfo(order);
        }

        /// <summary>
        /// Copies the pushed order's fields into the record shape. Products are kept twice: as a
        /// JSON string on the record and as the list in Products, which GetFromOrderDishes reads.
        /// </summary>
        private static DyOrderViewModel ConvertToDyOrderViewModel(DyReceiveOrderViewModel order)
        {
            DyOrderViewModel orderModel = new DyOrderViewModel()
            {
                Order = new DouyinTakeoutOrderInfo()
                {
                     orgId = order.orgId,
                    poiId = order.poiId,
                    orderId = order.id,
                    certificateCount = order.certificateCount,
                    certificates = order.certificates,
                    shopNumber = order.shopNumber,
                    isBook = order.isBook,
                    isSelfDeliver = order.isSelfDeliver,
                    remark = order.remark,
                    receiverName = order.receiverName,
                    receiverPhone = order.receiverPhone,
                    secretNumber = order.secretNumber,
                    province = order.province,
                    city = order.city,
                    district = order.district,
                    town = order.town,
                    locationAddress = order.locationAddress,
                    deliveryStatus = order.deliveryStatus,
                    products = JsonConvert.SerializeObject(order.products),
                    riderName = order.riderName,
                    riderPhone = order.riderPhone,
                    deliveryUpdateTime = order.deliveryUpdateTime,

                    payAmount = order.payAmount,
                    originAmount = order.originAmount,
                    merchantDiscountAmount = order.merchantDiscountAmount,
                    platformDiscountAmount = order.platformDiscountAmount,
                    productOriginAmount = order.productOriginAmount,
                    payDiscountAmount = order.payDiscountAmount,
                    originDeliverFee = order.originDeliverFee,
                    payDeliverFee = order.payDeliverFee,
                    orderCreateTime = order.orderCreateTime,
                    orderPayTime = order.orderPayTime,
                    orderUpdateTime = order.orderUpdateTime,

                    cancelApplySource = order.cancelApplySource,
                    cancelReasons = order.cancelReasons,
                    poiCancelReasons = order.poiCancelReasons,
                    rejectReasons = order.rejectReasons,
                    refuseAuditReasons = order.refuseAuditReasons,
                    isRefundPass = order.isRefundPass,
                    Status = order.status,
                    RefundStatus = order.refundStatus
                },
                Products = order.products
            };
            // The expected time must be two numbers joined by '-'. Any other shape leaves it
            // unset, and a non-numeric part makes long.Parse throw.
            if (!string.IsNullOrEmpty(order.sysExpectTime))
            {
                var times  = order.sysExpectTime.Split('-');
                if (times.Length == 2)
                {
                    var windowStart = DateTimeUtil.GetDateTime(long.Parse(times[0]));
                    var windowEnd = DateTimeUtil.GetDateTime(long.Parse(times[1]));
                    // Only the window end is kept, so for "A-B" the expected time is B converted
                    // by DateTimeUtil; CreateDelivery later uses it as the delivery time.
                    orderModel.Order.sysExpectTime = windowEnd;
                }
            }
            return orderModel;            
        }

        /// <summary>
        /// Entry point for a pushed order: it converts the order, then the private constructor
        /// saves it if new and loads the dining order or builds dishes.
        /// </summary>
        public static DyTakeoutService CreateService(DyReceiveOrderViewModel order)
        {
            return new DyTakeoutService(ConvertToDyOrderViewModel(order));
        }

        /// <summary>
        /// 依据抖音订单Id创建服务
        /// </summary>
        /// <param name="DyOrderId">抖音订单id</param>
        /// <param name="convertDishNoError">菜品不存在时不报错</param>
        public DyTakeoutService(string DyOrderId, bool convertDishNoError)
        {
            _convertDishNoError = convertDishNoError;

            // Loaded before the dishes so that products without a catalogue match can fall back on
            // the default dish.
            LoadLunchDishBox();
            DbOrder = DyTakeoutOrderBiz.Instance.GetByDyOrderId(DyOrderId);
            // A missing record is an error on this path, whereas CreateService creates one.
            if (DbOrder == null)
            {
                throw new MessageException("未找到抖音订单");
            }
            LoadRMSOrder();
            LoadDishes();
        }

        /// <summary>
        /// Loads two optional settings. The first is the default dish and unit used for unmatched
        /// products. The second is the lunch box dish and unit from ROMConfig.
        /// </summary>
        private void LoadLunchDishBox()
        {
            SystemKeyValueCollect keyValues = new SystemKeyValueCollect();
            var mdish = keyValues.DouyinTakeoutDefaultProduct();
            // The setting is a pair of dish id and portion id; both must be positive, and the
            // portion is searched only among the found dish's portions.
            if(mdish!=null && mdish.Item1 >0 && mdish.Item2> 0)
            {
                _defaultNormalEmptyDish = _baseDishes.Find(t => t.Dish.DishId == mdish.Item1);
                if (_defaultNormalEmptyDish != null)
                {
                    _defaultNormalEmptyUnit = _defaultNormalEmptyDish?.Portions?.Find(t => t.PortionsId == mdish.Item2);
                }
            }
            // Expected as "dishId,unitId"; a part that does not parse becomes 0 through
            // TryConvertUtil.
            string lunchAndUnitId = ROMConfig.TakeoutLunchBoxDishAndUnitId;
            if (string.IsNullOrWhiteSpace(lunchAndUnitId))
            {
                return;
            }
            // A value without a comma throws on index 1 before either lookup runs. The empty catch
            // then leaves both lunch box fields null instead of failing construction.
            try
            {
                int lunchId = TryConvertUtil.ToInt(lunchAndUnitId.Split(',')[0].Trim(), 0);
                int unitId = TryConvertUtil.ToInt(lunchAndUnitId.Split(',')[1].Trim(), 0);
                _dishBox = DishBiz.Instance.GetDish(lunchId);
                _dishBoxUnit = DishDealBiz.Instance.GetPortionsById(unitId);
            }
            catch
            {
            }
        }

        private void LoadRMSOrder()
        {
            if (DbOrder == null)
            {
                return;
            }
            // A DiningOrderId of 0 means Settle has not created a dining order yet, so RMSOrder
            // stays null; otherwise it is fetched through the history-including lookup.
            if (DbOrder.Order.DiningOrderId > 0)
            {
                RMSOrder = OrderBiz.Instance.GetOrderIncludeHistory(DbOrder.Order.DiningOrderId);
            }
        }

        private void LoadDishes()
        {
            if (DbOrder == null)
            {
                return;
            }
            // With no dining order yet, dishes come from the platform products.
            if (DbOrder.Order.DiningOrderId <= 0)
            {
                Dishes = GetFromOrderDishes();
                return;
            }
            // Stored dishes are read by order id and the order's business date, so RMSOrder must
            // be loaded first; if it was not found, Dishes stays null.
            if (RMSOrder != null)
            {
                Dishes = OrderBiz.Instance.GetOrderDishesByOrderId(DbOrder.Order.DiningOrderId, RMSOrder.BusinessDate);
            }
        }

        private void CreateTakeoutOrderInfo(DyOrderViewModel order)
        {
            //判断是否已经存在
            DbOrder = DyTakeoutOrderBiz.Instance.GetByDyOrderId(order.Order.orderId);
            // A record with the same platform order id is reused as stored, so a repeated push
            // neither adds a row nor overwrites the saved fields with the new data.
            if (DbOrder == null)
            {
                // New record: a copy of the converted order gets pending status, a new status
                // code, zero takeout and dining ids and the current time before being saved.
                DbOrder = new DyOrderViewModel();
                DbOrder.Order = ObjectCopyUtil.DeepCloneByEmit<DouyinTakeoutOrderInfo>(order.Order);
                DbOrder.Order.OrderStatus =(int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutOrderStatus.Pending;// 0;
                DbOrder.Order.StatusCode = (int)StatusCodeEnum.New;
                DbOrder.Order.TakeoutOrderId = 0;
                DbOrder.Order.CreatedOn = RMSDateTime.Now;
                DbOrder.Order.DiningOrderId = 0;

                DbOrder.Order.sysExpectTime = order.Order.sysExpectTime;

                DyTakeoutOrderBiz.Instance.Create(DbOrder);
            }
            
            // Runs for both new and existing records; for a new record DiningOrderId is 0, so
            // dishes are built from the products.
            LoadRMSOrder();
            LoadDishes();
        }

        /// <summary>
        /// 点结账
        /// </summary>
        public PrintGridDTO<long> Settle()
        {
            PrtOrderCollection bill = null;
            PrintGridDTO<long> result = null;
            // Requires an enabled payment pattern of the third-platform type marked as Douyin
            // takeout; the settlement pays the whole amount with it.
            var dyPay = PaymentPatternBiz.Instance.FindPaymentPatternList().Find(o => o.PaymentPatternType == (int)DALLALIN.RMS.DTO.PaymentPatternType.ThirdPlatFormPay && o.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.DyTakeoutPay && o.IsEnable == 1);
            if (dyPay == null)
            {
                throw new MessageException("未找到抖音代收的付款方式");
            }

            // Already settled: the platform confirmation is repeated, with errors only logged. The
            // existing dining order id is returned with an empty print list, so a second call
            // creates no second order.
            if (DbOrder.Order.DiningOrderId > 0)
            {
                //已经创建订单
                try
                {
                    InternalDyTakeout.ConfirmOrder(DbOrder.Order.orderId, DbOrder.Order.DiningOrderId, true);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("确认接单错误", ex);
                }
                return new PrintGridDTO<long>(DbOrder.Order.DiningOrderId, new List<LocalPrintReturnResult>());
            }
            // New orders go on the default third-party snack table; a missing one is reported
            // before the transaction opens.
            var snackTable = TableBiz.Instance.GetDefaultThirdTakeoutSnackTable();
            if (snackTable == null)
            {
                throw new MessageException("未定义快餐餐台");
            }
            long o_ConfirmOrderId = 0;
            try
            {
                // Everything from creating the snack order to printing runs in one transaction.
                // Any exception, including a duplicate delivery or a failed platform confirmation,
                // rolls all of it back.
                DbUtil.DataManager.BeginTransaction();
                long orderId = ConsumptionSettle.CreateSanckOrder(snackTable.DiningTableId);
                o_ConfirmOrderId = orderId;
                ConsumptionSettle settle = new ConsumptionSettle(orderId);
                settle.NeedSmall = false;
                settle.NeedFullCutAmount = false;
                settle.Mode = SettleMode.FoodPlatformOrder;
                // Dishes built from the products carry no order id yet, so each is pointed at the
                // new order before joining the settlement.
                Dishes.ForEach(o => o.DiningOrderId = orderId);
                settle.MainOrder.AllDishes.AddRange(Dishes);
                // InitSettle recalculates the amounts once the dishes are in place, so the payment
                // below uses the refreshed TotalObligationAmount.
                InitSettle(ref settle);
                var payItem = settle.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == dyPay.PaymentPatternId);
                if (payItem == null)
                {
                    throw new MessageException("未找到抖音代收的付款方式");
                }
                settle.SelectPaymentItem(payItem);
                // The Douyin method alone pays the whole TotalObligationAmount.
                settle.PaymentAmount(settle.TotalObligationAmount);
                // bill receives the print data that drives kitchen printing near the end.
                result = settle.SaveTakeoutOrder(0, null, false, true, out bill);
                //提交结算
                DbOrder.Order.OrderStatus = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutOrderStatus.Accepted;
                DbOrder.Order.DiningOrderId = orderId;
                // Writes only these two columns, marking the record accepted and linking the
                // dining order; a later Settle on a newly loaded record then takes the
                // early-return branch.
                DyTakeoutOrderBiz.Instance.Update(DbOrder.Order, "OrderStatus,DiningOrderId", string.Empty);
                // Source, platform order id, take number from shopNumber and remark are set after
                // SaveTakeoutOrder and saved by a separate UpdateOrder.
                settle.MainOrder.Order.OrderSource = (int)OrderSourceType.DyTakeout;
                settle.MainOrder.Order.ThirdOrderId = DbOrder.Order.orderId.ToString();
                settle.MainOrder.Order.SnackType = (int)SnackOrderType.Room;
                settle.MainOrder.Order.SnackTakeNumber = DbOrder.Order.shopNumber;
                settle.MainOrder.Order.DiningRemark = DbOrder.Order.remark;
                OrderBiz.Instance.UpdateOrder(settle.MainOrder.Order);
                //更新跨档口打印
                if (KdsCrossDishBiz.EnabledKds)
                {
                    // With KDS enabled, the order's cross-station dish rows are refreshed from the
                    // updated order fields.
                    var crossDishes = KdsCrossDishBiz.Instance.FindByOrderId(settle.MainOrder.Order.OrderId);
                    if (crossDishes.Count > 0)
                    {
                        KdsCrossOrderDish.InitCrossDishData(crossDishes, settle.MainOrder.Order, null, 0);
                        KdsCrossDishBiz.Instance.Update(crossDishes);
                    }
                }

                // CreateDelivery throws if a delivery for this platform order already exists,
                // which rolls back the whole settlement.
                CreateDelivery(settle);
                // When IsTakeoutSettleForSent returns true, SubmitSettle is skipped and the order
                // stays unsettled; ToSettle can settle it later.
                if (!new SystemKeyValueCollect().IsTakeoutSettleForSent())
                {
                    settle.SubmitSettle(false);
                }
                try
                {
                    // Unlike the early-return branch, a failed confirmation here is rethrown, so
                    // the new order is rolled back when the confirmation call fails.
                    InternalDyTakeout.ConfirmOrder(DbOrder.Order.orderId, o_ConfirmOrderId, true);
                }
                catch (Exception ee)
                {
                    LogUtil.Error("确认接单错误", ee);
                    throw ee;
                }
             
                //重新打印厨打、沽清和非沽清（含客厅打印）
                if (bill != null)
                {
                    // The kitchen print results replace the empty print list in result, while its
                    // Data, the order id, is kept.
                    var list_A = BusinessService.Instance.PrintKitBill(bill, true, false);
                    result = new PrintGridDTO<long>(result.Data, list_A);
                }
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Logs the whole record as JSON before rolling back and rethrowing.
                LogUtil.Error("处理订单错误！订单数据：" + JsonConvert.SerializeObject(DbOrder), ex);
                DbUtil.DataManager.RollbackTransaction();
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Settles an existing dining order with the same setup as Settle, without adding dishes,
        /// and only while its status is not Over; RMSOrder must be loaded.
        /// </summary>
        public void ToSettle()
        {
            if (RMSOrder.OrderStatus != (int)DiningOrderStatus.Over)
            {
                ConsumptionSettle settle = new ConsumptionSettle(RMSOrder.OrderId);
                settle.NeedSmall = false;
                settle.NeedFullCutAmount = false;
                settle.Mode = SettleMode.FoodPlatformOrder;
                InitSettle(ref settle);
                settle.MainOrder.Order.OrderSource = (int)OrderSourceType.DyTakeout;
                settle.MainOrder.Order.ThirdOrderId = DbOrder.Order.orderId.ToString();
                settle.MainOrder.Order.SnackType = (int)SnackOrderType.Room;
                settle.SubmitSettle(false);
            }
        }

        /// <summary>
        /// Records delivery for the new order, keyed by a new SnowFlake id and linked to both the
        /// dining order and the platform order.
        /// </summary>
        private void CreateDelivery(ConsumptionSettle settle)
        {
            // DeliveryFee copies the settlement's service fee, which InitSettle set to the
            // platform delivery fee. The time is the expected time or DateTime.MaxValue when none
            // was pushed. The address parts are joined with no separator.
            TakeoutDeliveryInfo delivery = new TakeoutDeliveryInfo()
            {
                CreatedBy = settle.EnterOrder.Order.CreatedBy,
                CreatedOn = RMSDateTime.Now,
                DeliveryEndTime = Consts.NullDateTime,
                DeliveryFee = settle.ServiceFee, //平台已经收取服务费
                DeliveryManId = 0,
                DeliveryStartTime = Consts.NullDateTime,
                DeliveryStatus = (int)SnackSendStatus.Send,
                DeliveryTime = DbOrder.Order.sysExpectTime != null ? DbOrder.Order.sysExpectTime.Value : DateTime.MaxValue,
                RecipientAddress = DbOrder.Order.province + DbOrder.Order.city + DbOrder.Order.district + DbOrder.Order.town + DbOrder.Order.locationAddress,
                RecipientName = DbOrder.Order.receiverName,
                RecipientPhone = DbOrder.Order.receiverPhone,
                RmsOrderId = settle.EnterOrder.Order.OrderId,
                StatusCode = (int)StatusCodeEnum.New,
                ThirdOrderId = DbOrder.Order.orderId,
                ThirdTakeoutType = (int)OrderSourceType.DyTakeout,
                TakeoutDeliveryId = SnowFlakeUtil.GetId()//新的主键
            };
            //判重
            if (TakeoutDeliveryBiz.Instance.Exists(delivery.ThirdOrderId, delivery.ThirdTakeoutType))
            {
                // The check uses platform order id plus takeout type, so one platform order gets
                // at most one delivery row through this method.
                throw new MessageException("下单失败，单据已处理");
            }
            TakeoutDeliveryBiz.Instance.Create(delivery);
        }
        /// <summary>
        /// Rebuilds the list so each package main dish is followed by its recalculated children. A
        /// main's cooking price becomes the sum of its children's, and each child's original price
        /// comes from its catalogue default portion.
        /// </summary>
        private List<OrderDishViewModel> FixedDishes(List<OrderDishViewModel> dishes)
        {
            List<OrderDishViewModel> dishCopies = ObjectCopyUtil.DeepCloneByEmit<List<OrderDishViewModel>>(dishes); //深拷贝当前
            List<OrderDishViewModel> results = new List<OrderDishViewModel>();
            foreach (var dish in dishCopies)
            {
                // Children are skipped here and added back only through their main dish, so a
                // child whose main is not in the list does not reach the result.
                if (dish.IsPackageDishChild)
                {
                    continue;
                }
                results.Add(dish);
                if (dish.IsMainPackage)
                {
                    // Children are found among the copies by the main's OrderDishId.
                    var children = OrderDishExtend.GetPackageChildDishes(dishCopies, dish.OrderDishId);
                    //设置子项原价，只有套餐主项需要进行打折计算
                    foreach (var subDish in children)
                    {
                        // The catalogue is fetched again for every child.
                        var dishModel = DishBiz.Instance.FindDishViewList().Find(t => t.Dish.DishId == subDish.DishId);
                        if (dishModel != null)
                        {
                            // Only the default portion's price is used; a child without a
                            // catalogue entry or default portion keeps its original price.
                            var unit = dishModel.Portions.Find(t => t.IsDefault);
                            if (unit != null)
                            {
                                subDish.DishPriceOrg = unit.Price;
                            }
                        }
                    }
                    //赋值主菜价格、以及计算
                    dish.CookingPrice = dish.ActualCookingPrice = children.Sum(o => o.CookingPrice);
                    // The children are added as returned by CalculatePackageSubDishPrice, directly
                    // after their main dish.
                    results.AddRange(OrderBiz.Instance.CalculatePackageSubDishPrice(dish, children));
                }
                //进行一次计算
                OrderBiz.Instance.CalculateDishInfoAmount(dish);
            }
            return results;
        }

        /// <summary>
        /// Prepares a settlement for a platform order. It turns off small-change rounding and the
        /// full-cut discount, and uses the platform delivery fee as the current and last service
        /// fee. It then recalculates the order properties and all amounts, which must follow these
        /// assignments so the totals reflect them.
        /// </summary>
        private void InitSettle(ref ConsumptionSettle settle)
        {
            settle.NeedSmall = false;
            settle.NeedFullCutAmount = false;
            settle.MainOrder.ServiceFee = DbOrder.Order.payDeliverFee;//平台已经收取服务费
            settle.MainOrder.LastServiceFee = DbOrder.Order.payDeliverFee;//平台已经收取服务费
            settle.Consumption.FullCutAmount = 0;
            settle.MainOrder.Order.FullCutAmount = 0;
            settle.SmallAmount = 0;
            settle.CalculateOrderProperty();
            settle.RefreshAllAmount();
        }


        /// <summary>
        /// Returns a settled dining order after a platform refund; the pushed order is converted
        /// only to read its refund status.
        /// </summary>
        public void BeginRefund(DyReceiveOrderViewModel order, int reasonId)
        {
            var douYinOrderViewModel = ConvertToDyOrderViewModel(order);
            // Refused when no dining order is linked or the record is already rejected, so a
            // repeated refund push does not return the order twice.
            if (RMSOrder == null || DbOrder.Order.DiningOrderId <= 0 || DbOrder.Order.OrderStatus == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutOrderStatus.Rejected )
            {
                throw new BusinessException("订单状态错误");
            }
            try
            {
                DbUtil.DataManager.BeginTransaction();
                
                // Settles first, so that an order left unsettled by the settle-on-send setting is
                // settled before SubmitSettleBySnackReturnOrder returns it with the reason and the
                // current staff id.
                ToSettle();
                ConsumptionSettle.SubmitSettleBySnackReturnOrder(RMSOrder.OrderId, reasonId, (int)ServiceContext.Current.User.StaffId);
                DbOrder.Order.RefundStatus = douYinOrderViewModel.Order.RefundStatus;
                DbOrder.Order.OrderStatus = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutOrderStatus.Rejected;
                // Writes only the status and refund status columns.
                DyTakeoutOrderBiz.Instance.Update(DbOrder.Order, "OrderStatus,RefundStatus", string.Empty);
                // The income fix-up has its own try, so a failure there is only logged and the
                // return still commits.
                try
                {
                    var consuPayments = ConsumptionPaymentBiz.Instance.GetByConsumptionId(RMSOrder.ConsumptionId); //用于计算营收的金额取绝对值 正结算的记录和负结算的记录应该是同一个付款方式
                    // This lookup does not filter on IsEnable, unlike the one in Settle.
                    var eleTakeoutPay = PaymentPatternBiz.Instance.FindPaymentPatternList().Find(x => x.PaymentPatternType == (int)DALLALIN.RMS.DTO.PaymentPatternType.ThirdPlatFormPay && x.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.DyTakeoutPay);
                    if (eleTakeoutPay != null)
                    {
                        var consuItem = consuPayments.Find(x => x.PaymentTypeId == eleTakeoutPay.PaymentPatternId && x.PaymentMoney > 0);
                        var consu2Item = consuPayments.Find(x => x.PaymentTypeId == eleTakeoutPay.PaymentPatternId && x.PaymentMoney < 0);
                        // Needs both the positive original payment and the negative return
                        // payment. The return's SaleIncome becomes the negated absolute original,
                        // so an original of 30 or of -30 both give -30.
                        if (consuItem != null && consu2Item != null)
                        {
                            consu2Item.SaleIncome = Math.Abs(consuItem.SaleIncome) * (-1);
                            ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(consu2Item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("抖音退单后付款记录重新计算营收金额error", ex);
                }
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                LogUtil.Error("处理退款错误！", ex);
                // Rolls back the return, the record update and the fix-up before rethrowing.
                DbUtil.DataManager.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Builds order dishes from the platform products. Each product is matched to a catalogue
        /// dish by exact name. Unmatched products fall back to the configured default dish, then to
        /// a bare entry when _convertDishNoError is set, and otherwise throw.
        /// </summary>
        private List<OrderDishViewModel> GetFromOrderDishes()
        {
            var products = DbOrder.Products;
            List<OrderDishViewModel> dishInfos = new List<OrderDishViewModel>();
            List<DishViewModel> baseDishes = DishBiz.Instance.FindDishViewList();
            if (products != null && products.Count > 0)
            {
                foreach (var product in products)
                {
                     // Exact name comparison; with duplicate catalogue names the first one wins.
                     var dish = baseDishes.Find(t => t.Dish.DishName == product.product_name);
                    DishPortionsMappingViewModel unit = null;
                    List<OrderDishViewModel> orderDishView = new List<OrderDishViewModel>();
                    // Unit text from the first item of the first commodity; null when either list
                    // is missing or empty.
                    var unitName = product.commodities?.FirstOrDefault()?.items?.FirstOrDefault()?.unit;
                    if (dish == null)
                    {
                        if (_defaultNormalEmptyDish != null && _defaultNormalEmptyUnit != null)
                        {
                            //预制菜使用，将原来菜品和单位保存到菜品备注里
                            dish = ObjectCopyUtil.DeepCloneByEmit<DishViewModel>(_defaultNormalEmptyDish);
                            // The default dish keeps its own id and unit but each entry shows the
                            // product name, and the platform commodities JSON goes into the
                            // remark.
                            unit = ObjectCopyUtil.DeepCloneByEmit<DishPortionsMappingViewModel>(_defaultNormalEmptyUnit);
                            orderDishView = MapToOrderDishViewModel(dish, unit.PortionsId, product.num);
                            foreach (var item in orderDishView)
                            {
                                item.DishName = product.product_name;
                                string tempitemsInfo = "";
                                var orderDishRequests = new List<OrderDishRequestMappingInfo>()
                                { new OrderDishRequestMappingInfo(){ //一元消费做法属性
                                    // tempitemsInfo is empty here, so the request name is ①
                                    // followed by the platform unit; with count 1 and price 0 it
                                    // adds nothing to the cooking price summed later.
                                    RequestNum=1,RequestPrice=0,
                                    RequestId = 0, RequestName = tempitemsInfo==""? "①"+unitName: "①"+tempitemsInfo //一元消费做法属性，其他做法
                                } };
                                item.ActualDishRemark = JsonConvert.SerializeObject(product.commodities);
                                item.DishRequestList = orderDishRequests;
                            }
                            LogUtil.WriteBizLog($"商品{product.product_name}未关联sku,使用默认设置的商品下单");
                        }
                        else if (_convertDishNoError)
                        {
                            // Bare entry with no dish id, carrying only the product name, unit
                            // text, count and discounts of 100.
                            OrderDishViewModel model = new OrderDishViewModel()
                            {
                                DishProperty = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.DishPropertyType.Common,
                                DishName = product.product_name,
                                DishPortions = unitName,
                                IsConfirmWeight = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.No,
                                Discount = 100,
                                MemberDiscount = 100,
                                NormalDiscount = 100,
                                DishNum = product.num
                            };
                            orderDishView.Add(model);
                        }
                        else
                        {
                            throw new MessageException($"商品[{product.product_name}]或者单位[{unitName}]数据不存在！");
                        }
                    }
                    else
                    {
                        // Renames the matched entry of the list fetched at the top of this method
                        // to the product name.
                        dish.Dish.DishName = product.product_name;
                        var unitId = 0;
                        if (!string.IsNullOrEmpty(unitName))
                        {
                            // Unit is chosen by name, then falls back to the dish's first portion,
                            // and to id 0 when the dish has no portions.
                            unit = dish.Portions.Find(t => t.PortionsName == unitName);
                        }
                        if (unit == null)
                        {
                            unit = dish.Portions.FirstOrDefault();
                        }
                        unitId = unit?.PortionsId ?? 0;
                        //以上是找出商品来的正常流程
                        orderDishView = MapToOrderDishViewModel(dish, unitId, product.num);

                    }
                    // The product's origin_amount fills every price field of the first entry; for
                    // example, origin_amount 18 sets special, original, sale and member price all
                    // to 18.
                    orderDishView[0].SpecialPrice = orderDishView[0].DishPriceOrg = orderDishView[0].SalePrice = orderDishView[0].MemberPrice = product.origin_amount;

                    //如果多个菜品，取第2位，因为第一位设置了总价，也就是产品的价格（DouYinOrder.Product），
                    //如果将总价给第二位菜品，在桌台上会将产品价格算两次（DouYinOrder.Product+OrderDish.Second）
                    var orderDishInfo = orderDishView.Count == 1 ? orderDishView[0] : orderDishView[1];
                    // Guarantees a request list for the Sum below; a bare entry gets an empty list
                    // and so a cooking price of 0.
                    CreateHandDishCooking(orderDishInfo);
                    orderDishInfo.ActualCookingPrice = orderDishInfo.DishRequestList.Sum(t => t.RequestNum * t.RequestPrice);//实际加价
                    orderDishInfo.CookingPrice = orderDishInfo.ActualCookingPrice;
                    // Only the chosen entry is recalculated here; FixedDishes recalculates every
                    // non-child dish again at the end.
                    OrderBiz.Instance.CalculateDishInfoAmount(orderDishInfo);                    
                    dishInfos.AddRange(orderDishView);
                }
            }
            dishInfos = FixedDishes(dishInfos);
            return dishInfos;
        }

        /// <summary>
        /// 创建手动做法
        /// </summary>
        /// <param name="orderDishView"></param>
        private void CreateHandDishCooking(OrderDishViewModel orderDishView)
        {
            if (orderDishView.DishRequestList == null)
            {
                orderDishView.DishRequestList = new List<OrderDishRequestMappingInfo>();
            }
        }

        /// <summary>
        /// Has BusinessService build the order dish entries for the dish's price model, unit and
        /// count, possibly more than one, then clears weight confirmation on each.
        /// </summary>
        private List<OrderDishViewModel> MapToOrderDishViewModel(DishViewModel baseDish, int unitId, int num)
        {
            List<OrderDishViewModel> view = BusinessService.Instance.OrderDish(baseDish.ToDishPriceModel(), unitId, num);
            view.ForEach(dish =>
            {
                dish.IsConfirmWeight = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.No;
                dish.Discount = 100;                  //折扣还是100
                dish.MemberDiscount = 100;
                dish.NormalDiscount = 100;
            });
            return view;
        }
    }
}
