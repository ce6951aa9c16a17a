/*
 * Builds the urge-dish kitchen ticket from an order. SetPrintModelData reads the PrintOrderModel
 * in PrintData and copies the order's header fields. It then passes every order item to
 * DishGridPrintModels for the dish grid and sums only dish-type items for the quantity and price
 * totals. Totals become two-decimal strings and the creation time a fixed pattern, so every ticket
 * value is text.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.KitchenReceipt;

/// <summary>
/// 催菜打印模型
/// </summary>
public class UrgeDishPrintModel : BasePrintModel
{
    [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "催菜单")]
    [TicketItemStyle(0, 0, 2, 1, 0, 1)]
    public string TicketName { get; set; }

    [TicketItemParam(10200, "订单类型", "基础信息", TicketCellType.Value, "订单类型：", "收银POS-堂食")]
    public string OrderType { get; set; }

    [TicketItemParam(10300, "桌台号", "基础信息", TicketCellType.TitleValue, "桌台号：", "A1")]
    public string TableNo { get; set; }
    
    [TicketItemParam(10320, "流水号", "基础信息", TicketCellType.TitleValue, "流水号：", "123456")]
    public string FlowNo { get; set; }
    
    [TicketItemParam(10330, "取餐号", "基础信息", TicketCellType.TitleValue, "取餐号：", "123")]
    public string TakeNumber { get; set; }

    [TicketItemParam(10400, "牌号", "基础信息", TicketCellType.TitleValue, "牌号：", "456789")]
    public string BrandNo { get; set; }

    [TicketItemParam(10500, "人数", "基础信息", TicketCellType.TitleValue, "人数：", "10人")]
    public string PeopleNum { get; set; }

    [TicketItemParam(10600, "订单号", "基础信息", TicketCellType.TitleValue, "订单号：", "ZT0001")]
    public string OrderNo { get; set; }

    [TicketItemParam(100100, "菜品", "菜品信息", TicketCellType.Custom)]
    public List<DishGridPrintModel> DishItems { get; set; }

    [TicketItemParam(100200, "数量合计", "菜品信息", TicketCellType.Custom)]
    public string DishCountTotal { get; set; }

    [TicketItemParam(101000, "价格合计", "菜品信息", TicketCellType.Custom)]
    public string PriceTotal { get; set; }

    [TicketItemParam(20400, "整单备注", "菜品信息", TicketCellType.TitleValue, "整单备注：", "换个桌台")]
    public string Remark { get; set; }

    [TicketItemParam(40100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
    public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

    [TicketItemParam(40200, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:20:00")]
    public new string PrintTime => base.PrintTime;

    [TicketItemParam(40300, "开单时间", "底部信息", TicketCellType.TitleValue, "开单时间：", "2025-08-20 14:50:00")]
    public string OrderCreateTime { get; set; }

    /// <summary>
    /// PrintData must be a PrintOrderModel whose OrderModel and Order are set; otherwise the as
    /// cast or a later member access throws NullReferenceException.
    /// </summary>
    public override void SetPrintModelData()
    {
        var orderModel = (PrintData as PrintOrderModel).OrderModel;
        var orderData = orderModel.Order;

        OrderType = orderData.OrderType.GetDescription();
        TableNo = orderData.DisplayTableName;
        // The head count is joined with the unit character, e.g. 4 gives "4人".
        PeopleNum = orderData.PeopleNum + "人";
        OrderNo = orderData.SerialNumber;
        FlowNo=orderData.FlowNo;
        BrandNo=orderData.BrandNo;
        TakeNumber=orderData.SnackTakeNumber;

        // The grid receives all order items unfiltered, while the totals below count only items
        // whose ItemType is Dish.
        DishItems = DishGridPrintModels(orderModel.OrderItems);

        // For example, dish items with ItemNum 2 and 3 give "5.00"; non-dish items add nothing,
        // and an order with no dish items gives "0.00".
        DishCountTotal = orderModel.OrderItems.Where(x => x.ItemType == OrderDishItemType.Dish).Sum(c => c.ItemNum)
            .ToString("F2");
        
        // The total uses TotalOriginAmount, so two dish items of 28 and 12 print "40.00"; an empty
        // dish set prints "0.00".
        PriceTotal = orderModel.OrderItems.Where(x => x.ItemType == OrderDishItemType.Dish)
            .Sum(c => c.TotalOriginAmount).ToString("F2");

        Remark = orderData.RemakStr;
        // HH is the 24-hour clock, so an afternoon order prints as 14:05:00 rather than 02:05:00.
        OrderCreateTime = orderData.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
    }
}
