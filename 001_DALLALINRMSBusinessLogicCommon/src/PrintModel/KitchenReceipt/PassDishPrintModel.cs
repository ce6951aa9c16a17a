/*
 * Builds the dish-passing kitchen ticket, whose footer carries the order number, open time and a
 * print-scheme name as well as operator and print time. SetPrintModelData reads the order inside
 * PrintData and copies its header fields (type, plate, table, take, flow and serial numbers,
 * people count) into the ticket properties. It then builds the dish grid and the Dish-only
 * quantity and price totals, and formats the creation time. Operator name and print time forward
 * to BasePrintModel instead of having their own storage.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.KitchenReceipt;

/// <summary>
/// 传菜单
/// </summary>
public class PassDishPrintModel : BasePrintModel
{
    /// <summary>
    /// 传菜单
    /// </summary>
    [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "传菜单", "")]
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
    /// Grid rows built by the base DishGridPrintModels helper from every order item, including
    /// items the totals leave out.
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
    ///  开单时间
    /// </summary>
    [TicketItemParam(40300, "开单时间", "底部信息", TicketCellType.TitleValue, "开单时间：", "2025-08-20 14:50:00")]
    public string OrderCreateTime { get; set; }

    /// <summary>
    /// 订单号
    /// </summary>
    [TicketItemParam(40400, "订单号", "底部信息", TicketCellType.TitleValue, "订单号：", "ZT0001")]
    public string OrderNo { get; set; }

    /// <summary>
    /// 打印方案名称
    /// </summary>
    [TicketItemParam(40500, "打印方案名称", "底部信息", TicketCellType.Value, value: "后厨打印方案")]
    public string TicketPortName { get; set; }

    /// <summary>
    /// 设置打印数据
    /// </summary>
    public override void SetPrintModelData()
    {
        // PrintData must be a PrintOrderModel. Otherwise the as-cast gives null and the OrderModel
        // access throws before any property is set.
        var orderData = (PrintData as PrintOrderModel).OrderModel;
        var orderInfo = orderData.Order;

        // Display text for the order-type enum, obtained through GetDescription.
        OrderType = orderInfo.OrderType.GetDescription();
        // BrandNo is assigned the order's plate number here.
        BrandNo = orderInfo.BrandNo;
        // The people count is printed with a 人 suffix, so 6 becomes "6人".
        PeopleNum = $"{orderInfo.PeopleNum}人";
        // The footer order number comes from SerialNumber, while FlowNo below holds the separate
        // flow number.
        OrderNo = orderInfo.SerialNumber;
        TakeNumber = orderInfo.SnackTakeNumber;
        FlowNo = orderInfo.FlowNo;
        // TableNo is assigned here from the display table name.
        TableNo = orderInfo.DisplayTableName;
        DishItems = DishGridPrintModels(orderData.OrderItems);
        // Quantity total over Dish-type items only, formatted to two decimals; 1 and 2.5 give
        // "3.50", and an empty list gives "0.00".
        DishCountTotal = orderData.OrderItems.Where(x => x.ItemType == Enums.OrderDishItemType.Dish).Sum(c => c.ItemNum).ToString("F2");
        // Price total uses each Dish item's TotalOriginAmount, so it shows original amounts summed
        // with the same two-decimal format.
        PriceTotal = orderData.OrderItems.Where(x => x.ItemType == Enums.OrderDishItemType.Dish).Sum(c => c.TotalOriginAmount).ToString("F2");
        // Creation time uses a 24-hour clock with seconds and no time-zone marker.
        OrderCreateTime = orderInfo.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
    }
}
