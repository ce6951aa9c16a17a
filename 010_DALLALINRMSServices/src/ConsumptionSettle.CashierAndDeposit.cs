/*
 * Builds the data source for printing a checkout bill and handles deposit registration and deposit
 * payments for a consumption. It also splits pending pay logs into member and ticket payments,
 * checks for payments excluded from member preferential pricing, and estimates a member discount.
 * GetPrintSourceOfCashier gathers order, payment, member, fee and time-charge data into one
 * CashDataSource, and returns null if anything inside its try block fails. The deposit members
 * share the Deposit state. LoadDeposit fills it, CreateDefaultDeposit and SaveDeposit register it,
 * and DepositPay writes a payment and a deposit-payment row in one transaction and then reloads
 * Deposit.
 */
namespace DALLALIN.RMS.Services
{
    using DALLALIN.RMS.Business;
    using DALLALIN.RMS.BusinessLogicCommon;
    using DALLALIN.RMS.Business.Infrastructure;
    using DALLALIN.RMS.DTO;
    using DALLALIN.RMS.DTO.DataDTO;
    using DALLALIN.RMS.DTO.DataModel;
    using Evt.Framework.Common;
    using Evt.Framework.DataAccess;
    using DALLALIN.RMS.Infrastructure;
    using DALLALIN.RMS.Infrastructure.Util;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// 生成打印结账单数据源
        /// </summary>
        /// <returns></returns>
        private static CashDataSource GetPrintSourceOfCashier(ConsumptionSourceDTO cs, DiningOrder order, ConsumptionMemberTradeInfo memberCardModel, MemberCardViewModel memberCardInfo,bool needPrintInvoiceUrl)
        {
            // Booked amount is the sum of BookAmount over every order in the consumption. It is
            // later compared with the amount due to work out the deposit refund.
            var book = cs.Orders.Sum(o => o.BookAmount); //获取菜品预订的金额
            // A positive difference is booking money left over. For example, booked 500 against
            // 420 due gives 80.
            var diff = book - cs.ConsumptionInfo.NeedPayAmount;

            //获取打印 厨打菜品 默认值
            var param = PrintBiz.Instance.GetPrintParamConfig();
            var isCookWithPrice = param.POS_COOK_WITH_PRICE;//厨打带价
            var isPrintByDishOrType = param.POS_PRINT_BY_DISH_OR_TYPE;//厨打方式
            var isDishAmountExcludeCookingAmount = param.DISH_AMOUNT_EXCLUDE_COOKING_AMOUNT;//菜品金额 是否扣除佐料金额
            var isDishOrgAmountExcludeCookingAmount = param.DISH_ORG_AMOUNT_EXCLUDE_COOKING_AMOUNT;//菜品原售金额 是否扣除佐料金额
            var isPresentDishShowZero = param.PRESENT_DISH_ORG_AMOUNT_SHOW_ZERO;//赠送菜品金额 显示0

            var listOrderDish = new List<OrderDish>();
            listOrderDish = PrintBiz.Instance.GetPrintOrderDishList(order.Order.OrderId, isCookWithPrice, order.Order.BusinessDate, isPrintByDishOrType, isDishAmountExcludeCookingAmount, isDishOrgAmountExcludeCookingAmount, isPresentDishShowZero);

            // 获取菜品原始点菜人
            var iStaffInfos = StaffBiz.Instance.FindStaffList().FindAll(u => listOrderDish.Exists(d => d.CreatedBy == u.StaffId));
            string[] orderDisher = iStaffInfos.Select(o => o.StaffSerial).ToArray();
            string[] orderDisherName = iStaffInfos.Select(o => o.StaffName).ToArray();

            // With no consumption record there are no payment patterns, so the ticket count and
            // invoice sum below come to zero.
            var paymentPatternList = cs.ConsumptionInfo == null ? new List<PaymentPatternPrt>() :
                PrintBiz.Instance.GetPrtPaymentPatternList(cs.ConsumptionInfo.ConsumptionId, cs.ConsumptionInfo.BusinessDate, memberCardInfo);

            int ticketCount = paymentPatternList.Sum(o => o.PaymentTypeTicketQuantity);
            var totalDishConsAmount = order.TotalConsumptionAmount;
            // The waived service fee is the gap between the source fee and the charged fee,
            // floored at zero. For example, source 50 and charged 0 gives 50 waived.
            var totalServiceFee = order.Order.SourceServiceFee - order.Order.ServiceFee;
            if (totalServiceFee < 0)
                totalServiceFee = 0;
            // Likewise, the waived minimum charge is the source fill amount minus the charged fill
            // amount, never negative.
            var totalMinFee = order.Order.SourceFillMinimumCharge - order.Order.FillMinimumCharge;
            if (totalMinFee < 0)
                totalMinFee = 0;

            var totalPackageAmt = 0.0M;
            var dishList = DishBiz.Instance.FindAllDishList(true);
            // Picks non-package dishes whose dish master has IsRateDiscount set to 1. Their
            // original sale amounts make up the discountable total.
            var orderdishids = listOrderDish.FindAll(a => a.DishProperty != (int)DishProperty.Package &&
                (dishList.FindAll(b => b.IsRateDiscount == 1).Select(b => b.DishId).Contains(a.DishId))).Select(a => a.OrderDishId).ToArray();
            if (orderdishids.Length > 0)
            {
                // The sum is taken over order.Dishes matched by OrderDishId, not over the print
                // list.
                totalPackageAmt = order.Dishes.FindAll(a => orderdishids.Contains(a.OrderDishId)).Sum(a => a.DishOrgSaleAmount);
            }
            // These defaults stand in when there is no consumption record: id 0, an empty trade
            // number, zero paid, and the current time as the bill date.
            var consumptionId = cs.ConsumptionInfo == null ? 0L : cs.ConsumptionInfo.ConsumptionId;
            var tradeNo = cs.ConsumptionInfo == null ? string.Empty : cs.ConsumptionInfo.SerialNumber;
            var realPayAmount = cs.ConsumptionInfo == null ? 0 : cs.ConsumptionInfo.NeedPayAmount;
            var billDate = cs.ConsumptionInfo == null ? DateTime.Now : cs.ConsumptionInfo.BillDate;



            var score = (cs.ConsumptionInfo == null ? 0 : cs.ConsumptionInfo.Score);
            // The live payment table is read first. Only an empty or null result falls through to
            // the history table.
            var listPayments = ConsumptionPaymentBiz.Instance.GetByConsumptionId(consumptionId, false);
            //如果没有查到数据，查找历史数据(支付取消，支付部分金额，付款情况会存历史表)
            if (listPayments == null || listPayments.Count <= 0)
            {
                listPayments = ConsumptionPaymentBiz.Instance.GetByConsumptionIdFromHistory(consumptionId, false);
            }
            try
            {
                var discountDesc = string.Empty;
                var conDiscountDesc = string.Empty;
                var orderDishList = order.Dishes.Select(a => a.CopyFrom<OrderDishViewModel, OrderDish>()).ToList();
                // Only conDiscountDesc is used later. The bill-level DiscountDesc comes straight
                // from ConsumptionInfo.
                ConsumptionBiz.Instance.GetConsumptionDiscountDesc(cs.Orders, orderDishList, cs.MainOrder.Order, out discountDesc, out conDiscountDesc, cs.ConsumptionInfo.DiscountSchemeId);

                //美团储值单独获取
                var mt = listPayments == null ? null : listPayments.Find(x => x.PaymentTypeId == (int)PresetPaymentPattern.MtStMoney);

                //新添打印对象
                var data = new CashDataSource
                {
                    TranFlowNo = tradeNo, //交易单号
                    TranFlowNoBarcode = tradeNo, //交易单号条形码
                    ConsumptionAmount = totalDishConsAmount,//总消费金额
                    ShowPayAmount = realPayAmount,//实付金额
                    ManualCutMoney = order.Order.ManualCutMoney,//手动抹零金额
                    SmallAmount = order.Order.SmallAmount,//零钱
                };
                data.SelfMoney = memberCardInfo == null ? 0 : memberCardInfo.Money; //剩余余额
                data.GiveMoney = memberCardInfo == null ? 0 : memberCardInfo.PresentMoney; //赠送余额
                data.PaymentChangeMoney = cs.ConsumptionInfo == null ? 0 : cs.ConsumptionInfo.ChangeMoney; //找零
                data.PaymentChangePrefix = "";
                data.AllowDiscountAmount = totalPackageAmt; //可折扣金额
                // Non-discountable amount is the order's original sale amount minus the
                // discountable total. For example, 300 minus 200 gives 100.
                data.NoDiscountAmount = order.Order.DishOrgSaleAmount - totalPackageAmt; //不可折扣金额
                data.FreeServiceAmount = totalServiceFee; //免收服务费金额
                data.IsFreeServiceCost = cs.ConsumptionInfo.IsFreeServiceFee == 1; //是否免收服务费
                data.ServiceCost = order.Order.SourceServiceFee; //应收服务费
                data.FillMinimumChargeCost = order.Order.SourceFillMinimumCharge; //应收最低消费
                data.FreeMinAmount = totalMinFee; //免收最低消费金额
                data.IsFreeFillMinimumChargeCost = cs.ConsumptionInfo.IsFreeMinCharge == 1; //是否免收最低消费
                data.CashConsumptionList = null; //收银汇总消费款式
                data.CashSummaryList = null; //收银汇总款式
                data.ListPaymentPattern = paymentPatternList; //付款款式
                data.InvoiceMoney = cs.ConsumptionInfo == null ? 0 : cs.ConsumptionInfo.InvoiceMoney; //发票金额
                // Tax is the amount due divided by ConfigUtil.TaxesRate and rounded to two places.
                // For example, with a rate of 10, 250 due prints 25.00.
                data.Taxes = (cs.ConsumptionInfo.NeedPayAmount / ConfigUtil.TaxesRate).ToFixed(2);//税额
                var fpcode = string.Empty;
                data.FPQRCode = fpcode; //发票二维码
                data.ListPreparePaymentPattern = new List<PaymentPatternPrt>();
                // Any re-settlement count above zero marks the bill with the re-settle label.
                data.RepaymentStatus = (cs.ConsumptionInfo.ReSettleCount > 0) ? "反结账" : string.Empty;
                data.SettleTime = order.Order.BillDate; //收银时间
                data.PersonNum = order.Order.PeopleNum; //人数
                data.SerialNo = order.Order.SerialNumber; //流水号
                data.OtherCost = 0; //其他费用
                data.TotalDiscountAmount = order.DiscountAmount; //折扣
                // With no consumption record the bill discount prints as 100.
                data.BillDiscount = cs.ConsumptionInfo == null ? 100 : cs.ConsumptionInfo.Discount; //折扣
                data.PreferentialAmount = order.Order.PreferentialAmount; //优惠
                data.OtherPreferentialAmount = order.Order.OtherPreferentialAmount; //优惠(运行时)
                data.SaleIncomeSum = cs.ConsumptionInfo == null ? 0 : cs.ConsumptionInfo.SaleIncome; //实收
                data.DicOrderDish = null; //打印菜品
                data.DrpDishTypeSaleList = null; //分单条形码
                data.ListOrderDish = listOrderDish;
                data.PersentDishList = null; //赠菜
                data.ReturnDishList = null; //退菜
                // Adds up ActualCookingPrice over every dish on the order.
                data.DishCookingTotPrice = order.Dishes.Sum(a => a.ActualCookingPrice);//点菜做法实际价格,不计算赠送的
                data.PackageSubDishReferencePriceSumAmount = ConsumptionBiz.Instance.GetDishReferencePriceSumAmount(order.Dishes.FindAll(m => m.IsPackageDishChild));//套餐单品参考价合计
                // Snack type 0 leaves the brand number blank. Any other type prints the table
                // serial.
                data.BrandNo = order.Order.SnackType == 0 ? "" : order.Table.TableSerial; //品牌编号
                data.OpenTableNo = order.Order.SerialNumber; //开枱编号
                data.OpenTableTime = order.Order.CreatedOn; //开枱时间
                data.TableCardNo = order.Order.TableCardNo; //台卡编号
                // Customer take-away orders print the fixed take-away label instead of a table
                // name.
                data.TableName = order.Order.SnackType == (int)DALLALIN.RMS.DTO.SnackOrderType.CustomerTake ? "外带" : order.Table.TableName; //餐台名称
                // A floor that cannot be found prints an empty area name.
                data.AreaName = FloorBiz.Instance.GetFloorById(order.Table.FloorSettingId)?.FloorName ?? "";
                data.DiningRemark = order.Order.DiningRemark; //备注
                data.CardPreferentialRemark = memberCardModel == null ? string.Empty : memberCardModel.MemberCouponName; //会员券名称
                data.VipName = memberCardModel == null ? string.Empty : memberCardModel.MemberName; //会员名称
                // The phone is masked here using the merchant code. The full-number setting
                // further down overwrites this value, so it must stay after this line.
                data.VipPhone = memberCardModel == null ? string.Empty : memberCardModel.MemberPhone.HideMoblie(ShopConfig.Instance.MerchantCode); //会员手机
                data.ConsumeSelfMoney = mt == null ? 0 : mt.PrincipalAmount; //储值消费
                // The gift part is the payment money minus the principal. For example, 100 paid
                // with principal 80 gives 20.
                data.ConsumeGiveMoney = mt == null ? 0 : (mt.PaymentMoney - mt.PrincipalAmount); //赠送消费
                data.MemberAddress = memberCardInfo?.Address;
                data.CardLeftAmount = memberCardModel == null ? 0 : memberCardModel.MoneyRemain;
                data.member_card_id = memberCardModel == null ? 0 : memberCardModel.MemberCardId;//会员卡ID
                data.VipCardNo = memberCardModel == null ? string.Empty : memberCardModel.MemberCardNo;//会员注册号
                data.VipCardType = memberCardInfo == null ? string.Empty : memberCardInfo.LevelName;//卡类型
                // An expiry date equal to the sentinel 9998-12-31 prints as permanent; otherwise
                // the date is shown as yyyy-MM-dd. A member with no expiry value set also prints
                // as permanent.
                data.ExpireDate = memberCardInfo == null ? "" : memberCardInfo.ExpiredDate == null || memberCardInfo.ExpiredDate.Value.ToString("yyyy-MM-dd") == "9998-12-31" ? "永久有效" : memberCardInfo.ExpiredDate.Value.ToString("yyyy-MM-dd");//期限
                data.CardScroe = score;//本次积分
                data.CardTotolScroe = memberCardInfo == null ? 0 : memberCardInfo.TotalScore;//总积分
                data.Scroe = memberCardInfo == null ? 0 : memberCardInfo.Score;  //可用积分
                data.CashRechargeList = null;//消费的储值单明细款式
                // Both branches give 0, so the usable-voucher count always prints as zero.
                data.CardTicketCanUsedCount = memberCardModel == null ? 0 : 0;//可用有价证券
                data.TicketExchangeNum = ticketCount;//兑换有价证券
                data.CashCreditList = null;//兑换有价证券款式
                data.BookMoney = book;//预订金额
                data.BookMoneyRefund = diff > 0 ? diff : 0;
                data.CashBookList = null;
                data.BillCount = order.Order.ReadypayPrintCount; //结账单打印数	
                data.PrintCount = cs.ConsumptionInfo == null ? 0 : cs.ConsumptionInfo.PrintCount; //实时打印次数
                data.PrintTime = RMSDateTime.Now; //实时打印时间
                data.CashierName = UserBiz.Instance.GetUserNameById(cs.ConsumptionInfo.CreatedBy); //收银员
                data.CashierNo = UserBiz.Instance.GetLoginNameById(cs.ConsumptionInfo.CreatedBy); //收银员编号
                data.WaiterName = UserBiz.Instance.GetUserNameById(order.Table.Waiter); //服务员
                data.WaiterNo = UserBiz.Instance.GetLoginNameById(order.Table.Waiter); //服务员编号
                data.OrderDisher = string.Join(",", orderDisher); //点菜员
                data.OrderDisherName = string.Join(",", orderDisherName); //点菜员姓名
                data.MerchantName = ServiceContext.Current.Shop.ShopName; //商家名称
                data.DepartmentList = null;
                data.ExtendTitle = string.Empty;
                data.Picture = null; //餐台图片
                data.SnackBillType = "酒楼"; //账单种类
                data.DiscountDesc = cs.ConsumptionInfo.DiscountDesc;  //账单优惠描述
                data.ConDiscountDesc = conDiscountDesc;  //整单折扣描述
                data.DiscountSchemeName = "";  //活动名称
                data.BillSourceType = GetOrderSource(order.Order.OrderSource); //账单来源

                // When this setting is on, the masked phone set above is replaced with the
                // unmasked number.
                if (ConfigUtil.IsReceiptPrintFullMemberPhone)
                {
                    //小票打印整条显示会员手机号
                    data.VipPhone = memberCardModel == null ? string.Empty : memberCardModel.MemberPhone;//会员手机
                }

                if (needPrintInvoiceUrl)
                {
                    // The QR amount is the sum of InvoiceAmount across all payment patterns, not
                    // ConsumptionInfo.InvoiceMoney.
                    var invoiceMoney = paymentPatternList.Sum(o => o.InvoiceAmount);
                    // A positive GroupSerial marks a bill settled in batches. Only the main order
                    // of the group asks for an invoice QR code, so sibling bills print without
                    // one.
                    if (order.Order.GroupSerial > 0)
                    {
                        //订单分批结账，只有主订单才会生成发票二维码
                        if (order.Order.IsMain == 1)
                        {
                            data.FPQRCode = ROMConsumptionProxy.Instance.GetFPCode(invoiceMoney, consumptionId, cs.ConsumptionInfo.CreatedBy, billDate);
                        }
                    }
                    else
                    {
                        data.FPQRCode = ROMConsumptionProxy.Instance.GetFPCode(invoiceMoney, consumptionId, cs.ConsumptionInfo.CreatedBy, billDate);
                    }
                }
                // The scheme name is filled only when a scheme id is set and found among the
                // discount price schemes. Otherwise it stays blank.
                if (cs.ConsumptionInfo.DiscountSchemeId > 0)
                {
                    var discountScheme = SpecialPriceSchemeBiz.Instance.DiscountPriceSchemes.Find(o => o.PriceScheme.PriceSchemeId == cs.ConsumptionInfo.DiscountSchemeId);
                    if (discountScheme != null)
                    {
                        data.DiscountSchemeName = discountScheme.PriceScheme.SchemeName;  //活动名称
                    }
                }

                //时段段名称
                BusinessTimespanInfo info = BusinessTimeSpanBiz.Instance.GetBusinessTimespan(cs.ConsumptionInfo.BusinessTimespanId);
                data.TimeSpanName = info == null ? string.Empty : info.Name;

                //时段计费项和计费方式
                GetTimeChargeInfo(cs.Orders, ref data);

                //时段计费offername头部显示，取list里非重复元素
                List<string> timechargeOfferNameList = new List<string>();
                // Collects distinct offer names in first-seen order. For example, A, B, A becomes
                // "A,B". With no items the header field is left unset.
                if (data.TimeChargeItems != null && data.TimeChargeItems.Count > 0)
                {
                    data.TimeChargeItems.ForEach(time =>
                    {
                        if (!timechargeOfferNameList.Contains(time.TimeChargeOfferName))
                        {
                            timechargeOfferNameList.Add(time.TimeChargeOfferName);
                        }
                    });

                    data.TimeChargeOfferNameForHead = string.Join(",", timechargeOfferNameList);
                }

                // Exceptions raised before the try block, such as failures fetching dishes, staff
                // or payments, are not caught here and reach the caller.
                return data;
            }
            catch (Exception exp)
            {
                // Any failure while filling the data is logged and the method returns null, so
                // callers must handle a null data source.
                LogUtil.Error("获取收银打印错误", exp);
            }

            return null;
        }

