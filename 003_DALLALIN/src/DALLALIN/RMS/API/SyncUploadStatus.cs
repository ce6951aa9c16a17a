namespace DALLALIN.RMS.API
{
    /// <summary>
    /// 在线支付交易记录（online_pay_trade_log.sync_status）的同步状态；OnlinePayTradeLogBiz.FindSyncData 只取未上传的记录
    /// </summary>
    public static class SyncUploadStatus
    {
        /// <summary>
        /// 未上传
        /// </summary>
        public const int NotUploaded = 0;

        /// <summary>
        /// 已上传
        /// </summary>
        public const int Uploaded = 1;

        /// <summary>
        /// 已处理、不再上传
        /// </summary>
        public const int UploadFailed = 2;
    }
}
