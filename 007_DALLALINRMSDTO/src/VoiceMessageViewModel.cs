namespace DALLALIN.RMS.DTO
{
    using System;
    /// <summary>
    /// 语音播报记录
    /// </summary>
    public class VoiceMessageViewModel
    {
        /// <summary>
        /// 播报记录主键
        /// </summary>
        public int VoiceMessageId { get; set; }
        /// <summary>
        /// 播报类型
        /// </summary>
        public int MessageType { get; set; }
        /// <summary>
        /// 业务主键
        /// </summary>
        public long ItemId { get; set; }
        /// <summary>
        /// 业务时间
        /// </summary>
        public DateTime BusinessTime { get; set; }
        /// <summary>
        /// 播报文本
        /// </summary>
        public string MessageText { get; set; }
    }
}
