/*
 * Holds the fields of a takeout kitchen ticket and fills them from a third-party delivery order.
 * Properties are tagged with TicketItemParam in three groups (基础信息, 菜品信息, 底部信息), and the header
 * ones also carry TicketItemStyle alignment and font size. SetPrintModelData reads the order and
 * its ThirdOrderExtraVm from the inherited PrintData and builds the platform pickup number and the
 * expected delivery text. It then fills the dish grid through the inherited DishGridPrintModels
 * helper, sums quantities and prices, and takes the scheme name from TicketOutVModel. OperatorName
 * and PrintTime are redeclared with new to attach attributes while still using the base class
 * values.
 */
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel;

/// <summary>
/// 外卖厨分单打印数据模型
/// </summary>
public class TakeoutKitchenPrintModel : BasePrintModel
{
    /// <summary>
    /// 票据名称
    /// </summary>
    [TicketItemParam(10100, "票据名称", TicketCellType.Title, titleCol: "外卖厨分单",
        outerCls: "基础信息")]
    [TicketItemStyle(align: 1, fontSize: 1)]
    public string? TicketName { get; set; }


    /// <summary>
    /// 平台取餐号
    /// </summary>
    [TicketItemParam(10200, "平台取餐号", TicketCellType.Value, titleCol: "", defaultValue: "美团#1",
        outerCls: "基础信息")]
    [TicketItemStyle(align: 1, fontSize:2)]
    public string? PlatformTakeNumber { get; set; }

    /// <summary>
    /// 流水号
    /// </summary>
    [TicketItemParam(10300, "流水号", TicketCellType.TitleValue, titleCol: "流水号：", defaultValue: "123456",
        outerCls: "基础信息")]
    public string? SerialNumber { get; set; }

    /// <summary>
    /// 送达时间
    /// </summary>
    [TicketItemParam(10400, "送达时间", TicketCellType.TitleValue, titleCol: "期望", defaultValue: "【xxx】送达",
        outerCls: "基础信息")]
    [TicketItemStyle(align: 1, fontSize:1)]
    public string? DeliveryTime { get; set; }

    /// <summary>
    /// 顾客标签
    /// </summary>
    [TicketItemParam(10600, "顾客标签", TicketCellType.Value, titleCol: "", defaultValue: "【美团外卖首单】、【收藏门店】",
        outerCls: "基础信息")]
    [TicketItemStyle(align: 1, fontSize:1)]
    public TakeoutPrintModel.DeliveryInfo? CustomerTag { get; set; }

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
    /// 价格合计
    /// </summary>
    [TicketItemParam(101000, "价格合计", TicketCellType.Custom,defaultValue: "",
        outerCls: "菜品信息")]
    public string? PriceTotal { get; set; }

    /// <summary>
    /// 整单备注
    /// </summary>
    [TicketItemParam(20400, "整单备注", TicketCellType.TitleValue, titleCol: "整单备注：", defaultValue: "这是整单备注",outerCls:"菜品信息")]
    public string? OrderMemo { get; set; }

    /// <summary>
    /// 操作员
    /// </summary>
    [TicketItemParam(30100, "操作员", TicketCellType.TitleValue, titleCol: "操作员：", defaultValue: "张三",outerCls:"底部信息")]
    public new string? OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

    /// <summary>
    /// 下单时间
    /// </summary>
    [TicketItemParam(30200, "下单时间", TicketCellType.TitleValue, titleCol: "下单时间：", defaultValue: "2025-08-20 18:30:33",outerCls:"底部信息")]
    public string? PlaceOrderTime { get; set; }

    /// <summary>
    /// 打印时间
    /// </summary>
    [TicketItemParam(30300, "打印时间", TicketCellType.TitleValue, titleCol: "打印时间：", defaultValue: "2025-08-20 18:50:33",outerCls:"底部信息")]
    public new string? PrintTime => base.PrintTime;
    
    /// <summary>
    /// 打印方案名称
    /// </summary>
    [TicketItemParam(30400, "打印方案名称", TicketCellType.TitleValue, titleCol: "打印方案名称：", defaultValue: "后厨打印方案",outerCls:"底部信息")]
    public string? TicketOutName { get; set; }
    
    /// <summary>
    /// 出餐条形码
    /// </summary>
    [TicketItemParam(30500, "出餐条形码", TicketCellType.BarCode, titleCol: "", defaultValue: "",outerCls:"底部信息")]
    public string? MealOutBarCode { get; set; }

    /// <summary>
    /// 出餐二维码
    /// </summary>
    [TicketItemParam(400500, "出餐条形码", TicketCellType.QRCode, titleCol: "", defaultValue: "",outerCls:"底部信息")]
    public string? MealOutQRCode { get; set; }

    /// <inheritdoc />
    public override void SetPrintModelData()
    {
        // PrintData must be a PrintOrderModel. Any other type makes the as cast null, and the
        // null-forgiving dereference then throws.
        var orderModel = (PrintData as PrintOrderModel)!.OrderModel;
        var order = orderModel.Order;
        // ThirdOrderExtraVm must be set for this ticket. It is dereferenced directly while
        // building the pickup number and the delivery text, so the ! on thirdOrder further down
        // adds no check of its own.
        var thirdOrder = order.ThirdOrderExtraVm;
        // 平台取餐号
        var takeoutName = GetTakeoutName(orderModel.Order.OrderSource);
        // Joins the platform name from GetTakeoutName and DyaSeq with #, so a name N and DyaSeq 12
        // give N#12. When DeliveryTime has a value, it is shown as hour and minute in 24-hour
        // form, so 18:05 becomes 【18:05】送达. With no value the field is an empty string rather than
        // null.
        PlatformTakeNumber = takeoutName + "#" + order.ThirdOrderExtraVm.DyaSeq;
        
        // 配送时间
        DeliveryTime = order.ThirdOrderExtraVm.DeliveryTime.HasValue 
            ? "【" + order.ThirdOrderExtraVm.DeliveryTime.Value.ToString("HH:mm") + "】送达" 
            : "";
        
        // 订单号
        SerialNumber = orderModel.Order.SerialNumber;
    
        // 菜品数据
        DishItems = DishGridPrintModels(orderModel.OrderItems);

        // 数量合计
        DishCountTotal = orderModel.OrderItems.Sum(a => a.ItemNum).ToNumberString();
        
        // 价格合计
        PriceTotal = orderModel.OrderItems.Sum(a => a.TotalOriginAmount).ToNumberString();

        // 整单备注
        OrderMemo = order.RemakStr;
        
        // 下单时间
        PlaceOrderTime = thirdOrder!.OrderTime.ToString("yyyy-MM-dd HH:mm:ss");

        // The scheme name comes from TicketOutVModel, not from the order, and TicketOut must be
        // non-null there. The quantity and price totals above sum every order item with no
        // ItemType filter, so a total over an empty list is zero.
        TicketOutName = TicketOutVModel.TicketOut!.TicketOutName;
    }
}
