#region using


#endregion using

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 支付方式模型
/// </summary>
public class PaymentPatternVModel
{
    /// <summary>
    /// 机构Id
    /// </summary>
    public long OrgId { get; set; }

    /// <summary>
    /// 支付方式ID
    /// </summary>
    public long PaymentPatternId { get; set; }

    /// <summary>
    /// 支付方式类型;0-现金;1-刷卡-银行卡;2-刷卡-信用卡;3-微信;4-支付宝;5-会员储值；6-会员积分;7-微信浮动券；8-支付宝红包;9-挂账;10-抵扣金；11-冲减；12-第三方券；13-内部券;14-外卖平台金额
    /// </summary>
    public int PaymentPatternType { get; set; }

    /// <summary>
    /// 支付方式编码
    /// </summary>
    public string PaymentPatternSerial { get; set; }

    /// <summary>
    /// 支付方式名称
    /// </summary>
    public string PaymentPatternName { get; set; }

    /// <summary>
    /// 助记符
    /// </summary>
    public string MnemonicCode { get; set; }

    /// <summary>
    /// 支付方式属性
    /// </summary>
    public int PaymentProperty { get; set; }

    /// <summary>
    /// 单位描述(如：元，个 等)
    /// </summary>
    public string Unit { get; set; }

    /// <summary>
    /// 支付方式货币符号
    /// </summary>
    public string Symbol { get; set; }

    /// <summary>
    /// 支付方式最大支付金额
    /// </summary>
    public decimal MaxAmount { get; set; }

    /// <summary>
    /// 1元值
    /// </summary>
    public decimal RealAmount { get; set; }

    /// <summary>
    /// 支付方式面额 (各支付方式列表[现金面额;纸币和硬币],默认给0)
    /// </summary>
    public decimal DenominationAmount { get; set; }

    /// <summary>
    /// 固定票数
    /// </summary>
    public int IsFixedTicket { get; set; }

    /// <summary>
    /// 票数
    /// </summary>
    public int FixedTicketNumber { get; set; }

    /// <summary>
    /// 支付方式快捷操作按键
    /// </summary>
    public string ShortcutKey { get; set; }

    /// <summary>
    /// 排序字段：序号
    /// </summary>
    public decimal SortIndex { get; set; }

    /// <summary>
    /// 支付方式是否可以找零
    /// </summary>
    public int IsChange { get; set; }

    /// <summary>
    /// 是否发票业收入 0-是，1 否
    /// </summary>
    public int IsInvoice { get; set; }

    /// <summary>
    /// 是否支持负数金额；负数金额代表退款操作
    /// </summary>
    public int IsAllowNegative { get; set; }

    /// <summary>
    /// 是否系统默认设置的支付方式: 1--是，0--否
    /// </summary>
    public int IsSystem { get; set; }

    /// <summary>
    /// "0-停用；1-启用(默认)"
    /// </summary>
    public int IsEnable { get; set; }

    /// <summary>
    /// 是否允许积分抵扣支付
    /// </summary>
    public int IsAllowScore { get; set; }

    /// <summary>
    /// 是否允许钱箱存取
    /// </summary>
    public int IsAllowCashbox { get; set; }

    /// <summary>
    /// 小票纸选项（针对该支付方式单独打印时，确认小票纸选项；可选值：0 - 不打印，1 - 支付后打印，2 - 用户选择，3 - 强制打印）
    /// </summary>
    public int EnableTicket { get; set; }

    /// <summary>
    /// 第三方已存在固定支付方式
    /// </summary>
    public int ThirdPaymentType { get; set; }

    /// <summary>
    /// 配置
    /// </summary>
    public string ExtraConfigJson { get; set; }

    /// <summary>
    /// 创建来源
    /// </summary>
    public int CreatedSource { get; set; }

}