        /// <summary>
        /// 获取需要处理的会员支付
        /// </summary>
        /// <returns></returns>
        public List<ConsumptionRmsPayLogInfo> GetNeedHandleMemberPay()
        {
            // Reads the pending pay logs of the current consumption and keeps business types 1 and
            // 2. GetNeedHandleTicketPay reads the same logs and keeps types 3 and 4.
            return ConsumptionRmsPayLogBiz.Instance.GetNeedHandleByConsumptionId(Consumption.ConsumptionId)
                .FindAll(t => t.BusinessType == 1 || t.BusinessType == 2);
        }

        /// <summary>
        /// 获取需要处理的券支付
        /// </summary>
        /// <returns></returns>
        public List<ConsumptionRmsPayLogInfo> GetNeedHandleTicketPay()
        {
            return ConsumptionRmsPayLogBiz.Instance.GetNeedHandleByConsumptionId(Consumption.ConsumptionId)
                .FindAll(t => t.BusinessType == 3 || t.BusinessType == 4);
        }

        /// <summary>
        /// 是否包含不计入会员优惠的支付方式 
        /// </summary>
        /// <returns>是: true；否: false</returns>
        public bool IsInCludNoMemberPreferentialPayment()
        {
            SystemKeyValueCollect systemKeyValueCollect = new SystemKeyValueCollect();
            // The configured id list is comma-separated. Empty entries are dropped and each
            // remaining entry is converted with ToInt. For example, "3,,7" becomes 3 and 7.
            List<int> noMemberPreferentialPaymentIds = systemKeyValueCollect.NoMemberPreferentialPaymentIds().Split(",".ToCharArray(),
                                StringSplitOptions.RemoveEmptyEntries).Select(x => x.ToInt()).ToList();

            // Only payments with StatusCode 1 are checked against the excluded ids.
            return this.ConsumptionPayments.Exists(x => x.StatusCode == 1 && noMemberPreferentialPaymentIds.Contains(x.PaymentTypeId));
        }

