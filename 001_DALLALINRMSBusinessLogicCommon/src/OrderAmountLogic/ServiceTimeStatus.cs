namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 优惠活动施加服务时间期间状态
    /// </summary>
    public enum ServiceTimeStatus
    {
        /// <summary>
        /// 未在运行
        /// </summary>
        NotRunning  = 0,
        
        /// <summary>
        /// 正在运行
        /// </summary>
        Running,

        /// <summary>
        /// 停止
        /// </summary>
        Stop,

        /// <summary>
        /// 结束
        /// </summary>
        End
    }
}
