using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
/// <summary>
/// 卡交易之后余额情况
/// </summary>
public class CardAfterTradeVModel
{
    /// <summary>
    /// 直接本金付款金额
    /// </summary>
    public decimal PrincipalPaidAmount { get; set; }

    /// <summary>
    /// 直接赠送付款金额
    /// </summary>
    public decimal GiftPaidAmount { get; set; }

    /// <summary>
    /// 交易前本金金额
    /// </summary>
    public decimal PrePrincipalAmount { get; set; }

    /// <summary>
    /// 交易后本金金额
    /// </summary>
    public decimal AfterPrincipalAmount { get; set; }

    /// <summary>
    /// 交易前赠送金额
    /// </summary>
    public decimal PreGiftAmount { get; set; }

    /// <summary>
    /// 交易后赠送金额
    /// </summary>
    public decimal AfterGiftAmount { get; set; }

    /// <summary>
    /// 交易前总金额
    /// </summary>
    public decimal PreAmount { get; set; }

    /// <summary>
    /// 交易后总金额
    /// </summary>
    public decimal AfterAmount { get; set; }

    /// <summary>
    /// 交易前积分金额
    /// </summary>
    public decimal PreScore { get; set; }

    /// <summary>
    /// 交易后积分金额
    /// </summary>
    public decimal AfterScore { get; set; }


}