        /// <summary>
        /// Estimates the member discount only when no member card is attached yet. It fetches a
        /// member from the estimate service, applies it as a temporary card, and sums
        /// MemberPreferentialAmount over the resulting orders. In every other case it returns 0.
        /// </summary>
        public decimal GetMemberEstimatePreferentialAmount()
        {
            if (this.MemberCardInfo == null)
            {
                var memberCardInfo = ROMMemberProxy.Instance.GetMemberInfoByEstimatePreferential();
                if (memberCardInfo != null && memberCardInfo.MemberCardId > 0)
                {
                    // The estimate is computed with OnlyStorePayForCoupon cleared on the fetched
                    // member before the card is applied.
                    memberCardInfo.OnlyStorePayForCoupon = 0;
                    bool isRedefeatMarketActivity;
                    return ApplyTempMemberCard(memberCardInfo, null, out isRedefeatMarketActivity).Orders.Sum(x => x.Order.MemberPreferentialAmount);
                }
            }
            return 0;
        }

        /// <summary>
        /// 是否存在定金登记
        /// </summary>
        public bool ExistsDeposit
        {
            // True only when the deposit container is loaded and it holds a registration record.
            get { return this.Deposit != null && this.Deposit.Deposit != null; }
        }


        /// <summary>
        /// 是否存在定金支付
        /// </summary>
        public bool ExistsDepositPay
        {
            get
            {
                // A deposit payment counts only when a registration exists and its payment list
                // has at least one entry.
                return this.Deposit != null && this.Deposit.Deposit != null
                    && this.Deposit.DepositPayment != null && this.Deposit.DepositPayment.Count > 0;
            }
        }

