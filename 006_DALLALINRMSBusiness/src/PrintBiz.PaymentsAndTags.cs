/*
 * Builds the data that receipts and labels print from. It turns payments into PaymentPatternPrt
 * rows, loads an order's dishes for printing, and expands dishes into one TagDataSource per label.
 * Payment rows come either from in-memory IPaymentItem objects or from stored consumption payments
 * for a business date. Both paths add credit, voucher and member-card details by payment type, and
 * the stored path also fills the invoice amount and coupon tickets. Label building reads one order
 * header row and resolves cashier, table and takeout number. It then copies that header for each
 * label, numbers the labels in one sequence and stamps the total count on every label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using Garlavex.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
using Garlavex.Framework.Common;
using System.Data;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using Evt.Framework.Common;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 打印业务类
    /// </summary>
    public partial class PrintBiz : BaseBiz
    {
        #region 方法

        /// <summary>
        /// 为打印获取点菜人
        /// </summary>
        /// <param name="listOrderDish"></param>
        /// <param name="userList"></param>
        /// <returns></returns>
        public StaffInfo GetDataSourceOrderDisher(List<OrderDish> listOrderDish, List<StaffInfo> userList)
        {
            // Only the first dish's CreatedBy is matched. An empty list gives null, and so does a
            // creator id that is not in userList, because Find returns null.
            if (listOrderDish.Count > 0)
            {
                return userList.Find(o => o.StaffId == listOrderDish[0].CreatedBy);
            }
            return null;
        }

        /// <summary>
        /// 获赊账人信息
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        private PaymentPatternPrt GetPrtPaymentCreditManInfo(long consumptionId)
        {
            // When the consumption has no credit detail, this empty object is returned instead of
            // null, so callers get unset credit fields.
            PaymentPatternPrt pp = new PaymentPatternPrt();
            // The LEFT JOINs keep the detail row even when the customer or creditor lookup misses,
            // which yields null names. Ordering by credit_detail_id desc with limit 1 keeps only
            // the highest-id detail when a consumption has several.
            string sql = @"SELECT cs.creditor_name AS PaymentTypeCreditMan,c.customer_name AS PaymentTypeCreditCustomer 
FROM customer_credit_detail cd 
LEFT JOIN credit_customer c ON c.credit_customer_id = cd.credit_customer_id
LEFT JOIN credit_customer_creditor cs ON cd.`creditor` = cs.`credit_customer_creditor_id`
WHERE consumption_id = @consumptionId order by credit_detail_id desc limit 1";
            ParameterCollection inputParams = new ParameterCollection();
            inputParams.Add("consumptionId", consumptionId);
            // The consumption id goes in as a bound parameter rather than being formatted into the
            // SQL text.
            var dt = DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.IData.ExecuteDataTable(sql, inputParams, false);
            if (dt == null || dt.Rows.Count <= 0)
            {
                return pp;
            }
            else
            {
                // The column aliases match the PaymentTypeCreditMan and PaymentTypeCreditCustomer
                // properties, so ToList can map them. At most one row exists because of limit 1.
                return dt.ToList<PaymentPatternPrt>()[0];
            }
        }

        /// <summary>
        /// 获取支付方式打印信息
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public List<PaymentPatternPrt> GetPrtPaymentPatternList(List<IPaymentItem> items)
        {
            List<PaymentPatternPrt> rs = new List<PaymentPatternPrt>();
            // Null or empty input gives an empty list, never null.
            if (items == null || items.Count == 0)
            {
                return rs;
            }

            items.ForEach(t =>
            {
                PaymentPatternPrt paymentPrt = new PaymentPatternPrt();
                paymentPrt.PaymentTypeName = t.PatternInfo.PaymentPatternName;
                paymentPrt.PaymentTypeNo = t.PatternInfo.PaymentPatternSerial;
                paymentPrt.PaymentTypeRMBMoney = t.Amount;
                // Example: Amount 100 with ChangeAmount 12.5 gives 87.5, while PaymentTypeRMBMoney
                // keeps the full 100.
                paymentPrt.PaymentTypeRMBMoneyWithOutChange = t.Amount - t.ChangeAmount;//实付 = 付款 - 找零
                paymentPrt.PaymentTypeRemark = t.Remark;
                paymentPrt.PaymentTypeUnit = t.PatternInfo.Symbol;
                paymentPrt.SaleIncomeAmount = t.SaleIncome;
                paymentPrt.PaymentPatternType = (PaymentPatternType)t.PatternInfo.PaymentPatternType;

                // The credit fields are filled only when the item is also a CreditPaymentItem;
                // otherwise they stay unset. The authorizer's serial and name fall back to empty
                // strings when GetStaffById finds nobody.
                if (t.PatternInfo.PaymentPatternType == (int)PaymentPatternType.Credit)
                {
                    CreditPaymentItem c = t as CreditPaymentItem;
                    if (c != null)
                    {
                        var staff = StaffBiz.Instance.GetStaffById(c.AuthorUserId);
                        //授权人
                        paymentPrt.PaymentTypeCreditAuthorizerNo = staff == null ? string.Empty : staff.StaffSerial;
                        paymentPrt.PaymentTypeCreditAuthorizer = staff == null ? string.Empty : staff.StaffName;

                        //赊账人-赊账人单位
                        paymentPrt.PaymentTypeCreditCustomer = c.Customer.Name;
                        paymentPrt.PaymentTypeCreditMan = c.Creditor.CreditorName;//载入支付方式所在的customerCredit的信息，避免重打时“合并付款的第二笔付款”无有上述信息的情况
                    }
                }
                if (t.PatternInfo.PaymentPatternType == (int)PaymentPatternType.Voucher)
                {
                    // For vouchers the voucher number printed is the payment's remark.
                    paymentPrt.PaymentTypeCreditNo = t.Remark;
                }
                if (t.PatternInfo.PaymentPatternType == (int)PaymentPatternType.MemberCard)
                {
                    // paymentTrade is the trade tied to this particular payment. latestTrade is
                    // looked up by consumption alone and is replaced by paymentTrade when that
                    // lookup returns null.
                    ConsumptionMemberTradeInfo paymentTrade = ConsumptionMemberTradeBiz.Instance.GetConsumptionMemberTrade(t.ConsumptionId, t.PaymentId);
                    ConsumptionMemberTradeInfo latestTrade = ConsumptionMemberTradeBiz.Instance.GetByConsumptionId(t.ConsumptionId);
                    if (latestTrade == null)
                    {
                        latestTrade = paymentTrade;
                    }
                    if (paymentTrade != null)
                    {
                        paymentPrt.CardFaceNo = paymentTrade.MemberCardNo;   //卡号
                        // Score figures come from the consumption-level trade when it is on the
                        // same card as this payment's trade, and from this payment's own trade
                        // otherwise. The stored-value balance always comes from this payment's
                        // trade. Example: with payments on cards A and B and the consumption-level
                        // trade on B, the A payment prints A's own scores and the B payment prints
                        // that trade's scores.
                        paymentPrt.PaymentTypeCardScore = latestTrade.MemberCardId == paymentTrade.MemberCardId ? latestTrade.ScoreIncrease : paymentTrade.ScoreIncrease; //积分累计
                        paymentPrt.PaymentTypeCardScoreBalance = latestTrade.MemberCardId == paymentTrade.MemberCardId ? latestTrade.ScoreRemain : paymentTrade.ScoreRemain; //积分结余
                        paymentPrt.PaymentTypeCardAmtBalance = paymentTrade.MoneyRemain; //储值结余
                    }
                }
                rs.Add(paymentPrt);
            });
            return rs;
        }
        // 这个函数是一个获取支付方式信息的方法，该方法的核心功能是根据消费ID获取该消费对应的支付方式信息列表。
        public List<PaymentPatternPrt> GetPrtPaymentPatternList(long consumptionId, DateTime bizDate, MemberCardViewModel memberCardInfo = null)
        {
            List<PaymentPatternPrt> listPaymentPattern = new List<PaymentPatternPrt>();
            // A non-positive consumption id gives an empty list without any lookups.
            if (consumptionId <= 0)
            {
                return listPaymentPattern;
            }
            // All payment patterns are loaded once, and each stored payment is then matched to its
            // pattern in memory by PaymentTypeId.
            List<PaymentPatternInfo> paymentTypeList = PaymentPatternBiz.Instance.FindAllPaymentPatternList();
            List<ConsumptionPaymentInfo> listConsumptionPayment = ConsumptionPaymentBiz.Instance.FindConsumptionPaymentList(consumptionId, bizDate);
            // The configuration flag is read once before the loop, so every row in one call uses
            // the same invoice rule.
            bool enableInvoiceAmountBySaleIncome = ROMConfig.EnableInvoiceAmountBySaleIncome;
            listConsumptionPayment.ForEach(p =>
            {
                PaymentPatternPrt paymentPrt = new PaymentPatternPrt();
                PaymentPatternInfo model = paymentTypeList.Find(t => t.PaymentPatternId.Equals(p.PaymentTypeId));
                PaymentPatternType ppType = (PaymentPatternType)model.PaymentPatternType;

                var invoiceAmount = enableInvoiceAmountBySaleIncome ? p.SaleIncome : p.PaymentMoney;
                paymentPrt.PaymentPatternType = ppType;
                paymentPrt.ThirdPaymentType = (ThirdPaymentType)model.ThirdPaymentType;
                paymentPrt.PaymentTypeName = model.PaymentPatternName;
                paymentPrt.PaymentTypeNo = model.PaymentPatternSerial;
                // In this overload, PaymentTypeRMBMoney takes ActuallyPayMoney and
                // PaymentTypeRMBMoneyWithOutChange takes PaymentMoney. These come from the stored
                // record instead of an amount-minus-change calculation.
                paymentPrt.PaymentTypeRMBMoney = p.ActuallyPayMoney;
                paymentPrt.SaleIncomeAmount = p.SaleIncome;//营业收入
                paymentPrt.InvoiceAmount = model.IsInvoice == (int)BusinessLogicCommon.Enums.YesOrNo.Yes ? invoiceAmount : 0;//发票金额 
                paymentPrt.PaymentTypeRMBMoneyWithOutChange = p.PaymentMoney;
                paymentPrt.PaymentTypeUnit = model.Symbol;
                paymentPrt.PaymentTypeRemark = (ppType == PaymentPatternType.ThirdPlatFormPay) && (model.ThirdPaymentType == (int)ThirdPaymentType.DYQPay || model.ThirdPaymentType == (int)ThirdPaymentType.MTPay) ? "" : p.Remark;//第三方支付备注添加补录支付时方便备案作用，因此对抖音和美团优选清空处理，其他维持原样

                // Credit details come straight from the stored payment's own columns, so every
                // payment in a combined settlement carries them. The authorizer's serial and name
                // are empty when the staff lookup finds nobody.
                if (ppType == PaymentPatternType.Credit)
                {
                    var staff = StaffBiz.Instance.GetStaffById(p.Authorizer);
                    //授权人
                    paymentPrt.PaymentTypeCreditAuthorizerNo = staff == null ? string.Empty : staff.StaffSerial;
                    paymentPrt.PaymentTypeCreditAuthorizer = staff == null ? string.Empty : staff.StaffName;

                    //赊账人-赊账人单位
                    paymentPrt.PaymentTypeCreditCustomer = p.CreditCustomerName;
                    paymentPrt.PaymentTypeCreditMan = p.CreditUserName;//载入支付方式所在的customerCredit的信息，避免重打时“合并付款的第二笔付款”无有上述信息的情况
                }
                else if (ppType == PaymentPatternType.Voucher)
                {
                    paymentPrt.PaymentTypeCreditNo = p.Remark;
                }
                else if (ppType == PaymentPatternType.ThirdPlatFormPay || (ppType == PaymentPatternType.ThirdPlatFormPay && PaymentPatternBiz.Instance.IsThirdCouponPay(model.ThirdPaymentType)))
                {
                    ConditionCollection conditions = new ConditionCollection();
                    conditions.Add(new Condition("payment_id", p.PaymentId));
                    conditions.Add(new Condition("status_code", (int)StatusCodeEnum.Normal));
                    var couponList = this.GetRepository<ConsumptionPaymentTicketMappingInfo>().ListModel(conditions);
                    if (couponList.Count > 0)
                    {
                        paymentPrt.PaymentTypeTicketName = string.Join(",", couponList.Select(o => o.TicketTypeName).ToArray());
                        paymentPrt.PaymentTypeTicketNo = string.Join(",", couponList.Select(o => o.TicketConsumeNo).ToArray());
                        paymentPrt.PaymentTypeTicketQuantity = couponList.Count;
                    }
                }
                else if (ppType == PaymentPatternType.MemberCard)
                {
                    // This uses the consumptionId argument rather than the payment's own id field.
                    // Apart from the score override below, it matches the other overload's
                    // member-card handling.
                    ConsumptionMemberTradeInfo paymentTrade = ConsumptionMemberTradeBiz.Instance.GetConsumptionMemberTrade(consumptionId, p.PaymentId);
                    ConsumptionMemberTradeInfo latestTrade = ConsumptionMemberTradeBiz.Instance.GetByConsumptionId(consumptionId);
                    if (latestTrade == null)
                    {
                        latestTrade = paymentTrade;
                    }
                    else
                    {
                        // A supplied memberCardInfo overwrites ScoreRemain on the
                        // consumption-level trade object. That value reaches the printout only
                        // when this trade is on the same card as the payment's trade. It is not
                        // applied when the lookup returned null and paymentTrade was substituted.
                        if (memberCardInfo != null)
                        {
                            latestTrade.ScoreRemain = memberCardInfo.Score;
                        }
                    }
                    if (paymentTrade != null)
                    {

                        paymentPrt.CardFaceNo = paymentTrade.MemberCardNo;   //卡号
                        paymentPrt.PaymentTypeCardScore = latestTrade.MemberCardId == paymentTrade.MemberCardId ? latestTrade.ScoreIncrease : paymentTrade.ScoreIncrease; //积分累计
                        paymentPrt.PaymentTypeCardScoreBalance = latestTrade.MemberCardId == paymentTrade.MemberCardId ? latestTrade.ScoreRemain : paymentTrade.ScoreRemain; //积分结余
                        paymentPrt.PaymentTypeCardAmtBalance = paymentTrade.MoneyRemain; //储值结余
                    }
                }
                listPaymentPattern.Add(paymentPrt);
            });
            return listPaymentPattern;
        }

        /// <summary>
        /// 取得打印的菜品列表
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="isPrintAddPriceCooking">是否打印加价做法</param>
        /// <param name="bizDate"></param>
        /// <returns></returns>
        public List<OrderDish> GetPrintOrderDishList(long orderId, bool isPrintAddPriceCooking)
        {
            // This overload passes the current business date, so it reads the live tables.
            return GetPrintOrderDishList(orderId, isPrintAddPriceCooking, BusinessSettingBiz.Instance.CurrentBusinessDate);
        }

        public List<OrderDish> GetPrintOrderDishList(long orderId, bool isPrintAddPriceCooking,
            DateTime bizDate, bool isPrintByDishOrType = false, bool isDishAmountExcludeCookingAmount = false, bool isDishOrgAmountExcludeCookingAmount = false, bool isPresentDishOrgAmountShowZero = false)
        {
            List<OrderDish> rs = new List<OrderDish>();
            var list = OrderBiz.Instance.GetOrderDishByOrderId(orderId, bizDate);
            // The conversion receives all the amount-display flags; the add-price-cooking flag is
            // applied afterwards, per dish.
            rs = PrintUnitl.ConvertToOrderDishList(list, bizDate, isPrintByDishOrType, isDishAmountExcludeCookingAmount, isDishOrgAmountExcludeCookingAmount, isPresentDishOrgAmountShowZero);
            rs.ForEach(o =>
            {
                // Only dishes that have cooking requests get the flag; all others keep whatever
                // value the conversion gave them.
                if (o.DishRequestList != null && o.DishRequestList.Count > 0)
                {
                    o.IsPrintAddPriceCooking = isPrintAddPriceCooking;
                }
            });
            return rs;
        }

        #endregion

        #region 获取打印标签的数据源

        /// <summary>
        /// 获取打印标签的数据
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="bizDate"></param>
        /// <returns></returns>
        private DataTable GetSnackTagDataTable(long orderId, DateTime bizDate)
        {
            // string.Format fills {0} with the table suffix and {1} with the order id, which is a
            // long and so inserts digits only. PrintCount is the constant 1. SendTime is the MAX
            // expected arrival among status 1 takeout rows for the linked online order, and it is
            // null when there are none. Because of the join on consumption, an order without a
            // consumption row returns nothing.
            string sql = @"
            SELECT 
                c.serial_number AS TranFlowNo,
                d.created_by AS CashierNo,
                d.bill_date AS SettleTime,
                d.dining_table_id AS dining_table_id,
                d.serial_number AS OpenTableNo,
                d.snack_take_number AS SnackTakeNumber,
                1 AS PrintCount,
                d.order_source AS OrderSource,
                d.book_order_id as online_order_id,
                d.snack_type AS snack_bill_type,
                (SELECT MAX(expected_arrival) FROM  ol_takeout WHERE ol_order_id=d.`book_order_id` AND status_code=1) AS SendTime
            FROM  dining_order{0} d, consumption c
            WHERE d.consumption_id = c.consumption_id
            AND d.order_id = {1}";

            // Orders from the current business date are read from dining_order; any other date
            // reads dining_order_history.
            if (BusinessSettingBiz.IsCurBizDate(bizDate))
            {
                sql = string.Format(sql, "", orderId);
            }
            else
            {
                sql = string.Format(sql, "_history", orderId);
            }
            return DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
        }

        /// <summary>
        /// 获取打印标签的数据（根据订单）
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="bizDate"></param>
        /// <returns></returns>
        public List<TagDataSource> GetSnackTagDataSource(long orderId, DateTime bizDate)
        {
            List<TagDataSource> listDataSource = new List<TagDataSource>();
            DataTable dt = GetSnackTagDataTable(orderId, bizDate);
            if (dt == null || dt.Rows.Count < 1)
            {
                LogUtil.Error(string.Format("标签打印数据获取出错,订单不存在！"));
            }
            // Only the first row is used. It forms the shared header that is copied into every
            // label.
            if (dt.Rows.Count > 0)
            {
                var dr = dt.Rows[0];
                TagDataSource dataSource = new TagDataSource();
                dataSource.SerialNo = dr["TranFlowNo"].ToString();

                dataSource.OpenTableNo = dr["OpenTableNo"].ToString();
                dataSource.TakeoutArrival = dr["SendTime"].ToString();
                dataSource.SnackTakeNumber = dr["SnackTakeNumber"].ToString();
                // CashierNo holds the created_by staff id and becomes 0 when it cannot be
                // converted. When no staff member is found, the cashier fields stay unset.
                int cashierNo = TryConvertUtil.ToInt(dr["CashierNo"].ToString(), 0);
                var cashier = StaffBiz.Instance.GetStaffById(cashierNo);
                if (cashier != null)
                {
                    dataSource.CashierNo = cashier.StaffSerial;
                    dataSource.CashierName = cashier.StaffName;
                }

                // The table's name fills both BrandNo and TableName. An id of 0, or a table that
                // is not found, leaves both unset.
                int dining_table_id = TryConvertUtil.ToInt(dr["dining_table_id"], 0);
                if (dining_table_id > 0)
                {
                    var table = TableBiz.Instance.GetDiningTableById(dining_table_id);
                    if (table != null)
                    {
                        dataSource.BrandNo = table.TableName;
                        dataSource.TableName = table.TableName;
                    }
                }

                var billtype = (SnackOrderType)TryConvertUtil.ToInt(dr["snack_bill_type"]);
                int orderSource = TryConvertUtil.ToInt(dr["OrderSource"], 0);
                int onlineOrderId = TryConvertUtil.ToInt(dr["online_order_id"], 0);
                string takeoutNo = string.Empty;
                // The platform takeout sources copy the snack take number into takeoutNo and set a
                // source label. The last two branches set only a label, and any other source
                // leaves both empty.
                if (orderSource == (int)OrderSourceType.ELETakeout)
                {
                    takeoutNo = dataSource.SnackTakeNumber;
                    dataSource.TakeoutSource = "饿了么";
                }
                else if (orderSource == (int)OrderSourceType.MTTakeout)
                {
                    takeoutNo = dataSource.SnackTakeNumber;
                    dataSource.TakeoutSource = "美团";
                }
                else if (orderSource == (int)OrderSourceType.CanDaoOtherTakeout)
                {
                    takeoutNo = dataSource.SnackTakeNumber;
                    dataSource.TakeoutSource = "餐道";
                }
                else if (orderSource == (int)OrderSourceType.CanDaoOtherTakeout)
                {
                    takeoutNo = dataSource.SnackTakeNumber;
                    dataSource.TakeoutSource = "聚微量";
                }
                else if (orderSource == (int)OrderSourceType.DyTakeout)
                {
                    takeoutNo = dataSource.SnackTakeNumber;
                    dataSource.TakeoutSource = "抖音";
                }
                else if (orderSource == (int)OrderSourceType.JdTakeout)
                {
                    takeoutNo = dataSource.SnackTakeNumber;
                    dataSource.TakeoutSource = "京东";
                }
                else if (orderSource == (int)OrderSourceType.WxTakeout)
                {
                    dataSource.TakeoutSource = "微外卖";
                }
                else if (orderSource == (int)OrderSourceType.ScanOrderDish && billtype == SnackOrderType.CustomerTake)
                {
                    dataSource.TakeoutSource = "店内外卖";
                }

                // takeoutNo can be overwritten in this order: by the source branch above, then by
                // the takeout lookup when an online order id exists, then by the mapping's
                // OrderNum for Room orders that have a mapping. The last value set is the one
                // printed.
                if (onlineOrderId > 0)
                {
                    takeoutNo = TakeoutBiz.Instance.GetTakeoutNoByOnlineOrderId(onlineOrderId);
                }
                if (billtype == SnackOrderType.Room)
                {
                    var orderMappingInfo = OnlineOrderMappingBiz.Instance.GetOnlineOrderByOrderId(orderId);
                    if (orderMappingInfo != null)
                    {
                        takeoutNo = orderMappingInfo.OrderNum;
                    }
                }

                switch (billtype)
                {
                    case SnackOrderType.Room:
                        dataSource.SnackBillType = "堂食";
                        break;
                    case SnackOrderType.CustomerTake:
                        // For CustomerTake the label text also replaces TableName, overwriting any
                        // table name resolved earlier.
                        dataSource.TableName = dataSource.SnackBillType = "外带";
                        break;
                    case SnackOrderType.Send:
                        dataSource.SnackBillType = "送餐";
                        break;
                    default:
                        dataSource.SnackBillType = "";
                        break;
                }
                dataSource.TakeoutNo = takeoutNo;
                dataSource.SettleTime = TryConvertUtil.ToDateTime(dr["SettleTime"]);
                dataSource.PrintCount = TryConvertUtil.ToInt(dr["PrintCount"], 0);
                bool isPrintAddPriceCooking = Instance.GetPrintParamConfig().POS_COOK_WITH_PRICE;
                // Dishes whose DishReturnCount exceeds DishNum are dropped before labels are
                // built.
                var orderDish = GetPrintOrderDishList(orderId, isPrintAddPriceCooking, bizDate, false, false, false, false).FindAll(o => o.DishReturnCount <= o.DishNum);//与菜品打印保持一致
                var num = 1;
                // 与菜品明细打印保持一致，过滤已退菜品
                orderDish.ForEach(o =>
                {
                    // Only lines whose small type has EnabledPrintTag 1 and that are not returned
                    // produce labels. num is shared across all dishes, so serial numbers run
                    // through the whole order.
                    if (o.DishSmallType.EnabledPrintTag == 1 && !o.IsReturn)
                    {
                        decimal quantity = o.ValidateQuantity;
                        if (o.IsConfirmWeight != 1)
                        {
                            OrderDish orderdishNoWeight = new OrderDish();
                            orderdishNoWeight = o.DeepCloneByEmit<OrderDish>();
                            orderdishNoWeight.DishNum = quantity;
                            // Each non-weighed line gets a single label with the full valid
                            // quantity on its clone, and advances the shared sequence number.
                            OrderBiz.Instance.CalculateDishInfoAmount(o);
                            // Each label gets its own copy of the header, so setting dish fields
                            // on one label never touches another.
                            var _dataSource = dataSource.DeepCopyExceptDish();
                            _dataSource.DishCount = o.DishNum;
                            _dataSource.ListOrderDish = new List<OrderDish>();
                            _dataSource.ListOrderDish.Add(orderdishNoWeight);
                            _dataSource.ProductBarcode = o.Dish?.DishSerial ?? "";
                            _dataSource.DishSerialNo = num;
                            // This per-dish DishTotalCount is temporary: the final loop overwrites
                            // it with the order-wide label count.
                            _dataSource.DishTotalCount = (int)(o.DishNum);
                            listDataSource.Add(_dataSource);
                            num++;
                        }
                        else
                        {
                            // Lines with IsConfirmWeight 1 get one label per unit, and the last
                            // label carries any fraction. Example: quantity 2.5 runs i = 0, 1, 2
                            // with DishNum 1, 1 and 0.5, giving three labels; quantity 0 gives
                            // none.
                            for (var i = 0; i < quantity; i++)
                            {
                                decimal remain = quantity - i;
                                OrderDish orderdish = new OrderDish();
                                orderdish = o.DeepCloneByEmit<OrderDish>();
                                orderdish.DishNum = remain < 1 ? remain : 1;
                                // The amount calculation runs on the source line o, and DishCount
                                // then reads o.DishNum. The clone keeps the per-unit DishNum set
                                // just above.
                                OrderBiz.Instance.CalculateDishInfoAmount(o);
                                var _dataSource = dataSource.DeepCopyExceptDish();
                                _dataSource.DishCount = o.DishNum;
                                _dataSource.ListOrderDish = new List<OrderDish>();
                                _dataSource.ListOrderDish.Add(orderdish);
                                _dataSource.ProductBarcode = o.Dish?.DishSerial ?? "";
                                _dataSource.DishSerialNo = num;
                                _dataSource.DishTotalCount = (int)(o.DishNum);
                                listDataSource.Add(_dataSource);
                                num++;
                            }
                        }
                    }
                });
                listDataSource.ForEach(o =>
                {
                    // num starts at 1 and is incremented after each label, so num - 1
                    // is the number of labels.
                    o.AllDishSumCount = num - 1;
                    // Every label ends with the same totals. Example: two labels for one dish and
                    // one for another give 3 on all three labels.
                    o.DishTotalCount = (int)(o.AllDishSumCount);
                });

            }
            // The result is empty when no order row was found or no dish qualified for a label.
            return listDataSource;
        }

        #endregion

        /// <summary>
        /// 获取打印标签的数据（根据菜品列表）
        /// </summary>
        /// <param name="orderDishes"></param>
        /// <returns></returns>
        public List<TagDataSource> GetSnackTagDataSourceForDishTagPrint(List<OrderDish> orderDishes)
        {
            List<TagDataSource> listDataSource = new List<TagDataSource>();
            // The header is a fresh, empty TagDataSource, so these labels carry only dish data and
            // numbering, with no order, cashier or table fields.
            TagDataSource dataSource = new TagDataSource();
            var num = 1;
            orderDishes.ForEach(o =>
            {
                // Unlike the order-based builder, this has no tag-enabled filter and no weight
                // check. Every non-returned line is split into one label per unit. Example:
                // quantity 3 gives three labels of 1, and quantity 1.5 gives labels of 1 and 0.5.
                if (!o.IsReturn)
                {
                    decimal quantity = o.ValidateQuantity;
                    for (var i = 0; i < quantity; i++)
                    {
                        decimal remain = quantity - i;
                        OrderDish orderdish = new OrderDish();
                        orderdish = o.DeepCloneByEmit<OrderDish>();
                        orderdish.DishNum = remain < 1 ? remain : 1;
                        // As in the order-based loop, the amount calculation runs on the source
                        // line, while the clone keeps its per-unit DishNum.
                        OrderBiz.Instance.CalculateDishInfoAmount(o);
                        var _dataSource = dataSource.DeepCopyExceptDish();
                        _dataSource.DishCount = o.DishNum;
                        _dataSource.ListOrderDish = new List<OrderDish>();
                        _dataSource.ListOrderDish.Add(orderdish);
                        _dataSource.ProductBarcode = o.Dish?.DishSerial ?? "";
                        _dataSource.DishSerialNo = num;
                        _dataSource.DishTotalCount = (int)(o.DishNum);
                        listDataSource.Add(_dataSource);
                        num++;
                    }
                }
            });
            // num - 1 is the number of labels produced, and it overwrites DishTotalCount on each
            // label, so every label shows the same overall total.
            listDataSource.ForEach(o =>
            {
                o.AllDishSumCount = num - 1;
                o.DishTotalCount = (int)(o.AllDishSumCount);
            });
            return listDataSource;
        }
    }
}
