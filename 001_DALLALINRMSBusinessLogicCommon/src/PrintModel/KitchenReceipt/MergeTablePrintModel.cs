/*
 * Holds the fields printed on a table-merge ticket. Unlike the table-change ticket,
 * SetPrintModelData reads nothing from an order. It copies the table, flow-number, head-count,
 * order-number and creation-time strings from another MergeTablePrintModel passed in through
 * PrintData, so the values must already be formatted when they reach it.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.KitchenReceipt;

public class MergeTablePrintModel : BasePrintModel
{
    [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "合台单", "")]
    [TicketItemStyle(0, 0, 2, 1, 0, 1)]
    public string TicketName { get; set; }

    [TicketItemParam(10200, "原桌台", "基础信息", TicketCellType.TitleValue, "原桌台：", "A1")]
    public string OriginalTable { get; set; }

    [TicketItemParam(10300, "目标桌台", "基础信息", TicketCellType.TitleValue, "目标桌台：", "A2")]
    public string TargetTable { get; set; }

    [TicketItemParam(10400, "合台后流水号", "基础信息", TicketCellType.TitleValue, "合台后流水号：", "ZT0001")]
    public string OrderFlowNo { get; set; }

    [TicketItemParam(10500, "合台后人数", "基础信息", TicketCellType.TitleValue, "合台后人数：", "10人")]
    public string PeopleNum { get; set; }

    [TicketItemParam(10600, "合台后订单号", "基础信息", TicketCellType.TitleValue, "合台后订单号：", "ZT0001")]
    public string OrderNo { get; set; }
    
    /// <summary>
    /// Declared with new but backed by the base property, so a value set here is also the one the
    /// base class holds.
    /// </summary>
    [TicketItemParam(40100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
    public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

    [TicketItemParam(40200, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:20:00")]
    public string PrintTime => base.PrintTime;

    [TicketItemParam(40300, "开单时间", "底部信息", TicketCellType.TitleValue, "开单时间：", "2025-08-20 14:50:00")]
    public string OrderCreateTime { get; set; }

    public override void SetPrintModelData()
    {
        // The source must itself be a MergeTablePrintModel. Any other type gives null, and the
        // first property read then throws.
        var model = PrintData as MergeTablePrintModel;
        OriginalTable = model.OriginalTable;
        TargetTable = model.TargetTable;
        OrderFlowNo = model.OrderFlowNo;
        PeopleNum = model.PeopleNum;
        OrderNo = model.OrderNo;
        OrderCreateTime = model.OrderCreateTime;
    }
}
