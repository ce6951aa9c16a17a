/*
 * Builds the kitchen notice ticket from an order. Property attributes give each cell's label and
 * sample value, and SetPrintModelData copies order header fields, a free-text message and the dish
 * list into those properties. The message is read from the PrintOrderModel wrapper itself rather
 * than from the order, so the printed text is whatever NoticeMsg holds on that wrapper. Dish rows
 * and the quantity and price totals are built the same way as on the other kitchen tickets, with
 * totals counting Dish-type items only.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.KitchenReceipt;

/// <summary>
/// 通知单
/// </summary>
public class NoticePrintModel : BasePrintModel
{
    /// <summary>
    /// 通知单
    /// </summary>
    [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "通知单", "")]
    [TicketItemStyle(0, 0, 2, 1, 0, 1)]
    public string TicketName { get; set; }

    /// <summary>
    /// 订单类型
    /// </summary>
    [TicketItemParam(10200, "订单类型", "基础信息", TicketCellType.Value, "订单类型：", "收银POS-堂食")]
    public string OrderType { get; set; }

    /// <summary>
    /// 桌台
    /// </summary>
    [TicketItemParam(10300, "桌台号", "基础信息", TicketCellType.TitleValue, "桌台号：", "A1")]
    public string TableNo { get; set; }

    /// <summary>
    /// 流水号
    /// </summary>
    [TicketItemParam(10320, "流水号", "基础信息", TicketCellType.TitleValue, "流水号：", "123456")]
    public string FlowNo { get; set; }

    /// <summary>
    /// 取餐号
    /// </summary>
    [TicketItemParam(10330, "取餐号", "基础信息", TicketCellType.TitleValue, "取餐号：", "123")]
    public string TakeNumber { get; set; }

    /// <summary>
    /// 牌号
    /// </summary>
    [TicketItemParam(10400, "牌号", "基础信息", TicketCellType.TitleValue, "牌号：", "456789")]
    public string BrandNo { get; set; }

    /// <summary>
    /// 人数
    /// </summary>
    [TicketItemParam(10500, "人数", "基础信息", TicketCellType.TitleValue, "人数：", "10人")]
    public string PeopleNum { get; set; }

    /// <summary>
    /// Value-only cell with no title label, filled from PrintOrderModel.NoticeMsg rather than from
    /// order data.
    /// </summary>
    [TicketItemParam(10600, "通知内容", "基础信息", TicketCellType.Value, value: "这是一条通知单")]
    public string NoticeMsg { get; set; }

    /// <summary>
    /// Grid rows produced by the base DishGridPrintModels helper from the full, unfiltered item
    /// list.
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
    /// 设置打印数据
    /// </summary>
    public override void SetPrintModelData()
    {
        // The wrapper gets its own variable because both its OrderModel and its NoticeMsg are
        // read. If PrintData is not a PrintOrderModel, this is null and the next line throws.
        var orderData = PrintData as PrintOrderModel;
        var orderModel = orderData.OrderModel;
        var orderInfo = orderModel.Order;

        // The order-type enum is turned into display text by GetDescription.
        OrderType = orderInfo.OrderType.GetDescription();
        TableNo = orderInfo.DisplayTableName;
        PeopleNum = $"{orderInfo.PeopleNum}人";
        FlowNo = orderInfo.FlowNo;
        BrandNo = orderInfo.BrandNo;
        // The take number comes from SnackTakeNumber and is printed as-is.
        TakeNumber = orderInfo.SnackTakeNumber;
        NoticeMsg = orderData.NoticeMsg;
        DishItems = DishGridPrintModels(orderModel.OrderItems);
        DishCountTotal = orderModel.OrderItems.Where(x => x.ItemType == Enums.OrderDishItemType.Dish).Sum(c => c.ItemNum).ToString("F2");
        // Sums TotalOriginAmount over Dish items only and formats it with two decimals, so amounts
        // 12.5 and 8 print as "20.50".
        PriceTotal = orderModel.OrderItems.Where(x => x.ItemType == Enums.OrderDishItemType.Dish).Sum(c => c.TotalOriginAmount).ToString("F2");
    }
}