        /// <summary>
        /// 加载定金信息
        /// </summary>
        public void LoadDeposit()
        {
            // Replaces the whole Deposit container with what is stored for the current
            // consumption. The deposit payment and delete methods call this so that Deposit
            // reflects their writes.
            this.Deposit = ConsumptionDepositBiz.Instance.GetConsumptionDeposit(Consumption.ConsumptionId);
        }

        /// <summary>
        /// 生成默认定金
        /// </summary>
        public void CreateDefaultDeposit()
        {
            // Expects Deposit to be loaded already, because it writes into this.Deposit.Deposit.
            // An existing registration is left untouched. The new record is built in memory only
            // and is not saved here.
            if (!ExistsDeposit)
            {
                this.Deposit.Deposit = new ConsumptionDepositInfo
                {
                    CreatedBy = (int)ServiceContext.Current.User.StaffId,
                    CreatedOn = RMSDateTime.Now,
                    StatusCode = 1,
                    ConsumptionId = Consumption.ConsumptionId,
                    PrintCount = 0
                };
            }
        }

        /// <summary>
        /// 保存定金登记
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="customer"></param>
        /// <param name="remark"></param>
        public void SaveDeposit(string phone, string customer, string remark)
        {
            // Expects a registration to exist, for example one from CreateDefaultDeposit. Each
            // argument is trimmed, so none of them may be null.
            this.Deposit.Deposit.CustomerName = customer.Trim();
            this.Deposit.Deposit.Phone = phone.Trim();
            this.Deposit.Deposit.Remark = remark.Trim();
            ConsumptionDepositBiz.Instance.Save(this.Deposit.Deposit);
        }

