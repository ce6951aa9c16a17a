namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
/// <summary>
/// 账单支付方式报表描述
/// </summary>
public class ConsumptionPaidDescVModel
{
    /// <summary>
    /// 支付方式名称
    /// 例如 微信/支付宝/银联
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// 支付金额
    /// </summary>
    public decimal Amount { get; set; }

    /// <summary>
    /// 用券实际金额
    /// </summary>
    public decimal SaleIncome { get; set; }

    /// <summary>
    /// 支付时间
    /// </summary>
    public DateTime PayTime { get; set; }
    /// <summary>
    /// 支付时营业日期
    /// </summary>
    public string BusinessDate { get; set; }

    /// <summary>
    /// 操作员
    /// </summary>
    public string StaffName { get; set; }
}
