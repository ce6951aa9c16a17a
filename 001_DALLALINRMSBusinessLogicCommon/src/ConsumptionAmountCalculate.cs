/*
 * Works out the bill for one or more dining orders and for the vouchers and payments put against
 * it. RefreshAmounts runs a fixed sequence: reset each order's dishes, let exchange vouchers turn
 * dishes free (cloning rows into the first order), total each order's dishes, and add service fee,
 * minimum-charge fill and a takeout delivery fee. CalculateAmount then derives rounding, full-cut
 * and voucher deductions, CheckPaymentUsed validates payments and vouchers, and UpdateOrdersAmount
 * spreads rounding and manual cuts over the orders. All steps share Orders, PaymentItems and
 * _calculatedDishes and rewrite payment amounts in place.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using BaseDishModel = DALLALIN.RMS.BusinessLogicCommon.Models.DishModel;

namespace DALLALIN.RMS.BusinessLogicCommon
{
    /// <summary>
    /// Holds the inputs (orders, config, payment items) together with every derived total.
    /// Construct it, set flags such as IsFreeServiceFee, NeedSmallAmount or ManualCutAmount, then
    /// call RefreshAmounts. Until that call, fields such as TotalPayableAmount keep their defaults
    /// or their previous values.
    /// </summary>
    public class ConsumptionAmountCalculate
    {
        /// <summary>订单列表</summary>
        public List<DiningOrderData> Orders { get; set; }

        /// <summary>抹零金额</summary>
        public decimal SmallAmount { get; set; }

        /// <summary>总应收金额</summary>
        public decimal TotalPayableAmount { get; set; }

        /// <summary>之前已付金额</summary>
        public decimal PreviousPaidAmount
        {
            // Sums only the items already marked paid. For member-card payments it takes
            // FaceAmount instead of Amount, so a card item with FaceAmount 100 and Amount 90 adds
            // 100 here; every other paid item adds its Amount.
            get { return PaymentItems.FindAll(o => o.HasPaid).Sum(o =>
            {
                if (o.PaymentType == PaymentType.MemberCard)
                {
                    return o.FaceAmount;
                }
                else
                {
                    return o.Amount;
                }
            }); }
        }

        /// <summary>本次已付金额</summary>
        public decimal CurrentPaidAmount
        {
            // Unpaid items contribute their current Amount. That Amount is not fixed input:
            // CheckPaymentUsed overwrites the first unpaid non-voucher item with the outstanding
            // balance, and the voucher calculations rewrite voucher amounts on every refresh.
            get { return PaymentItems.FindAll(o => !o.HasPaid).Sum(o => o.Amount); }
        }

        /// <summary>服务费</summary>
        public decimal ServiceFee { get; set; }
     

        /// <summary>实际收取的服务费</summary>
        public decimal LastServiceFee { get; set; }

      

        /// <summary>外送费</summary>
        public decimal TakeoutDeliveryFee { get; set; }

        /// <summary>源外卖费</summary>
        public decimal SourceTakeoutDeliveryFee { get; set; }

        /// <summary>最低消费金额</summary>
        public decimal MinimumCharge { get; set; }

        /// <summary>最低消费补齐费用</summary>
        public decimal MinimumChargeOfFill { get; set; }

        /// <summary>实际收取的最低消费补齐费用</summary>
        public decimal LastMinimumChargeOfFill { get; set; }

        /// <summary>手动减免金额</summary>
        public decimal ManualCutAmount { get; set; }

        /// <summary>分账时，分摊金额</summary>
        public decimal ShareCutAmount { get; set; }

        /// <summary>应收金额（不计算手动抹零金额）</summary>
        public decimal TotalPayableAmountNotForManualCutAmount { get; set; }

        /// <summary>总消费额</summary>
        public decimal TotalOrgOrderConsumptionAmount { get; set; }

        /// <summary>用于换菜抵值的券金额</summary>
        public decimal ExchangeDishTicketAmount
        {
            // Covers vouchers whose ticket Pattern is 1 or 5, the kind
            // CalculateTickPaymentForEntity settles by marking dishes free. Their Amount is the
            // sale amount of those freed dishes. CalculateAmount removes this figure before
            // rounding and adds it back afterwards.
            get { return PaymentItems.FindAll(o => o.PaymentType == PaymentType.Voucher && o.Ticket != null && (o.Ticket.Pattern == 1 || o.Ticket.Pattern == 5)).Sum(o => o.Amount); }
        }

        /// <summary>不是券支付的金额</summary>
        public decimal NotTicketPayAmount
        {
            // Counts paid items of every non-voucher type. TotalObligationAmount subtracts it from
            // the net payable to find what is still owed.
            get { return PaymentItems.Where(o => o.HasPaid && o.PaymentType != PaymentType.Voucher).Sum(o => o.Amount); }
        }

        /// <summary>不是用于换菜抵值的券金额</summary>
        public decimal NotExchangeDishTicketAmount
        {
            // This is the complement of ExchangeDishTicketAmount among vouchers that carry a
            // ticket. A voucher item whose Ticket is null counts in neither figure.
            get { return PaymentItems.FindAll(o => o.PaymentType == PaymentType.Voucher && o.Ticket != null
                && (o.Ticket.Pattern != 1 && o.Ticket.Pattern != 5)).Sum(o => o.Amount); }
        }

        /// <summary>已收现金金额</summary>
        public decimal ReceivedAmount
        {
            // Adds every paid item, vouchers included, at its Amount. Unlike PreviousPaidAmount,
            // member-card items are not switched to FaceAmount here.
            get { return PaymentItems.Where(o => o.HasPaid).Sum(o => o.Amount); }
        }

        /// <summary>是否免服务费</summary>
        public bool IsFreeServiceFee { get; set; }

        /// <summary>是否免除最低消费</summary>
        public bool IsFreeMinCharge { get; set; }

        /// <summary>是否需抹零</summary>
        public bool NeedSmallAmount { get; set; }

        /// <summary>折后应收(未减去卷支付额)</summary>
        public decimal TotalObligationAmount { get; set; }

        /// <summary>付款项目</summary>
        public List<PaymentItem> PaymentItems { get; set; }

        /// <summary>满减金额</summary>
        public decimal FullCutAmount { get; set; }

        /// <summary>满减金额描述</summary>
        public string FullCuteAmountDesc { get; set; }

        /// <summary>是否使用有折扣优惠</summary>
        public bool IsUsePreferential
        {
            get
            {
                // Reads the discount, special-price and member-price totals that RefreshAmounts
                // writes onto each order, so the answer reflects the most recent refresh.
                // VerifyTicket uses it as a quick gate before checking each of the three figures
                // separately.
                decimal preferentialAmount = Orders.Sum(o =>
                {
                    return o.Order.DiscountAmount + o.Order.SpecialPreferentialAmount + o.Order.MemberPreferentialAmount;
                });

                return preferentialAmount > 0;
            }
        }

        /// <summary>菜品</summary>
        public List<AbstractOrderDishData> Dishes
        {
            get
            {
                // Builds a new list on each call, but the elements are the orders' own dish
                // objects. Changing a dish through this list changes the order, while adding to
                // the list does not; new rows have to go through AddNewDish.
                List<AbstractOrderDishData> dishes = new List<AbstractOrderDishData>();
                Orders.ForEach(o => dishes.AddRange(o.Dishes));

                return dishes;
            }
        }

        /// <summary>
        /// Replaced by a fresh Dishes snapshot in CalculateTickPaymentForEntity, then extended with
        /// any rows that voucher exchange clones or splits off.
        /// </summary>
        public List<AbstractOrderDishData> CalculatedDishes { get { return _calculatedDishes; } }

        /// <summary>
        /// 不包含套餐子项的菜品
        /// </summary>
        public List<AbstractOrderDishData> NotExistsPackageSubDishes
        {
            get
            {
                // Concatenates each order's NotExistsPackageSubDishes; the per-order totals and
                // the discount and exchange voucher passes all work from this view.
                List<AbstractOrderDishData> dishes = new List<AbstractOrderDishData>();
                Orders.ForEach(o => dishes.AddRange(o.NotExistsPackageSubDishes));

                return dishes;
            }
        }

        /// <summary>
        /// 不允许使用券的商品消费金额
        /// </summary>
        public decimal NotUseTicketDishAmount
        {
            get
            {
                // Sums the sale amount of dishes that vouchers may not cover, skipping
                // DishProperty 2 rows. A dish missing from BaseDishes counts as not
                // voucher-payable, the same as one with IsTicketPay 0. Example: dishes of 50
                // (IsTicketPay 0), 30 (not in config) and 80 (IsTicketPay 1) give 80.
                decimal amount = Dishes.FindAll(o => o.DishProperty != 2).Sum(o =>
                     {
                         BaseDishModel dish = _config.BaseDishes.Find(t => t.DishId == o.DishId);
                         if (dish == null)
                         {
                             return o.DishSaleAmount;
                         }

                         if (dish != null && dish.IsTicketPay == 0)
                         {
                             return o.DishSaleAmount;
                         }

                         return 0;
                     });

                return amount;
            }
        }

        /// <summary>
        /// 是否存在不允许与其他优惠共享的优惠券
        /// </summary>
        public bool ExistsNotUseWithOtherPreferentialTickets
        {
            get
            {
                // True when any already-paid voucher has AllowUseWithOtherPreferential set to 0;
                // unpaid vouchers are ignored here.
                return PaymentItems.Exists(o => o.PaymentType == PaymentType.Voucher 
                    && o.Ticket.AllowUseWithOtherPreferential == 0
                    && o.HasPaid);
            }
        }

        /// <summary>
        /// Wraps one order, its dishes, table and fee config into a DiningOrderData and delegates
        /// to the list constructor. This overload is the only one where the full-cut function and
        /// card type are optional.
        /// </summary>
        public ConsumptionAmountCalculate(IDiningOrderData order,
            List<AbstractOrderDishData> dishes,
            TableModel table,
            FeeConfig feeConfig,
            ConsumptionAmountConfig config,
            List<PaymentItem> paymentItems,
            Func<FullCutAmountParamers, Tuple<decimal, string>> fullCutFunc = null,int cardTypeId = 0)
            : this(new DiningOrderData(order, dishes, feeConfig, table), config, paymentItems, fullCutFunc, cardTypeId)
        {
        }

        /// <summary>
        /// Puts a single prepared DiningOrderData into a one-element list, so every calculation
        /// below runs over a list of orders.
        /// </summary>
        public ConsumptionAmountCalculate(DiningOrderData orderData,
            ConsumptionAmountConfig config,
            List<PaymentItem> paymentItems,
            Func<FullCutAmountParamers, Tuple<decimal, string>> fullCutFunc, int cardTypeId)
            : this(new List<DiningOrderData>() { orderData }, config, paymentItems, fullCutFunc, cardTypeId)
        {
        }

        /// <summary>
        /// Supplies base dish settings, rounding rules, holidays, payment patterns, business time
        /// spans, the delivery fee rule and shop identity to nearly every calculation. Nothing here
        /// checks it for null.
        /// </summary>
        internal ConsumptionAmountConfig _config = null;

        //用于满减计算业务，全局函数
        private Func<FullCutAmountParamers, Tuple<decimal, string>> _fullCutAmountFun = null;
        //会员类型
        private int _cardTypeId = 0;

        /// <summary>
        /// Working dish list for the current refresh. ExchangeDishes and CreateFreeDish append
        /// clones to it, and the final voucher amount of each exchange ticket is summed from it.
        /// </summary>
        private List<AbstractOrderDishData> _calculatedDishes = new List<AbstractOrderDishData>();

        /// <summary>
        /// Only stores its inputs; no amount is computed until RefreshAmounts. NeedSmallAmount
        /// starts true, so rounding applies unless the caller turns it off.
        /// </summary>
        public ConsumptionAmountCalculate(List<DiningOrderData> orderDatas,
            ConsumptionAmountConfig config,
            List<PaymentItem> paymentItems,
            Func<FullCutAmountParamers, Tuple<decimal, string>> fullCutFunc, int cardTypeId)
        {
            _fullCutAmountFun = fullCutFunc;

            _config = config;
            Orders = orderDatas;
            NeedSmallAmount = true;
            PaymentItems = paymentItems;
            _cardTypeId = cardTypeId;

            // A null payment list is replaced with an empty one, so the Linq-based properties and
            // the voucher steps can run without their own null checks.
            if (PaymentItems == null)
            {
                PaymentItems = new List<PaymentItem>();
            }
        }

        /// <summary>
        /// 刷新金额
        /// </summary>
        public void RefreshAmounts()
        {
            // With no orders the method returns before touching anything, so every total keeps its
            // earlier value.
            if (Orders == null || Orders.Count == 0)
            {
                return;
            }

            //重置
            Orders.ForEach(order => order.ResetDishes());
            
           
            //根据计算券优惠后的菜单项
            CalculateTickPaymentForEntity();

            //统计菜品金额数据
            Orders.ForEach(order =>
            {
                // The per-order totals are summed only after CalculateTickPaymentForEntity has
                // marked dishes free and added split-off rows to the first order. That ordering is
                // what makes the freed amounts appear in DiscountAmount, DishSaleAmount and the
                // other figures.
                order.Order.DiscountAmount = order.NotExistsPackageSubDishes
                .Sum(o => o.DiscountAmount);
                order.Order.DishOrgSaleAmount = order.NotExistsPackageSubDishes
                    .Sum(o => o.DishOrgSaleAmount);
                order.Order.DishSaleAmount = order.NotExistsPackageSubDishes
                    .Sum(o => o.DishSaleAmount);
                order.Order.MemberPreferentialAmount = order.NotExistsPackageSubDishes
                    .Sum(o => o.MemberPreferentialAmount);
                order.Order.PresentAmount = order.NotExistsPackageSubDishes
                    .Sum(o => o.PresentAmount);
                order.Order.SpecialPreferentialAmount = order.NotExistsPackageSubDishes
                    .Sum(o => o.SpecialPreferentialAmount);
                // OtherPreferentialAmount also absorbs the order's own FullCutAmount field,
                // besides the dish-level other preferential amounts.
                order.Order.OtherPreferentialAmount = order.NotExistsPackageSubDishes
                    .Sum(o => o.OtherPreferentialAmount) + order.Order.FullCutAmount;
                // Rows with a ReturnOrderDishId are return entries, and their sale amounts are
                // summed as ReturnDishAmount.
                order.Order.ReturnDishAmount = order.NotExistsPackageSubDishes.FindAll(t => t.ReturnOrderDishId > 0)
                    .Sum(o => o.DishSaleAmount);

                //优惠金额
                order.Order.PreferentialAmount = order.Order.DiscountAmount
                    + order.Order.MemberPreferentialAmount
                    + order.Order.SpecialPreferentialAmount
                    + order.Order.OtherPreferentialAmount + order.Order.ShareCutMoney;

                // Discount is after-discount total over the original total less member, special
                // and other preferential, as a percentage. Example: original 200, member 20,
                // others 0, after-discount 162 gives 162 / 180 × 100 = 90.
                decimal totalDiscountAmount = order.NotExistsPackageSubDishes.Sum(o => o.AfterDiscountAmount);
                decimal totalOrgSaleAmount = order.Order.DishOrgSaleAmount - order.Order.MemberPreferentialAmount - order.Order.SpecialPreferentialAmount - order.Order.OtherPreferentialAmount;

                // A base of zero or less would make the division meaningless or throw, so the
                // order then reports 100.
                if (totalOrgSaleAmount > 0)
                {
                    order.Order.Discount = totalDiscountAmount / totalOrgSaleAmount * 100;
                }
                else
                {
                    order.Order.Discount = 100;
                }
            });

            // Service fee and minimum charge are only computed when the first order is not of the
            // Space property. The first order's property decides the branch for all orders.
            if (Orders[0].Order.OrderProperty != Convert.ToInt32(OrderPropertyDefine.Space))
            {
                //外卖 先都算服务费/最低消费  包消费可能会置0 最后再算外卖费
                Orders.ForEach(order =>
                    {
                        // Waiving sets only ServiceFee to 0 and leaves SourceServiceFee as it was.
                        // The waived part therefore still appears in PreferentialAmount through
                        // SourceServiceFee − ServiceFee in UpdateOrdersAmount.
                        if (IsFreeServiceFee)
                        {
                            order.Order.ServiceFee = 0;
                        }
                        else
                        {
                            // The service fee is set before the minimum-charge offset is computed,
                            // because CalculateMinimumChargeOffsetAmount can count
                            // order.Order.ServiceFee toward the minimum.
                            order.Order.SourceServiceFee = CalculateServiceFee(order);
                            order.Order.ServiceFee = order.Order.SourceServiceFee;
                        }

                        // Waiving sets only FillMinimumCharge to 0; SourceFillMinimumCharge and
                        // MinimumCharge are not recalculated in this branch.
                        if (IsFreeMinCharge)
                        {
                            order.Order.FillMinimumCharge = 0;
                        }
                        else
                        {
                            order.Order.MinimumCharge = CalculateMinimumCharge(order);

                            // The fill is the minimum charge minus what already counts toward it.
                            // Example: minimum 300, qualifying dishes 220 and a service fee of 30
                            // that counts toward the minimum gives a fill of 50.
                            decimal minusAmount = CalculateMinimumChargeOffsetAmount(order);
                            order.Order.SourceFillMinimumCharge = order.Order.MinimumCharge - minusAmount;

                            // When qualifying spending already meets the minimum, the fill is
                            // floored at 0 instead of going negative.
                            if (order.Order.SourceFillMinimumCharge <= 0)
                            {
                                order.Order.SourceFillMinimumCharge = 0.00M;
                            }

                            order.Order.FillMinimumCharge = order.Order.SourceFillMinimumCharge;
                        }
                    });
            }

            //外卖
            //外卖时服务费 包消费时需0元服务费
            if (Orders[0].Order.ContentType == (int)OrderContentType.Takeout && Orders[0].Order.OrderPlatform == 6)
            {
                //点餐端不收服务费，不算最低消费
                Orders.ForEach(order =>
                {
                    // For takeout orders whose OrderPlatform is 6, all service-fee and
                    // minimum-charge figures set above are cleared before the delivery fee is
                    // worked out.
                    order.Order.ServiceFee = 0;
                    order.Order.SourceServiceFee = 0;
                    order.Order.MinimumCharge = 0;
                    order.Order.SourceFillMinimumCharge = 0;
                    order.Order.FillMinimumCharge = 0;
                });

                //计算外卖费
                var result = CalculateDeliveryFee(Orders.Sum(o => o.Order.DishSaleAmount));

                //仅次金额 有商品的
                Orders[0].Order.TakeoutDeliveryFee = result.Item1; //优惠后
                // The delivery fee goes to the first order only, whichever order holds the dishes;
                // its input is the summed DishSaleAmount of all orders.
                Orders[0].Order.SourceTakeoutDeliveryFee = result.Item2; //优惠前 

                // The delivery fee is also added into ServiceFee and SourceServiceFee. That is how
                // it reaches TotalPayableAmount through LastServiceFee, and how any delivery
                // discount reaches PreferentialAmount through SourceServiceFee − ServiceFee.
                Orders[0].Order.ServiceFee += result.Item1;
                Orders[0].Order.SourceServiceFee += result.Item2;
            }

            // Must run after all fees are set. CheckPaymentUsed depends on the TotalPayableAmount
            // and TotalObligationAmount it produces, and UpdateOrdersAmount depends on its
            // SmallAmount.
            CalculateAmount();

            //校验卷使用
            CheckPaymentUsed();

            //最后关键一步，统计每个订单应收金额相关数据
            UpdateOrdersAmount();
        }

        /// <summary>
        /// Cleared at the start of each CalculateTickPaymentForEntity run, then filled with the
        /// rows that voucher exchange clones or splits off.
        /// </summary>
        public List<AbstractOrderDishData> _usedEntityTicketAddedDishes = new List<AbstractOrderDishData>();
        /// <summary>
        /// 抵用实体券时免菜品
        /// </summary>
        public List<AbstractOrderDishData> UsedEntityTicketAddedDishes { get { return _usedEntityTicketAddedDishes; } }

        /// <summary>
        /// Cleared alongside the added list, then filled with the existing rows that voucher
        /// exchange marked free or shortened.
        /// </summary>
        private List<AbstractOrderDishData> _usedEntityTicketChangedDishes = new List<AbstractOrderDishData>();
        /// <summary>
        /// 抵用实体券时改变的菜品
        /// </summary>
        public List<AbstractOrderDishData> UsedEntityTicketChangedDishes { get { return _usedEntityTicketChangedDishes; } }

        /// <summary>
        /// 计算外卖费用
        /// </summary>
        /// <param name="orderAmount"></param>
        public Tuple<decimal, decimal> CalculateDeliveryFee(decimal orderAmount)
        {
            // Without a delivery fee rule both fees are 0. Otherwise the source fee is the start
            // fee, and the real fee is reduced at one threshold and zeroed at another. Example:
            // start 8, reduce 3 from 50, free from 100; an amount of 60 gives (5, 8) and an amount
            // of 120 gives (0, 8).
            decimal realFee = new decimal(0);
            decimal sourceFee = new decimal(0);

            if (_config.TakeoutDeliveryFeeRule == null)
                return new Tuple<decimal, decimal>(realFee, sourceFee);

            realFee = _config.TakeoutDeliveryFeeRule.StartDeliveryFee;
            sourceFee = realFee;

            if (orderAmount >= _config.TakeoutDeliveryFeeRule.ReduceOrderAmount)
            {

                realFee -= _config.TakeoutDeliveryFeeRule.ReduceDeliveryFee;
            }

            // The free-delivery test runs after the reduction, so when both thresholds are met the
            // result is 0 regardless of the reduction.
            if (orderAmount >= _config.TakeoutDeliveryFeeRule.FreeOrderAmount)
            {

                realFee = 0;
            }
            
            return new Tuple<decimal, decimal>(realFee, sourceFee);
        }


        /// <summary>
        /// 校验卷是否能使用
        /// </summary>
        public void CheckPaymentUsed()
        {
            // Nothing to check without payment items; the caller's totals stand.
            if (PaymentItems == null || PaymentItems.Count == 0)
            {
                return;
            }

            // The first unpaid non-voucher item is set to the outstanding TotalObligationAmount,
            // but only while something is still owed. So a pending cash line tracks the balance on
            // every refresh.
            PaymentItem firstPaymentItem = PaymentItems.FirstOrDefault(x => x.PaymentType != PaymentType.Voucher && !x.HasPaid);
            if (firstPaymentItem != null && TotalObligationAmount > 0) firstPaymentItem.Amount = TotalObligationAmount;

            var hasPaidItems = PaymentItems.FindAll(o => o.HasPaid);
            decimal hasPaidAmount = hasPaidItems.Sum(o => o.Amount);

            var unPaidItems = PaymentItems.FindAll(o => !o.HasPaid);
            // Once paid items already cover the payable total, any unpaid item with a nonzero
            // amount is rejected with an exception instead of a message.
            if (hasPaidAmount >= TotalPayableAmount && unPaidItems.Sum(o => o.Amount) > 0)
            {
                throw new Exception("付款金额已足够，请删除多余的付款信息");
            }

            // perOrderLimits is shared by both loops, so already-paid vouchers of a type count
            // toward the per-order limit before the unpaid ones are checked.
            List<string> errorMessages = new List<string>();
            List<TicketPerOrderLimitConfig> perOrderLimits = new List<TicketPerOrderLimitConfig>();
            // Problems with paid vouchers are only written to the item's ErrorMessage and never
            // thrown, because those vouchers are already used.
            foreach (PaymentItem item in hasPaidItems)
            {
                if (item.PaymentType == PaymentType.Voucher)
                {
                    var msg = VerifyTicket(item, ref perOrderLimits);
                    if (!string.IsNullOrWhiteSpace(msg))
                    {
                        item.ErrorMessage = msg;
                    }
                }
            }

            // Unpaid items are added to the running paid total one at a time, in list order.
            int unpaidItemsNum = unPaidItems.Count;
            for (int index = 0; index < unpaidItemsNum; index++)
            {
                PaymentItem item = unPaidItems[index];
                hasPaidAmount = hasPaidAmount + item.Amount;
                // For non-voucher items and Free-pattern vouchers, reaching the payable total
                // before the last unpaid item throws. Example: payable 100 with unpaid [cash 100,
                // voucher A] reaches 100 at index 0, so it throws. The alias list starts at the
                // current index and names only Free-pattern vouchers.
                if (item.Ticket == null || (item.Ticket != null && item.Ticket.Pattern == (byte)TickPaymentPatern.Free))
                {
                    if (hasPaidAmount >= TotalPayableAmount && index < unpaidItemsNum - 1)
                    {
                        var errorMessage = "付款金额已足够，请删除多余的付款信息";
                        var exsitsMultiCouponMessage = string.Join(",", unPaidItems.Skip(index).Where(w =>  w.Ticket != null && w.Ticket.Pattern == (byte)TickPaymentPatern.Free).Select(s => s.Alias));

                        if (!string.IsNullOrEmpty(exsitsMultiCouponMessage))
                        {
                            errorMessage = errorMessage + ":" + exsitsMultiCouponMessage;
                        }

                        throw new Exception(errorMessage);
                    }
                }

                // Unpaid online vouchers are verified; vouchers from offline are not. Their
                // messages are both stored on the item and collected for the exception below.
                if (item.PaymentType == PaymentType.Voucher && !item.IsFromOffLine)
                {
                    var msg = VerifyTicket(item, ref perOrderLimits);
                    if (!string.IsNullOrWhiteSpace(msg))
                    {
                        item.ErrorMessage = msg;
                        errorMessages.Add(msg);
                    }
                }
            }

            // Duplicate messages are dropped and the rest joined by newlines into one exception,
            // so every failing voucher is reported at once.
            if (errorMessages.Count > 0)
            {
                throw new Exception(string.Join("\n", errorMessages.Distinct()));
            }
        }

        /// <summary>票券已面额抵扣金额</summary>
        private decimal CurrentTicketSpendingMoney
        {
            get
            {
                // Starts from the payable total minus dishes vouchers cannot cover, then subtracts
                // the spending threshold of every voucher that has one. For the spending pattern
                // the threshold counts once per Amt contained in its Amount: Amount 40, Amt 20 and
                // threshold 100 count as 2 × 100 = 200.
                decimal surplusAmount = TotalPayableAmount;
                surplusAmount -= NotUseTicketDishAmount;

                decimal deductedAmount = PaymentItems.FindAll(o => o.PaymentType == PaymentType.Voucher)
                    .FindAll(o => o.Ticket.SpendingMoney > -1)
                    .OrderByDescending(o => o.Ticket.SpendingMoney).Sum(o =>
                    {
                        if (o.Ticket.Pattern == (byte)TickPaymentPatern.Spending)//满减
                        {
                            return (int)(o.Amount / o.Ticket.Amt) * o.Ticket.SpendingMoney;
                        }
                        else
                        {
                            return o.Ticket.SpendingMoney;
                        }
                    });

                decimal result = (surplusAmount - deductedAmount);

                return result;
            }
        }

        /// <summary>校验卷使用情况</summary>
        public string VerifyTicket(PaymentItem paymentItem, ref List<TicketPerOrderLimitConfig> perOrderLimits)
        {
            // Runs the checks in a fixed order and returns the first failure message, or an empty
            // string when all pass. A missing ticket or a non-voucher item throws instead of
            // returning a message.
            string error = string.Empty;
            if (paymentItem.Ticket == null)
            {
                throw new Exception("票券不存在！");
            }

            if (paymentItem != null && paymentItem.PaymentType != PaymentType.Voucher)
            {
                throw new Exception("参数错误！");
            }

            #region 各种票的判断

            TickPaymentModel ticket = paymentItem.Ticket;
            List<DateTime> holidays = _config.Holidays;
            DateTime now = DateTime.Now;

            // An empty or null organization list means no shop restriction.
            if (ticket.OrganizationLimit != null && ticket.OrganizationLimit.Count > 0)
            {
                if (!ticket.OrganizationLimit.Contains(_config.ShopOrg))
                {
                    return string.Format("{1}不能在{0}的店铺里使用的呢", _config.ShopName, paymentItem.Alias);
                }
            }

            //未生效
            if (ticket.ValidBeginDate.Date > now.Date)
            {
                return string.Format("{0}还没有生效，不能使用了呢", paymentItem.Alias);
            }

            //已过期
            if (ticket.ValidBeginDate.Date <= now.Date && ticket.ExpriedDate.Date.AddDays(1).AddMilliseconds(-1) < now.Date)
            {
                return string.Format("{0}已经过期，不能使用了呢", paymentItem.Alias);
            }

            if (ticket.TicketStatus == (int)OnlineTicketStatusDefine.AppliedRefund)
            {
                return string.Format("{0}已经退款，不能使用了呢", paymentItem.Alias);
            }

            // The Available status is required only of unpaid vouchers; a paid voucher is no
            // longer in that state and is not rejected for it.
            if (!paymentItem.HasPaid && ticket.TicketStatus != Convert.ToInt32(OnlineTicketStatusDefine.Available))
            {
                return string.Format("{0}不在使用状态中，不能使用的呢", paymentItem.Alias);
            }

            if (ticket.SpendingMoney > -1)
            {
                // CurrentTicketSpendingMoney has already subtracted this voucher's own threshold,
                // so it is added back. Example: payable 300, non-voucher dishes 50 and two
                // thresholds of 100 leave 50; adding back 100 gives 150, which passes. With
                // payable 200 the figure is −50 + 100 = 50, which fails.
                decimal surplusSpendingMoney = CurrentTicketSpendingMoney;
                surplusSpendingMoney += ticket.SpendingMoney;

                if (ticket.SpendingMoney > -1 && ticket.SpendingMoney > surplusSpendingMoney)
                {
                    return string.Format("消费不满{0}元，{1}不能使用的呢", ticket.SpendingMoney, paymentItem.Alias);
                }
            }

            // Spending-pattern vouchers are left out because their PerOrderUseNum is used as a cap
            // on repeats in CalculateTickPayment. For the others, perOrderLimits counts how many
            // of this type have been verified, and nowUserNum counts every voucher item of the
            // type on the bill.
            if (ticket.PerOrderUseNum > -1 && ticket.Pattern != (byte)TickPaymentPatern.Spending)
            {
                TicketPerOrderLimitConfig perOrderLim = perOrderLimits.Find(o => o.TicketTypeId == paymentItem.Ticket.TicketTypeId);
                if (perOrderLim == null)
                {
                    perOrderLim = new TicketPerOrderLimitConfig() { TicketTypeId = paymentItem.Ticket.TicketTypeId, MaxNum = paymentItem.Ticket.PerOrderUseNum, UsedNum = 1 };
                    perOrderLimits.Add(perOrderLim);
                }
                else
                {
                    perOrderLim.UsedNum += 1;
                }

                List<TickPaymentModel> tempTickets = PaymentItems.FindAll(o => o.PaymentType == PaymentType.Voucher).Select(o => o.Ticket).ToList();
                int nowUserNum = tempTickets.Count(o => o.TicketTypeId == ticket.TicketTypeId);
                if (paymentItem == null)
                {
                    nowUserNum++;
                }

                if (nowUserNum > ticket.PerOrderUseNum && perOrderLim.IsExceeded)
                {
                    return String.Format("每单只能用{1}张“{0}”，{2}不能再使用了呢", ticket.TicketTypeName, ticket.PerOrderUseNum, paymentItem.Alias);
                }
            }

            // For a voucher that may not combine with other offers, any discount, special-price or
            // member-price amount on the orders rejects it, checked in that order with a matching
            // message.
            if (ticket.AllowUseWithOtherPreferential == 0)//不允许与其他优惠共享
            {
                if (IsUsePreferential)
                {
                    decimal discountAmount = Orders.Sum(o =>
                    {
                        return o.Order.DiscountAmount;
                    });

                    if (discountAmount > 0)
                    {
                        return string.Format("使用了【折扣】优惠，{0}不能再使用了呢", paymentItem.Alias);
                    }

                    decimal specialAmount = Orders.Sum(o =>
                    {
                        return o.Order.SpecialPreferentialAmount;
                    });

                    if (specialAmount > 0)
                    {
                        return string.Format("使用了【特价】优惠，{0}不能再使用了呢", paymentItem.Alias);
                    }

                    decimal memberAmount = Orders.Sum(o =>
                    {
                        return o.Order.MemberPreferentialAmount;
                    });

                    if (memberAmount > 0)
                    {
                        return string.Format("使用了【会员价】优惠，{0}不能再使用了呢", paymentItem.Alias);
                    }
                }
            }

            //不受同类型相关限制
            if (ticket.PaymentPatternLimit != null && ticket.PaymentPatternLimit.Count > 0)
            {
                // Rejects the voucher when any other payment item uses one of its restricted
                // payment patterns; the message names that pattern from the config.
                PaymentItem limitPay = PaymentItems.Find(o => ticket.PaymentPatternLimit.Contains(o.PaymentPatternId) && o != paymentItem);
                if (limitPay != null)
                {
                    PaymentPatternModel pay = _config.PaymentPatterns.Find(o => o.Id == limitPay.PaymentPatternId);

                    return string.Format("使用了{0}支付，{1}不能再使用了呢", pay.Name, paymentItem.Alias);
                }
            }

            //不能与节日共用
            if (ticket.EnableOnHolidays != 1)
            {
                // Days are matched by their short date strings. Find on a DateTime list returns
                // default(DateTime), which is MinValue, when nothing matches, so MinValue means
                // today is not a holiday.
                DateTime tempHoliday = holidays.Find(h => h.ToShortDateString().Equals(now.ToShortDateString(), StringComparison.CurrentCultureIgnoreCase));

                if (tempHoliday != DateTime.MinValue)
                {
                    return string.Format("节假日期间，{0}不能再使用了呢", paymentItem.Alias);
                }
            }

            if (ticket.WeekLimit != null && ticket.WeekLimit.Count > 0)
            {
                // DayOfWeek runs from Sunday = 0 to Saturday = 6, and WeekLimit holds those same
                // numbers as sbyte values.
                sbyte dayWeek = (sbyte)now.DayOfWeek;
                if (!ticket.WeekLimit.Exists(w => w == dayWeek))
                {
                    return string.Format("{1}不能在{0}使用的呢", String.Join(",",  GetWeekName(dayWeek)), paymentItem.Alias);
                }
            }

            // Every order is checked and orders without a table are skipped. When several tables
            // mismatch, the message names the last one.
            if (ticket.TableTypeId > 0)
            {
                Orders.ForEach(o =>
                {
                    if (o.Table != null && o.Table.TableTypeId != ticket.TableTypeId)
                    {
                        error = String.Format("{1}不能在{0}使用的呢", o.Table.TableTypeName, paymentItem.Alias);
                    }
                });

                if (!string.IsNullOrWhiteSpace(error))
                {
                    return error;
                }
            }

            // A mismatching business time span is only reported when that span is found in the
            // config; otherwise the order passes this check.
            if (ticket.BusinessTimespanId > 0)
            {
                Orders.ForEach(o =>
                {
                    if (o.Order.BusinessTimespanId != ticket.BusinessTimespanId)
                    {

                        BusinessTimeSpanModel timeSpan = _config.BusinessTimeSpans.Find(t => t.Id == o.Order.BusinessTimespanId);
                        if (timeSpan != null)
                        {
                            string spanName = timeSpan.Name;
                            error = String.Format("{1}不能在{0}使用的呢", spanName, paymentItem.Alias);
                        }
                    }
                });

                if (!string.IsNullOrWhiteSpace(error))
                {
                    return error;
                }
            }

            //检查与其他优惠券互斥
            //规则当前支付和已支付比较
            List<PaymentItem> paymentItems = PaymentItems.FindAll(o => o.PaymentType == PaymentType.Voucher);
            // The loop includes this voucher itself. The full-mutex test compares type ids so a
            // voucher never clashes with its own type, while the partial test relies on each
            // ticket's MutexTicketTypeIds list, checked in both directions.
            foreach (PaymentItem own in paymentItems)
            {
                //判断完全互斥的优惠券
                if (IsMutexWithOtherAll(own.Ticket) || IsMutexWithOtherAll(ticket))
                {
                    if (ticket.TicketTypeId != own.Ticket.TicketTypeId)
                    {
                        return FormatMutexMessage(paymentItem.Alias, own.Alias);
                    }
                }

                //判断部分互斥的优惠券
                if ((IsMutexWithOtherPartial(own.Ticket) && own.Ticket.MutexTicketTypeIds.Contains(ticket.TicketTypeId)) ||
                    (IsMutexWithOtherPartial(ticket) && ticket.MutexTicketTypeIds.Contains(own.Ticket.TicketTypeId)))
                {
                    return FormatMutexMessage(paymentItem.Alias, own.Alias);
                }
            }

            // Only the first order's property decides whether dine-in availability is required.
            if (Orders.First().Order.OrderProperty == (byte)OrderPropertyDefine.DineIn)
            {
                if (!ticket.IsDineInAvailable)
                {
                    return string.Format("{0}不可用于堂食", paymentItem.Alias);
                }
            }

            #endregion

            return error;
        }


        /// <summary>
        /// 刷新抹零金额
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public decimal CalculateSmallAmount(decimal amount)
        {
            // Returns the rounded amount, not the difference; CalculateAmount derives SmallAmount
            // from the two. Amounts of zero or less, disabled auto-rounding and unrecognised money
            // rules all return the input unchanged.
            if (amount <= 0 || !_config.AutoRounding.IsAutoCutChange)
            {
                return amount;
            }

            WipingZeroAlgorithmRules algorithmRules = _config.AutoRounding.WipingZeroAlgorithmRule;

            // The money rule picks the rounding unit (10, 1 or 0.1), and the algorithm rule is
            // passed through to ConsumtpionAmountLogicBiz.
            if (_config.AutoRounding.WipingZeroMoneyRule == WipingZeroMoneyRules.TenYuan)
            {
                return ConsumtpionAmountLogicBiz.CalculateSmallAmount(amount, algorithmRules, 10M);
            }
            else if (_config.AutoRounding.WipingZeroMoneyRule == WipingZeroMoneyRules.Yuan)
            {
                return ConsumtpionAmountLogicBiz.CalculateSmallAmount(amount, algorithmRules, 1M);
            }
            else if (_config.AutoRounding.WipingZeroMoneyRule == WipingZeroMoneyRules.Jiao)
            {
                return ConsumtpionAmountLogicBiz.CalculateSmallAmount(amount, algorithmRules, 0.1M);
            }

            return amount;
        }

        #region 计算票券折扣金额
        /// <summary>票券抵扣金额</summary>
        public decimal TicketDeductedAmount
        {
            // Includes every voucher item, paid or not, and also those carrying an ErrorMessage.
            get { return PaymentItems.FindAll(o => o.PaymentType == PaymentType.Voucher).Sum(o => o.Amount); }
        }

        /// <summary>总抵扣金额</summary>
        public decimal TotalDeductibleAmount
        {
            // The part of the payable total that vouchers are allowed to cover at all.
            get { return TotalPayableAmount - NotUseTicketDishAmount; }
        }

        /// <summary>票券剩余可抵金额</summary>
        public decimal TicketRemainingDeductibleAmount
        {
            get
            {
                // Subtracts exchange vouchers and paid non-voucher payments from the deductible
                // total, floored at 0. Example: deductible 150, exchange vouchers 40 and paid cash
                // 30 leave 80.
                decimal otherMoeny = PaymentItems.FindAll(o => o.PaymentType == PaymentType.Voucher && (o.Ticket.Pattern == 1 || o.Ticket.Pattern == 5)).Sum(o => o.Amount);

                decimal payedNotTicket = PaymentItems.FindAll(o => o.PaymentType != PaymentType.Voucher && o.HasPaid).Sum(o => o.Amount);

                decimal result = TotalDeductibleAmount - otherMoeny - payedNotTicket;

                if (result < 0)
                {
                    result = 0.0m;
                }

                return result;
            }
        }

        /// <summary>非票券已付金额</summary>
        public decimal NotTicketPaidAmount
        {
            get { return PaymentItems.FindAll(t => t.PaymentType != PaymentType.Voucher && t.HasPaid).Sum(o => o.Amount); }
        }

        /// <summary>票券已付金额</summary>
        public decimal TicketPaidAmount
        {
            // Unlike TicketDeductedAmount, this leaves out vouchers whose check produced an
            // ErrorMessage.
            get { return PaymentItems.FindAll(t => t.PaymentType == PaymentType.Voucher && string.IsNullOrEmpty(t.ErrorMessage)).Sum(o => o.Amount); }
        }

        /// <summary>票券剩余可抵金额</summary>
        public decimal TicketRemainingSpendingAmount
        {
            get
            {
                // Subtracts the sum of every voucher threshold other than −1 from the payable
                // total, floored at 0.
                decimal totalUsedSpendingMoney = PaymentItems.FindAll(o => o.PaymentType == PaymentType.Voucher
               && o.Ticket.SpendingMoney != -1).Sum(o => o.Ticket.SpendingMoney);

                decimal result = TotalPayableAmount - totalUsedSpendingMoney;

                if (result < 0)
                {
                    result = 0.0m;
                }

                return result;
            }
        }


        /// <summary>
        /// Rounding and manual cut are split across orders in proportion to their dish sale
        /// amounts. The order with the largest sale amount receives the remainder, so the shares
        /// always add up exactly to the totals.
        /// </summary>
        private void UpdateOrdersAmount()
        {
            //重新计算已经计算好的抹零金额
            decimal leftSmallAmount = SmallAmount;
            decimal totalOrderAmount = Orders.Sum(m => m.Order.DishSaleAmount);

            decimal leftManualCutAmount = ManualCutAmount;
            // OrderByDescending is stable, so among orders with equal sale amounts the first in
            // the list takes the remainder.
            DiningOrderData maxAmountOrder = Orders.OrderByDescending(o => o.Order.DishSaleAmount).FirstOrDefault();
            Orders.ForEach(order =>
            {
                if (order.Order.OrderId != maxAmountOrder.Order.OrderId)
                {
                    //按比例分摊金额
                    decimal tempSmallAmount = leftSmallAmount == 0 || SmallAmount == 0 || totalOrderAmount == 0 ? 0M : LogicCommonUtil.ToFixed((order.Order.DishSaleAmount / totalOrderAmount * SmallAmount), 2);
                    leftSmallAmount -= tempSmallAmount;

                    decimal tempManualCutAmount = leftManualCutAmount == 0 || ManualCutAmount == 0 || totalOrderAmount == 0 ? 0M : LogicCommonUtil.ToFixed((order.Order.DishSaleAmount / totalOrderAmount * ManualCutAmount), 2);
                    leftManualCutAmount -= tempManualCutAmount;

                    order.Order.SmallAmount = tempSmallAmount;
                    order.Order.ManualCutMoney = tempManualCutAmount;
                    order.Order.NeedPayAmount = order.Order.DishSaleAmount + order.Order.FillMinimumCharge +
                                                order.Order.ServiceFee + order.Order.SmallAmount -
                                                order.Order.ManualCutMoney - order.Order.FullCutAmount;
                }
            });

            // Whatever the other orders did not take, including any rounding left over from
            // ToFixed, goes to the largest order.
            maxAmountOrder.Order.SmallAmount = leftSmallAmount;
            maxAmountOrder.Order.ManualCutMoney = leftManualCutAmount;
            maxAmountOrder.Order.NeedPayAmount = maxAmountOrder.Order.DishSaleAmount + maxAmountOrder.Order.FillMinimumCharge + maxAmountOrder.Order.ServiceFee + maxAmountOrder.Order.SmallAmount - maxAmountOrder.Order.ManualCutMoney - maxAmountOrder.Order.FullCutAmount - maxAmountOrder.Order.ShareCutMoney;

            Orders.ForEach(o =>
            {
                // Every order that is not dine-in has its minimum charge cleared here, and
                // NeedPayAmount is recomputed using the same formula as the largest order.
                if(o.Order.OrderProperty != Convert.ToInt32(OrderPropertyDefine.DineIn))
                {
                    o.Order.MinimumCharge = 0.00M;
                    o.Order.SourceFillMinimumCharge = 0.00M;//默认
                    o.Order.FillMinimumCharge = 0.00M;//默认
                    o.Order.NeedPayAmount = o.Order.DishSaleAmount + o.Order.FillMinimumCharge + o.Order.ServiceFee + o.Order.SmallAmount - o.Order.ManualCutMoney - o.Order.FullCutAmount - o.Order.ShareCutMoney;
                }
            });

            Orders.ForEach(order =>
            {
                // PreferentialAmount is rebuilt to include gifts and waived fees (source minus
                // charged). SmallAmount is subtracted, so rounding down counts as a preference:
                // 123.45 rounded to 123 gives SmallAmount −0.45, which adds 0.45 here.
                order.Order.PreferentialAmount = order.Order.DiscountAmount
                    + order.Order.PresentAmount
                    + order.Order.MemberPreferentialAmount
                    + order.Order.SpecialPreferentialAmount
                    + order.Order.OtherPreferentialAmount
                    + (order.Order.SourceServiceFee - order.Order.ServiceFee)
                    + (order.Order.SourceFillMinimumCharge - order.Order.FillMinimumCharge)
                    - order.Order.SmallAmount
                    + order.Order.ManualCutMoney
                    + order.Order.ShareCutMoney;
            });

            Orders.ForEach(order =>
            {
                // ConsumptionAmount uses the pre-discount dish total and the source fees, not the
                // amounts actually charged.
                order.Order.ConsumptionAmount = order.Order.DishOrgSaleAmount + order.Order.SourceServiceFee + order.Order.SourceFillMinimumCharge;
            });
        }

        /// <summary>
        /// Totals the per-order figures, rounds, applies full-cut, manual and shared cuts, then
        /// deducts vouchers to get TotalObligationAmount. RefreshAmounts calls it after every fee
        /// is set.
        /// </summary>
        private void CalculateAmount()
        {
            // The Source fields hold the fees before waiving and the plain fields the fees
            // actually charged, so the totals keep both.
            MinimumCharge = Orders.Sum(o => o.Order.MinimumCharge);
            MinimumChargeOfFill = Orders.Sum(o => o.Order.SourceFillMinimumCharge);
            LastMinimumChargeOfFill = Orders.Sum(o => o.Order.FillMinimumCharge);
            ServiceFee = Orders.Sum(o => o.Order.SourceServiceFee);
            LastServiceFee = Orders.Sum(o => o.Order.ServiceFee);
            TakeoutDeliveryFee = Orders.Sum(o => o.Order.TakeoutDeliveryFee);
            SourceTakeoutDeliveryFee = Orders.Sum(o => o.Order.SourceTakeoutDeliveryFee);
            decimal dishSaleAmount = Orders.Sum(o => o.Order.DishSaleAmount);//总菜品实收金额 就是应收
            TotalOrgOrderConsumptionAmount = Orders.Sum(o => o.Order.DishOrgSaleAmount);//总消费额

            TotalPayableAmount = dishSaleAmount + LastMinimumChargeOfFill + LastServiceFee;//应收金额总计
            // Exchange voucher value is removed before rounding, so rounding applies only to the
            // part those vouchers do not cover, and is added back after. Example: 110.80 with a 20
            // exchange voucher rounds 90.80; if that returns 90, SmallAmount is −0.80 and the
            // payable becomes 110.
            var usePayforticket = dishSaleAmount + LastMinimumChargeOfFill + LastServiceFee-ExchangeDishTicketAmount;
            var needAmount = usePayforticket;
            //算 应收金额抹零
            if (NeedSmallAmount)
            {
                needAmount = CalculateSmallAmount(usePayforticket);
                SmallAmount = needAmount - usePayforticket;
            }
            else
            {
                SmallAmount = 0.00M;
            }

            TotalPayableAmount = needAmount+ ExchangeDishTicketAmount;
            TotalPayableAmountNotForManualCutAmount = TotalPayableAmount;

            // The full-cut callback sees the already-rounded payable. Without a callback,
            // FullCutAmount and its description keep their earlier values.
            if (_fullCutAmountFun != null)
            {
                var parame = new FullCutAmountParamers()
                {
                    MinimumChargeOfFillFee = MinimumChargeOfFill,
                    CardTypeId = _cardTypeId,
                    NeedPayAmount = TotalPayableAmount,
                    NotExistsPackageSubDishes = NotExistsPackageSubDishes,
                    PreferentialAmount = Orders.Sum(o => o.Order.PreferentialAmount),
                    ServiceFee = ServiceFee,
                    ContentType = Orders[0].Order.ContentType,
                    TakeoutSelfTaken = Orders[0].Order.SelfTaken,
                };

                Tuple<decimal, string> result = _fullCutAmountFun(parame);

                FullCutAmount = result.Item1;
                FullCuteAmountDesc = result.Item2;
            }

            // Net payable is the rounded total minus manual, full-cut and shared cuts. The rounded
            // total itself is kept in TotalPayableAmountNotForManualCutAmount.
            TotalPayableAmount = TotalPayableAmountNotForManualCutAmount - ManualCutAmount - FullCutAmount - ShareCutAmount;//净应收金额

            // Called for its effect of setting each voucher's Amount and FaceAmount, which the
            // obligation on the next line reads.
            decimal payAmountWithoutTicket = CalculateTickPayment();

            // Example: net payable 200, paid cash 50, ordinary vouchers 60 and exchange vouchers
            // 20 leave 70 owed; anything below 0 becomes 0.
            TotalObligationAmount = TotalPayableAmount - NotTicketPayAmount - NotExchangeDishTicketAmount - ExchangeDishTicketAmount;
            if (TotalObligationAmount < 0)
            {
                TotalObligationAmount = 0;
            }
        }

        #region 券相关 计算每个券抵额
        /// <summary>
        /// 计算票券支付金额
        /// </summary>
        /// <returns></returns>
        private decimal CalculateTickPayment()
        {
            //获取所有票券
            List<PaymentItem> ticketPayments = PaymentItems.FindAll(o => o.PaymentType == PaymentType.Voucher);
            // With no vouchers the full net payable remains to be paid in other ways.
            if (ticketPayments == null || ticketPayments.Count == 0)
            {
                return TotalPayableAmount;
            }

            // Pattern 1 and 5 vouchers are left out here because the entity exchange step already
            // priced them. Paid and unpaid vouchers are handled in separate passes, each starting
            // from the largest Amt.
            List<PaymentItem> hasPaidAmountTickets = ticketPayments.FindAll(o => o.Ticket != null && o.Ticket.Pattern != 1 && o.Ticket.Pattern != 5).Where(o => o.HasPaid).OrderByDescending(o => o.Ticket.Amt).ToList();
            List<PaymentItem> notPaidAmountTickets = ticketPayments.FindAll(o => o.Ticket != null && o.Ticket.Pattern != 1 && o.Ticket.Pattern != 5).Where(o => !o.HasPaid).OrderByDescending(o => o.Ticket.Amt).ToList();


            decimal ticketDishAmount = 0.00M;
            //领券减免类，计算菜品价格 
            ticketPayments.ForEach(o =>
            {
                var tempTicket = o.Ticket;
                if (tempTicket != null)
                {
                    // Free-pattern and pattern-5 vouchers are counted at full face value. A
                    // voucher without a ticket gets an empty TickPaymentModel so later lambdas can
                    // read ticket fields, although the two lists above were built earlier and
                    // already exclude such items.
                    if (tempTicket.Pattern == (byte)TickPaymentPatern.Free || tempTicket.Pattern == 5)
                    {
                        o.Amount = o.FaceAmount;
                        ticketDishAmount += o.Amount;
                    }
                }
                else
                {
                    o.Ticket = new TickPaymentModel();
                }
            });

            // Example: payable 200, non-voucher dishes 30, free vouchers 50 and paid cash 40 (10
            // beyond the non-voucher dishes) give 200 − 30 − 50 − 10 = 110 that the remaining
            // vouchers may cover. The result is then held between 0 and the payable total.
            decimal canPayDeductibleAmount = TotalPayableAmount - NotUseTicketDishAmount;//（总抵扣额）有可能再付款界面变更
            decimal hasPaidTicketNotUseTicketDishamount = NotTicketPaidAmount > NotUseTicketDishAmount ? NotTicketPaidAmount - NotUseTicketDishAmount : 0.00M;
            decimal ticketCanPayAmount = canPayDeductibleAmount - ticketDishAmount - hasPaidTicketNotUseTicketDishamount;//计算金额

            if (ticketCanPayAmount > TotalPayableAmount)
            {
                ticketCanPayAmount = TotalPayableAmount;
            }

            if (ticketCanPayAmount < 0)
            {
                ticketCanPayAmount = 0.00M;
            }

            //先判断是否存在换菜抵值的券
            decimal exchangeDishMoneyCanPayAmount = CalculateTickExchageDishMoneyPayment(ticketPayments, TotalPayableAmount);
            // Exchange-money vouchers are capped by the whole payable total rather than by
            // ticketCanPayAmount, so this subtraction can go below 0. The paid pass then works
            // with that value, and the clamp only follows it.
            ticketCanPayAmount = ticketCanPayAmount - exchangeDishMoneyCanPayAmount;

            // Shared by both passes, so a dish discounted by a paid voucher is not discounted
            // again by an unpaid one.
            List<int> hasUsedDiscountOrderDishIds = new List<int>();
            //计算已经付过款的金额
            CalculateTickPayment(hasPaidAmountTickets, ticketCanPayAmount, ref hasUsedDiscountOrderDishIds);
            //刨除已付金额
            hasPaidAmountTickets.ForEach(o => { ticketCanPayAmount -= o.Amount; });
            if (ticketCanPayAmount > TotalPayableAmount)
            {
                ticketCanPayAmount = TotalPayableAmount;
            }

            if (ticketCanPayAmount < 0)
            {
                ticketCanPayAmount = 0.00M;
            }

            // What the paid vouchers left, within 0 and the payable total, is all the unpaid
            // vouchers may cover.
            decimal canPayTicketAmount = ticketCanPayAmount;//刨除已付金额  剩余可付最大额

            //计算还剩的可付金额 =在计算上面的可付账面金额
            return CalculateTickPayment(notPaidAmountTickets, canPayTicketAmount, ref hasUsedDiscountOrderDishIds);
        }

        /// <summary>
        /// 计算免菜类的金额
        /// </summary>
        /// <param name="ticketPayments"></param>
        /// <param name="exchangeDishMoneyCanPayAmount"></param>
        /// <returns></returns>
        private decimal CalculateTickExchageDishMoneyPayment(List<PaymentItem> ticketPayments, decimal exchangeDishMoneyCanPayAmount)
        {
            // Handles pattern 3 vouchers, which pay for listed dishes up to their Amt. Their
            // amounts are reset to 0, then refilled dish group by dish group, and the method
            // returns the total they cover.
            decimal exchangeDishMoney = 0.00M;

            var exchangeDishMoneyTicket = ticketPayments.FindAll(o => o.Ticket.Pattern == 3);//用于换菜的票
            if (exchangeDishMoneyTicket == null || exchangeDishMoneyTicket.Count == 0)
            {
                return exchangeDishMoney;
            }
            else
            {
                //确定用于换菜的商品
                exchangeDishMoneyTicket.ForEach(o =>
                {
                    if (o.Ticket == null)
                    {
                        throw new Exception("票券找不到");
                    }
                });

                //用票券面值支付最多的优先抵值
                exchangeDishMoneyTicket = exchangeDishMoneyTicket.OrderByDescending(o => o.Amount).ToList();

                //确定可抵值的商品项 免费项也非 加菜项 小料  包消费 一起抵值
                //我们先用票券抵掉的，用于判断剩余可付如何分配
                var allDishAmounts = NotExistsPackageSubDishes.FindAll(o => o.IsFreeDish == 0).GroupBy(k => new { DishId = k.DishId, UnitId = k.DishPortionsId }, v => v.DishSaleAmount).ToDictionary(k => k, v => v.Sum()).OrderByDescending(k => k.Value).ToDictionary(k => k.Key, v => v.Value);

                //将票券支付金额置0
                exchangeDishMoneyTicket.ForEach(o => { o.Amount = 0; o.FaceAmount = 0; });

                // Dish groups are keyed by dish and portion and ordered by descending sale amount,
                // so the most expensive groups are covered first. Free dishes are left out of the
                // groups.
                foreach (var dish in allDishAmounts.Keys)
                {
                    var dishAmount = allDishAmounts[dish];
                    foreach (var item in exchangeDishMoneyTicket)
                    {
                        // Once the overall cap is used up, no voucher covers anything further.
                        if (exchangeDishMoneyCanPayAmount <= 0)
                        {
                            break;
                        }

                        var tickPaymentData = item;
                        TickPaymentModel tickPaymentModel = tickPaymentData.Ticket;

                        if (tickPaymentModel == null)
                        {
                            continue;
                        }

                        if (tickPaymentModel.ExchangeDishes.Exists(t => t.DishId == dish.Key.DishId && t.UnitId == dish.Key.UnitId))//菜品被换菜券包含
                        {
                            //计算剩余可支付额,关键的一句
                            decimal surplusUsedAmount = tickPaymentModel.Amt - item.Amount;
                            // Only the part of the voucher's Amt not yet used is available.
                            // Example: Amt 30 after covering a 20 dish leaves 10.
                            if (surplusUsedAmount <= 0 || exchangeDishMoneyCanPayAmount <= 0)
                            {
                                continue;
                            }

                            // When the voucher has enough left for the whole group, it pays the
                            // group up to the overall cap, and the group counts as settled.
                            if (surplusUsedAmount >= dishAmount)
                            {
                                if (exchangeDishMoneyCanPayAmount >= dishAmount)
                                {
                                    item.Amount += dishAmount;
                                    exchangeDishMoney += dishAmount;
                                    exchangeDishMoneyCanPayAmount -= dishAmount;
                                }
                                else
                                {
                                    item.Amount += exchangeDishMoneyCanPayAmount;
                                    exchangeDishMoney += exchangeDishMoneyCanPayAmount;
                                    exchangeDishMoneyCanPayAmount = 0;
                                }

                                dishAmount = 0.0M;
                            }
                            else
                            {
                                // Otherwise the voucher spends what it has left on the group.
                                // Example: 10 left against a 25 group pays 10 and leaves 15 for
                                // the next voucher.
                                if (exchangeDishMoneyCanPayAmount >= surplusUsedAmount)
                                {
                                    item.Amount += surplusUsedAmount;
                                    exchangeDishMoney += surplusUsedAmount;
                                    exchangeDishMoneyCanPayAmount -= surplusUsedAmount;
                                    dishAmount -= surplusUsedAmount;
                                }
                                else
                                {
                                    item.Amount += exchangeDishMoneyCanPayAmount;
                                    exchangeDishMoney += exchangeDishMoneyCanPayAmount;
                                    exchangeDishMoneyCanPayAmount = 0;
                                    dishAmount -= exchangeDishMoneyCanPayAmount;
                                }
                            }

                            // FaceAmount mirrors Amount for these vouchers, so both always end up
                            // holding the covered value.
                            item.FaceAmount = item.Amount;
                        }

                        // A settled group moves the loop on to the next dish group.
                        if (dishAmount <= 0)
                        {
                            break;
                        }
                    }
                }
            }

            return exchangeDishMoney;
        }

        /// <summary>
        /// 实体券抵值，可能会免菜，可能会置商品项为券
        /// </summary>
        public void CalculateTickPaymentForEntity()
        {
            // Works only with unpaid, online vouchers of pattern 1 or 5, turning the dishes they
            // name into free rows. Each voucher's amount becomes the value of the dishes it freed.
            _usedEntityTicketAddedDishes.Clear();
            _usedEntityTicketChangedDishes.Clear();

            List<PaymentItem> ticketPayments = PaymentItems.FindAll(o => o.PaymentType == PaymentType.Voucher);
            if (ticketPayments == null || ticketPayments.Count == 0)
            {
                return;
            }

            ticketPayments = ticketPayments.FindAll(o => o.Ticket != null && (o.Ticket.Pattern == 1 || o.Ticket.Pattern == 5) && !o.HasPaid && (!o.IsFromOffLine));

            //新订单附加菜列表
            _calculatedDishes = Dishes;

            // Candidates are chargeable, non-DishProperty-2 rows, with rows from offline first and
            // then those with the fewest remaining units.
            var listDishes = _calculatedDishes.FindAll(o => o.DishProperty != 2 && o.IsFreeDish == 0)
                  .OrderByDescending(o => o.IsFromOffline).ThenBy(t => (t.DishNum - t.DishReturnCount)).ToList();

            ticketPayments.ForEach(ticketPay =>
            {
                var twoStep = false;
                var ticket = ticketPay.Ticket;
                // A single-dish voucher frees one unit of the first matching row, taking rows from
                // the highest original price down. Example: rows of 38 and 58 both listed on the
                // ticket free one unit of the 58 row.
                if (ticket.UseOneDish == 1)
                {
                    var newList = listDishes.FindAll(o => o.IsFreeDish == 0 && o.ReturnOrderDishId == 0 && o.DishNum - o.DishReturnCount > 0)
                        .OrderByDescending(o => o.DishPriceOrg)
                        .ThenByDescending(o => o.DishNum - o.DishReturnCount)
                        .ThenBy(o => (o.DishNum - o.DishReturnCount) == 1).ToList();

                    var exchangeOne = false;
                    foreach (var dish in newList)
                    {
                        foreach (var t in ticket.ExchangeDishes)
                        {
                            if (dish.DishId == t.DishId && dish.DishPortionsId == t.UnitId)
                            {
                                var num = dish.DishNum - dish.DishReturnCount;
                                var freenum = num > 1 ? 1 : num;
                                ExchangeDishes(listDishes, dish, freenum, ticket);
                                exchangeOne = true;
                                break;
                            }
                        }

                        if (exchangeOne)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    foreach (var t in ticket.ExchangeDishes)
                    {
                        // Counts how many units of this dish this ticket has already made free,
                        // matched through CouponOfferId.
                        var free = _calculatedDishes.Sum(o =>
                        {
                            if (o.IsFreeDish == (int)IsFreeDishType.TicketExchange && o.DishId == t.DishId && o.DishPortionsId == t.UnitId && o.CouponOfferId == ticket.TicketId)
                            {
                                return o.DishNum;
                            }
                            return 0.0M;
                        });

                        // A second pass is only needed when the ticket's quantity is not yet
                        // reached and a chargeable matching row still exists.
                        if (free != t.DishNum)
                        {
                            if (listDishes.Exists(o => o.IsFreeDish == 0 && o.DishId == t.DishId && o.DishPortionsId == t.UnitId && o.DishNum - o.DishReturnCount > 0))
                            {
                                twoStep = true;
                            }
                        }

                        // Subtracts what is already free from the ticket's own exchange entry, so
                        // the second pass frees only the rest. Example: an entry for 3 with 1
                        // already free leaves 2.
                        t.DishNum -= free;//先红冲已经送过的量
                    }

                    if (twoStep)
                    {
                        ticket.ExchangeDishes.ForEach(t =>
                        {
                            // Works through the matching rows until the count is used. The
                            // subtraction reads DishNum after ExchangeDishes has adjusted that
                            // row.
                            var num = t.DishNum;
                            var newList = listDishes.Where(d => d.IsFreeDish == 0 && d.ReturnOrderDishId == 0 && d.DishNum - d.DishReturnCount > 0 && d.DishId == t.DishId && d.DishPortionsId == t.UnitId).ToList();
                            foreach (var dish in newList)
                            {
                                ExchangeDishes(listDishes, dish, num, ticket);
                                num -= dish.DishNum;

                                if (num <= 0)
                                {
                                    break;
                                }
                            }
                        });
                    }
                }

                // The voucher's value is recomputed from the current rows: the sale amount of
                // every non-DishProperty-2 row freed under this ticket id.
                ticketPay.Amount = ticketPay.FaceAmount = _calculatedDishes.FindAll(o => o.IsFreeDish == (int)IsFreeDishType.TicketExchange && o.CouponOfferId == ticket.TicketId && o.DishProperty != 2).Sum(o => o.DishSaleAmount);
            });
        }

        /// <summary>
        /// Frees up to num units of a dish. The rows whose ReturnOrderDishId points at the dish are
        /// its return entries, and addDishes are the items attached to it, excluding the
        /// free-package tea type.
        /// </summary>
        private void ExchangeDishes(List<AbstractOrderDishData> listDishes, AbstractOrderDishData exchangeDish, decimal num, TickPaymentModel ticket)
        {
            var subDishes = listDishes.FindAll(d => d.ReturnOrderDishId == exchangeDish.OrderDishId);
            var orgNum = exchangeDish.DishNum - exchangeDish.DishReturnCount;
            var freeNum = num > orgNum ? orgNum : num;
            var addDishes = _calculatedDishes.FindAll(o => o.BelongOrderDishId == exchangeDish.OrderDishId && o.DishProperty == 2 && o.TeaType != Convert.ToInt32(TeaTypeDefine.FreePackage));
            // When the whole remaining quantity is freed, the row itself becomes free. Example:
            // DishNum 3 with 1 returned becomes 2 free.
            if (freeNum == orgNum)
            {
                //免
                //是被退过的菜
                if (subDishes.Any())
                {
                    // For each return entry, a clone of the dish is made before the row is marked
                    // free, so it keeps the original pricing. Its quantity and cooking price come
                    // from the return, and its attached items are cloned too; all of these go to
                    // the first order as new rows.
                    exchangeDish.DishNum -= exchangeDish.DishReturnCount;
                    foreach (var item in subDishes)
                    {
                        var oldDish = LogicCommonUtil.DeepClone(exchangeDish);
                        // New rows get an id from the hash code of a fresh GUID string.
                        oldDish.OrderDishId = Guid.NewGuid().ToString().GetHashCode();
                        oldDish.DishNum = Math.Abs(item.DishNum);
                        oldDish.CookingPrice = Math.Abs(item.CookingPrice);

                        oldDish.IsDerivedByTicketUsing = true;
                        DishPriceLogicBiz.CalculateIOrderDishDataAmount(oldDish, _config.AutoRounding.WeightDishRoundRule, _config.CookingNotUseRateDiscount);
                        _usedEntityTicketAddedDishes.Add(oldDish);
                        _calculatedDishes.Add(oldDish);
                        AddNewDish(oldDish);

                        var subOldDishes = listDishes.FindAll(o => o.BelongOrderDishId == item.OrderDishId && o.TeaType != Convert.ToInt32(TeaTypeDefine.FreePackage));
                        foreach (var subOldDish in subOldDishes)
                        {
                            var subNewModel = LogicCommonUtil.DeepClone(subOldDish);
                            subNewModel.OrderDishId = Guid.NewGuid().ToString().GetHashCode();
                            subNewModel.BelongOrderDishId = oldDish.OrderDishId;
                            subNewModel.DishNum = Math.Abs(subOldDish.DishNum);
                            subNewModel.CookingPrice = Math.Abs(subOldDish.CookingPrice);

                            subNewModel.IsDerivedByTicketUsing = true;
                            _usedEntityTicketAddedDishes.Add(subNewModel);
                            _calculatedDishes.Add(subNewModel);
                            AddNewDish(subNewModel);
                        }
                    }
                }

                // A freed row is priced at its original price with no discounts and tagged with
                // the ticket id; that tag is what the final voucher amount is summed by.
                exchangeDish.IsFreeDish = (int)IsFreeDishType.TicketExchange;
                exchangeDish.SalePrice = exchangeDish.DishPriceOrg;
                exchangeDish.Discount = exchangeDish.NormalDiscount = exchangeDish.MemberDiscount = 100;
                exchangeDish.CouponOfferId = ticket.TicketId;
                exchangeDish.PriceType = (int)PriceTypeDefine.DefaultPrice;
                DishPriceLogicBiz.CalculateIOrderDishDataAmount(exchangeDish, _config.AutoRounding.WeightDishRoundRule, _config.CookingNotUseRateDiscount);
                _usedEntityTicketChangedDishes.Add(exchangeDish);

                // Attached items follow their parent and become free under the same ticket.
                addDishes.ForEach(o =>
                    {
                        o.IsFreeDish = (int)IsFreeDishType.TicketExchange;
                        o.CouponOfferId = ticket.TicketId;
                        o.Discount = o.NormalDiscount = o.MemberDiscount = 100;
                        o.SalePrice = o.DishPriceOrg;
                        DishPriceLogicBiz.CalculateIOrderDishDataAmount(o, _config.AutoRounding.WeightDishRoundRule, _config.CookingNotUseRateDiscount);
                    });

                _usedEntityTicketChangedDishes.AddRange(addDishes);
            }
            else
            {
                // A partial quantity is split off into new free rows, and the source row keeps the
                // rest.
                var newModels = CreateFreeDish(freeNum, exchangeDish, addDishes, IsFreeDishType.TicketExchange);

                newModels.ForEach(t =>
                    {
                        t.CouponOfferId = ticket.TicketId;
                    });

                _usedEntityTicketAddedDishes.AddRange(newModels);
                _calculatedDishes.AddRange(newModels);
                AddNewDish(newModels);
                _usedEntityTicketChangedDishes.Add(exchangeDish);
                _usedEntityTicketChangedDishes.AddRange(addDishes);
            }
        }

        /// <summary>
        /// 添加新商品
        /// </summary>
        /// <param name="dishes"></param>
        private void AddNewDish(List<AbstractOrderDishData> dishes)
        {
            // All new rows go to the first order, whichever order the source dish belonged to.
            if (dishes == null || !dishes.Any())
            {
                return;
            }

            Orders.First().Dishes.AddRange(dishes);
        }

        private void AddNewDish(AbstractOrderDishData dish)
        {
            if (dish == null)
            {
                return;
            }

            Orders.First().Dishes.AddRange(new AbstractOrderDishData[] { dish });
        }

        /// <summary>
        /// 抵值的时候新增免额商品
        /// </summary>
        /// <param name="num"></param>
        /// <param name="dish"></param>
        /// <param name="subDishes"></param>
        /// <param name="freeType"></param>
        /// <returns></returns>
        private List<AbstractOrderDishData> CreateFreeDish(decimal num, AbstractOrderDishData dish, List<AbstractOrderDishData> subDishes, IsFreeDishType freeType)
        {
            // Clones the dish as num free units at original price, with no discount or cooking
            // charge and no return link. Attached items are split by the same share. Example:
            // DishNum 4, num 1 gives a share of 0.25; an item of 4 units becomes 1 free unit and 3
            // left on the original.
            List<AbstractOrderDishData> newOrderDishList = new List<AbstractOrderDishData>();

            var cloneModel = LogicCommonUtil.DeepClone(dish);
            // The share is taken from DishNum before the source row is reduced below.
            decimal freeProportion = num / dish.DishNum;

            //新菜品
            cloneModel.OrderDishId = Guid.NewGuid().ToString().GetHashCode();
            cloneModel.DishNum = num;
            cloneModel.IsFreeDish = (int)freeType;
            cloneModel.Discount = cloneModel.NormalDiscount = cloneModel.MemberDiscount = 100;
            cloneModel.DiscountSchemeId = 0;
            cloneModel.DiscountType = 0;
            cloneModel.PriceType = (int)PriceTypeDefine.DefaultPrice; cloneModel.SalePrice = cloneModel.DishPriceOrg; //保险起见需要，这个价格影响了很多东西 这个只有是特价或者手动改价才生效 正常逻辑不生效
            cloneModel.ActualCookingPrice = cloneModel.CookingPrice = 0.00M;
            cloneModel.DishReturnCount = 0;//不管原来有没有退过，新免都为0
            cloneModel.ReturnOrderDishId = 0;

            cloneModel.IsDerivedByTicketUsing = true;
            DishPriceLogicBiz.CalculateIOrderDishDataAmount(cloneModel, _config.AutoRounding.WeightDishRoundRule, _config.CookingNotUseRateDiscount);

            newOrderDishList.Add(cloneModel);

            subDishes.ForEach(d =>
            {
                AbstractOrderDishData subModel = null;

                subModel = LogicCommonUtil.DeepClone(d);
                subModel.BelongOrderDishId = cloneModel.OrderDishId;
                subModel.DishNum = d.DishNum * freeProportion;
                subModel.IsFreeDish = (int)freeType;
                subModel.Discount = subModel.NormalDiscount = subModel.MemberDiscount = 100;
                subModel.DiscountSchemeId = 0;
                subModel.DiscountType = 0;
                subModel.ActualCookingPrice = subModel.CookingPrice = 0.00M;
                subModel.PriceType = (int)PriceTypeDefine.DefaultPrice;
                subModel.SalePrice = d.DishPriceOrg;//保险起见需要，这个价格影响了很多东西 这个只有是特价或者手动改价才生效 正常逻辑不生效
                subModel.DishReturnCount = 0;//不管原来有没有退过，新免都为0
                subModel.ReturnOrderDishId = 0;


                subModel.IsDerivedByTicketUsing = true;
                DishPriceLogicBiz.CalculateIOrderDishDataAmount(subModel, _config.AutoRounding.WeightDishRoundRule, _config.CookingNotUseRateDiscount);
                newOrderDishList.Add(subModel);
            });

            // The source row loses the freed units and is re-priced, and its attached items are
            // reduced and re-priced by the same share.
            dish.DishNum = dish.DishNum - num;

            DishPriceLogicBiz.CalculateIOrderDishDataAmount(dish, _config.AutoRounding.WeightDishRoundRule, _config.CookingNotUseRateDiscount);
            subDishes.ForEach(d =>
            {
                d.DishNum = d.DishNum - (d.DishNum * freeProportion);

                DishPriceLogicBiz.CalculateIOrderDishDataAmount(d, _config.AutoRounding.WeightDishRoundRule, _config.CookingNotUseRateDiscount);
            });

            return newOrderDishList;
        }

        /// <summary>
        /// 计算券优惠，在券免菜的基础上进行， 计算折扣商品
        /// </summary>
        /// <param name="payments"></param>
        /// <param name="deductibleAmount"></param>
        /// <returns>返回还可以用现金支付流</returns>
        private decimal CalculateTickPayment(List<PaymentItem> payments, decimal deductibleAmount, ref List<int> hasUsedDiscountOrderDishIds)
        {
            //剩余可付金额
            decimal lastNeedPayAmount = deductibleAmount;

            //折扣
            foreach (PaymentItem o in payments)
            {
                // Three passes run in a fixed order: dish-discount vouchers first, then spending
                // vouchers, then fixed-value vouchers. Each one works from what the earlier passes
                // left payable.
                switch (o.Ticket.Pattern)
                {
                    case (byte)TickPaymentPatern.DishDiscount:
                        // Eligible dishes are chargeable, untouched by any voucher, still have
                        // units, and are not return entries; the most expensive come first.
                        var discountDishs = NotExistsPackageSubDishes.FindAll(
                                d => d.IsFreeDish == 0 && d.CouponOfferId == 0 &&
                                     d.DishNum - d.DishReturnCount > 0 && d.ReturnOrderDishId == 0)
                            .OrderByDescending(d => d.DishPriceOrg)
                            .ThenBy(d => d.DishNum - d.DishReturnCount).ToList();

                        decimal temp = 0;
                        foreach (var dish in discountDishs)
                        {
                            //防止换菜计算时 无限增加金额差
                            if (hasUsedDiscountOrderDishIds.Contains(dish.OrderDishId))
                            {
                                continue;
                            }

                            // Dishes that already carry a discount below 100 are skipped.
                            if (dish.Discount < 100)
                            {
                                continue;
                            }

                            // The ticket's Amt is used as a whole-number percentage. Example: 85
                            // prices the dish at 85%; anything at or above 100 means no discount.
                            int ticketDiscount = (int)o.Ticket.Amt;

                            if (ticketDiscount >= 100)
                            {
                                ticketDiscount = 100;
                            }

                            if (ticketDiscount == 100)//折扣券为100不能使用折扣
                            {
                                continue;
                            }

                            // Only base dishes set to allow rate discounts can be discounted.
                            BaseDishModel tempModel = _config.BaseDishes.Find(t => t.DishId == dish.DishId);
                            if (tempModel == null || tempModel.IsRateDiscount == 0)//商品默认允许折扣
                            {
                                continue;
                            }

                            bool canUse = false;
                            // The discount is priced on a clone for the remaining units, so the
                            // real dish row is not changed; only the clone's DiscountAmount
                            // counts.
                            var clone = LogicCommonUtil.DeepCloneByEmit(dish);
                            if (o.Ticket.ExchangeDishes == null || o.Ticket.ExchangeDishes.Count == 0)
                            {
                                clone.NormalDiscount = ticketDiscount;
                                canUse = true;
                            }
                            else
                            {
                                foreach (TicketExchangeDishModel tem in o.Ticket.ExchangeDishes)
                                {
                                    if ((clone.DishId == tem.DishId) && (clone.DishPortionsId == tem.UnitId))
                                    {
                                        clone.NormalDiscount = ticketDiscount;
                                        canUse = true;
                                        break;
                                    }
                                }
                            }

                            if (canUse)
                            {
                                clone.DishNum = clone.DishNum - clone.DishReturnCount;
                                hasUsedDiscountOrderDishIds.Add(clone.OrderDishId);
                                DishPriceLogicBiz.CalculateIOrderDishDataAmount(clone, _config.AutoRounding.WeightDishRoundRule, _config.CookingNotUseRateDiscount);
                                temp += clone.DiscountAmount;
                            }
                        }

                        // A positive DiscountMaxAmt caps the voucher. Example: a discount worth 45
                        // with a cap of 30 is 30.
                        decimal disMaxAmt = o.Ticket.DiscountMaxAmt;
                        if (disMaxAmt > 0)
                        {
                            if (temp > disMaxAmt)
                            {
                                temp = disMaxAmt;
                            }
                        }

                        lastNeedPayAmount -= temp;
                        o.FaceAmount = temp;
                        o.Amount = temp;
                        break;
                    default:
                        break;
                }
            }

            //折扣后剩余可付金额：这金额可能会随着券的依次使用而减少
            payments.ForEach(o =>
            {
                switch (o.Ticket.Pattern)
                {
                    case (byte)TickPaymentPatern.Spending://满减
                        // Number of times the spending threshold is met, capped by PerOrderUseNum
                        // (-1 means no cap), times Amt. Example: 250 left, threshold 100, Amt 20,
                        // no cap: 2 × 20 = 40. SpendingMoney of 0 or -1 is no threshold, which is met once.
                        int times = o.Ticket.SpendingMoney > 0 ? (int)(lastNeedPayAmount / o.Ticket.SpendingMoney) : 1;
                        decimal amt = (decimal)Math.Min(times, o.Ticket.PerOrderUseNum == -1 ? times : o.Ticket.PerOrderUseNum) * o.Ticket.Amt;
                        o.Amount = amt;

                        // The spending voucher never covers more than is still payable. Example:
                        // 40 earned with 30 left pays 30.
                        if (o.Amount > lastNeedPayAmount)
                        {
                            o.Amount = lastNeedPayAmount;
                        }

                        lastNeedPayAmount -= o.Amount;

                        if (lastNeedPayAmount <= 0)
                        {
                            lastNeedPayAmount = 0.00M;
                        }

                        o.FaceAmount = o.Amount;
                        break;
                }
            });

            //面额
            payments.ForEach(o =>
            {
                TickPaymentModel ticket = o.Ticket;
                switch (ticket.Pattern)
                {
                    // A fixed-value voucher pays its face value or whatever is still payable,
                    // whichever is smaller.
                    case (byte)TickPaymentPatern.MoneyAmount://指定面额

                        if (o.FaceAmount > lastNeedPayAmount)
                        {
                            o.Amount = lastNeedPayAmount;
                        }
                        else
                        {
                            o.Amount = o.FaceAmount;
                        }

                        lastNeedPayAmount -= o.Amount;
                        if (lastNeedPayAmount <= 0)
                        {
                            lastNeedPayAmount = 0.00M;
                        }
                        break;
                }
            });

            // What remains after all three passes is left for non-voucher payment.
            return lastNeedPayAmount;
        }

        /// <summary>
        /// 计算最低消费包含的金额  有可能是服务费 也有可能是非小料锅底饮料
        /// </summary>
        /// <returns></returns>
        private decimal CalculateMinimumChargeOffsetAmount(DiningOrderData order)
        {
            // Counts the sale amount of non-DishProperty-2 dishes whose base setting enables
            // minimum charge; dishes missing from BaseDishes add nothing. The service fee also
            // counts when the fee config says so.
            decimal minusAmount = 0.00M;

            //菜品包料包饮料算最低消费  加菜退菜都忽略
            decimal minPayDishSaleAmount = order.Dishes.Sum(dish =>
            {
                //非主项
                BaseDishModel baseDish = _config.BaseDishes.Find(d => d.DishId == dish.DishId);

                if (baseDish == null)
                {
                    return 0.00M;
                }

                if (dish.DishProperty == 2 || baseDish.EnabledMinCharge != 1)
                {
                    return 0.00M;
                }
                else
                {
                    return dish.DishSaleAmount;
                }
            });

            if (order.FeeConfig != null && order.FeeConfig.ServiceFeeIsInMinCharge)
                minusAmount += order.Order.ServiceFee;
            minusAmount += minPayDishSaleAmount;

            return minusAmount;
        }

        /// <summary>
        /// 计算服务费
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        private decimal CalculateServiceFee(DiningOrderData order)
        {
            // Const charges a flat fee and PerPerson multiplies it by the number of guests. Rate
            // takes a percentage of eligible dishes. Any other type, or a missing fee config,
            // charges 0.
            decimal amount = 0.00M;

            if (order == null || order.FeeConfig == null)
            {
                return amount;
            }

            switch (order.FeeConfig.FeeCalculateType)
            {
                case TableTypeFeeCalculateType.Const:
                    amount += order.FeeConfig.ServiceFee;
                    break;
                case TableTypeFeeCalculateType.PerPerson:
                    amount += (order.Order.PeopleNum * order.FeeConfig.ServiceFee);
                    break;
                case TableTypeFeeCalculateType.Rate:
                    if (order.Dishes == null || order.Dishes.Count == 0 || order.FeeConfig.ServiceFee <= 0)
                    {
                        return 0.00M;
                    }

                    // Either the discounted sale amount or the original amount (less gifts, when
                    // gifts are excluded) of service-fee dishes is used. Example: 250 eligible at
                    // a rate of 10 gives 25.
                    if (!order.FeeConfig.IsOriginalAmountCollect)
                    {
                        //使用商品优惠后的价格计算
                        decimal serviceFeeDishSaleAmount = order.Dishes.FindAll(o => o.DishProperty != 2 && _config.BaseDishes.Exists(t => t.DishId == o.DishId && t.IsServiceFee == 1))
                            .Sum(o => o.DishSaleAmount);

                        amount += serviceFeeDishSaleAmount * order.FeeConfig.ServiceFee / 100M;
                    }
                    else
                    {
                        List<AbstractOrderDishData> dishes = order.Dishes.FindAll(o => o.DishProperty != 2 && _config.BaseDishes.Exists(t => t.DishId == o.DishId && t.IsServiceFee == 1));//商品价格
                        bool presentInServiceFee = order.FeeConfig.PresentInServiceFee;//赠菜品是否计算服务费

                        decimal allServiceAmount = dishes.Sum(o => o.DishOrgSaleAmount);//先计算全额

                        if (!presentInServiceFee)//赠菜品不计算服务
                        {
                            allServiceAmount -= dishes.Sum(o => o.PresentAmount);
                        }

                        amount += allServiceAmount * order.FeeConfig.ServiceFee / 100M;
                    }
                    break;
            }

            // The fee is rounded to two decimals with ToFixed.
            return LogicCommonUtil.ToFixed(amount,2);
        }

        /// <summary>
        /// 计算最低消费
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        private decimal CalculateMinimumCharge(DiningOrderData order)
        {
            //最小消费只区分就餐人数和原价输入两个算法，其余字段不处理
            decimal amount = 0.00M;
            // Only Const and PerPerson are handled; any other type throws. RefreshAmounts calls
            // this unless IsFreeMinCharge is set, so the exception reaches its caller.
            if (order.FeeConfig == null)
            {
                return amount;
            }

            switch (order.FeeConfig.MinimumChargeType)
            {
                case TableTypeMinimumChargeType.Const:
                    amount += order.FeeConfig.MinimumFee;
                    break;
                case TableTypeMinimumChargeType.PerPerson:
                    amount += LogicCommonUtil.ToFixed(order.FeeConfig.MinimumFee * order.Order.PeopleNum, 2);
                    break;
                default:
                    throw new Exception("未能处理的最低消费类型");
            }

            return LogicCommonUtil.ToFixed(amount, 2);
        }

        #endregion

        /// <summary>
        /// Turns the DayOfWeek number used in the weekday check into the day name shown in the
        /// message; unknown values give an empty string.
        /// </summary>
        private string GetWeekName(int weekDay)
        {
            switch ((DayOfWeek)weekDay)
            {
                case DayOfWeek.Friday:
                    return "星期五";
                case DayOfWeek.Monday:
                    return "星期一";
                case DayOfWeek.Saturday:
                    return "星期六";
                case DayOfWeek.Sunday:
                    return "星期天";
                case DayOfWeek.Thursday:
                    return "星期四";
                case DayOfWeek.Tuesday:
                    return "星期二";
                case DayOfWeek.Wednesday:
                    return "星期三";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// With two different names, the message lists them in sorted order, so the same pair gives
        /// the same text whichever voucher is checked. Equal names skip the sorting and use the
        /// given order.
        /// </summary>
        private string FormatMutexMessage(string currentTicketName, string targetTicketName)
        {
            if (string.IsNullOrEmpty(currentTicketName) && string.IsNullOrEmpty(targetTicketName))
            {
                return "不能同时使用";
            }

            var mutexSet = new SortedSet<string>() { currentTicketName, targetTicketName };
            if (mutexSet.Count != 2)
            {
                return string.Format("{0}与{1}不能同时使用", currentTicketName, targetTicketName);
            }

            return string.Format("{0}与{1}不能同时使用", mutexSet.ElementAt(0), mutexSet.ElementAt(1));
        }

        #endregion

        #region private method

        /// <summary>
        /// True for a voucher marked as used with others whose mutex type excludes all other
        /// voucher types.
        /// </summary>
        private static bool IsMutexWithOtherAll(TickPaymentModel ticket)
        {
            return ticket.IsUsedOther == 1 && ticket.MutexType == TicketUsingMutexType.OtherAll;
        }

        /// <summary>
        /// True for a voucher whose mutex type excludes only the types in its MutexTicketTypeIds
        /// list.
        /// </summary>
        private static bool IsMutexWithOtherPartial(TickPaymentModel ticket)
        {
            return ticket.IsUsedOther == 1 && ticket.MutexType == TicketUsingMutexType.OtherPartial;
        }

        #endregion
    }
}
