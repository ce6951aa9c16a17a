using Mapster;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

/// <summary>
///     应收相关-消费购券信息
/// </summary>
[GenerateMapper]
public class PayCouponData
{
    /// <summary>
    ///     表id
    /// </summary>
    public long Id
    {
        get;

        set;
    }

    /// <summary>
    ///     支付Id
    /// </summary>
    public long PaymentId
    {
        get;
        set;
    }

    /// <summary>
    ///     品牌Id
    /// </summary>
    public long BrandId
    {
        get;
        set;
    }

    /// <summary>
    ///     机构Id
    /// </summary>
    public long OrgId
    {
        get;
        set;
    }

    /// <summary>
    ///     店铺编码
    /// </summary>
    public string? ShopCode
    {
        get;
        set;
    }

    /// <summary>
    ///     店铺名称
    /// </summary>
    public string? ShopName
    {
        get;
        set;
    }

    /// <summary>
    ///     消费Id
    /// </summary>
    public long ConsumptionId
    {
        get;
        set;
    }

    /// <summary>
    ///     订单号
    /// </summary>
    public string? ConsumptionSerialNumber
    {
        get;
        set;
    }

    /// <summary>
    ///     业务日期
    /// </summary>
    public DateTime BusinessDate
    {
        get;
        set;
    }

    /// <summary>
    ///     购券Id（大于0时表示为买券支付）
    /// </summary>
    public long CouponId
    {
        get;
        set;
    }

    /// <summary>
    ///     券类型模板id
    /// </summary>
    public long CouponTemplateId
    {
        get;
        set;
    }

    /// <summary>
    ///     购券类型模板名称
    /// </summary>
    public string? CouponTemplateName
    {
        get;
        set;
    }

    /// <summary>
    ///     购券方式，1线下购券，2线上购券
    /// </summary>
    public int CouponType
    {
        get;
        set;
    }

    /// <summary>
    ///     购券额外参数
    /// </summary>
    public string? CouponExtra
    {
        get;
        set;
    }

    /// <summary>
    ///     券实际支付金额
    /// </summary>
    public decimal PaidAmount
    {
        get;
        set;
    }

    /// <summary>
    ///     券实际支付优惠金额
    /// </summary>
    public decimal PaidPreferentialAmount
    {
        get;
        set;
    }

    /// <summary>
    ///     手续费金额
    /// </summary>
    public decimal PaidIncomeAmount
    {
        get;
        set;
    }

    /// <summary>
    ///     支付流水号
    /// </summary>
    public string? PayNo
    {
        get;
        set;
    }

    /// <summary>
    ///     支付第三方交易号
    /// </summary>
    public string? ThirdTradeNo
    {
        get;
        set;
    }

    /// <summary>
    ///     退款流水号
    /// </summary>
    public string? RefundTradeNo
    {
        get;
        set;
    }

    /// <summary>
    ///     退款第三方交易号
    /// </summary>
    public string? RefundThirdTradeNo
    {
        get;
        set;
    }

    /// <summary>
    ///     退款状态：0未退款，1已退款
    /// </summary>
    public int IsRefund
    {
        get;
        set;
    }

    /// <summary>
    ///     退款时间
    /// </summary>
    public DateTime RefundTime
    {
        get;
        set;
    }

    /// <summary>
    ///     购买成功时间
    /// </summary>
    public DateTime SuccessTime
    {
        get;
        set;
    }

    /// <summary>
    ///     终端ID
    /// </summary>
    public long TerminalId
    {
        get;
        set;
    }

    /// <summary>
    ///     终端名称
    /// </summary>
    public string? TerminalName
    {
        get;
        set;
    }
}
