/*
 * Holds the fields of a table bill ticket and fills them from a placed order. Each property
 * carries a TicketItemParam attribute with a number, a label, a cell type, optional title text, a
 * sample default and one of three group names (基础信息, 菜品信息, 底部信息), and the ticket name also has a
 * TicketItemStyle. SetPrintModelData reads the order from the inherited PrintData and writes each
 * field, calling inherited helpers for member info, the dish grid, order amounts, service fees and
 * promotions. OperatorName and PrintTime are redeclared with new so they can carry their own
 * attributes, while they still read and write the base class values; PrintTime is read-only here.
 */
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel;

 /// <summary>
/// 桌台账单打印数据模型
/// </summary>
public class TableBillPrintModel : BasePrintModel
{
    
    /// <summary>
    /// 票据名称
    /// </summary>
    [TicketItemParam(100, "票据名称", TicketCellType.Title, titleCol: "留台单",
        outerCls: "基础信息")]
    [TicketItemStyle(0, 0, 2, 1, 0, 1)]
    public string? TicketName { get; set; }


    /// <summary>
    /// 门店名称
    /// </summary>
    [TicketItemParam(200, "门店名称", outerCls: "基础信息", defaultValue: "门店名称")]
    public string? OrgName { get; set; }

    /// <summary>
    /// 桌号
    /// </summary>
    [TicketItemParam(300, "桌号", TicketCellType.TitleValue, titleCol: "桌号：", defaultValue: "A1",
        outerCls: "基础信息")]
    public string? TableNo { get; set; }

    /// <summary>
    /// 流水号
    /// </summary>
    [TicketItemParam(400, "流水号", TicketCellType.TitleValue, titleCol: "流水号：", defaultValue: "123456",
        outerCls: "基础信息")]
    public string? FlowNo { get; set; }

    /// <summary>
    /// 取餐号
    /// </summary>
    [TicketItemParam(500, "取餐号", TicketCellType.TitleValue, titleCol: "取餐号：", defaultValue: "123",
        outerCls: "基础信息")]
    public string? TakeNumber { get; set; }

    /// <summary>
    /// 牌号
    /// </summary>
    [TicketItemParam(550, "牌号", TicketCellType.TitleValue, titleCol: "牌号：", defaultValue: "456789",
        outerCls: "基础信息")]
    public string? BrandNo { get; set; }
    
    /// <summary>
    /// 订单号
    /// </summary>
    [TicketItemParam(600, "订单号", TicketCellType.TitleValue, titleCol: "订单号：", defaultValue: "123456",
        outerCls: "基础信息")]
    public string? OrderNo { get; set; }

    /// <summary>
    /// 人数
    /// </summary>
    [TicketItemParam(700, "人数", TicketCellType.TitleValue, titleCol: "人数：", defaultValue: "12",
        outerCls: "基础信息")]
    public string? PeopleNum { get; set; }

    /// <summary>
    /// 桌台备注
    /// </summary>
    [TicketItemParam(750, "桌台备注", TicketCellType.TitleValue, titleCol: "桌台备注：", defaultValue: "这是桌台备注",
        outerCls: "基础信息")]
    public string? TableMemo { get; set; }

    /// <summary>
    /// 订单类型
    /// </summary>
    [TicketItemParam(800, "订单类型", TicketCellType.TitleValue, titleCol: "订单类型：", defaultValue: "扫码点餐",
        outerCls: "基础信息")]
    public string? OrderType { get; set; }

    /// <summary>
    /// 会员信息
    /// </summary>
    [TicketItemParam(100000, "会员信息", TicketCellType.Custom, defaultValue: "",
        outerCls: "基础信息")]
    public MemberInfo? MemberInfoData { get; set; }

    /// <summary>
    /// 菜品信息
    /// </summary>
    [TicketItemParam(100100, "菜品", TicketCellType.Custom,defaultValue: "",
        outerCls: "菜品信息")]
    public List<DishGridPrintModel>? DishItems { get; set; }

    /// <summary>
    /// 数量合计
    /// </summary>
    [TicketItemParam(100200, "数量合计", TicketCellType.Custom,defaultValue: "",
        outerCls: "菜品信息")]
    public string? DishCountTotal { get; set; }

    /// <summary>
    /// 订单金额
    /// </summary>
    [TicketItemParam(100300, "订单金额", TicketCellType.Custom,defaultValue: "",
        outerCls: "菜品信息")]
    public List<OrderAmountPrintModel>? OrderAmountData { get; set; }

    /// <summary>
    /// 整单备注
    /// </summary>
    [TicketItemParam(1000, "整单备注", TicketCellType.TitleValue, titleCol: "整单备注：", defaultValue: "这是整单备注",outerCls:"菜品信息")]
    public string? OrderMemo { get; set; }

    /// <summary>
    /// 菜品原价
    /// </summary>
    [TicketItemParam(100400, "菜品原价", TicketCellType.Custom,defaultValue: "",outerCls:"菜品信息")]
    public string? DishOriginAmount { get; set; }

