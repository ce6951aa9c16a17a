/*
 * Holds the data for a single booking ticket: booking number, time, diner and table counts,
 * customer and table details, refund fields, pre-ordered dishes, payment records and footer
 * fields. Properties tagged with TicketItemParam give each printable item a numeric code, label,
 * group, cell type and sample value; OrderItems and DepositAmount carry no such tag.
 * SetPrintModelData reads a BookingPrintModel from PrintData, copies its values across and then
 * builds the dish grid from the copied order items.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.Booking
{
    /// <summary>
    /// 预订单小票打印模型
    /// </summary>
    public class BookingPrintModel : BasePrintModel
    {
        [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "预订单", "")]
        [TicketItemStyle(0, 0, 2, 1, 0, 1)]
        public string TicketName { get; set; }

        [TicketItemParam(10200, "门店名称", "基础信息", TicketCellType.Value, "", "门店")]
        public string OrgName { get; set; }

        [TicketItemParam(10300, "预订单号", "基础信息", TicketCellType.TitleValue, "预订单号：", "231454890001")]
        public string SerialNumber { get; set; }

        [TicketItemParam(10400, "预订用餐时间", "基础信息", TicketCellType.TitleValue, "预订用餐时间：", "2025-08-29 星期五(七月初六) 15:00")]
        public string BookingTimeDesc { get; set; }

        [TicketItemParam(10500, "预订人数", "基础信息", TicketCellType.TitleValue, "预订人数：", "4人")]
        public string DinerCount { get; set; }

        [TicketItemParam(10600, "预订桌数", "基础信息", TicketCellType.TitleValue, "预订桌数：", "1桌")]
        public string BookingTableCount { get; set; }

        [TicketItemParam(10700, "顾客姓名", "基础信息", TicketCellType.TitleValue, "顾客姓名：", "顾客A")]
        public string CustomerName { get; set; }

        [TicketItemParam(10800, "手机号", "基础信息", TicketCellType.TitleValue, "手机号：", "138****0000")]
        public string CustomerPhone { get; set; }

        [TicketItemParam(10900, "桌台信息", "基础信息", TicketCellType.TitleValue, "桌台信息：", "大厅(桌1、桌2)；包厢(桌1)")]
        public string BookingTableNames { get; set; }

        [TicketItemParam(11000, "预订备注", "基础信息", TicketCellType.TitleValue, "预订备注：", "顾客预订备注")]
        public string Remark { get; set; }

        [TicketItemParam(11100, "创建时间", "基础信息", TicketCellType.TitleValue, "创建时间：", "2025-08-29 14:00:00")]
        public string CreateOn { get; set; } 

        [TicketItemParam(11200, "退订时间", "基础信息", TicketCellType.TitleValue, "退订时间：", "2025-08-29 18:00:00")]
        public string RefundTime { get; set; }

        [TicketItemParam(11300, "退订原因", "基础信息", TicketCellType.TitleValue, "退订原因：", "顾客取消预订")]
        public string RefundReason { get; set; }

        /// <summary>
        /// Not copied from the source object; SetPrintModelData rebuilds it from OrderItems each
        /// time it runs.
        /// </summary>
        [TicketItemParam(100100, "预点菜品", "菜品信息", TicketCellType.Custom, "", "")]
        public List<DishGridPrintModel> DishItems { get; set; }

        /// <summary>
        /// Untagged source rows that SetPrintModelData feeds into DishItems.
        /// </summary>
        public List<OrderItemData> OrderItems { get; set; }

        [TicketItemParam(20300, "整单备注", "菜品信息", TicketCellType.TitleValue, "整单备注：", "这是整单备注")]
        public string OrderMemo { get; set; }

        [TicketItemParam(30100, "预订金", "结算信息", TicketCellType.Custom, "", "")]
        public List<PaymentRecord> PayRecords { get; set; }

        /// <summary>
        /// Copied in SetPrintModelData but carries no TicketItemParam.
        /// </summary>
        public string DepositAmount { get; set; }

        [TicketItemParam(40100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
        public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

        [TicketItemParam(40200, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
        public new string PrintTime => base.PrintTime;

        [TicketItemParam(40300, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
        public string CustomText { get; set; }

        public override void SetPrintModelData()
        {
            // The as cast yields null when PrintData is null or not a BookingPrintModel, and the
            // member access on the next line then throws NullReferenceException. TicketName and
            // CustomText are not copied.
            var printData = PrintData as BookingPrintModel;
            OrgName = printData.OrgName;
            SerialNumber = printData.SerialNumber;
            BookingTimeDesc = printData.BookingTimeDesc;
            DinerCount = printData.DinerCount;
            BookingTableCount = printData.BookingTableCount;
            CustomerName = printData.CustomerName;
            CustomerPhone = printData.CustomerPhone;
            BookingTableNames = printData.BookingTableNames;
            Remark = printData.Remark;
            CreateOn = printData.CreateOn;
            OrderItems = printData.OrderItems;
            OrderMemo = printData.OrderMemo;
            DepositAmount = printData.DepositAmount;
            OperatorName = printData.OperatorName;
            PayRecords = printData.PayRecords;
            RefundTime = printData.RefundTime;
            RefundReason = printData.RefundReason;
            // Must come after OrderItems is assigned above, because it reads this instance's
            // property rather than printData; moved earlier, it would build the grid from whatever
            // list this instance held before.
            DishItems = DishGridPrintModels(OrderItems);
        }
    }
}
