/*
 * Builds the print data for a table-change kitchen ticket from an order. Each property's
 * TicketItemParam attribute supplies its label, group, cell type, caption and sample value.
 * SetPrintModelData reads the PrintOrderModel held in PrintData and fills those properties as
 * display strings. OperatorName and PrintTime pass through to the base class, so code that reads
 * them there sees the same values.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.KitchenReceipt;

public class ChangeTablePrintModel : BasePrintModel
{
    [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "换台单", "")]
    [TicketItemStyle(0, 0, 2, 1, 0, 1)]
    public string TicketName { get; set; }

    [TicketItemParam(10200, "原桌台", "基础信息", TicketCellType.TitleValue, "原桌台：", "A1")]
    public string OriginalTable { get; set; }

    [TicketItemParam(10300, "目标桌台", "基础信息", TicketCellType.TitleValue, "目标桌台：", "A2")]
    public string TargetTable { get; set; }

    [TicketItemParam(10400, "流水号", "基础信息", TicketCellType.TitleValue, "流水号：", "ZT0001")]
    public string OrderFlowNo { get; set; }

    [TicketItemParam(10500, "人数", "基础信息", TicketCellType.TitleValue, "人数：", "10人")]
    public string PeopleNum { get; set; }

    [TicketItemParam(10600, "订单号", "基础信息", TicketCellType.TitleValue, "订单号：", "ZT0001")]
    public string OrderNo { get; set; }

    [TicketItemParam(100100, "菜品", "菜品信息", TicketCellType.Custom, "", "")]
    public List<DishGridPrintModel> DishItems { get; set; }

    [TicketItemParam(100200, "数量合计", "菜品信息", TicketCellType.Custom, "", "")]
    public string DishCountTotal { get; set; }

    [TicketItemParam(101000, "价格合计", "菜品信息", TicketCellType.Custom, "", "")]
    public string PriceTotal { get; set; }

    [TicketItemParam(20400, "整单备注", "菜品信息", TicketCellType.TitleValue, "整单备注：", "换个桌台")]
    public string Remark { get; set; }
    
    [TicketItemParam(40100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
    public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

    [TicketItemParam(40200, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:20:00")]
    public string PrintTime => base.PrintTime;

    [TicketItemParam(40300, "开单时间", "底部信息", TicketCellType.TitleValue, "开单时间：", "2025-08-20 14:50:00")]
    public string OrderCreateTime { get; set; }

    public override void SetPrintModelData()
    {
        // PrintData must be a PrintOrderModel here. With any other type the cast gives null and
        // the following member access throws.
        var orderModel = (PrintData as PrintOrderModel).OrderModel;
        var order = orderModel.Order;
        OriginalTable = order.ChangeTableExtraVm.OriTableName;
        TargetTable = order.DisplayTableName;
        // The count is stored with a trailing "人", so a party of 4 prints as "4人".
        PeopleNum = order.PeopleNum + "人";
        OrderNo =order.SerialNumber;
        OrderFlowNo =order.FlowNo;
        // The grid takes every order item through the base helper. The two totals below count only
        // items whose ItemType is Dish, so other item types can appear in the grid without adding
        // to the totals.
        DishItems = DishGridPrintModels(orderModel.OrderItems);
        // Quantities are summed, not rows, and printed with two decimals: items of 2 and 1.5 give
        // "3.50".
        DishCountTotal = orderModel.OrderItems.Where(c => c.ItemType == OrderDishItemType.Dish).Sum(c => c.ItemNum).ToString("F2");
        // Uses TotalOriginAmount, so the total is the original price before any change to the
        // amount. Two dishes of 38 and 12 print as "50.00".
        PriceTotal = orderModel.OrderItems.Where(c => c.ItemType == OrderDishItemType.Dish).Sum(c => c.TotalOriginAmount).ToString("F2");
        Remark = order.RemakStr;
        // The 24-hour HH pattern prints a 14:50 order as "14:50:00" rather than "02:50:00".
        OrderCreateTime = order.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
    }
}
