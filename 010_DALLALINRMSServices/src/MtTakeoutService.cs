/*
 * Converts a Meituan takeout order into a local dining order, and reverses it on refund. A service
 * instance is built from either an incoming order payload or a stored Meituan order id. The
 * constructor loads the lunch-box and fallback dish settings, then fetches or creates the stored
 * order row, then loads the linked local order and its dish lines. Settle opens a snack order
 * inside one database transaction and writes payment, delivery and order fields onto it. It then
 * confirms with Meituan and prints, and any failure rolls the whole transaction back. BeginRefund
 * settles a still-open linked order and then submits a return order for it.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Transactions;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Business.Infrastructure;
using Evt.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.Services
{

    /// <summary>
    /// One instance serves one takeout order. CreateService takes an incoming payload and stores it
    /// if it is new; the public constructor takes the id of an order that is already stored.
    /// </summary>
    public class MtTakeoutService
    {
        /// <summary>
        /// The stored takeout row. DiningOrderId is 0 until Settle links a local order to it, and
        /// every branch below checks that value to decide what to do.
        /// </summary>
        public MtTakeoutOrderInfo DbOrder { get; set; }
        /// <summary>
        /// Holds the local order's dishes once an order is linked; otherwise it holds lines
        /// converted from the row's Detail JSON. Stays null when the row is linked but the local
        /// order lookup returned nothing.
        /// </summary>
        public List<OrderDishViewModel> Dishes { get; set; }
        /// <summary>
        /// Null unless DiningOrderId is positive and the lookup, which includes history, finds the
        /// order.
        /// </summary>
        public DiningOrderInfo RMSOrder { get; set; }
        private RequestInfo _defaultBoxRequest;

        /// <summary>
        /// Looked up lazily among the request infos, keeping the one marked IsSystem 1 with the
        /// fixed box-fee name. While nothing matches, the field stays null and each read repeats
        /// the search.
        /// </summary>
        public RequestInfo DefaultBoxRequest
        {
            get
            {
                if (_defaultBoxRequest == null)
                {
                    _defaultBoxRequest = DishPracticeBiz.Instance.FindRequestInfoList().Find(o => o.IsSystem == 1 && o.RequestName == "餐盒费");
                }
                return _defaultBoxRequest;
            }
        }
        /// <summary>
        /// Field initializers run before any constructor body, so this dish catalog is ready for
        /// LoadLunchDishBox and the dish conversion. Every dish-id lookup below uses this one
        /// snapshot.
        /// </summary>
        private List<DishViewModel> _baseDishes = DishBiz.Instance.FindDishViewList();

        /// <summary>
        /// Box settings must be loaded before CreateMtTakeoutOrderInfo, because the dish conversion
        /// it triggers reads them. _convertDishNoError stays false on this path, so an unmatched
        /// item or a missing box dish throws instead of producing a hand-entered line.
        /// </summary>
        private MtTakeoutService(MTOrderViewModel order)
        {
            if (order == null)
            {
                throw new MessageException("order错误");
            }
            LoadLunchDishBox();
            CreateMtTakeoutOrderInfo(order);
        }

        public static MtTakeoutService CreateService(MTOrderViewModel order)
        {
            return new MtTakeoutService(order);
        }

        private void SaveRefundData(string refundList)
        {
            this.DbOrder.RefundList = refundList;
            MtTakeoutOrderBiz.Instance.Update(this.DbOrder, "RefundList");
        }

        /// <summary>
        /// convertDishNoError decides whether items that cannot be matched become hand-entered
        /// lines or throw. The local order has to load before the dishes, because LoadDishes reads
        /// RMSOrder.BusinessDate.
        /// </summary>
        public MtTakeoutService(long mtOrderId, bool convertDishNoError)
        {
            _convertDishNoError = convertDishNoError;
            LoadLunchDishBox();
            DbOrder = MtTakeoutOrderBiz.Instance.GetByMtOrderId(mtOrderId);
            if (DbOrder == null)
            {
                throw new MessageException("未找到美团订单");
            }
            LoadRMSOrder();
            LoadDishes();
        }

        /// <summary>
        /// Box dish from the lunch-box setting. It stays null when the setting is empty or cannot
        /// be parsed.
        /// </summary>
        private DishInfo _dishBox = null;
        private DishInfo DishBox
        {
            get
            {
                return _dishBox;
            }
        }
        private DishPortionsInfo _dishBoxUnit = null;
        private DishPortionsInfo DishBoxUnit
        {
            get
            {
                return _dishBoxUnit;
            }
        }
        /// <summary>
        /// When true, unmatched items and a missing box dish become hand-entered lines instead of
        /// raising MessageException.
        /// </summary>
        bool _convertDishNoError = false;
        /// <summary>
        /// Fallback unit and dish for Meituan items that have no matching local dish or unit. They
        /// are used only when both are non-null.
        /// </summary>
        private DishPortionsMappingViewModel _defaultNormalEmptyUnit = null;
        private DishViewModel _defaultNormalEmptyDish = null;
        private void LoadLunchDishBox()
        {
            // MeituanDefaultProduct yields a (dishId, portionsId) pair, and both parts must be
            // positive. If the dish is not in the catalog, the unit stays null and the fallback is
            // never used.
            var sysValue = new SystemKeyValueCollect();
            var mdish = sysValue.MeituanDefaultProduct();
            if (null != mdish && mdish.Item1 > 0 && mdish.Item2 > 0)
            {
                _defaultNormalEmptyDish = _baseDishes.Find(t => t.Dish.DishId == mdish.Item1);
                _defaultNormalEmptyUnit = _defaultNormalEmptyDish?.Portions?.Find(t => t.PortionsId == mdish.Item2);
            }

            // The setting has the form "dishId,unitId", so "12,3" gives box dish 12 with unit 3.
            // Without a comma, the index [1] throws before either field is assigned, and the catch
            // leaves both null. GetFromMTOrderDishes checks both fields.
            var settingValue = ROMConfig.TakeoutLunchBoxDishAndUnitId;
            if (string.IsNullOrWhiteSpace(settingValue))
            {
                return;
            }
            try
            {
                var _dishBoxId = TryConvertUtil.ToInt(settingValue.Split(',')[0].Trim(), 0);
                var _dishBoxUnitId = TryConvertUtil.ToInt(settingValue.Split(',')[1].Trim(), 0);
                _dishBox = DishBiz.Instance.GetDish(_dishBoxId);
                _dishBoxUnit = DishDealBiz.Instance.GetPortionsById(_dishBoxUnitId);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Leaves RMSOrder null for an unlinked row.
        /// </summary>
        private void LoadRMSOrder()
        {
            if (this.DbOrder == null)
            {
                return;
            }
            if (this.DbOrder.DiningOrderId > 0)
            {
                this.RMSOrder = OrderBiz.Instance.GetOrderIncludeHistory(this.DbOrder.DiningOrderId);
            }
        }

        /// <summary>
        /// Three cases. An unlinked row converts the Meituan detail. A linked row with a loaded
        /// order reads that order's dishes by its business date. A linked row whose order was not
        /// found leaves Dishes null.
        /// </summary>
        private void LoadDishes()
        {
            if (this.DbOrder == null)
            {
                return;
            }
            if (this.DbOrder.DiningOrderId <= 0)
            {
                this.Dishes = this.GetFromMTOrderDishes();
                return;
            }
            if (this.RMSOrder != null)
            {
                this.Dishes = OrderBiz.Instance.GetOrderDishesByOrderId(this.DbOrder.DiningOrderId, this.RMSOrder.BusinessDate);
            }
        }

        /// <summary>
        /// The Meituan order id is the deduplication key. An existing row is kept as it is, and the
        /// payload's fields are not copied onto it. A new row starts with DiningOrderId 0,
        /// OrderStatus 0, StatusCode 1 and an empty JSON array as its refund list.
        /// </summary>
        private void CreateMtTakeoutOrderInfo(MTOrderViewModel order)
        {
            DbOrder = MtTakeoutOrderBiz.Instance.GetByMtOrderId(TryConvertUtil.ToBigInt(order.orderId));
            if (DbOrder == null)
            {
                DbOrder = new MtTakeoutOrderInfo
                {
                    Caution = order.caution,
                    CityId = order.cityId,
                    CreatedOn = RMSDateTime.Now,
                    DaySeq = TryConvertUtil.ToInt(order.daySeq),
                    DeliveryTime = order.deliveryTime,
                    Detail = JsonConvert.SerializeObject(order.detailModel),
                    DiningOrderId = 0,
                    DinnersNumber = order.dinnersNumber,
                    EPoiId = order.ePoiId,
                    Extras = JsonConvert.SerializeObject(order.extrasModel),
                    HasInvoiced = order.hasInvoiced,
                    InvoiceTitle = order.invoiceTitle,
                    IsFavorites = 0,
                    IsPoiFirstOrder = TryConvertUtil.ToInt(order.poiFirstOrder),
                    LogisticsCode = order.logisticsCode.ToString(),
                    LogisticsStatus = TryConvertUtil.ToInt(order.logisticsStatus),
                    MtOrderId = TryConvertUtil.ToBigInt(order.orderId),
                    MtStatus = order.status,
                    OrderIdView = TryConvertUtil.ToBigInt(order.orderIdView),
                    OrderSendTime = order.ctime,
                    OriginalPrice = order.originalPrice,
                    PayType = order.payType,
                    PickType = order.pickType,
                    PoiAddress = order.poiAddress,
                    PoiId = TryConvertUtil.ToBigInt(order.ePoiId),
                    PoiName = order.poiName,
                    PoiPhone = order.poiName,
                    RecipientAddress = order.recipientAddress,
                    RecipientName = order.recipientName,
                    RecipientPhone = order.recipientPhone,
                    RefundList = "[]",
                    ShipperPhone = order.shipperPhone,
                    ShippingFee = order.shippingFee,
                    StatusCode = 1,
                    TakeoutOrderId = 0,
                    TotalAmount = order.total,
                    OrderStatus = 0
                };
                // Appends the taxpayer id to the invoice title, so title "X" with id "123" becomes
                // "X(税号:123)".
                if (!string.IsNullOrWhiteSpace(order.taxpayerId))
                {
                    DbOrder.InvoiceTitle += "(税号:" + order.taxpayerId + ")";
                }
                MtTakeoutOrderBiz.Instance.Create(DbOrder);
            }

            LoadRMSOrder();
            LoadDishes();
        }

        /// <summary>
        /// 一站式结算【开单】
        /// </summary>
        /// <param name="confirmOrderThrowExcetion"></param>
        /// <returns></returns>
        public PrintGridDTO<long> Settle(bool confirmOrderThrowExcetion = true, bool isCallMeituanConfirmOrder = true)
        {
            // printData is filled through the out parameter of SaveTakeoutOrder. It is non-null
            // only if the save produced kitchen print data.
            PrtOrderCollection printData = null;
            PrintGridDTO<long> result = null;
            // Requires an enabled third-platform payment pattern of the Meituan-collection type.
            // This check runs before either branch, so even the confirm-only path throws without
            // one.
            var mtPay = PaymentPatternBiz.Instance.FindPaymentPatternList().Find(o => o.PaymentPatternType == (int)DALLALIN.RMS.DTO.PaymentPatternType.ThirdPlatFormPay && o.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.MTTakeoutPay && o.IsEnable == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes);
            if (mtPay == null)
            {
                throw new MessageException("未找到美团代收的付款方式");
            }
            // The early return needs both conditions. The order must already be linked, and
            // confirmation must be requested. In that case Meituan is only confirmed, any error is
            // logged and swallowed, and the existing order id comes back with no print results.
            var isTakeoutSettle = DbOrder.DiningOrderId > 0;
            if (isTakeoutSettle && isCallMeituanConfirmOrder)
            {
                try
                {
                    InternalMtTakeout.ConfirmOrder(DbOrder.MtOrderId, DbOrder.DiningOrderId, confirmOrderThrowExcetion);

                }
                catch (Exception ex)
                {
                    LogUtil.Error("确认接单错误", ex);
                }

                return new PrintGridDTO<long>(DbOrder.DiningOrderId, new List<LocalPrintReturnResult>());
            }
            //获取默认快餐餐台
            var diningTable = TableBiz.Instance.GetDefaultThirdTakeoutSnackTable();
            if (diningTable == null)
            {
                throw new MessageException("未定义快餐餐台");
            }
            long newOrderId = 0;
            try
            {
                // Everything up to CommitTransaction shares one transaction: order creation,
                // settlement, row updates, KDS, delivery, confirmation and printing. Any exception
                // is logged with the row's JSON, rolled back and rethrown.
                DbUtil.DataManager.BeginTransaction();

                var orderId = ConsumptionSettle.CreateSanckOrder(diningTable.DiningTableId, false);
                newOrderId = orderId;
                var settle = new ConsumptionSettle(orderId);
                settle.NeedSmall = false;
                settle.NeedFullCutAmount = false;
                settle.Mode = SettleMode.FoodPlatformOrder;
                // Each dish line is pointed at the new order before it is added. InitSettle needs
                // the lines present, because it recalculates all amounts.
                Dishes.ForEach(o => o.DiningOrderId = orderId);

                settle.MainOrder.AllDishes.AddRange(Dishes);
                InitSettle(ref settle);

                // The settlement's own payment items must also include the Meituan pattern. The
                // earlier lookup alone is not enough.
                var paymentPatternInfo = settle.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == mtPay.PaymentPatternId);
                if (paymentPatternInfo == null)
                {
                    throw new MessageException("未找到美团代收的付款方式");
                }

                settle.SelectPaymentItem(paymentPatternInfo);
                // Pays the whole outstanding amount with the Meituan payment. A row with PayType 1
                // gets the cash-on-delivery remark; any other PayType gets an empty remark.
                settle.PaymentAmount(settle.TotalObligationAmount, this.DbOrder.PayType == 1 ? "货到付款" : "", null, false);
                // When this setting is true, SubmitSettle below is skipped, so the new order stays
                // unsettled. ToSettle can settle it later, because it acts only on orders that are
                // not Over.
                var delayTakeoutSettle = new SystemKeyValueCollect().IsTakeoutSettleForSent();

                result = settle.SaveTakeoutOrder(0, null, false, true, out printData);
                // Only the OrderStatus and DiningOrderId columns are written. After this, later
                // calls treat the row as linked.
                this.DbOrder.OrderStatus = 1;
                this.DbOrder.DiningOrderId = orderId;

                MtTakeoutOrderBiz.Instance.Update(this.DbOrder, "OrderStatus,DiningOrderId");

                // These order fields are set after SaveTakeoutOrder and then persisted with
                // UpdateOrder. The take number is the Meituan day sequence, and the remark is the
                // formatted caution text.
                settle.MainOrder.Order.OrderSource = (int)OrderSourceType.MTTakeout;
                settle.MainOrder.Order.SnackType = (int)SnackOrderType.Send;
                settle.MainOrder.Order.ThirdOrderId = this.DbOrder.MtOrderId.ToString();
                settle.MainOrder.Order.SnackTakeNumber = this.DbOrder.DaySeq.ToString();
                settle.MainOrder.Order.DiningRemark = PrintUnitl.FormatMtCaution(this.DbOrder.Caution);
                OrderBiz.Instance.UpdateOrder(settle.MainOrder.Order);
                //更新订单对应商品为已完成
                if (KdsCrossDishBiz.EnabledKds)
                {
                    var kdsDishs = KdsCrossDishBiz.Instance.FindByOrderId(settle.MainOrder.Order.OrderId);
                    if (kdsDishs.Count > 0)
                    {
                        KdsCrossOrderDish.InitCrossDishData(kdsDishs, settle.MainOrder.Order, null);
                        KdsCrossDishBiz.Instance.Update(kdsDishs);
                    }
                }
                //美团配送需求
                this.CreateDelivery(settle);
                if (delayTakeoutSettle == false)
                {
                    settle.SubmitSettle(false);
                }
                // Unlike the early-return path, a confirmation failure here is rethrown. The outer
                // catch then rolls back the order that was just created.
                if (isCallMeituanConfirmOrder)
                {
                    try
                    {
                        InternalMtTakeout.ConfirmOrder(this.DbOrder.MtOrderId, newOrderId, confirmOrderThrowExcetion);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("确认接单错误", ex);
                        throw ex;
                    }
                }

                // The result keeps the new order id; only the print results from the kitchen bill
                // are swapped in.
                if (printData != null)
                {
                    var printRet = BusinessService.Instance.PrintKitBill(printData, true);
                    result = new PrintGridDTO<long>(result.Data, printRet);
                }
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                LogUtil.Error("处理订单错误！订单数据：" + JsonConvert.SerializeObject(this.DbOrder), ex);
                DbUtil.DataManager.RollbackTransaction();
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 转买单
        /// </summary>
        public void ToSettle(bool userTran = false)
        {
            // Requires RMSOrder to be loaded. An order already in the Over state is left
            // untouched. userTran is passed straight to SubmitSettle, and BeginRefund calls this
            // inside its own transaction with the default false.
            if (this.RMSOrder.OrderStatus != (int)DiningOrderStatus.Over)
            {
                var settle = new ConsumptionSettle(this.RMSOrder.OrderId);
                settle.NeedSmall = false;
                settle.NeedFullCutAmount = false;
                settle.Mode = SettleMode.FoodPlatformOrder;
                this.InitSettle(ref settle);

                settle.MainOrder.Order.OrderSource = (int)OrderSourceType.MTTakeout;
                settle.MainOrder.Order.SnackType = (int)SnackOrderType.Send;
                settle.MainOrder.Order.ThirdOrderId = this.DbOrder.MtOrderId.ToString();
                settle.SubmitSettle(userTran);
            }
        }
        /// <summary>
        /// 创建配送信息
        /// </summary>
        /// <param name="settle"></param>
        void CreateDelivery(ConsumptionSettle settle)
        {
            // Takes its fee from settle.ServiceFee and its order id from the entered order.
            // PickType 1 is recorded as delivery completed and any other value as delivering. The
            // start and end times hold the null-date constant, and the id comes from the snowflake
            // generator.
            var info = new TakeoutDeliveryInfo
            {
                CreatedBy = settle.EnterOrder.Order.CreatedBy,
                CreatedOn = RMSDateTime.Now,
                DeliveryEndTime = Consts.NullDateTime,
                DeliveryFee = settle.ServiceFee,
                DeliveryManId = 0,
                DeliveryStartTime = Consts.NullDateTime,
                DeliveryStatus = this.DbOrder.PickType == 1 ? (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutDeliveryStatus.DeliveryCompleted : (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutDeliveryStatus.Delivering,
                DeliveryTime = DateTimeUtil.GetDateTime(this.DbOrder.DeliveryTime),
                RecipientAddress = this.DbOrder.RecipientAddress,
                RecipientName = this.DbOrder.RecipientName,
                RecipientPhone = this.DbOrder.RecipientPhone,
                RmsOrderId = settle.EnterOrder.Order.OrderId,
                StatusCode = 1,
                ThirdOrderId = this.DbOrder.MtOrderId.ToString(),
                ThirdTakeoutType = (int)DALLALIN.RMS.DTO.ThirdTakeoutType.MT,
                TakeoutDeliveryId = SnowFlakeUtil.GetId()
            };
            // Deduplicates on the Meituan order id together with the MT takeout type.
            if (TakeoutDeliveryBiz.Instance.Exists(info.ThirdOrderId, info.ThirdTakeoutType))
            {
                throw new MessageException("下单失败，单据已处理");
            }
            TakeoutDeliveryBiz.Instance.Create(info);
        }

        /// <summary>
        /// 修正订单商品
        /// </summary>
        /// <param name="dishes"></param>
        /// <returns></returns>
        List<OrderDishViewModel> FixedDishes(List<OrderDishViewModel> dishes)
        {
            // 不能改动数据源
            var dishSource = ObjectCopyUtil.DeepCloneByEmit(dishes);
            // Works on a deep clone, so the caller's list is not changed. Package children are
            // skipped at the top level and re-added right after their parent, with prices split by
            // CalculatePackageSubDishPrice.
            List<OrderDishViewModel> listDishes = new List<OrderDishViewModel>();
            foreach (var oitem in dishSource)
            {
                if (oitem.IsPackageDishChild) continue;
                listDishes.Add(oitem);
                if (oitem.IsMainPackage)
                {
                    List<OrderDishViewModel> subDishes = dishSource.GetPackageChildDishes(oitem.OrderDishId);
                    foreach (var subDish in subDishes)
                    {
                        // Each child's original price is reset to the default-unit price from the
                        // catalog. A child whose dish or default unit is missing keeps its price.
                        var baseSubDishInfo = this._baseDishes.Find(t => t.Dish.DishId == subDish.DishId);
                        if (baseSubDishInfo != null)
                        {
                            var baseUnit = baseSubDishInfo.Portions.Find(t => t.IsDefault);
                            if (baseUnit != null)
                            {
                                subDish.DishPriceOrg = baseUnit.Price;
                            }
                        }
                    }
                    // The parent's cooking price is the sum of its children's, so children with 1
                    // and 2 give a parent of 3. This must happen before the amounts are calculated
                    // below.
                    oitem.CookingPrice = oitem.ActualCookingPrice = subDishes.Sum(o => o.CookingPrice);
                    listDishes.AddRange(OrderBiz.Instance.CalculatePackageSubDishPrice(oitem, subDishes));
                }
                // Recalculates amounts for every top-level line, including package parents. Child
                // lines take their amounts from CalculatePackageSubDishPrice instead.
                OrderBiz.Instance.CalculateDishInfoAmount(oitem);
            }
            return listDishes;
        }

        /// <summary>
        /// 初始化结账单
        /// </summary>
        /// <param name="settle"></param>
        private void InitSettle(ref ConsumptionSettle settle)
        {
            settle.NeedSmall = false;
            settle.NeedFullCutAmount = false;
            // The Meituan shipping fee becomes the order's service fee, both current and last.
            settle.MainOrder.ServiceFee = DbOrder.ShippingFee;
            settle.MainOrder.LastServiceFee = DbOrder.ShippingFee;

            // Sums reduce_fee across the extras, so entries of 5 and 3 give a full-cut amount of
            // 8. Null extras give 0. The small-change amount is zeroed, then order properties are
            // calculated before all amounts are refreshed.
            var extras = SerializerUtil.DeserializeWithJSON<List<MTOrderExtrasViewModel>>(DbOrder.Extras);
            decimal reduce_fee = default(decimal);
            if (extras != null)
            {
                reduce_fee = extras.Sum(o => o.reduce_fee);
            }
            settle.Consumption.FullCutAmount = reduce_fee;
            settle.MainOrder.Order.FullCutAmount = reduce_fee;
            settle.SmallAmount = decimal.Zero;
            settle.CalculateOrderProperty();
            settle.RefreshAllAmount();
        }

        /// <summary>
        /// 开始退款
        /// </summary>
        /// <param name="refundList"></param>
        /// <param name="reasonId"></param>
        /// <returns></returns>
        public void BeginRefund(string refundList, int reasonId)
        {
            #region 验证基础数据

            // Only a linked order with a loaded local order can be refunded.
            if (this.RMSOrder == null || this.DbOrder.DiningOrderId <= 0)
            {
                throw new BusinessException("订单状态错误");
            }

            // The refund list is stored before the transaction begins, so the rollback below does
            // not cover it.
            this.SaveRefundData(refundList);

            #endregion
            try
            {
                DbUtil.DataManager.BeginTransaction();
                // An order that is still open is settled first, so the return order is submitted
                // against a settled order.
                this.ToSettle();
                MtTakeoutOrderBiz.Instance.GetByMtOrderIdForUpdate(this.DbOrder.MtOrderId);
                // The return is submitted on behalf of the current user's staff id.
                ConsumptionSettle.SubmitSettleBySnackReturnOrder(this.RMSOrder.OrderId, reasonId, (int)ServiceContext.Current.User.StaffId, true);
                this.DbOrder.OrderStatus = (int)TakeoutOrderStatus.Cancelled;
                MtTakeoutOrderBiz.Instance.Update(this.DbOrder, "OrderStatus");
                // Errors in this payment adjustment are logged only. The refund and status change
                // still commit.
                try
                {
                    // 更改付款记录 美团退单后付款记录重新计算营收金额
                    var cpList = ConsumptionPaymentBiz.Instance.GetByConsumptionId(this.RMSOrder.ConsumptionId, false);
                    var mtTakeoutPay = PaymentPatternBiz.Instance.FindPaymentPatternList().Find(x => x.PaymentPatternType == (int)DALLALIN.RMS.DTO.PaymentPatternType.ThirdPlatFormPay && x.ThirdPaymentType == (int)DALLALIN.RMS.DTO.ThirdPaymentType.MTTakeoutPay);
                    if (null != mtTakeoutPay)
                    {
                        // Pairs the original positive Meituan payment with the negative refund
                        // payment. The refund's SaleIncome becomes the negated absolute original,
                        // so 30 gives -30. This pattern lookup does not check IsEnable, unlike the
                        // one in Settle.
                        var oldRecord = cpList.Find(x => x.PaymentTypeId == mtTakeoutPay.PaymentPatternId && x.PaymentMoney > decimal.Zero);
                        var paymentRecord = cpList.Find(x => x.PaymentTypeId == mtTakeoutPay.PaymentPatternId && x.PaymentMoney < decimal.Zero);
                        if (null != oldRecord && null != paymentRecord)
                        {
                            paymentRecord.SaleIncome = Math.Abs(oldRecord.SaleIncome) * -1;
                            ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(paymentRecord);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("美团退单后付款记录重新计算营收金额error", ex);
                }
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                LogUtil.Error("处理退款错误！", ex);
                // Refund errors are logged, rolled back and rethrown, so the caller learns that the
                // refund failed.
                DbUtil.DataManager.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// 从数据库字段获取订单商品
        /// </summary>
        private List<OrderDishViewModel> GetFromMTOrderDishes()
        {
            // Detail holds the Meituan items as JSON. A null or empty list still passes through
            // FixedDishes and returns an empty list.
            var dishes = SerializerUtil.DeserializeWithJSON<List<MTOrderDetailViewModel>>(this.DbOrder.Detail);
            List<OrderDishViewModel> listDishes = new List<OrderDishViewModel>();
            if (dishes != null && dishes.Count > 0)
            {
                int boxNums = 0;
                decimal boxPrices = 0.00M;
                dishes.ForEach(o =>
                {
                    if (o.sub_detail_list != null && o.sub_detail_list.Count > 0)
                    {
                        // An item with sub-items becomes a temporary package. It needs an enabled
                        // catalog dish with PackageCategory 3, and the dish is cloned so that
                        // renaming it to the Meituan food name does not alter the catalog.
                        var dishInfo = _baseDishes.Find(x => x.Dish.PackageCategory == 3 && x.Dish.IsEnable == 1);
                        if (dishInfo == null)
                        {
                            throw new MessageException("美团接单失败，没有找到临时套餐商品，请添加临时套餐商品后再接单!");
                        }
                        else
                        {
                            dishInfo = ObjectCopyUtil.DeepCloneByEmit(dishInfo);
                            dishInfo.Dish.DishName = o.food_name;
                            var unitInfo = dishInfo.ToDishPriceModel()?.Units?.Find(z => z.IsDefault);
                            var orderDish = BusinessLogicBiz.OrderOneDish(dishInfo.ToDishPriceModel(), unitInfo, o.quantity);
                            orderDish.DishProperty = (int)OrderDishProperty.PackageDishChild;
                            // The Meituan item price replaces every price field of the package
                            // line.
                            orderDish.MemberPrice = orderDish.SalePrice = orderDish.SpecialPrice = orderDish.DishPriceOrg = o.price;
                            listDishes.Add(orderDish);
                            o.sub_detail_list.ForEach(x =>
                            {
                                var dishs = CreateOrderDishListByMTDish(_baseDishes, x.ToMTOrderDetailViewModel());
                                dishs.ForEach(z =>
                                {
                                    // Sub-item lines are tied to the package line through
                                    // BelongOrderDishId.
                                    z.BelongOrderDishId = orderDish.OrderDishId;
                                    z.DishProperty = (int)OrderDishProperty.PackageDishChild;
                                });
                                listDishes.AddRange(dishs);
                            });
                        }
                    }
                    else
                    {
                        var dishs = CreateOrderDishListByMTDish(_baseDishes, o);
                        listDishes.AddRange(dishs);
                    }
                    // Box counts and costs add up across items; box_num goes through an int cast
                    // for the count. For example, 2 boxes at 1.5 plus 1 box at 2 gives 3 boxes and
                    // 5.0 in total, so each box line is priced at 5/3.
                    if (o.box_num > 0 && o.box_price > 0)
                    {
                        boxNums += (int)o.box_num;
                        boxPrices += o.box_num * o.box_price;
                    }
                });

                if (boxNums > 0 && boxPrices > 0)
                {
                    // With no box dish configured, conversion throws unless _convertDishNoError is
                    // set. In that case a hand-entered box line without a dish id is added at the
                    // averaged price.
                    if (_dishBox == null || _dishBoxUnit == null)
                    {
                        if (!_convertDishNoError)
                        {
                            throw new MessageException("未设置餐盒对应的商品或设置的餐盒商品不存在");
                        }
                        var orderDish = new OrderDishViewModel()
                        {
                            DishProperty = 1,
                            DishName = "餐盒",
                            DishPortions = "个",
                            IsConfirmWeight = 1,
                            Discount = 1 * 100,
                            MemberDiscount = 1 * 100,
                            NormalDiscount = 1 * 100,
                            DishNum = boxNums
                        };
                        orderDish.CookingPrice = orderDish.ActualCookingPrice = 0.00M;
                        orderDish.DishPriceOrg = orderDish.SpecialPrice = orderDish.SalePrice = orderDish.MemberPrice = boxPrices / boxNums;
                        listDishes.Add(orderDish);
                    }
                    else
                    {
                        OrderDishViewModel orderDish = null;
                        // listDishes is non-empty here, because every item adds a line or throws.
                        // Its first line serves as a template, and the dish, unit, count, requests
                        // and prices are then overwritten with the box values.
                        orderDish = ObjectCopyUtil.DeepCloneByEmit(listDishes[0]);
                        orderDish.DishName = _dishBox.DishName;
                        orderDish.DishId = _dishBox.DishId;
                        orderDish.PackageDishId = 0;
                        orderDish.DishProperty = 1;
                        orderDish.DishNum = boxNums;
                        orderDish.DishRequestList = new List<OrderDishRequestMappingInfo>(); ;
                        orderDish.DishPortionsId = _dishBoxUnit.DishPortionsId;
                        orderDish.DishPortions = _dishBoxUnit.DishPortionsName;
                        orderDish.Discount = orderDish.MemberDiscount = orderDish.NormalDiscount = 1 * 100;
                        orderDish.CookingPrice = orderDish.ActualCookingPrice = 0.00M;
                        orderDish.DishPriceOrg = orderDish.SpecialPrice = orderDish.SalePrice = orderDish.MemberPrice = boxPrices / boxNums;
                        OrderBiz.Instance.CalculateDishInfoAmount(orderDish);
                        if (orderDish != null)
                        {
                            listDishes.Add(orderDish);
                        }
                    }
                }
            }
            // Every converted list, including the box line, goes through FixedDishes for package
            // pricing and amount calculation.
            listDishes = this.FixedDishes(listDishes);
            return listDishes;
        }

        /// <summary>
        /// 把美团订单中的详解的商品信息 至本系统订单商品数据
        /// </summary>
        /// <param name="baseDishes"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        private List<OrderDishViewModel> CreateOrderDishListByMTDish(List<DishViewModel> baseDishes, MTOrderDetailViewModel o)
        {
            // A sku_id of the form "dishId_unitId" overrides app_food_code. For example, "105_7"
            // means dish 105 with unit 7; otherwise sku_id is the unit id alone.
            string sku_id = o.sku_id;//订单item 单位ID
            int dishId = TryConvertUtil.ToInt(o.app_food_code);//订单item 商品ID
            if (sku_id.IndexOf('_') > -1)
            {
                sku_id = o.sku_id.Split('_')[1];
                dishId = TryConvertUtil.ToInt(o.sku_id.Split('_')[0]);
            }
            var baseDish = baseDishes.Find(t => t.Dish.DishId == dishId);
            var unitDish = baseDish?.Portions?.Find(t => t.PortionsId == TryConvertUtil.ToInt(sku_id));
            List<OrderDishViewModel> result = new List<OrderDishViewModel>();
            //检查是否存在商品单位 dishId+unitDish == null
            //是否跳出 不抛异常
            if (baseDish == null || unitDish == null)
            {
                // With the fallback dish, lines are cloned and renamed to the Meituan food name.
                // The Meituan unit replaces the portion name when it differs from the fallback
                // unit's name and the food name does not already end with it.
                if (_defaultNormalEmptyDish != null && _defaultNormalEmptyUnit != null)
                {
                    baseDish = ObjectCopyUtil.DeepCloneByEmit(_defaultNormalEmptyDish);
                    unitDish = ObjectCopyUtil.DeepCloneByEmit(_defaultNormalEmptyUnit);
                    result = MapToOrderDishViewModel(o, baseDish, unitDish.PortionsId);
                    result.ForEach(t =>
                    {
                        t.DishName = o.food_name;
                        //种类不相同替换种类，种类相同带上"规格"，
                        if (!string.IsNullOrWhiteSpace(o.unit) && o.unit != unitDish.PortionsName && !t.DishName.EndsWith(o.unit))
                        {
                            t.DishPortions = o.unit;
                        }
                    });
                    LogUtil.WriteBizLog("商品" + o.food_name + "未关联sku,使用默认设置的商品下单");
                }
                else
                {
                    // Without a fallback, the item becomes a hand-entered line with no dish id
                    // when _convertDishNoError is set. Its discount is food_discount times 100,
                    // and its requests come from food_property and the second "·" segment of spec.
                    if (_convertDishNoError)
                    {
                        var hand = new OrderDishViewModel()
                        {
                            DishProperty = 1,
                            DishName = o.food_name,
                            DishPortions = o.unit,
                            IsConfirmWeight = 1,
                            Discount = o.food_discount * 1 * 100,
                            MemberDiscount = 1 * 100,
                            NormalDiscount = o.food_discount * 1 * 100,
                            DishNum = o.quantity
                        };
                        List<string> mt_cookie = new List<string>();
                        if (!string.IsNullOrWhiteSpace(o.food_property))
                        {
                            mt_cookie.Add(o.food_property);
                        }
                        if (!string.IsNullOrWhiteSpace(o.spec) && o.spec.Contains("·"))
                        {
                            mt_cookie.Add(o.spec.Split("·".ToCharArray())[1]);
                        }
                        mt_cookie.RemoveAll(t => string.IsNullOrWhiteSpace(t));
                        CreateHandDishCooking(hand, string.Join(",", mt_cookie));
                        result.Add(hand);
                    }
                    else
                    {
                        throw new MessageException("商品[" + o.food_name + "]或单位[" + o.unit + "]数据不存在！");
                    }
                }
            }
            else
            {
                result = MapToOrderDishViewModel(o, baseDish);
            }
            // The Meituan unit price overrides the catalog price on the first line.
            result[0].SpecialPrice = result[0].SalePrice = result[0].MemberPrice = result[0].DishPriceOrg = o.price;
            OrderDishViewModel OrderDish;
            // When the mapping yields more than one line, the second line gets the requests and
            // the recalculated amounts.
            if (result.Count == 1)
            {
                OrderDish = result[0];
            }
            else
            {
                OrderDish = result[1];
            }
            // For example, food_property "spicy" with spec "a·b·c" gives the request text
            // "spicy,b,c", since the segment before the first "·" is dropped.
            List<string> cookie = new List<string>();
            if (!string.IsNullOrWhiteSpace(o.food_property))
            {
                cookie.Add(o.food_property);
            }
            if (!string.IsNullOrWhiteSpace(o.spec) && o.spec.Contains("·"))
            {
                cookie.AddRange(o.spec.Split("·".ToCharArray()).Skip(1));
            }
            cookie.RemoveAll(t => string.IsNullOrWhiteSpace(t));

            CreateHandDishCooking(OrderDish, string.Join(",", cookie));
            // Cooking price is the sum of RequestNum times RequestPrice. Requests added by
            // CreateHandDishCooking cost 0, so only the line's other requests add to it.
            OrderDish.ActualCookingPrice = OrderDish.CookingPrice = OrderDish.DishRequestList.Sum(t => t.RequestNum * t.RequestPrice);
            OrderBiz.Instance.CalculateDishInfoAmount(OrderDish);
            return result;
        }

        /// <summary>
        /// 美团订单商品口味转ROM订单口味
        /// </summary>
        /// <param name="orderDishView"></param>
        /// <param name="cookie"></param>
        private void CreateHandDishCooking(OrderDishViewModel orderDishView, string cookie)
        {
            // Blank text adds nothing. Otherwise one request is added with RequestId 0, quantity 1
            // and price 0, named by the trimmed text; the request list is created if it is null.
            if (!string.IsNullOrWhiteSpace(cookie))
            {
                if (orderDishView.DishRequestList == null)
                {
                    orderDishView.DishRequestList = new List<OrderDishRequestMappingInfo>();
                }
                orderDishView.DishRequestList.Add(new OrderDishRequestMappingInfo
                {
                    MappingId = SnowFlakeUtil.GetId(),
                    OrderDishId = orderDishView.OrderDishId,
                    RequestId = 0,
                    RequestName = cookie.Trim(),
                    RequestNum = 1,
                    RequestPrice = 0.00M,
                    ReturnRequestNum = 0,
                    StatusCode = 1
                });
            }
        }

        /// <summary>
        /// 美团订单商品转ROM订单商品对象
        /// </summary>
        /// <param name="info"></param>
        /// <param name="baseDish"></param>
        /// <param name="unitId"></param>
        /// <returns></returns>
        private List<OrderDishViewModel> MapToOrderDishViewModel(MTOrderDetailViewModel info, DishViewModel baseDish, int unitId = 0)
        {
            // A unitId of 0 means the unit is derived from sku_id, using the part after "_" when
            // one is present. Every returned line gets IsConfirmWeight 1 and all three discount
            // fields set to 100.
            if (unitId == 0)
            {
                unitId = TryConvertUtil.ToInt(info.sku_id);

                if (info.sku_id.Contains("_"))
                {
                    unitId = TryConvertUtil.ToInt(info.sku_id.Split('_')[1]);

                }
            }

            DishPriceModel dishModel = baseDish.ToDishPriceModel();
            var mysDish = BusinessService.Instance.OrderDish(dishModel, unitId, info.quantity);
            mysDish.ForEach(dish =>
            {
                dish.IsConfirmWeight = 1;
                dish.Discount = 1 * 100;
                dish.MemberDiscount = 1 * 100;
                dish.NormalDiscount = 1 * 100;
            });

            return mysDish;
        }
    }
}
