namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
/// <summary>
/// 开票结果
/// </summary>
public class ConsumptionInvoiceResultVModel
{
    /// <summary>
    /// 开票记录ID
    /// </summary>
    public long InvoiceRecordId { get; set; }
    /// <summary>
    /// 二维码
    /// </summary>
    public string QrCode { get; set; }
    /// <summary>
    /// 发票类型
    /// </summary>
    public int InvoiceType { get; set; }
    /// <summary>
    /// 开票状态
    /// </summary>
    public int InvoiceStatus { get; set; }
    /// <summary>
    /// 开票时间
    /// </summary>
    public DateTime InvoiceTime { get; set; }
}
