using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 三方外卖语音提醒配置model
    /// </summary>
    [Serializable]
    public class ThirdTakeoutVoiceReminderConfig
    {
        /// <summary>
        /// 新订单语音提醒内容
        /// </summary>
        public string NewOrderVoiceReminderFile { get; set; }

        /// <summary>
        /// 是否启用新订单语音提醒
        /// </summary>
        public bool EnableNewOrderVoiceReminder { get; set; }

        /// <summary>
        /// 接单成功语音提醒内容
        /// </summary>
        public string ReceiveVoiceReminderFile { get; set; }
        /// <summary>
        /// 是否启用接单成功语音提醒
        /// </summary>
        public bool EnableReceiveVoiceReminder { get; set; }

        /// <summary>
        /// 退款成功语音提醒内容
        /// </summary>
        public string RefundVoiceReminderFile { get; set; }

        /// <summary>
        /// 是否启用退款成功语音提醒
        /// </summary>
        public bool EnableRefundVoiceReminder { get; set; }

        /// <summary>
        /// 新订单语音提醒类型  true 持续语音提醒 false 固定的
        /// </summary>
        public bool NewOrderVoiceReminderType { get; set; }

        /// <summary>
        ///  退款单语音提醒类型  true 持续语音提醒 false 固定的
        /// </summary>
        public bool RefundVoiceReminderType { get; set; }

        /// <summary>
        /// 新订单语音提醒次数
        /// </summary>
        public int NewOrderVoiceReminderCount { get; set; } = 1;

        /// <summary>
        /// 退款订单语音提醒次数
        /// </summary>
        public int RefundVoiceReminderCount { get; set; } = 1;
    }
}
