namespace DALLALIN.RMS.API
{
    /// <summary>
    /// 扫码支付记录（consumption_online_pay.check_status）的核对结果。0、1 为待查询（ConsumptionOnlinePayBiz.GetNeedCheckScanbarPay），
    /// 3 为支付成功待导入账单（CheckExsistsImportScanbarPay、GetNeedImportScanbarPay），导入后为 4
    /// </summary>
    public static class BarcodePayCheckStatus
    {
        /// <summary>
        /// 超过1小时仍查询不到结果：不再查询，也不导入
        /// </summary>
        public const int ForceSuccess = 2;

        /// <summary>
        /// 支付平台确认支付成功，待导入账单
        /// </summary>
        public const int Success = 3;
    }
}
