namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeout
{
    /// <summary>
    /// 售后取消类型
    /// </summary>
    public enum MeituanRefundNotifyType
    {
        /// <summary>
        /// 申请
        /// </summary>
        Apply = 0,
        /// <summary>
        /// 同意
        /// </summary>
        Agree = 1,
        /// <summary>
        /// 拒绝
        /// </summary>
        Reject = 2,
        /// <summary>
        /// 取消售后
        /// </summary>
        CancelRefund = 3,
        /// <summary>
        /// 取消投诉
        /// </summary>
        CancelRefundComplaint = 4
    }
}
