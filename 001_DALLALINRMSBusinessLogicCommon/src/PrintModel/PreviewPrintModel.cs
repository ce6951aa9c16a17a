using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel;

/// <summary>
/// 已下单打印模型
/// Picking Print Model。  
/// 字段注释中，【完整版】表示永远会显示。 【精简版】表示精简版不显示，有开关
/// </summary>
public class PreviewPrintModel : BasePrintModel
{
    #region 票据头部信息
    /// <summary>
    /// 票据名称（【完整版】【精简版】显示）
    /// - 显示位置：票据最顶部
    /// - 显示内容：固定为"未下单预打单"
    /// - 字体样式：大小2倍，黑色加粗，居中
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(100, "票据名称", "基础信息", TicketCellType.Title, "未下单预打单", "")]
    [TicketItemStyle(0, 0, 2, 1, 0, 1)]
    public string TicketName { get; set; }

    /// <summary>
    /// 门店名称（【完整版】【精简版】显示）
    /// - 显示位置：票据头部门店信息
    /// - 显示内容：当前订单所属的门店名称
    /// - 字体样式：纯文本
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(200, "门店名称", "基础信息", TicketCellType.Value, "", "门店名称")]
    public string OrgName { get; set; }

    /// <summary>
    /// 桌号（【完整版】显示，【精简版】有配置，默认显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：桌台编号，如"A1"、"VIP01"等
    /// - 字体样式：标题+内容格式"桌号：A1"
    /// - 是否显示：【完整版】是，【精简版】有配置（默认是）
    /// </summary>
    [TicketItemParam(300, "桌号", "基础信息", TicketCellType.TitleValue, "桌号：", "A1")]
    public string TableNo { get; set; }

    /// <summary>
    /// 流水号（【完整版】【精简版】显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：订单的唯一流水号
    /// - 字体样式：标题+内容格式"流水号：123456"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(400, "流水号", "基础信息", TicketCellType.TitleValue, "流水号：", "123456")]
    public string FlowNo { get; set; }

    /// <summary>
    /// 取餐号（【完整版】显示，【精简版】有配置，默认显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：小食堂模式下的小吃取号
    /// - 字体样式：标题+内容格式"取餐号：123"
    /// - 是否显示：【完整版】是，【精简版】有配置（默认是）
    /// </summary>
    [TicketItemParam(500, "取餐号", "基础信息", TicketCellType.TitleValue, "取餐号：", "123")]
    public string TakeNumber { get; set; }

    /// <summary>
    /// 牌号（【完整版】显示，【精简版】有配置，默认显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：小食堂模式下的小吃牌号
    /// - 字体样式：标题+内容格式"牌号："
    /// - 是否显示：【完整版】是，【精简版】有配置（默认是）
    /// </summary>
    [TicketItemParam(550, "牌号", "基础信息", TicketCellType.TitleValue, "牌号：", "456789")]
    public string BrandNo { get; set; }

    /// <summary>
    /// 订单号（【完整版】【精简版】显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：订单的系统单号
    /// - 字体样式：标题+内容格式"订单号：123456"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(600, "订单号", "基础信息", TicketCellType.TitleValue, "订单号：", "123456")]
    public string OrderNo { get; set; }

    /// <summary>
    /// 人数（【完整版】显示，【精简版】有配置，默认显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：就餐人数
    /// - 字体样式：标题+内容格式"人数：12"
    /// - 是否显示：【完整版】是，【精简版】有配置（默认是，有值才显示）
    /// </summary>
    [TicketItemParam(700, "人数", "基础信息", TicketCellType.TitleValue, "人数：", "12")]
    public string PeopleNum { get; set; }

    /// <summary>
    /// 桌台备注（【完整版】【精简版】显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：创建订单时的桌台备注，有值时显示"桌台备注：XXX"，无值时不显示
    /// - 字体样式：标题+内容格式"桌台备注：这是桌台备注"
    /// - 是否显示：是（【完整版】【精简版】显示，有值才显示）
    /// </summary>
    [TicketItemParam(750, "桌台备注", "基础信息", TicketCellType.TitleValue, "桌台备注：", "这是桌台备注")]
    public string TableMemo { get; set; }

    /// <summary>
    /// 订单类型（【完整版】【精简版】显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：厨打队列的就餐模式，如"堂食"、"扫码点餐"、"预约点餐"等
    /// - 字体样式：标题+内容格式"订单类型：扫码点餐"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(800, "订单类型", "基础信息", TicketCellType.TitleValue, "订单类型：", "扫码点餐")]
    public string OrderType { get; set; }
    #endregion

    #region 会员信息
    /// <summary>
    /// 会员信息（【完整版】【精简版】）
    /// - 显示位置：订单信息区域
    /// - 显示内容：如果有会员，则显示会员姓名、电话，如"会员：张三，手机号：19999999999"，否则不显示
    /// - 字体样式：完整格式"会员：张三，手机号：19999999999"
    /// - 是否显示：是（【完整版】【精简版】显示，有会员才显示）
    /// </summary>
    [TicketItemParam(100000, "会员信息", "基础信息", TicketCellType.Custom, "", "")]
    public MemberInfo MemberInfoData { get; set; }
    #endregion

    #region 菜品信息
    /// <summary>
    /// 菜品列表（【完整版】【精简版】显示）
    /// - 显示位置：菜品明细区域，使用表格分栏展示
    /// - 显示内容：已下单的菜品数据，包含菜品名称、数量、单价等详细信息
    /// - 字体样式：表格分栏格式
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(100100, "菜品", "菜品信息", TicketCellType.Custom, "", "")]
    public List<DishGridPrintModel> DishItems { get; set; }

    /// <summary>
    /// 菜品数量合计（【完整版】【精简版】显示）
    /// - 显示位置：菜品列表下方
    /// - 显示内容：小计数据，所有菜品数量的总计
    /// - 字体样式：纯文本，如"10"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(100200, "数量合计", "菜品信息", TicketCellType.Custom, "", "")]
    public string DishCountTotal { get; set; }

    /// <summary>
    /// 账单金额（【完整版】【精简版】显示）
    /// - 显示位置：菜品信息区域
    /// - 显示内容："账单金额：xx"，无多订单时显示该行，有多个订单时显示"账单金额：xx"，"1号餐桌"，"2号餐桌"
    /// - 字体样式：表格分栏，标题+内容格式"账单金额："
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(100300, "订单金额", "菜品信息", TicketCellType.Custom, "", "")]
    public List<OrderAmountPrintModel> OrderAmountData { get; set; }

    /// <summary>
    /// 整单备注（【完整版】【精简版】显示）
    /// - 显示位置：菜品信息区域下方
    /// - 显示内容：订单备注，有值时显示"整单备注：XXX"，无值时不显示
    /// - 字体样式：标题+内容格式"整单备注：这是整单备注"
    /// - 是否显示：是（【完整版】【精简版】显示，有值才显示）
    /// </summary>
    [TicketItemParam(1000, "整单备注", "菜品信息", TicketCellType.TitleValue, "整单备注：", "这是整单备注")]
    public string OrderMemo { get; set; }

    /// <summary>
    /// 菜品原价（【完整版】【精简版】显示）
    /// - 显示位置：菜品信息区域下方
    /// - 显示内容：ItemOriginalPrice字段进行累加计算
    /// - 字体样式：纯文本
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(100400, "菜品原价", "菜品信息", TicketCellType.Custom, "", "")]
    public string DishOriginAmount { get; set; }

    /// <summary>
    /// 优惠金额（【完整版】【精简版】显示）
    /// - 显示位置：菜品信息区域下方
    /// - 显示内容：本阶段所有优惠方案、抹零的优惠金额合总计，包含优惠方案名称、优惠共计金额
    /// - 字体样式：表格分栏，优惠方案名称，优惠类型，共计，如"鼎食券-999包5折 满折券 -￥0.40"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(100500, "优惠金额", "菜品信息", TicketCellType.Custom, "", "")]
    public List<OrderPromoPrintModel> OrderPromoAmount { get; set; }

    /// <summary>
    /// 应付金额（【完整版】【精简版】显示）
    /// - 显示位置：菜品信息区域下方
    /// - 显示内容：整单本次结算金额，如："￥288"
    /// - 字体样式：纯文本
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(100600, "应付金额", "菜品信息", TicketCellType.Custom, "", "")]
    public string PayableAmount { get; set; }

    /// <summary>
    /// 服务费（【完整版】【精简版】显示）
    /// - 显示位置：菜品信息区域下方
    /// - 显示内容：每人餐费总计
    /// - 字体样式：表格分栏，如"￥20.00"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(100700, "服务费", "菜品信息", TicketCellType.Custom, "", "")]
    public List<ServiceFeetPrintModel> ServiceAmount { get; set; }
    #endregion

    #region 底部信息
    /// <summary>
    /// 操作员（【完整版】【精简版】显示）
    /// - 显示位置：票据底部
    /// - 显示内容：进行预打单操作的员工姓名
    /// - 字体样式：标题+内容格式"操作员：张三"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(1100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
    public new string OperatorName
    {
        // Forwards to the base member so the attribute here and base logic share one stored
        // operator name.
        get => base.OperatorName;
        set => base.OperatorName = value;
    }

    /// <summary>
    /// 开单人（【完整版】【精简版】显示）
    /// - 显示位置：票据底部
    /// - 显示内容：开单人的名称
    /// - 字体样式：标题+内容格式"开单人：李四"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(1200, "开单人", "底部信息", TicketCellType.TitleValue, "开单人：", "李四")]
    public string OpenOrderOperatorName { get; set; }

    /// <summary>
    /// 开单时间（【完整版】【精简版】显示）
    /// - 显示位置：票据底部
    /// - 显示内容：开单时间"yyyy-MM-dd HH:mm:ss"
    /// - 字体样式：标题+内容格式"开单时间：2025-08-20 18:30:33"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(1300, "开单时间", "底部信息", TicketCellType.TitleValue, "开单时间：", "2025-08-20 18:30:33")]
    public string OpenOrderTime { get; set; }

    /// <summary>
    /// 打印时间（【完整版】【精简版】显示）
    /// - 显示位置：票据底部
    /// - 显示内容：当前打印时间
    /// - 字体样式：标题+内容格式"打印时间：2025-08-20 18:50:33"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(1400, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
    public new string PrintTime => base.PrintTime;

    /// <summary>
    /// 自定义文本（【完整版】【精简版】显示）
    /// - 显示位置：账单底部区域
    /// - 显示内容：金额小计数据
    /// - 字体样式：纯文本或标签格式
    /// - 是否显示：否
    /// </summary>
    [TicketItemParam(1500, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
    public string CustomText { get; set; }
    #endregion

    /// <summary>
    /// Fills the preview slip from the single current order (pmd.OrderModel), while member,
    /// promotion and amount blocks are taken from the wider consumption logic. PrintData must be a
    /// PrintOrderModel, or the member access below throws.
    /// </summary>
    public override void SetPrintModelData()
    {
        var pmd = PrintData as PrintOrderModel;
        ConsumptionLogic logic = pmd.Logic;
        var order = pmd.OrderModel;
        var od = order.Order;

        // The display table name belongs to this one order, unlike the joined table names used on
        // the pre-settlement bill.
        TableNo = od.DisplayTableName;
        MemberInfoData = GetMemberData(logic);
        OrderType = od.OrderType.GetDescription();
        // "人" is always appended, so a missing or zero count still prints a value.
        PeopleNum = od.PeopleNum + "人";
        TableMemo = od.TableRemark;
        OrgName = od.ShopName;
        OrderNo = od.SerialNumber;
        FlowNo = od.FlowNo;
        TakeNumber = od.SnackTakeNumber;
        DishItems = DishGridPrintModels(order.OrderItems);
        // This is assigned again further down with the same call. The later assignment is the one
        // that stays.
        OrderPromoAmount = GetOrderPromoAmountData(logic);
        OpenOrderTime = od.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
        OpenOrderOperatorName = od.CreatedName;
        // The payable amount here is this order's actual amount due, formatted with the invariant
        // culture. It is not the consumption obligation used on the bill.
        PayableAmount = od.TotalActualAmount.ToNumberString();

        // Only dish-type lines count toward the quantity total. With none, DishCountTotal stays
        // null and the line is not filled.
        var q = order.OrderItems.Where(c => c.ItemType == OrderDishItemType.Dish);
        if (q.Any())
        {
            DishCountTotal = q.Sum(c => c.ItemNum).ToNumberString();
        }

        // Uses the order's stored original sale amount rather than summing item prices here.
        DishOriginAmount = od.ItemOriginSaleAmount.ToNumberString();

        OrderMemo = od.RemakStr;
        OrderAmountData = GetOrderAmountData(logic);
        OrderPromoAmount = GetOrderPromoAmountData(logic);
        // Service fees come from this one order, not from the whole consumption.
        ServiceAmount = GetServiceAmountData(order);
        BrandNo = od.BrandNo;

        return;
    }
}
