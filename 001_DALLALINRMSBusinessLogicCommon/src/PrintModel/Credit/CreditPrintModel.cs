/*
 * Builds the credit ticket from a CreditPrintDataModel. Header and footer fields come from the
 * first order in its consumption data, and the dish grid, dish-count total and per-category
 * subtotals are derived from that order's items. Base-class helpers receive the whole consumption
 * data and produce the amount, promotion, payment and member sections. The credit details come
 * from CreditOrderInfo and are kept in the nested CreditDetailPrintModel. SetPrintModelData needs
 * PrintData set first and fills this instance in place. ReversalFrequency, ReversalReason,
 * DishCountTotal and DishTypeTotal are written only when their conditions hold, and otherwise keep
 * their previous values.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.Credit
{
    /// <summary>
    /// 挂账小票打印模型
    /// </summary>
    public class CreditPrintModel : BasePrintModel
    {
        [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "挂账单", "")]
        [TicketItemStyle(0, 0, 3, 1, 0, 1)]
        public string TicketName { get; set; }

        [TicketItemParam(10200, "门店名称", "基础信息", TicketCellType.Value, "", "门店名称")]
        public string OrgName { get; set; }

        [TicketItemParam(10300, "桌号", "基础信息", TicketCellType.TitleValue, "桌号：", "A1")]
        public string TableNo { get; set; }

        [TicketItemParam(10400, "流水号", "基础信息", TicketCellType.TitleValue, "流水号：", "123456")]
        public string FlowNo { get; set; }

        [TicketItemParam(10450, "取餐号", "基础信息", TicketCellType.TitleValue, "取餐号：", "123")]
        public string TakeNumber { get; set; }

        [TicketItemParam(10460, "牌号", "基础信息", TicketCellType.TitleValue, "牌号：", "123")]
        public string BrandNo { get; set; }

        [TicketItemParam(10500, "人数", "基础信息", TicketCellType.TitleValue, "人数：", "12")]
        public string PeopleNum { get; set; }

        [TicketItemParam(10600, "订单类型", "基础信息", TicketCellType.TitleValue, "订单类型：", "扫码点餐")]
        public string OrderType { get; set; }

        [TicketItemParam(10700, "桌台备注", "基础信息", TicketCellType.TitleValue, "桌台备注：", "这是桌台备注")]
        public string TableMemo { get; set; }

        [TicketItemParam(10800, "宴会类型", "基础信息", TicketCellType.FiedTitleValue, "宴会类型：", "普通")]
        public string BanquetType { get; set; }

        [TicketItemParam(10900, "反结次数", "基础信息", TicketCellType.TitleValue, "反结次数：", "1")]
        public string ReversalFrequency { get; set; }

        [TicketItemParam(11000, "反结原因", "基础信息", TicketCellType.TitleValue, "反结原因：", "退菜")]
        public string ReversalReason { get; set; }

        [TicketItemParam(11100, "取餐时间", "基础信息", TicketCellType.TitleValue, "取餐时间：", "2025-09-10 12:00:00")]
        public string PickUpTime { get; set; }

        [TicketItemParam(11200, "结账时间", "基础信息", TicketCellType.TitleValue, "结账时间：", "2025-09-10 12:30:00")]
        public string BillTime { get; set; }

        [TicketItemParam(11400, "预约单标识", "基础信息", TicketCellType.Value, "", "【预约单】")]
        public string BookingOrderFlag { get; set; }

        [TicketItemParam(11500, "预留电话", "基础信息", TicketCellType.TitleValue, "预留电话：", "138****8888")]
        public string BookingCustomerPhone { get; set; }

        [TicketItemParam(100100, "菜品", "菜品信息", TicketCellType.Custom, "", "")]
        public List<DishGridPrintModel> DishItems { get; set; }

        [TicketItemParam(100200, "数量合计", "菜品信息", TicketCellType.Custom, "", "")]
        public string DishCountTotal { get; set; }

        [TicketItemParam(100300, "订单金额", "菜品信息", TicketCellType.Custom, "", "")]
        public List<OrderAmountPrintModel> OrderAmountData { get; set; }

        [TicketItemParam(20000, "整单备注", "菜品信息", TicketCellType.TitleValue, "整单备注：", "这是整单备注")]
        public string OrderMemo { get; set; }

        [TicketItemParam(20400, "分类小计", "菜品信息", TicketCellType.Custom, "", "")]
        public List<SettlementPrintModel.DishTypeTotalPrintModel> DishTypeTotal { get; set; }

        [TicketItemParam(100500, "优惠金额", "菜品信息", TicketCellType.Custom, "", "")]
        public List<OrderPromoPrintModel> OrderPromoAmount { get; set; }

        [TicketItemParam(100600, "应付金额", "菜品信息", TicketCellType.Custom, "", "")]
        public string PayableAmount { get; set; }

        [TicketItemParam(100900, "支付金额", "结算信息", TicketCellType.Custom, "", "")]
        public List<PaymentRecord> PaymentAmountInfo { get; set; }

        [TicketItemParam(30200, "订单实付", "结算信息", TicketCellType.Custom, "", "")]
        public string ActualPaymentAmount { get; set; }

        [TicketItemParam(30300, "支付优惠", "结算信息", TicketCellType.Custom, "", "")]
        public List<PaymentRecord> PayPromoInfo { get; set; }

        [TicketItemParam(100000, "会员信息", "结算信息", TicketCellType.Custom, "", "")]
        public MemberInfo MemberInfoData { get; set; }

        [TicketItemParam(40100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
        public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

        [TicketItemParam(40200, "开单人", "底部信息", TicketCellType.TitleValue, "开单人：", "李四")]
        public string OpenOrderOperatorName { get; set; }

        [TicketItemParam(40300, "开单时间", "底部信息", TicketCellType.TitleValue, "开单时间：", "2025-08-20 18:30:33")]
        public string OpenOrderTime { get; set; }

        [TicketItemParam(40400, "订单号", "底部信息", TicketCellType.TitleValue, "订单号：", "123456")]
        public string OrderNo { get; set; }

        [TicketItemParam(40500, "提成人", "底部信息", TicketCellType.TitleValue, "提成人：", "王五")]
        public string CommissionStaffName { get; set; }

        [TicketItemParam(40600, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
        public new string PrintTime => base.PrintTime;

        [TicketItemParam(40700, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
        public string CustomText { get; set; }

        [TicketItemParam(50100, "挂账明细", "菜品信息", TicketCellType.Custom, "", "")]
        public CreditDetailPrintModel CreditDetail { get; set; }

        public override void SetPrintModelData()
        {
            // The null-forgiving operator only silences the compiler. If PrintData is not a
            // CreditPrintDataModel, the cast gives null and the next line throws
            // NullReferenceException.
            var printData = PrintData as CreditPrintDataModel;
            var consumptionLogicData = printData!.ConsumptionLogicData;
            var consumption = consumptionLogicData.Consumption;
            var creditOrderInfo = printData.CreditOrderInfo;

            // Only the first order is used. With an empty Orders collection FirstOrDefault returns
            // null, and dereferencing it on the next line throws despite the !.
            var orderInfo = consumptionLogicData.Orders.FirstOrDefault();
            var order = orderInfo!.Order;
            OrgName = order.ShopName;
            TableNo = order.DisplayTableName;
            FlowNo = order.FlowNo;
            // Appends the unit to the count; for example, a PeopleNum of 4 prints as "4人".
            PeopleNum = order.PeopleNum + "人";
            OrderType = order.OrderType.GetDescription();
            TableMemo = order.TableRemark;
            BanquetType = order.BanquetTypeName;
            // A ResettleCount of 2 gives "2" plus the cancel reason. With 0, both properties are
            // left as they were, which on a fresh instance is null.
            if (order.ResettleCount > 0)
            {
                ReversalFrequency = order.ResettleCount.ToString();
                ReversalReason = order.CancelReason;
            }

            // Always blank on this ticket.
            PickUpTime = "";
            // Uses a 24-hour clock with zero padding, so 1:05 PM shows as 13:05:00.
            BillTime = order.BillDate.ToString("yyyy-MM-dd HH:mm:ss");
            // Any positive BookOrderId marks the order as booked; zero or a negative value leaves
            // the flag empty.
            BookingOrderFlag = order.BookOrderId > 0 ? "【已预约】" : "";
            // Null-conditional access plus ?? yields an empty string when either the extra booking
            // data or its phone is null.
            BookingCustomerPhone = order.BookOrderExtraVm?.CustomerPhone ?? "";

            // Passes all order items, whatever their ItemType, to the base helper; the count and
            // subtotals below use only Dish items.
            DishItems = DishGridPrintModels(orderInfo.OrderItems);

            // 获取菜品数据
            var dishData = orderInfo.OrderItems
                .Where(item => item.ItemType == Enums.OrderDishItemType.Dish).ToList();
            // With no Dish items, neither DishCountTotal nor DishTypeTotal is assigned.
            if (dishData.Count > 0)
            {
                // Sums ItemNum over the dish rows and formats the result with ToNumberString; for
                // example, quantities 2, 1 and 3 give 6.
                DishCountTotal = dishData.Sum(entry => entry.ItemNum).ToNumberString();

                // Produces one subtotal per ItemTypeName, in the order each name first appears.
                // Two rows named 热菜 with ItemActualAmount 10 and 15, plus one named 凉菜 with 8,
                // give two entries, 25 and 8. Each is stored through ToString rather than
                // ToNumberString.
                DishTypeTotal = dishData.Where(item => item.ItemType == Enums.OrderDishItemType.Dish)
                    .GroupBy(item => item.ItemTypeName)
                    .Select(group => new SettlementPrintModel.DishTypeTotalPrintModel
                    {
                        DishTypeName = group.Key,
                        TotalAmount = group.Sum(entry => entry.ItemActualAmount).ToString()
                    }).ToList();
            }

            // These helpers receive the whole consumption data rather than only the first order.
            OrderAmountData = GetOrderAmountData(consumptionLogicData);
            OrderMemo = order.RemakStr;
            OrderPromoAmount = GetOrderPromoAmountData(consumptionLogicData);
            // PayableAmount is taken from PaidAmount, and ActualPaymentAmount below from
            // TotalActualAmount; both are formatted with ToNumberString.
            PayableAmount = order.PaidAmount.ToNumberString();

            PaymentAmountInfo = GetPayRecordData(consumptionLogicData);
            ActualPaymentAmount = order.TotalActualAmount.ToNumberString();
            PayPromoInfo = GetPayPromoData(consumptionLogicData);
            MemberInfoData = GetMemberData(consumptionLogicData);
            // Same format as BillTime.
            OpenOrderTime = order.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
            OpenOrderOperatorName = order.CreatedName;
            CommissionStaffName = order.WaiterName;
            OrderNo = order.SerialNumber;
            BrandNo = order.BrandNo;
            TakeNumber = order.SnackTakeNumber;
            // CreditOrderInfo is dereferenced without a null check, so a missing one throws here.
            // Its values are assigned as the strings they already are.
            CreditDetail = new CreditDetailPrintModel()
            {
                CustomerType = creditOrderInfo.CustomerType,
                CustomerName = creditOrderInfo.CustomerName,
                CreditAmount = creditOrderInfo.CreditAmount,
                PendingRepaymentAmount = creditOrderInfo.PendingRepaymentAmount,
                RemainAmount = creditOrderInfo.RemainAmount,
                Remark = creditOrderInfo.Remark
            };
        }

        /// <summary>
        /// Credit customer and amount values for the 挂账明细 section, held as ready-to-print strings
        /// with no formatting applied in this class.
        /// </summary>
        public class CreditDetailPrintModel
        {
            public string CustomerType { get; set; }
            public string CustomerName { get; set; }
            public string CreditAmount { get; set; }
            public string PendingRepaymentAmount { get; set; }
            public string RemainAmount { get; set; }
            public string Remark { get; set; }
        }

    }
}
