/*
 * Builds the data for a pre-settlement bill. SetPrintModelData takes the PrintOrderModel held in
 * PrintData and reads its consumption logic. It copies the shop, table, flow number, order type,
 * remarks, banquet type, re-settlement details, dishes, amounts, promotions, payments, member,
 * staff and snack numbers into the ticket properties. Each property carries a TicketItemParam
 * attribute giving a sort key, caption, section, cell type, title and sample value for that field
 * on the ticket. The list-valued fields and the member data come from BasePrintModel helpers,
 * which all receive the same logic object.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel;

/// <summary>
/// 预结单打印模型
/// Settlement bill print model. 
/// 字段注释中，【完整版】表示永远会显示。 【精简版】表示精简版不显示，有开关
/// </summary>
public class PreSettlementPrintModel : BasePrintModel
{
    #region 票据头部信息
    /// <summary>
    /// 票据名称（【完整版】【精简版】显示）
    /// - 显示位置：票据最顶部
    /// - 显示内容：固定为"预结单"
    /// - 字体样式：大小2倍，黑色加粗，居中
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "预结单", "")]
    [TicketItemStyle(0, 0, 3, 1, 0, 1)]
    public string TicketName { get; set; }

    /// <summary>
    /// 门店名称（【完整版】【精简版】显示）
    /// - 显示位置：票据头部门店信息
    /// - 显示内容：点击结算的门店名称
    /// - 字体样式：纯文本
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(10200, "门店名称", "基础信息", TicketCellType.Value, "", "门店名称")]
    public string OrgName { get; set; }

    /// <summary>
    /// 桌号（【完整版】显示，【精简版】有配置，默认显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：桌台编号，如"A1"、"VIP01"等
    /// - 字体样式：标题+内容格式"桌号：A1"
    /// - 是否显示：【完整版】是，【精简版】有配置（默认是）
    /// </summary>
    [TicketItemParam(10300, "桌号", "基础信息", TicketCellType.TitleValue, "桌号：", "A1")]
    public string TableNo { get; set; }

    /// <summary>
    /// 流水号（【完整版】【精简版】显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：订单的唯一流水号
    /// - 字体样式：标题+内容格式"流水号：123456"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(10400, "流水号", "基础信息", TicketCellType.TitleValue, "流水号：", "123456")]
    public string FlowNo { get; set; }

    /// <summary>
    /// 取餐号（【完整版】显示，【精简版】有配置，默认显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：小食堂模式下的小吃取号
    /// - 字体样式：标题+内容格式"取餐号：123"
    /// - 是否显示：【完整版】是，【精简版】有配置（默认是）
    /// </summary>
    [TicketItemParam(10450, "取餐号", "基础信息", TicketCellType.TitleValue, "取餐号：", "123")]
    public string TakeNumber { get; set; }

    /// <summary>
    /// 牌号（【完整版】显示，【精简版】有配置，默认显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：小食堂模式下的小吃牌号
    /// - 字体样式：标题+内容格式"牌号："
    /// - 是否显示：【完整版】是，【精简版】有配置（默认是）
    /// </summary>
    [TicketItemParam(10460, "牌号", "基础信息", TicketCellType.TitleValue, "牌号：", "123")]
    public string BrandNo { get; set; }

    /// <summary>
    /// 人数（【完整版】显示，【精简版】有配置，默认显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：就餐人数，有值时显示"人数：X"，无值时显示空
    /// - 字体样式：标题+内容格式"人数：12"
    /// - 是否显示：【完整版】是，【精简版】有配置（默认是，有值才显示）
    /// </summary>
    [TicketItemParam(10500, "人数", "基础信息", TicketCellType.TitleValue, "人数：", "12")]
    public string PeopleNum { get; set; }

    /// <summary>
    /// 订单类型（【完整版】【精简版】显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：就餐模式，如"堂食"、"扫码点餐"、"预约点餐"等
    /// - 字体样式：标题+内容格式"订单类型：扫码点餐"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(10600, "订单类型", "基础信息", TicketCellType.TitleValue, "订单类型：", "扫码点餐")]
    public string OrderType { get; set; }

    /// <summary>
    /// 桌台备注（【完整版】【精简版】显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：创建订单时的桌台备注，有值时显示"桌台备注：XXX"，无值时不显示
    /// - 字体样式：标题+内容格式"桌台备注：这是桌台备注"
    /// - 是否显示：是（【完整版】【精简版】显示，有值才显示）
    /// </summary>
    [TicketItemParam(10700, "桌台备注", "基础信息", TicketCellType.TitleValue, "桌台备注：", "这是桌台备注")]
    public string TableMemo { get; set; }

    /// <summary>
    /// 宴会类型（【完整版】显示，【精简版】有配置，默认显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：宴会类型表中，参与结算的订单宴会类型名称列举
    /// - 字体样式：标题+内容格式"宴会类型：XXX"
    /// - 是否显示：【完整版】是，【精简版】有配置（默认是）
    /// </summary>
    [TicketItemParam(10800, "宴会类型", "基础信息", TicketCellType.FiedTitleValue, "宴会类型：", "普通")]
    public string BanquetType { get; set; }

    /// <summary>
    /// 反结次数（【完整版】【精简版】显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：订单被反结账的次数
    /// - 字体样式：标题+内容格式"反结次数：X"
    /// - 是否显示：是（【完整版】【精简版】显示，有值才显示）
    /// </summary>
    [TicketItemParam(10900, "反结次数", "基础信息", TicketCellType.TitleValue, "反结次数：", "1")]
    public string ReversalFrequency { get; set; }

    /// <summary>
    /// 反结原因（【完整版】【精简版】显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：最后一次反结账的原因
    /// - 字体样式：标题+内容格式"反结原因：退菜"
    /// - 是否显示：是（【完整版】【精简版】显示，有值才显示）
    /// </summary>
    [TicketItemParam(11000, "反结原因", "基础信息", TicketCellType.TitleValue, "反结原因：", "退菜")]
    public string ReversalReason { get; set; }

    /// <summary>
    /// 取餐时间（【完整版】【精简版】显示）
    /// - 显示位置：订单信息区域
    /// - 显示内容：点击结算的操作发生时间，精确到分钟，如"取餐时间：2025-08-14 14:25:00"
    /// - 字体样式：标题+内容格式"取餐时间：2025-09-10 12:00:00"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(11100, "取餐时间", "基础信息", TicketCellType.TitleValue, "取餐时间：", "2025-09-10 12:00:00")]
    public string PickUpTime { get; set; }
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
    ///   - 菜品名称：包含规格、做法、加料、备注等完整信息
    ///   - 数量：带数量/单位，如"2份"
    ///   - 单价：显示原价格，如"增加进行了反结账的标记"，如"此菜品曾进行反结账"
    ///   - 增加当前菜品上下文说明，优惠价(优惠方案名)
    ///   - 如果存在厨打，则显示叫起厨房，如“未启“，已启
    ///   - 此菜品曾进行反结账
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
    /// - 显示内容："订单金额：xx"，无多订单时显示该行，有多个订单时显示"订单金额：xx"，"1号餐桌"，"2号餐桌"（多个餐桌名称列表，，分隔）
    /// - 字体样式：表格分栏，标题+内容格式"订单金额："
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(100300, "订单金额", "菜品信息", TicketCellType.Custom, "", "")]
    public List<OrderAmountPrintModel> OrderAmountData { get; set; }

    /// <summary>
    /// 整单备注（【完整版】【精简版】显示）
    /// - 显示位置：菜品信息区域下方
    /// - 显示内容：整单备注，有值时显示"整单备注：XXX"，无值时不显示
    /// - 字体样式：标题+内容格式"整单备注：请这几天服用200ML"
    /// - 是否显示：是（【完整版】【精简版】显示，有值才显示）
    /// </summary>
    [TicketItemParam(20000, "整单备注", "菜品信息", TicketCellType.TitleValue, "整单备注：", "这是整单备注")]
    public string OrderMemo { get; set; }

    /// <summary>
    /// 分菜品类型合计信息（【完整版】显示）
    /// - 显示位置：菜品信息区域
    /// - 显示内容：分菜品类型合计信息，折菜品类型合计小计。
    /// </summary>
    [TicketItemParam(20400, "分类小计", "菜品信息", TicketCellType.Custom, "", "")]
    public List<SettlementPrintModel.DishTypeTotalPrintModel> DishTypeTotal { get; set; }

    /// <summary>
    /// 优惠金额（【完整版】【精简版】显示）
    /// - 显示位置：菜品信息区域下方
    /// - 显示内容：本阶段所有优惠方案、抹零的优惠金额合总计，包含优惠方案名称、优惠共计金额等
    /// - 字体样式：表格分栏，优惠方案名称，优惠类型，共计，如"鼎食券-999包5折 满折券 -￥0.40"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(100500, "优惠金额", "菜品信息", TicketCellType.Custom, "", "")]
    public List<OrderPromoPrintModel> OrderPromoAmount { get; set; }

    /// <summary>
    /// 支付金额（【完整版】【精简版】显示）
    /// - 显示位置：菜品信息区域下方
    /// - 显示内容：本阶段实际支付的支付记录，有支付方式和金额
    /// - 字体样式：表格分栏，标题+内容格式如"微信：-￥0.40"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(100900, "支付金额", "菜品信息", TicketCellType.Custom, "", "")]
    public List<PaymentRecord> PaymentAmountInfo { get; set; }

    /// <summary>
    /// 应付金额（【完整版】【精简版】显示）
    /// - 显示位置：菜品信息区域下方
    /// - 显示内容：整单本次结算应收金额（本次消费并为全部反结总金额
    /// - 字体样式：纯文本，如"￥288"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(100600, "应付金额", "菜品信息", TicketCellType.Custom, "", "")]
    public string PayableAmount { get; set; }
    #endregion

    #region 底部信息
    /// <summary>
    /// 操作员（【完整版】【精简版】显示）
    /// - 显示位置：票据底部
    /// - 显示内容：进行预结单打印操作的员工姓名
    /// - 字体样式：标题+内容格式"操作员：张三"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(40100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
    public new string OperatorName
    {
        // Reads and writes go through to BasePrintModel.OperatorName, so a name assigned through
        // the base class or through this property is one stored value. Declaring it with new on
        // this class lets the TicketItemParam attribute above apply to it.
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
    [TicketItemParam(40200, "开单人", "底部信息", TicketCellType.TitleValue, "开单人：", "李四")]
    public string OpenOrderOperatorName { get; set; }

    /// <summary>
    /// 开单时间（【完整版】【精简版】显示）
    /// - 显示位置：票据底部
    /// - 显示内容：开单时间"yyyy-MM-dd HH:mm:ss"
    /// - 字体样式：标题+内容格式"开单时间：2025-08-20 18:30:33"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(40300, "开单时间", "底部信息", TicketCellType.TitleValue, "开单时间：", "2025-08-20 18:30:33")]
    public string OpenOrderTime { get; set; }

    /// <summary>
    /// 订单号（【完整版】【精简版】显示）
    /// - 显示位置：票据底部
    /// - 显示内容：订单的系统单号
    /// - 字体样式：标题+内容格式"订单号：123456"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(40400, "订单号", "底部信息", TicketCellType.TitleValue, "订单号：", "123456")]
    public string OrderNo { get; set; }

    /// <summary>
    /// 提成人（【完整版】【精简版】显示）
    /// - 显示位置：票据底部
    /// - 显示内容：包含的每笔订单，如果有服务员信息，列出去重后的人名，“，”分隔。如果没有则不显示
    /// - 字体样式：纯文本内容
    /// - 是否显示：是（【完整版】【精简版】显示，有值才显示）
    /// </summary>
    [TicketItemParam(40500, "提成人", "底部信息", TicketCellType.TitleValue, "提成人：", "王五")]
    public string CommissionStaffName { get; set; }

    /// <summary>
    /// 打印时间（【完整版】【精简版】显示）
    /// - 显示位置：票据底部
    /// - 显示内容：当前打印时间
    /// - 字体样式：标题+内容格式"打印时间：2025-08-20 18:50:33"
    /// - 是否显示：是（【完整版】【精简版】显示）
    /// </summary>
    [TicketItemParam(40600, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
    public new string PrintTime => base.PrintTime;

    /// <summary>
    /// 自定义文本（【完整版】【精简版】显示）
    /// - 显示位置：账单底部区域
    /// - 显示内容：金额小计数据
    /// - 字体样式：纯文本或标签格式
    /// - 是否显示：否
    /// </summary>
    [TicketItemParam(40700, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
    public string CustomText { get; set; }
    #endregion

    /// <summary>
    /// Must run after PrintData is assigned, because every field is derived from it. Each call
    /// overwrites most fields. ReversalFrequency, ReversalReason, DishCountTotal and DishTypeTotal
    /// are assigned only when their conditions hold, so otherwise they keep any earlier value,
    /// which is null on a fresh instance.
    /// </summary>
    public override void SetPrintModelData()
    {
        // PrintData has to be a PrintOrderModel. The as cast yields null otherwise, and reading
        // Logic on the next line then throws a NullReferenceException.
        var printOrderModel = PrintData as PrintOrderModel;
        var logic = printOrderModel.Logic;
        // Almost every header and footer field is read from this consumption object; only the
        // waiter names are taken per order from logic.Orders further down.
        var consumption = logic.Consumption;

        OrgName = consumption.ShopName;
        TableNo = consumption.TableNames;
        FlowNo = consumption.FlowNo;
        // The 人 suffix is appended unconditionally, so a count of 4 prints as "4人", and the result
        // is never an empty string.
        PeopleNum = consumption.PeopleNum + "人";
        // GetDescription turns the order-type enum into its display text, such as the dine-in or
        // scan-to-order captions described on OrderType.
        OrderType = consumption.OrderType.GetDescription();
        TableMemo = consumption.Remark;
        BanquetType = consumption.BanquetTypeName;
        // Re-settlement fields are set only when the count is above zero. A count of 2 prints as
        // "2" along with the last cancel reason. With a count of 0 both stay null, and by their
        // captions they are then not printed.
        if (consumption.ResettleCount > 0)
        {
            ReversalFrequency = consumption.ResettleCount.ToString();
            ReversalReason = consumption.CancelReason;
        }

        // Pick-up time is set to an empty string on every call; nothing from the consumption feeds
        // it.
        PickUpTime = "";
        // The grid is built from every entry in OrderItems. The totals below count only the items
        // whose ItemType is Dish, so the grid and the totals can cover different item sets.
        DishItems = DishGridPrintModels(logic.OrderItems);
        // Worked example: two dishes with ItemNum 2 and 1.5 plus one item of another type give a
        // count total of 2 + 1.5 = 3.5. The non-dish item is left out.
        var prints = logic.OrderItems.Where(c => c.ItemType == OrderDishItemType.Dish).ToList();
        // With no dish items, the count total and the per-type totals are not assigned, instead of
        // showing zero.
        if (prints.Count > 0)
        {
            DishCountTotal = prints.Sum(c => c.ItemNum).ToNumberString();
            // Dishes are grouped by ItemTypeName, and each group's ItemActualAmount values are
            // summed. For example, two items of the same type costing 10 and 20 become one row
            // with TotalAmount 30. The amount is formatted with plain ToString, not
            // ToNumberString.
            DishTypeTotal = prints.Where(c => c.ItemType == OrderDishItemType.Dish).GroupBy(c => c.ItemTypeName).Select(c => new SettlementPrintModel.DishTypeTotalPrintModel
            {
                DishTypeName = c.Key,
                TotalAmount = c.Sum(b => b.ItemActualAmount).ToString()
            }).ToList();
        }

        // Order amounts, promotions, payments and member data are produced by BasePrintModel
        // helpers from the same logic object, in the order shown.
        OrderAmountData = GetOrderAmountData(logic);
        // A null remark becomes an empty string here. The same consumption Remark also fills
        // TableMemo above.
        OrderMemo = consumption.Remark ?? "";
        OrderPromoAmount = GetOrderPromoAmountData(logic);
        // The payable amount is the logic-wide TotalObligationAmount, which covers the whole
        // consumption rather than any single order's amount.
        PayableAmount = logic.TotalObligationAmount.ToNumberString();
        PaymentAmountInfo = GetPayRecordData(logic);
        MemberInfoData = GetMemberData(logic);
        // The HH pattern gives a 24-hour clock, so an order opened at 6:30:33 in the evening
        // prints its time as 18:30:33.
        OpenOrderTime = consumption.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
        OpenOrderOperatorName = consumption.CreatedName;
        // Waiter names are deduplicated across orders and joined with a full-width comma. For
        // example, waiters A, A and B give "A，B". With no orders the result is an empty string,
        // and a null name joins as an empty entry.
        CommissionStaffName = string.Join("，", logic.Orders.Select(c => c.Order.WaiterName).Distinct());
        OrderNo = consumption.SerialNumber;
        BrandNo = consumption.BrandNo;
        TakeNumber = consumption.SnackTakeNumber;

        return;
    }
}
