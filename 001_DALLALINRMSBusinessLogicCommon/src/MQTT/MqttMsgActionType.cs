namespace DALLALIN.RMS.BusinessLogicCommon.MQTT
{
    /// <summary>
    /// Explicit int values spaced in thousands. ThirdCouponReconciliationChange (3501) sits inside
    /// the ThirdTakeout block, and Special jumps to 90000. Keep existing numbers, because each
    /// value is the integer carried for that action.
    /// </summary>
    public enum MqttMsgActionType : int
    {
        /// <summary>
        /// 基础资料增量同步
        /// </summary>
        BaseData = 1000,

        /// <summary>
        /// 微餐厅消息
        /// </summary>
        Wct = 2000,

        /// <summary>
        /// 第三方外卖
        /// </summary>
        ThirdTakeout = 3000,

        /// <summary>
        /// 美团第三方核销状态变更通知
        /// </summary>
        ThirdCouponReconciliationChange = 3501,

        /// <summary>
        /// 提示消息
        /// </summary>
        NotifyMsg = 4000,

        /// <summary>
        /// MPOS
        /// </summary>
        MPOS = 6000,

        /// <summary>
        /// 厨显
        /// </summary>
        KDS = 7000,

        /// <summary>
        /// 排队叫号
        /// </summary>
        QueueNumber = 8000,

        /// <summary>
        /// 叫餐屏
        /// </summary>
        MealPickupScreen = 9000,

        /// <summary>
        /// 特殊类型
        /// </summary>
        Special = 90000,
    }
}
