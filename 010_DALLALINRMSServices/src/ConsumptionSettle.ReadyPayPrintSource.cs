/*
 * Builds the data objects that the bill printouts are filled from. GetPrintSourceOfReadPay gathers
 * an order's dishes, payments, member card, discount descriptions, and service-fee and
 * minimum-charge waivers into one CashDataSource. It then calls GetTimeChargeInfo to add the
 * timed-charge figures. That step uses GetTimeMinutes and GetTimeUnitOfAmount to format each timed
 * item according to the print parameters. GetPrintSourceOfCashierByOrderId loads a consumption by
 * order id and produces one print source per dining order through GetPrintSourceOfCashier.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Business;

namespace DALLALIN.RMS.Services
{
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// 结账单打印
        /// </summary>
        /// <param name="cs"></param>
        /// <param name="order"></param>
        /// <param name="memberCardModel"></param>
        /// <returns></returns>
        public static CashDataSource GetPrintSourceOfReadPay(ConsumptionSettle cs, DiningOrder order, MemberCardViewModel memberCardModel, bool isPayToOrder = false)
        {
            // Booked (prepaid) amount minus the total payable. Only a positive result is printed
            // as BookMoneyRefund. For example, booked 500 and payable 420 gives 80, while payable
            // 600 gives -100, which prints as 0.
            var rechargeOffset = cs.BookAmount - cs.TotalPayableAmount;
            var userInfo = Business.Infrastructure.ServiceContext.Current.User;
            var printParamConfig = PrintBiz.Instance.GetPrintParamConfig();
            var isPrintAddPriceCooking = printParamConfig.POS_COOK_WITH_PRICE;
            bool POS_PRINT_BY_DISH_OR_TYPE = printParamConfig.POS_PRINT_BY_DISH_OR_TYPE;//打印是按菜品还是按菜品类型
            bool DISH_AMOUNT_EXCLUDE_COOKING_AMOUNT = printParamConfig.DISH_AMOUNT_EXCLUDE_COOKING_AMOUNT;
            bool DISH_ORG_AMOUNT_EXCLUDE_COOKING_AMOUNT = printParamConfig.DISH_ORG_AMOUNT_EXCLUDE_COOKING_AMOUNT;
            bool PRESENT_DISH_ORG_AMOUNT_SHOW_ZERO = printParamConfig.PRESENT_DISH_ORG_AMOUNT_SHOW_ZERO;
            List<OrderDish> listOrderDish = new List<OrderDish>();
            // When isPayToOrder is set, the dishes come from the in-memory order and only the
            // cooking-price flag is applied. Otherwise the print service rebuilds the list from
            // the order id and business date and receives every print switch read above.
            if (isPayToOrder)
            {
                // Converted copies are used so that setting the print flag below touches the print
                // list, not order.Dishes.
                listOrderDish = PrintUnitl.ConvertToOrderDishList(order.Dishes);
                listOrderDish.ForEach(o =>
                {
                    // Only dishes that carry cooking requests get the add-price-cooking flag.
                    // Dishes without requests keep whatever value the conversion gave them.
                    if (o.DishRequestList != null && o.DishRequestList.Count > 0)
                    {
                        o.IsPrintAddPriceCooking = isPrintAddPriceCooking;
                    }
                });
            }
            else
            {
                // The dish-or-type grouping, cooking-amount exclusion and presented-dish zero
                // switches take effect only on this path.
                listOrderDish = PrintBiz.Instance.GetPrintOrderDishList(order.Order.OrderId,
                    isPrintAddPriceCooking, order.Order.BusinessDate, POS_PRINT_BY_DISH_OR_TYPE, DISH_AMOUNT_EXCLUDE_COOKING_AMOUNT,
                    DISH_ORG_AMOUNT_EXCLUDE_COOKING_AMOUNT, PRESENT_DISH_ORG_AMOUNT_SHOW_ZERO);
            }
            // A null result from the payment-pattern lookup is replaced with an empty list, so
            // both payment pattern properties on the source are non-null.
            var paymentPattern = PrintBiz.Instance.GetPrtPaymentPatternList(cs.UsedPaymentItems) ?? new List<PaymentPatternPrt>();
            // Keeps only staff who created at least one listed dish. The serial and name arrays
            // are projected from the same list, so the joined strings line up position by
            // position.
            var staffList = StaffBiz.Instance.FindStaffList().FindAll(u => listOrderDish.Exists(d => d.CreatedBy == u.StaffId));
            var serialArray = staffList.Select(o => o.StaffSerial).ToArray();
            var nameArray = staffList.Select(o => o.StaffName).ToArray();
            var consumptionAmount = order.TotalConsumptionAmount;

            // Waived service fee is the original fee minus the fee actually charged, clamped at
            // zero. For example, an original fee of 50 and a charged fee of 20 print 30 as waived.
            decimal presentDiscountAmount = order.Order.SourceServiceFee - order.Order.ServiceFee;
            if (presentDiscountAmount < 0)
            {
                presentDiscountAmount = 0;
            }
            // Same clamp for the minimum charge. An original top-up of 80 and a charged top-up of
            // 80 give 0 waived.
            decimal presentMinAmount = order.Order.SourceFillMinimumCharge - order.Order.FillMinimumCharge;
            if (presentMinAmount < 0)
            {
                presentMinAmount = 0;
            }

            var consumption = cs.GetConsumptionInfo();
            // Passes id 0 when there is no consumption record yet.
            var paymentList = ConsumptionPaymentBiz.Instance.GetByConsumptionId(consumption == null ? 0 : consumption.ConsumptionId, false);

            //获取不打折的金额
            decimal notDiscountAmount = 0;
            // Collects the OrderDishIds of non-service-fee dishes whose dish definition has
            // IsRateDiscount == 1.
            var allAllowDiscountDish = DishBiz.Instance.FindAllDishList(true);
            var allowDiscirAmotumDishInfo = listOrderDish.FindAll(a => a.DishProperty != (int)DishProperty.ServiceFeeDish && allAllowDiscountDish.FindAll(b => b.IsRateDiscount == 1).Select(b => b.DishId).Contains(a.DishId)).Select(a => a.OrderDishId).ToArray();
            if (allowDiscirAmotumDishInfo.Length != 0)
            {
                // Sums the original sale amount of those dishes from order.Dishes. The sum is
                // printed as AllowDiscountAmount, and its difference from the order's
                // DishOrgSaleAmount as NoDiscountAmount. For example, an order total of 300 with
                // 200 from matching dishes prints 200 and 100.
                notDiscountAmount = order.Dishes.FindAll(a => allowDiscirAmotumDishInfo.Contains(a.OrderDishId)).Sum(a => a.DishOrgSaleAmount);
            }

            // Any exception while assembling the source is logged and the method returns null, so
            // callers must check for null before printing.
            try
            {
                //计算优惠的描述，并用参数传回
                string shortDiscountDesc = ""; //用于账单联简短描述
                string longDiscountDesc = ""; //用于小票联 详细描述
                // The order's dishes are copied into OrderDish models because that is the shape
                // the discount-description call takes.
                var listDish = order.Dishes.Select(a => a.CopyFrom<OrderDishViewModel, OrderDish>()).ToList();
                // The call returns the discount scheme id and fills the short and long
                // descriptions through out parameters. The id is written back onto consumption
                // because the scheme-name lookup below reads it from there.
                var DiscountSchemeId = ConsumptionBiz.Instance.GetConsumptionDiscountDesc(cs.Orders, listDish, cs.MainOrder.Order, out shortDiscountDesc, out longDiscountDesc, consumption.DiscountSchemeId);
                consumption.DiscountSchemeId = DiscountSchemeId;  //再次赋值一次,以防万一

                // Apportions the received amount to this order by its share of the total payable.
                // For example, received 300, total payable 600 and this order needing 200 gives
                // 300 × 200/600 = 100. With a zero total payable, the whole received amount is
                // used.
                var pan = (cs.TotalPayableAmount == 0) ? cs.ReceivedAmount : cs.ReceivedAmount * (order.Order.NeedPayAmount / cs.TotalPayableAmount);
                pan = pan.ToFixed(2);

                // The first payment with type id 2 supplies ConsumeSelfMoney (its principal) and
                // ConsumeGiveMoney (its payment money minus the principal).
                var currMemberCardPay = paymentList?.Find(x => x.PaymentTypeId == 2);
                // Fills every print field in one initializer. TotalObligationAmount is
                // NeedPayAmount minus the apportioned amount and is clamped further below. Taxes
                // divides the consumption's need-pay amount by the configured rate. ExpireDate
                // prints the permanent-validity label for a null expiry or the 9998-12-31 date.
                // BrandNo is filled only when SnackType is non-zero. CardLeftAmount adds the
                // card's own and gift balances. Both print counts come from the order's
                // ReadypayPrintCount.
                var source = new CashDataSource()
                {
                    TranFlowNo = string.Empty,
                    TranFlowNoBarcode = string.Empty,
                    ConsumptionAmount = consumptionAmount,//本单消费金额
                    ShowPayAmount = order.Order.NeedPayAmount,
                    ReceivedAmount = pan,
                    TotalObligationAmount = order.Order.NeedPayAmount - pan,

                    //付现折扣金额来自订单的金额
                    ManualCutMoney = order.Order.ManualCutMoney,
                    //零头、优惠金额来自订单
                    SmallAmount = order.Order.SmallAmount,
                    PreferentialAmount = order.Order.PreferentialAmount,
                    OtherPreferentialAmount = order.Order.OtherPreferentialAmount,
                    SelfMoney = memberCardModel == null ? 0 : memberCardModel.Money,
                    GiveMoney = memberCardModel == null ? 0 : memberCardModel.PresentMoney,
                    AllowDiscountAmount = notDiscountAmount,//【可打折的金额】注意： 打折金额的计算是根据参数 “计算本单打折时使用原价金额”来的
                    NoDiscountAmount = order.Order.DishOrgSaleAmount - notDiscountAmount, //【不能打折的金额】注意： 打折金额的计算是根据参数 “计算本单打折时使用原价金额”来的  
                    PaymentChangeMoney = cs.ChangeAmount,
                    PaymentChangePrefix = "",
                    ServiceCost = order.Order.SourceServiceFee,
                    FreeServiceAmount = presentDiscountAmount,
                    IsFreeServiceCost = consumption.IsFreeServiceFee == 1,
                    FillMinimumChargeCost = order.Order.FillMinimumCharge,
                    FreeMinAmount = presentMinAmount,
                    IsFreeFillMinimumChargeCost = consumption.IsFreeMinCharge == 1,
                    CashConsumptionList = null,
                    CashSummaryList = null,
                    ListPaymentPattern = paymentPattern,
                    InvoiceMoney = consumption == null ? 0 : consumption.InvoiceMoney,
                    ListPreparePaymentPattern = paymentPattern,
                    RepaymentStatus = cs.IsReSettle ? "反结账" : string.Empty,//反结账时不考虑不需要实现的复杂打印，直接在反结账时触发结账单打印
                    SettleTime = order.Order.BillDate,
                    Taxes = (consumption.NeedPayAmount / ConfigUtil.TaxesRate).ToFixed(2),//实时计算税费打印
                    PersonNum = order.Order.PeopleNum,
                    SerialNo = order.Order.SerialNumber,
                    OtherCost = 0,
                    TotalDiscountAmount = order.DiscountAmount,
                    BillDiscount = cs.MainOrder.Order.Discount,
                    DicOrderDish = null,
                    DrpDishTypeSaleList = null,
                    DrpDishSmallTypeSaleList = null,
                    ListOrderDish = listOrderDish,
                    PersentDishList = null,
                    ReturnDishList = null,
                    DishCookingTotPrice = order.Dishes.Sum(a => a.ActualCookingPrice),
                    PackageSubDishReferencePriceSumAmount = ConsumptionBiz.Instance.GetDishReferencePriceSumAmount(order.Dishes.FindAll(m =>
                    {
                        // Only package child dishes are passed in for the reference-price sum.
                        return m.IsPackageDishChild;
                    })),
                    BrandNo = order.Order.SnackType == 0 ? "" : order.Table.TableSerial,
                    OpenTableNo = order.Order.SerialNumber,
                    OpenTableTime = order.Order.CreatedOn,
                    TableCardNo = order.Order.TableCardNo,
                    TableName = order.Table.TableName,
                    AreaName = FloorBiz.Instance.GetFloorById(order.Table.FloorSettingId)?.FloorName ?? "",
                    DiningRemark = order.Order.DiningRemark, //在席备注
                    CardPreferentialRemark = memberCardModel == null ? string.Empty : EnumDescriptionAttribute.GetDescription(memberCardModel.CouponType),
                    VipName = memberCardModel == null ? string.Empty : memberCardModel.MemberName,
                    VipPhone = memberCardModel == null
                        ? string.Empty
                        : memberCardModel.Mobile.HideMoblie(ShopConfig.Instance.MerchantCode),
                    CardFaceNumber = memberCardModel == null ? string.Empty : memberCardModel.MemberCardNo,
                    ConsumeSelfMoney = currMemberCardPay == null ? 0 : currMemberCardPay.PrincipalAmount,
                    ConsumeGiveMoney = currMemberCardPay == null ? 0 : currMemberCardPay.PaymentMoney - currMemberCardPay.PrincipalAmount,
                    MemberAddress = memberCardModel?.Address,
                    CardLeftAmount = memberCardModel == null ? 0 : memberCardModel.Money + memberCardModel.PresentMoney,
                    member_card_id = memberCardModel == null ? 0 : memberCardModel.MemberCardId,
                    VipCardNo = memberCardModel == null ? string.Empty : memberCardModel.MemberCardNo,
                    VipCardType = memberCardModel == null ? string.Empty : memberCardModel.LevelName,
                    ExpireDate = memberCardModel == null ? "" : memberCardModel.ExpiredDate == null || memberCardModel.ExpiredDate.Value.ToString("yyyy-MM-dd")=="9998-12-31"? "永久有效" : memberCardModel.ExpiredDate.Value.ToString("yyyy-MM-dd"),
                    CardScroe = consumption == null ? 0 : consumption.Score,
                    CardTotolScroe = memberCardModel == null ? 0 : memberCardModel.TotalScore,
                    Scroe = memberCardModel == null ? 0 : memberCardModel.Score,
                    CashRechargeList = null,
                    CardTicketCanUsedCount = memberCardModel == null ? 0 : 0,
                    CashCreditList = null,
                    BookMoney = cs.BookAmount,
                    BookMoneyRefund = rechargeOffset > 0 ? rechargeOffset : 0,
                    CashBookList = null,
                    BillCount = order.Order.ReadypayPrintCount,
                    PrintCount = order.Order.ReadypayPrintCount,
                    PrintTime = RMSDateTime.Now,
                    CashierName = userInfo.UserName,
                    CashierNo = userInfo.LoginName,
                    OrderDisher = string.Join(",", serialArray),
                    OrderDisherName = string.Join(",", nameArray),
                    WaiterName = UserBiz.Instance.GetUserNameById(order.Table.Waiter),
                    WaiterNo = UserBiz.Instance.GetLoginNameById(order.Table.Waiter),
                    MerchantName = Business.Infrastructure.ServiceContext.Current.Shop.ShopName,
                    DepartmentList = null,
                    ExtendTitle = string.Empty,
                    Picture = null,
                    //餐厅类型
                    SnackBillType = "酒楼",
                    DiscountSchemeName = "",
                    DiscountDesc = shortDiscountDesc,
                    ConDiscountDesc = longDiscountDesc,
                    currentTableId = order.Table.DiningTableId,
                    BillSourceType = GetOrderSource(order.Order.OrderSource)
                };
                // When this setting is on, the full mobile number replaces the masked one set in
                // the initializer.
                if (ConfigUtil.IsReceiptPrintFullMemberPhone)
                {
                    source.VipPhone = memberCardModel == null ? string.Empty : memberCardModel.Mobile;
                }

                //如果特价方案Id大于0，查询特价方案名称
                if (consumption.DiscountSchemeId > 0)
                {
                    // DiscountSchemeName stays empty when no loaded scheme matches the id.
                    var disSchemeModel = SpecialPriceSchemeBiz.Instance.DiscountPriceSchemes.Find(o => o.PriceScheme.PriceSchemeId == consumption.DiscountSchemeId);
                    if (disSchemeModel != null)
                    {
                        source.DiscountSchemeName = disSchemeModel.PriceScheme.SchemeName;
                    }
                }

                // Overpayment makes the obligation negative, so it is clamped. For example, need
                // 100 with 120 apportioned gives -20, which prints as 0.
                if (source.TotalObligationAmount < 0)
                {
                    source.TotalObligationAmount = 0;
                }
                // An unknown time span id leaves TimeSpanName empty.
                var businessTimeSpan = BusinessTimeSpanBiz.Instance.GetBusinessTimespan(consumption.BusinessTimespanId);
                source.TimeSpanName = businessTimeSpan == null ? string.Empty : businessTimeSpan.Name;

                // Passed by ref so the timed-charge fields are written onto this source. The
                // fields keep their initial values when no order has timers.
                GetTimeChargeInfo(cs.Orders, ref source);

                // Builds distinct offer names in first-seen order and joins them with commas for
                // the header. For example, items offered as A, B, A give "A,B".
                List<string> timechargeOfferNameList = new List<string>();
                if (source.TimeChargeItems != null && source.TimeChargeItems.Count > 0)
                {
                    source.TimeChargeItems.ForEach(time => {
                        if (!timechargeOfferNameList.Contains(time.TimeChargeOfferName))
                        {
                            timechargeOfferNameList.Add(time.TimeChargeOfferName);
                        }
                    });
                    source.TimeChargeOfferNameForHead = String.Join(",", timechargeOfferNameList);
                }
                return source;
            }
            catch (Exception exception)
            {
                // Logged with an empty message, and execution falls through to return null.
                LogUtil.Error("", exception);
            }

            return null;
        }

        /// <summary>
        /// 计时信息
        /// </summary>
        /// <param name="orders"></param>
        /// <param name="source"></param>
        private static void GetTimeChargeInfo(List<DiningOrder> orders, ref CashDataSource source)
        {
            // Does nothing unless at least one order has timers. The printed item list keeps only
            // items with RealAmount > 0 and caps each after-discount amount at RealAmount. Each
            // time label gets an (F) suffix for service-fee items or an (S) suffix for
            // first-time-charge items.
            if (orders.Any(o => o.OrderTimers != null && o.OrderTimers.Count > 0))
            {
                List<TimingChargeService.ITimingChargeItem> totalTimeChargeAmountItems = new List<TimingChargeService.ITimingChargeItem>();
                //计时业务对象
                foreach (var o in orders)
                {
                    if (o.OrderTimers != null && o.OrderTimers.Count > 0)
                    {
                        // Orders whose table type is not found contribute no items.
                        var tableType = TableTypeBiz.Instance.FindDiningTableTypeById(o.Table.DiningTableTypeId);
                        if (tableType != null)
                        {
                            //根据订单。台位类型属性下的计时收费项目，进行计算
                            var service = new TimingChargeService(o.Order.NeedPayAmount, tableType, o.OrderTimers);
                            // The charge service is built per order from its need-pay amount,
                            // table type and timers. Its merged items from all orders are pooled
                            // before any totals are taken.
                            totalTimeChargeAmountItems.AddRange(service.MergeChargeAmountItems);
                        }
                    }
                }
                // Three totals over all pooled items: before discount, after discount, and the
                // real amount charged.
                var timeChargeTotalAmount = totalTimeChargeAmountItems.Sum(o => o.AmountOfBeforeDiscount);
                var timeChargePayAmount = totalTimeChargeAmountItems.Sum(o => o.AmountOfAfterDiscounted);
                var timeChargeTotalRealAmount = totalTimeChargeAmountItems.Sum(o => o.RealAmount);
                // 折扣
                var timeChargeDiscount = 100;
                if (timeChargeTotalAmount > 0)
                {
                    // Integer percentage, truncated. For example, 85 paid out of 120 gives 70.83,
                    // which prints as 70. It stays 100 when the before-discount total is zero,
                    // which avoids dividing by zero.
                    timeChargeDiscount = (int)(timeChargePayAmount / timeChargeTotalAmount * 100);
                }

                source.TimeChargeDiscount = timeChargeDiscount;
                // 折扣金额
                source.TimeChargeDiscountAmount = timeChargeTotalAmount - timeChargePayAmount;
                // The printed pay amount is the real-amount sum, not the after-discount sum.
                source.TimeChargePayAmount = timeChargeTotalRealAmount;
                //计时费
                source.TimeChargeTotalAmount = timeChargeTotalAmount;
                //服务费
                var timeChargetTotalServiceFee = totalTimeChargeAmountItems.Where(t => t.FeeType == TimingChargeService.TimingChargeFeeType.ServiceFee).Sum(o => o.AmountOfBeforeDiscount);
                var timeChargeAfterDiscountServiceFee = totalTimeChargeAmountItems.Where(t => t.FeeType == TimingChargeService.TimingChargeFeeType.ServiceFee).Sum(o => o.AmountOfAfterDiscounted);
                source.TimeChargetTotalServiceFee = (timeChargetTotalServiceFee);
                source.TimeChargeAfterDiscountServiceFee = (timeChargeAfterDiscountServiceFee);
                // Discount on service fee is the before-discount amount minus the after-discount
                // amount. For example, 40 before and 30 after gives 10.
                source.TimeChargeDiscountServiceFee = (timeChargetTotalServiceFee - timeChargeAfterDiscountServiceFee);


                //计时计费(项目)列表
                source.TimeChargeItems = totalTimeChargeAmountItems.Where(o => o.RealAmount > 0).Select(t => new TimeChargeAmountItem
                {
                    AfterDiscountAmount = t.AmountOfAfterDiscounted > t.RealAmount ? t.RealAmount : t.AmountOfAfterDiscounted,
                    BeforeDiscountAmount = (t.AmountOfBeforeDiscount),
                    TimeSpan = t.BeginTime.ToString("HH:mm") + "-" + t.EndTime.ToString("HH:mm") + (t.FeeType == TimingChargeService.TimingChargeFeeType.ServiceFee ? "(F)" : (t.FeeType == TimingChargeService.TimingChargeFeeType.FirstTimeCharge ? "(S)" : "")),
                    TimeChargeOfferName = t.Offer.OfferName,
                    TimeChargeItemDiscount = t.Discount,
                    TimeMinutes = GetTimeMinutes(t.BeginTime, t.EndTime, t.Offer.LimitMinTime),
                    UnitOfAmount = GetTimeUnitOfAmount(t),
                }).ToList();
            }
        }

        /// <summary>
        /// 计算时间的小时数
        /// 增加打印输出计时时长配置
        /// </summary>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        private static decimal GetTimeMinutes(DateTime beginTime, DateTime endTime, int limitMinTime)
        {
            // Returned unchanged when unit display is off.
            double minutes = (endTime - beginTime).TotalMinutes;
            double hours = 0;
            // With the unit-display switch on, minutes are converted to hours for printing.
            if (PrintBiz.Instance.GetPrintParamConfig().PRINT_BILL_TIMER_UNIT_SHOW)
            {
                //计算小时的规则如下：计算时间是向上取整，整y小时，若不满x分钟，按y小时算，若大于或等于x分钟，按y.5算。超过整小时的分钟数，直接加到1/2小时上。（例如：01：10，就是1.2小时）
                if (limitMinTime > 0)
                {
                    // Splits the span into whole hours and leftover minutes. A remainder above the
                    // limit adds half an hour if it is 30 minutes or less, or a full hour if it is
                    // over 30. With a limit of 15: 70 minutes gives 1, 80 gives 1.5, and 100 gives
                    // 2. A remainder exactly equal to the limit adds nothing.
                    var yTime = Math.Floor(minutes / 60);
                    var xTime = minutes % 60;
                    if (xTime > limitMinTime)
                    {
                        if (xTime > 30)
                        {
                            yTime = yTime + 1;
                        }
                        else
                        {
                            yTime = yTime + 0.5;
                        }
                    }
                    hours = yTime;
                }
                else
                {
                    // Without a limit, the span is rounded up to whole half-hours. 70 minutes
                    // gives ceil(2.33) = 3 half-hours, or 1.5 hours; 60 gives 1; 0 gives 0.
                    hours = Math.Ceiling(minutes / 30) / 2;
                }
            }
            else
            {
                return (decimal)minutes;
            }
            return (decimal)hours;
        }

        private static decimal GetTimeUnitOfAmount(TimingChargeService.ITimingChargeItem timeChargeItem)
        {
            // A null item prints a unit price of 0.
            if (timeChargeItem == null)
                return 0;
            // Adjusts the unit price only when the price-show switch is on and the offer is
            // charged in 30-minute units. Any other case returns the stored unit amount.
            if (PrintBiz.Instance.GetPrintParamConfig().PRINT_BILL_TIMER_PRICE_SHOW && timeChargeItem.Offer.TimeMinuteUnit == 30)
            {
                //台位包厢包场包，底价相同时，单价打印原价，台位时间计价以半小时为单位，否则全部×2
                if (timeChargeItem.Offer.TimeChargeType == (int)TimeChargeType.Package && timeChargeItem.FeeType == TimingChargeService.TimingChargeFeeType.Offer)
                {
                    try
                    {
                        // Package offers of the Offer fee type read their package settings as
                        // JSON. If the configured basic charge equals the unit amount, the stored
                        // amount is printed as is.
                        var model = Newtonsoft.Json.JsonConvert.DeserializeObject<TimingChargeService.TimingChargePackageConfig>(timeChargeItem.Offer.PackageSetting);
                        if (model.BasicCharge == timeChargeItem.AmountOfUnit)
                        {
                            return timeChargeItem.AmountOfUnit;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // Doubles the half-hour amount, so a 20 unit prints as 40 per hour. A JSON parse
                // failure is swallowed and also lands here.
                return timeChargeItem.AmountOfUnit * 2;
            }
            else
            {
                return timeChargeItem.AmountOfUnit;
            }
        }


        /// <summary>
        /// Maps nine specific order-source values to fixed display labels, checked in sequence.
        /// </summary>
        private static string GetOrderSource(int source)
        {
            if (source == (int)OrderSourceType.ELETakeout)
            {
                return "饿了么外卖";
            }
            if (source == (int)OrderSourceType.MTTakeout)
            {
                return "美团外卖";
            }
            if (source == (int)OrderSourceType.ScanOrderDish)
            {
                return "扫码点单";
            }
            if (source == (int)OrderSourceType.WxTakeout)
            {
                return "微外卖";
            }
            if (source == (int)OrderSourceType.DyTakeout)
            {
                return "抖音外卖";
            }
            if (source == (int)OrderSourceType.JdTakeout)
            {
                return "京东外卖";
            }
            if (source == (int)OrderSourceType.CanDaoOtherTakeout)
            {
                return "餐道";
            }
            if (source == (int)OrderSourceType.WeMallTakeout)
            {
                return "聚微量";
            }
            if (source == (int)OrderSourceType.WebSite)
            {
                return "预订入座";
            }
            // Any value not matched above gets the in-store label.
            return "到店";
        }


        /// <summary>
        /// 收银过账
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="formatBillId"></param>
        /// <returns></returns>
        public static List<CashDataSource> GetPrintSourceOfCashierByOrderId(long orderId, long formatBillId)
        {
            // Loads the consumption with all its dining orders.
            var consumptionSource = ConsumptionBiz.Instance.GetConsumptionSource(orderId);
            var sourceList = new List<CashDataSource>();
            //多单特殊处理
            consumptionSource.Orders.ForEach(delegate (DiningOrder order)
            {
                ConsumptionMemberTradeInfo tradeInfo = null;
                MemberCardViewModel memberCardModel = null;
                // Only the first member trade is used, and it is applied to every order. The card
                // model is taken from the member cache.
                if (consumptionSource.ListMemberTrade.Count > 0)
                {
                    tradeInfo = consumptionSource.ListMemberTrade[0];
                    if (tradeInfo != null)
                    {
                        memberCardModel = MemberBiz.Instance.TryGetFormCacheFirst(tradeInfo.MemberCardId);
                    }
                }
                //存在二维码模板
                bool isPrintQRCode = PrintBiz.Instance.FindPrintFormatDetailList(formatBillId).Exists(o => o.ItemCode == "FPQRCode");
                // The QR flag is true when the bill format contains an FPQRCode item.
                var source = GetPrintSourceOfCashier(consumptionSource, order, tradeInfo, memberCardModel, isPrintQRCode);
                PrintBiz.Instance.SetCashDataSourceTicketPayment(ref source);
                // A null source is dropped, so the returned list can have fewer entries than there
                // are orders.
                if (source != null)
                {
                    if (tradeInfo != null)
                    {
                        // The coupon name from the trade overwrites the preferential remark on the
                        // built source.
                        source.CardPreferentialRemark = tradeInfo.MemberCouponName;
                    }
                    sourceList.Add(source);
                }
            });
            return sourceList;
        }
    }
}