        /// <summary>
        /// 获取定金支付的支付方式
        /// </summary>
        /// <returns></returns>
        public List<SettlePayment> GetDepositPayments()
        {
            // The deposit can be paid by bank card with no third-party channel, by cash, or by
            // credit only through the AliPay, WXPay or ShouQianBaPay channels.
            return PaymentItems.Where(o => (o.PatternType == PaymentPatternType.BankCard && o.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.None)
                || (o.PatternType == PaymentPatternType.Cash)
                || (o.PatternType == PaymentPatternType.Credit
                //暂时支持微信、支付宝和收钱吧
                && (o.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.AliPay || o.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.WXPay ||o.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.ShouQianBaPay))
            ).ToList();
        }

        private bool CanDepositPay(SettlePayment payment)
        {
            // Eligibility is matched by PaymentPatternId against the filtered payment items.
            return GetDepositPayments().Exists(o => o.PaymentPattern.PaymentPatternId == payment.PaymentPattern.PaymentPatternId);
        }

        /// <summary>
        /// 定金支付
        /// </summary>
        /// <param name="payment"></param>
        /// <param name="amount"></param>
        /// <param name="staffId"></param>
        /// <param name="authorizer"></param>
        public void DepositPay(SettlePayment payment, decimal amount, int staffId, int authorizer)
        {
            // Passing 0 as paymentId makes the full overload create a new consumption payment row.
            DepositPay(payment, amount, staffId, authorizer, 0);
        }

