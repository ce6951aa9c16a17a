using System;

namespace DALLALIN.RMS.DTO.SMS
{
    /// <summary>
    /// Result of an SMS send call. When Fla is false, ErrCode and ErrDes describe the failure.
    /// </summary>
    public class SmsCallBackDTO
    {
        /// <summary>
        /// 调用返回状态;true 成功，false 失败
        /// </summary>
        public bool Fla { get; set; }
        /// <summary>
        /// 发送短信后的返回ID
        /// </summary>
        public string MsgId { get; set; }
        /// <summary>
        /// 发送状态
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 短信发送时间
        /// </summary>
        public DateTime SendTime { get; set; }
        /// <summary>
        /// 失败错误码
        /// </summary>
        public string ErrCode { get; set; }
        /// <summary>
        /// 失败描述 
        /// </summary>
        public string ErrDes { get; set; }
    }
}
