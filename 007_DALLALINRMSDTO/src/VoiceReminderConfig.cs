/*
 * Holds the settings for voice reminders: an on/off switch for each kind of event, the audio file
 * used for each, and timing values. The constructor sets the defaults, and properties it leaves
 * out keep their initializer value or type default.
 */
using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 定时语音提醒配置
    /// </summary>
    [Serializable]
    public class VoiceReminderConfig
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public VoiceReminderConfig()
        {
            // These assignments run after the property initializers, so they decide the defaults:
            // paid reminders on, the other switches off, file names empty,
            // ReservationBeforeArrivedTime 30 and SoundPlaySecond 10. EnablePayPlayAmount keeps
            // its initializer value of true. The takeout refund and Wx order-dish switches stay
            // false, and their file names stay null, not empty.
            this.EnablePaidVoiceReminder = true;
            this.EnableReservationVoiceReminder = false;
            this.EnableTakeoutVoiceReminder = false;
            this.EnabledReservationBeforeArrived = false;
            this.PaidVoiceReminderFile = string.Empty;
            this.ReservationBeforeArrivedFile = string.Empty;
            this.ReservationBeforeArrivedTime = 30;
            this.ReservationVoiceReminderFile = string.Empty;
            this.TakeoutVoiceReminderFile = string.Empty;
            this.EnableCardMoneyChangeVoice = false;
            this.EnableScanBarCodeVoice = false;
            // SoundPlaySecond starts at 10. Nothing here bounds it, so zero or negative values
            // pass through unchanged to whatever reads it.
            this.SoundPlaySecond = 10;
        }

        /// <summary>
        /// 是否启用赚单语音提醒
        /// </summary>
        public bool EnablePaidVoiceReminder { get; set; } = true;
        /// <summary>
        /// 是否播报支付金额
        /// </summary>
        public bool EnablePayPlayAmount { get; set; } = true;
        /// <summary>
        /// 是否启用预约到店语音提醒
        /// </summary>
        public bool EnableReservationVoiceReminder { get; set; }
        /// <summary>
        /// 预约到店语音提醒内容
        /// </summary>
        public string ReservationVoiceReminderFile { get; set; }
        /// <summary>
        /// 是否启用预约客户未到店语音提醒
        /// </summary>
        public bool EnabledReservationBeforeArrived { get; set; }
        /// <summary>
        /// 预约客户提前语音提醒时间
        /// </summary>
        public int ReservationBeforeArrivedTime { get; set; }
        /// <summary>
        /// 预约客户未到店语音提醒内容
        /// </summary>
        public string ReservationBeforeArrivedFile { get; set; }
        /// <summary>
        /// 是否启用外卖语音提醒
        /// </summary>
        public bool EnableTakeoutVoiceReminder { get; set; }
        /// <summary>
        /// 是否启用外卖退菜语音提醒
        /// </summary>
        public bool EnableTakeoutRefundVoiceReminder { get; set; }
        /// <summary>
        /// 外卖语音提醒音频文件名
        /// </summary>
        public string TakeoutVoiceReminderFile { get; set; }
        /// <summary>
        /// 外卖退菜语音提醒音频文件名
        /// </summary>
        public string TakeoutRefundVoiceReminderFile { get; set; }
        /// <summary>
        /// 赚单语音提醒音频文件名
        /// </summary>
        public string PaidVoiceReminderFile { get; set; }
        /// <summary>
        /// 是否启用微信点单语音提醒
        /// </summary>
        public bool EnableWxOrderDishVoiceReminder { get; set; }
        /// <summary>
        /// 微信点单语音提醒音频文件名
        /// </summary>
        public string WxOrderDishVoiceReminderFile { get; set; }
        /// <summary>
        /// 语音持续时间
        /// </summary>
        public int SoundPlaySecond { get; set; }
        /// <summary>
        /// 启用会员卡余额变化语音提醒
        /// </summary>
        public bool EnableCardMoneyChangeVoice { get; set; }

        /// <summary>
        /// 启用扫码PAD系统二维码语音提醒
        /// </summary>
        public bool EnableScanBarCodeVoice { get; set; }

    }
}