        /// <summary>
        /// 定金支付
        /// </summary>
        /// <param name="payment"></param>
        /// <param name="amount"></param>
        /// <param name="staffId"></param>
        /// <param name="authorizer"></param>
        /// <param name="paymentId"></param>
        public void DepositPay(SettlePayment payment, decimal amount, int staffId, int authorizer, long paymentId)
        {
            // Rejects any pattern outside GetDepositPayments before anything is built or written.
            if (!CanDepositPay(payment))
            {
                throw new MessageException("不支持的支付方式");
            }

            // The payment record is built before the transaction opens. Both the face amount and
            // the amount equal the deposit amount.
            var paymentItem = CreateDepositPayItem(payment, amount, authorizer);
            ConsumptionPaymentInfo info = paymentItem.CreatePaymentInfo();
            info.ConsumptionId = Consumption.ConsumptionId;
            info.CreatedBy = staffId;
            info.CreatedOn = RMSDateTime.Now;

            try
            {
                DbUtil.DataManager.BeginTransaction();

                // With no existing payment id a new consumption payment is added and its generated
                // id is used. A positive id links the deposit payment to that existing payment
                // instead.
                if (paymentId <= 0)
                {
                    ConsumptionPaymentBiz.Instance.Add(info);
                    paymentId = info.PaymentId;   //解决判断paymentId不为0的情况
                }

                // Needs a loaded deposit registration, because its ConsumptionDepositId ties this
                // payment row to the deposit.
                ConsumptionDepositPaymentInfo pay = new ConsumptionDepositPaymentInfo
                {
                    DepositPaymentId = SnowFlakeUtil.GetId(),
                    ConsumptionDepositId = Deposit.Deposit.ConsumptionDepositId,
                    CreatedBy = staffId,
                    CreatedOn = RMSDateTime.Now,
                    PayAmount = amount,
                    PaymentId = paymentId,
                    PaymentTypeId = payment.PaymentPattern.PaymentPatternId,
                    StatusCode = 1
                };

                ConsumptionDepositBiz.Instance.Create(pay);

                // The consumption and the deposit are reloaded inside the transaction, before the
                // commit.
                Refresh();

                LoadDeposit();
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception exp)
            {
                // Any failure undoes both inserts and is re-thrown to the caller.
                DbUtil.DataManager.RollbackTransaction();
                throw exp;
            }
        }


        private IPaymentItem CreateDepositPayItem(SettlePayment payment, decimal amount, int authorizer)
        {
            // The item type is chosen from the pattern type together with its third-party payment
            // type. The fields below copy the pattern and amount onto it.
            IPaymentItem item = BasePaymentItem.Create(payment.PatternType, payment.PaymentPattern.ThirdPaymentType);
            item.Name = payment.PaymentPattern.PaymentPatternName;
            item.FaceAmount = amount;
            item.Amount = amount;
            item.AuthorUserId = authorizer;
            item.PatternInfo = payment.PaymentPattern;

            return item;
        }

        /// <summary>
        /// 删除定金
        /// </summary>
        /// <param name="pay"></param>
        public void DeleteDepositPay(ConsumptionDepositPaymentInfo pay)
        {
            // Rows without a positive id were never saved and are ignored. Saved rows are marked
            // with status No, only the StatusCode column is updated, and the deposit is then
            // reloaded.
            if (pay.DepositPaymentId > 0)
            {
                pay.StatusCode = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.No;
                ConsumptionDepositBiz.Instance.UpdatePayment(pay, "StatusCode");
                LoadDeposit();
            }
        }
    }
}
