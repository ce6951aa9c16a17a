/*
 * Describes the shift-handover ticket with one top-level model, whose attributed properties map to
 * ticket items, plus plain classes that carry the grouped values behind each Custom item. Every
 * value in those helper classes is a string, so amounts, counts and rates arrive already formatted
 * and nothing here computes them. SetPrintModelData treats PrintData as a HandoverPrintModel and
 * assigns its header, reconciliation and operating-data members onto this instance. Item codes
 * follow the sections: 10xxx for the title, base info and footer text, 20xxx for payment
 * reconciliation and 30xxx for operating data.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.Handover;

/// <summary>
/// 交班打印模型
/// </summary>
public class HandoverPrintModel : BasePrintModel
{
    /// <summary>
    /// Unlike the other ticket titles, this one supplies both fixed title text and a sample value,
    /// and its style attribute uses 3 where the other title styles use 2.
    /// </summary>
    [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "交班单", "XX门店交班单")]
    [TicketItemStyle(0, 0, 3, 1, 0, 1)]
    public string TicketName { get; set; }

    /// <summary>
    /// Bundles the header fields (close time, operator, handover type, time range, business date,
    /// remark) into one Custom item instead of declaring one item per field.
    /// </summary>
    [TicketItemParam(10200, "交班基本信息", "基础信息", TicketCellType.Custom, "", "")]
    public HandoverBasePrintModel BaseInfo { get; set; }

    [TicketItemParam(10400, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
    public string CustomText { get; set; }

    /// <summary>
    /// CenterLineValue is used by no other item in these models.
    /// </summary>
    [TicketItemParam(10500, "自定义标题", "底部信息", TicketCellType.CenterLineValue, "自定义标题", "")]
    public string CustomTitleText { get; set; }

    #region 收款对账

    [TicketItemParam(20100, "本班次收款总额", "收款对账", TicketCellType.Custom)]
    public HandoverReceivedTotalPrintModel ReceivedTotal { get; set; }

    [TicketItemParam(20200, "应缴现金", "收款对账", TicketCellType.Custom)]
    public HandoverPayableCashPrintModel PayableCash { get; set; }

    /// <summary>
    /// Every list item in both sections uses the same HandoverPaymentGridPrintModel row class, so
    /// rows share one set of string columns whichever grid they belong to.
    /// </summary>
    [TicketItemParam(20300, "收银员收款金额", "收款对账", TicketCellType.Custom)]
    public List<HandoverPaymentGridPrintModel> OperatorReceived { get; set; }

    [TicketItemParam(20400, "未计入实际收款的支付方式", "收款对账", TicketCellType.Custom)]
    public List<HandoverPaymentGridPrintModel> NotIncludedPayment { get; set; }

    [TicketItemParam(20500, "班次收/退明细", "收款对账", TicketCellType.Custom)]
    public List<HandoverPaymentGridPrintModel> ShiftDetails { get; set; }

    [TicketItemParam(20600, "授权人收退明细", "收款对账", TicketCellType.Custom)]
    public List<HandoverPaymentGridPrintModel> AuthorizedDetails { get; set; }

    [TicketItemParam(20700, "非收银员收款", "收款对账", TicketCellType.Custom)]
    public List<HandoverPaymentGridPrintModel> NonCashierCollection { get; set; }

    #endregion

    #region 经营数据

    [TicketItemParam(30100, "营业收入概况", "经营数据", TicketCellType.Custom)]
    public OperatingOverviewPrintModel OperatingOverview { get; set; }

    [TicketItemParam(30200, "营业收入明细", "经营数据", TicketCellType.Custom)]
    public List<HandoverPaymentGridPrintModel> OperatingDetails { get; set; }

    [TicketItemParam(30300, "营业指标", "经营数据", TicketCellType.Custom)]
    public OperatingIndicatorsPrintModel OperatingIndicators { get; set; }

    [TicketItemParam(30400, "优惠科目明细", "经营数据", TicketCellType.Custom)]
    public List<HandoverPaymentGridPrintModel> DiscountDetails { get; set; }

    [TicketItemParam(30500, "营业指标明细", "经营数据", TicketCellType.Custom)]
    public List<HandoverPaymentGridPrintModel> OperatingIndicatorsDetails { get; set; }

    [TicketItemParam(30600, "收入构成", "经营数据", TicketCellType.Custom)]
    public List<HandoverPaymentGridPrintModel> RevenueComposition { get; set; }

    [TicketItemParam(30700, "敏感操作统计", "经营数据", TicketCellType.Custom)]
    public List<HandoverPaymentGridPrintModel> SensitiveOperationStatistics { get; set; }

    #endregion

    /// <summary>
    /// PrintData must be a HandoverPrintModel, because the as cast yields null for any other type
    /// or for null, and the first member read then throws NullReferenceException. Members are
    /// assigned by reference, so this instance and the source share the same nested objects and
    /// lists, and a later change to one shows in the other. CustomText and CustomTitleText are not
    /// assigned here and keep whatever this instance already holds.
    /// </summary>
    public override void SetPrintModelData()
    {
        var printModel = PrintData as HandoverPrintModel;
        TicketName = printModel.TicketName;
        // BaseInfo is shared with the source object, not copied field by field.
        BaseInfo = printModel.BaseInfo;

        #region 收款对账

        // Reconciliation members are assigned in the same order as their 20xxx items are declared
        // above.
        ReceivedTotal = printModel.ReceivedTotal;
        PayableCash = printModel.PayableCash;
        // Lists are assigned directly rather than through ToList as in the deposit models, so a
        // null list stays null and a non-null one is the source's own instance.
        OperatorReceived = printModel.OperatorReceived;
        NotIncludedPayment = printModel.NotIncludedPayment;
        ShiftDetails = printModel.ShiftDetails;
        AuthorizedDetails = printModel.AuthorizedDetails;
        NonCashierCollection = printModel.NonCashierCollection;

        #endregion

        #region 经营数据

        // Operating-data members are assigned in the same order as their 30xxx items are declared
        // above.
        OperatingOverview = printModel.OperatingOverview;
        OperatingDetails = printModel.OperatingDetails;
        OperatingIndicators = printModel.OperatingIndicators;
        DiscountDetails = printModel.DiscountDetails;
        OperatingIndicatorsDetails = printModel.OperatingIndicatorsDetails;
        RevenueComposition = printModel.RevenueComposition;
        SensitiveOperationStatistics = printModel.SensitiveOperationStatistics;

        #endregion
    }
}

/// <summary>
/// 交班基本信息
/// </summary>
public class HandoverBasePrintModel
{
    /// <summary>
    /// 交班时间
    /// </summary>
    public string CloseHandoverTime { get; set; }

    /// <summary>
    /// 交班人
    /// </summary>
    public string CloseHandoverOperatorName { get; set; }

    /// <summary>
    /// 交班类型
    /// </summary>
    public string HandoverType { get; set; }

    /// <summary>
    /// 交班时间范围
    /// </summary>
    public string HandoverTime { get; set; }

    /// <summary>
    /// 营业日
    /// </summary>
    public string BusinessDate { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    public string Remark { get; set; }
}

/// <summary>
/// 交班收款总额
/// </summary>
public class HandoverReceivedTotalPrintModel
{
    /// <summary>
    /// 交班收款总额
    /// </summary>
    public string TotalHandoverFee { get; set; }

    /// <summary>
    /// 收银员收取总额
    /// </summary>
    public string TotalOperatorFee { get; set; }

    /// <summary>
    /// 非收银员收取总额
    /// </summary>
    public string TotalNotOperatorFee { get; set; }
}

/// <summary>
/// 应缴现金
/// </summary>
public class HandoverPayableCashPrintModel
{
    /// <summary>
    /// 应缴总计
    /// </summary>
    public string TotalTurnInCashFee { get; set; }

    /// <summary>
    /// 实缴金额
    /// </summary>
    public string RealTurnInCashFee { get; set; }

    /// <summary>
    /// 备用金
    /// </summary>
    public string ReserveFee { get; set; }
}

/// <summary>
/// 收款支付方式统计
/// </summary>
public class HandoverPaymentGridPrintModel
{
    /// <summary>
    /// 科目
    /// </summary>
    public string ModelName { get; set; }

    /// <summary>
    /// 业务类型
    /// </summary>
    public string BusinessName { get; set; }

    /// <summary>
    /// 支付方式
    /// </summary>
    public string PaymentName { get; set; }

    /// <summary>
    /// 数量
    /// </summary>
    public string PaymentQuantity { get; set; }
    
    /// <summary>
    /// 人数
    /// </summary>
    public string DinnerNumber { get; set; }

    /// <summary>
    /// 时间
    /// </summary>
    public string PaymentTime { get; set; }

    /// <summary>
    /// 金额
    /// </summary>
    public string PaymentAmount { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    public string Desc { get; set; }

    /// <summary>
    /// This is a separate settable string that nothing in this class derives from PaymentAmount or
    /// PaymentQuantity, so code that fills a row must set it as well.
    /// </summary>
    public string PaymentAmountAndQuantity { get; set; }
}

/// <summary>
/// 经营收入概况
/// </summary>
public class OperatingOverviewPrintModel
{
    /// <summary>
    /// 营业收入
    /// </summary>
    public string OperatingRevenue { get; set; }

    /// <summary>
    /// 营业流水
    /// </summary>
    public string Turnover { get; set; }

    /// <summary>
    /// 优惠金额
    /// </summary>
    public string DiscountAmount { get; set; }
}

/// <summary>
/// 营业指标
/// </summary>
public class OperatingIndicatorsPrintModel
{
    /// <summary>
    /// 优惠前单均
    /// </summary>
    public string PreDiscountSingleAverage { get; set; }

    /// <summary>
    /// 优惠后单均
    /// </summary>
    public string AfterDiscountSingleAverage { get; set; }

    /// <summary>
    /// 优惠前人均
    /// </summary>
    public string PreDiscountCapita { get; set; }

    /// <summary>
    /// 优惠后人均
    /// </summary>
    public string AfterDiscountCapita { get; set; }

    /// <summary>
    /// 翻台率
    /// </summary>
    public string TableTurnoverRate { get; set; }

    /// <summary>
    /// 开台率
    /// </summary>
    public string OpeningRate { get; set; }

    /// <summary>
    /// 堂食收入
    /// </summary>
    public string DineRevenue { get; set; }

    /// <summary>
    /// 外送收入
    /// </summary>
    public string DeliveryRevenue { get; set; }

    /// <summary>
    /// 外带收入
    /// </summary>
    public string OutboundRevenue { get; set; }
}
