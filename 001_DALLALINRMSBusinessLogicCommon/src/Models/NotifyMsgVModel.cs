#region using

using DALLALIN.RMS.BusinessLogicCommon.Enums.NotifyMsg;

#endregion using

namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    /// <summary>
    /// 通知消息模型
    /// </summary>
    public class NotifyMsgVModel
    {
        /// <summary>
        /// 消息等级
        /// </summary>
        public NotifyMsgLevel NotifyMsgLevel { get; set; }

        /// <summary>
        /// 目标Id,员工iD
        /// </summary>
        public long TargetId { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public NotifyMsgType NotifyMsgType { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Content { get; set; } = string.Empty;

        /// <summary>
        /// 消息相关数据JSON
        /// </summary>
        public string RelationData { get; set; } = string.Empty;
    }
}
