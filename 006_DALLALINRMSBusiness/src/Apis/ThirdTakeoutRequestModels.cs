using System;

namespace DALLALIN.RMS.Business.Apis
{
    /// <summary>
    /// 获取订单变更事件（增量）请求模型
    /// </summary>
    public class OrderChangesRequestModel
    {
        /// <summary>
        /// 起始事件ID（从该ID之后开始拉取）
        /// </summary>
        public long SinceEventId { get; set; }

        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 拉取数量限制（默认500）
        /// </summary>
        public int Limit { get; set; } = 500;
    }

    /// <summary>
    /// 查询订单列表请求模型
    /// </summary>
    public class ThirdTakeoutOrderQueryRequestModel
    {
        /// <summary>
        /// 平台名称
        /// </summary>
        public string Platform { get; set; }

        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        public string OrderStatus { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 每页数量
        /// </summary>
        public int PageSize { get; set; } = 20;
    }

    /// <summary>
    /// 消息确认回执请求模型
    /// </summary>
    public class MessageAckRequestModel
    {
        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 客户端ID
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// 消息ID
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// 最后一个事件ID
        /// </summary>
        public long LastEventId { get; set; }
    }
}
