namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 上传中心的同步状态（online_pay_trade_log.sync_status 等）；OnlinePayTradeLogBiz.FindSyncData 只取 0
    /// </summary>
    public enum SyncStatusType
    {
        /// <summary>
        /// 待同步
        /// </summary>
        WaitSync = 0
    }
}