    /// <summary>
    /// 优惠金额
    /// </summary>
    [TicketItemParam(100500, "优惠金额", TicketCellType.Custom,defaultValue: "",outerCls:"菜品信息")]
    public List<OrderPromoPrintModel>? OrderPromoAmount { get; set; }

    /// <summary>
    /// 应付金额
    /// </summary>
    [TicketItemParam(100600, "应付金额", TicketCellType.Custom,defaultValue: "",outerCls:"菜品信息")]
    public string? PayableAmount { get; set; }

    /// <summary>
    /// 服务费
    /// </summary>
    [TicketItemParam(100700, "服务费", TicketCellType.Custom,defaultValue: "",outerCls:"菜品信息")]
    public List<ServiceFeetPrintModel>? ServiceAmount { get; set; }
    
    
    /// <summary>
    /// 操作员
    /// </summary>
    [TicketItemParam(1100, "操作员", TicketCellType.TitleValue, titleCol: "操作员：", defaultValue: "张三",outerCls:"底部信息")]
    public new string? OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

    /// <summary>
    /// 开单人
    /// </summary>
    [TicketItemParam(1200, "开单人", TicketCellType.TitleValue, titleCol: "开单人：", defaultValue: "李四",outerCls:"底部信息")]
    public string? OpenOrderOperatorName { get; set; }

    /// <summary>
    /// 开单时间
    /// </summary>
    [TicketItemParam(1300, "开单时间", TicketCellType.TitleValue, titleCol: "开单时间：", defaultValue: "2025-08-20 18:30:33",outerCls:"底部信息")]
    public string? OpenOrderTime { get; set; }

    /// <summary>
    /// 打印时间
    /// </summary>
    [TicketItemParam(1400, "打印时间", TicketCellType.TitleValue, titleCol: "打印时间：", defaultValue: "2025-08-20 18:50:33",outerCls:"底部信息")]
    public new string? PrintTime => base.PrintTime;

    /// <summary>
    /// 自定义文本
    /// </summary>
    [TicketItemParam(1500, "自定义文本", TicketCellType.Title, titleCol: "自定义文本：", defaultValue: "",outerCls:"底部信息")]
    public string? CustomText { get; set; }

    /// <inheritdoc />
    public override void SetPrintModelData()
    {
        // PrintData must be a PrintOrderModel: for any other type the as cast yields null, and the
        // null-forgiving dereference on the next line throws a NullReferenceException instead of
        // leaving the fields empty.
        var printOrderModel = PrintData as PrintOrderModel;
        // OrderModel supplies both the order header, used for most text fields, and the OrderItems
        // list, used for the dish grid and the totals.
        var orderModel = printOrderModel!.OrderModel;
        // The same logic object is passed to the member, order-amount and promotion helpers, so
        // those three sections come from one source. Service fees take the order model instead.
        var logic = printOrderModel.Logic;
        // Most fields are plain copies of order values. PeopleNum appends 人 to the count, so 4
        // becomes 4人, and the open time is formatted as year-month-day with a 24-hour clock and
        // seconds.
        var order = orderModel.Order;
        
        // 桌号
        TableNo = order.DisplayTableName;

        // 会员信息
        MemberInfoData = GetMemberData(logic);

        // 订单类型
        OrderType = order.OrderType.GetDescription();

        // 人数
        PeopleNum = order.PeopleNum + "人";

        // 桌台备注
        TableMemo = order.TableRemark;

        // 门店名称
        OrgName= order.ShopName;
        
        // 订单号
        OrderNo = order.SerialNumber;

        // 流水号
        FlowNo = order.FlowNo;

        // 取餐号
        TakeNumber = order.SnackTakeNumber;
        
        // 菜品数据
        DishItems = DishGridPrintModels(orderModel.OrderItems);

        // 开单时间
        OpenOrderTime = order.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
        
        // 开单人
        OpenOrderOperatorName = order.CreatedName;
        
        // 应付金额
        PayableAmount = order.TotalActualAmount.ToNumberString();

        // 菜品合计
        var dishItems = orderModel.OrderItems.Where(a => a.ItemType == OrderDishItemType.Dish).ToList();
        // Only items whose ItemType is Dish count toward the totals, while the dish grid above is
        // built from every order item. Example: dishes with ItemNum 2 and 1 plus one non-dish line
        // of 3 give a count total from 3, not 6. With no dish items, DishCountTotal is skipped and
        // keeps its earlier value, which is null on a new instance. DishOriginAmount is still set
        // in that case, because Sum over an empty list yields zero, which is then passed to
        // ToNumberString.
        if (dishItems.Count > 0)
        {
            // 数量合计
            DishCountTotal = dishItems.Sum(a => a.ItemNum).ToNumberString();
        }
        
        // 菜品原价
        DishOriginAmount = dishItems.Sum(a => a.TotalOriginAmount).ToNumberString();
        
        // 整单备注
        OrderMemo = order.RemakStr;
        
        // 订单金额
        OrderAmountData = GetOrderAmountData(logic);

        // 服务费
        ServiceAmount = GetServiceAmountData(orderModel);

        // 优惠金额
        OrderPromoAmount = GetOrderPromoAmountData(logic);
        
        // 牌号
        BrandNo = orderModel.Order.BrandNo;
        
    }
}
