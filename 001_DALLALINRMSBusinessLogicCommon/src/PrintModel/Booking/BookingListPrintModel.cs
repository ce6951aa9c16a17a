/*
 * Describes the booking-list ticket. Each printable property carries a TicketItemParam with a
 * numeric code, a label, a group name, a cell type, a title and a sample value. The per-booking
 * rows are held as a list of BookingOrderItemPrintModel. SetPrintModelData must run after
 * PrintData has been set on the base class; it copies the header fields and the row list from that
 * object into this instance.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.Booking
{
    /// <summary>
    /// 预订列表打印模型
    /// </summary>
    public class BookingListPrintModel : BasePrintModel
    {
        [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "预订列表", "")]
        [TicketItemStyle(0, 0, 2, 1, 0, 1)]
        public string TicketName { get; set; }

        [TicketItemParam(10200, "预订日期", "基础信息", TicketCellType.TitleValue, "预订日期：", "2025-08-29")]
        public string BookingTime { get; set; }

        [TicketItemParam(10300, "预订单数", "基础信息", TicketCellType.TitleValue, "预订单数：", "3")]
        public string BookingOrderCount { get; set; }

        [TicketItemParam(20100, "预订明细", "菜品信息", TicketCellType.Custom, "", "")]
        public List<BookingOrderItemPrintModel> OrderItems { get; set; }

        [TicketItemParam(40100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
        public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

        [TicketItemParam(40200, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
        public new string PrintTime => base.PrintTime;

        [TicketItemParam(40300, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
        public string CustomText { get; set; }

        public override void SetPrintModelData()
        {
            // The type pattern fails for a null PrintData as well as for any other type, so both
            // cases reach the exception below.
            if (PrintData is BookingListPrintModel printData)
            {
                TicketName = printData.TicketName;
                BookingTime = printData.BookingTime;
                BookingOrderCount = printData.BookingOrderCount;
                // The list reference is shared with the source object, not copied, so later
                // changes to that list show in both. OperatorName and CustomText are not touched
                // here and keep whatever this instance already holds.
                OrderItems = printData.OrderItems;
            }
            else
            {
                throw new Exception("预订列表打印对象异常");
            }
        }
    }

    /// <summary>
    /// 预订列表明细打印模型
    /// </summary>
    public class BookingOrderItemPrintModel
    {
        /// <summary>
        /// 简要信息
        /// </summary>
        public string BaseInfo { get; set; }

        /// <summary>
        /// 预订状态
        /// </summary>
        public string BookingStatus { get; set; }

        /// <summary>
        /// 预订类型
        /// </summary>
        public string BookingTypeDesc { get; set; }

        /// <summary>
        /// 桌台代号（用于打印）
        /// </summary>
        public string BookingTableNames { get; set; }

        /// <summary>
        /// 备用桌台
        /// </summary>
        public string BackupTables { get; set; }

        /// <summary>
        /// 桌台预计消费金额
        /// </summary>
        public string TableStandardAmountDesc { get; set; }

        /// <summary>
        /// 金额（预订金/退订金等）
        /// </summary>
        public string DepositAmount { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 预订来源客户端名称
        /// </summary>
        public string TerminalTypeDesc { get; set; }
    }
}
