namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 发票二维码打印数据来源
    /// </summary>
    public class InvoiceQrDataSource
    {
        /// <summary>
        /// 发票二维码数据
        /// </summary>
        public string Qr { get; set; }

        /// <summary>
        /// 发票流水号
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal NeedPayAmount { get; set; }

        /// <summary>
        /// 开票金额
        /// </summary>
        public decimal InvoiceAmount { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string ShopName { get; set; }
    }
}
