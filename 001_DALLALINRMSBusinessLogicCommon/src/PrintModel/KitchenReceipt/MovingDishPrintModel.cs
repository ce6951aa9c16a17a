/*
 * Builds the moved-dish kitchen ticket. The attribute on each property describes a labelled ticket
 * cell, and SetPrintModelData fills those properties from the order carried in PrintData. The
 * origin table comes from the first order item's extra data, and the target table comes from the
 * order header. The item list becomes grid rows and two totals that count only Dish-type items.
 * Operator name and print time are not stored here; they forward to BasePrintModel, so they show
 * whatever the base already holds.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.KitchenReceipt;

/// <summary>
/// 移菜单
/// </summary>
public class MovingDishPrintModel : BasePrintModel
{
    /// <summary>
    /// 移菜单
    /// </summary>
    [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "移菜单", "")]
    [TicketItemStyle(0, 0, 2, 1, 0, 1)]
    public string TicketName { get; set; }

    /// <summary>
    /// 原桌台
    /// </summary>
    [TicketItemParam(10200, "原桌台", "基础信息", TicketCellType.TitleValue, "原桌台：", "A1")]
    public string OriginalTable { get; set; }

    /// <summary>
    /// 目标桌台
    /// </summary>
    [TicketItemParam(10300, "目标桌台", "基础信息", TicketCellType.TitleValue, "目标桌台：", "A2")]
    public string TargetTable { get; set; }

    /// <summary>
    /// 流水号
    /// </summary>
    [TicketItemParam(10400, "流水号", "基础信息", TicketCellType.TitleValue, "流水号：", "ZT0001")]
    public string OrderFlowNo { get; set; }

    /// <summary>
    /// 人数
    /// </summary>
    [TicketItemParam(10500, "人数", "基础信息", TicketCellType.TitleValue, "人数：", "10人")]
    public string PeopleNum { get; set; }

    /// <summary>
    /// 单号
    /// </summary>
    [TicketItemParam(10600, "订单号", "基础信息", TicketCellType.TitleValue, "订单号：", "ZT0001")]
    public string OrderNo { get; set; }

    /// <summary>
    /// Grid rows for the ticket, built by the base DishGridPrintModels helper from the whole
    /// OrderItems list, without the Dish-only filter that the totals apply.
    /// </summary>
    [TicketItemParam(100100, "菜品", "菜品信息", TicketCellType.Custom)]
    public List<DishGridPrintModel> DishItems { get; set; }

    /// <summary>
    /// 数量合计
    /// </summary>
    [TicketItemParam(100200, "数量合计", "菜品信息", TicketCellType.Custom)]
    public string DishCountTotal { get; set; }

    /// <summary>
    /// 价格合计
    /// </summary>
    [TicketItemParam(101000, "价格合计", "菜品信息", TicketCellType.Custom)]
    public string PriceTotal { get; set; }

    /// <summary>
    /// Whole-order remark, filled from the order's RemakStr field.
    /// </summary>
    [TicketItemParam(20400, "整单备注", "菜品信息", TicketCellType.TitleValue, "整单备注：", "换个桌台")]
    public string Remark { get; set; }

    /// <summary>
    /// 操作员
    /// </summary>
    [TicketItemParam(40100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
    public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

    /// <summary>
    /// 打印时间
    /// </summary>
    [TicketItemParam(40200, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:20:00")]
    public new string PrintTime => base.PrintTime;

    /// <summary>
    ///  开单时间
    /// </summary>
    [TicketItemParam(40300, "开单时间", "底部信息", TicketCellType.TitleValue, "开单时间：", "2025-08-20 14:50:00")]
    public string OrderCreateTime { get; set; }

    /// <summary>
    /// 设置打印数据
    /// </summary>
    public override void SetPrintModelData()
    {
        // PrintData must be a PrintOrderModel. With any other type the as-cast yields null and the
        // OrderModel access throws.
        var orderModel = (PrintData as PrintOrderModel).OrderModel;
        var orderInfo = orderModel.Order;
        // Only the first order item's ST_FromTable is read, and it is printed as the origin for
        // the entire ticket, so OrderItems must not be empty.
        OriginalTable = orderModel.OrderItems.FirstOrDefault().BizExtraVm.ST_FromTable;
        TargetTable = orderInfo.DisplayTableName;
        // The count gets a 人 suffix, so 4 prints as "4人".
        PeopleNum = $"{orderInfo.PeopleNum}人";
        OrderNo = orderInfo.SerialNumber;
        OrderFlowNo = orderInfo.FlowNo;

        DishItems = DishGridPrintModels(orderModel.OrderItems);
        // Only Dish items are counted. Quantities 2 and 1.5 plus one non-dish item give "3.50",
        // and no dish items give "0.00". F2 formatting follows the current culture's decimal
        // separator.
        DishCountTotal = orderModel.OrderItems.Where(x => x.ItemType == Enums.OrderDishItemType.Dish).Sum(c => c.ItemNum).ToString("F2");
        PriceTotal = orderModel.OrderItems.Where(x => x.ItemType == Enums.OrderDishItemType.Dish).Sum(c => c.TotalOriginAmount).ToString("F2");
        Remark = orderInfo.RemakStr;
        OrderCreateTime = orderInfo.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
    }


}
