using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 催菜消息
    /// </summary>
    [Serializable]
    public class ConsumptionMessageViewModel
    {
        /// <summary>
        /// 催菜消息ID
        /// </summary>
        public long MessageId { get; set; }
        /// <summary>
        /// 台名
        /// </summary>
        public string TableName { get; set; }
        
        /// <summary>
        /// 时间描述
        /// </summary>
        public string TimeDesc { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        public int MessageType { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 是否已经有服务员查看
        /// </summary>
        public bool HasService { get; set; }
        /// <summary>
        /// 是否服务员已读
        /// </summary>
        public bool IsReader { get; set; }
        /// <summary>
        /// 服务员名字
        /// </summary>
        public string ServiceUser { get; set; }
        /// <summary>
        /// 单ID
        /// </summary>
        public long OrderId { get; set; }
        /// <summary>
        /// 需要跳转到开台页面
        /// </summary>
        public bool NeedToJump { get; set; }
    }
}
