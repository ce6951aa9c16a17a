using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business.Apis
{
    /// <summary>
    /// 第三方外卖订单同步包响应模型
    /// </summary>
    public class SyncPackageResponseModel
    {
        /// <summary>
        /// 最后处理的事件ID
        /// </summary>
        public long LastEventId { get; set; }
        
        /// <summary>
        /// 活跃订单列表（当前有效订单）
        /// </summary>
        public List<TpThirdTakeoutOrderInfo> ActiveOrders { get; set; } = new List<TpThirdTakeoutOrderInfo>();
        
        /// <summary>
        /// 订单变更事件
        /// </summary>
        public OrderChangesInfo Changes { get; set; } = new OrderChangesInfo();
    }
    
    /// <summary>
    /// 第三方外卖订单同步包响应模型（支持分页）
    /// </summary>
    public class SyncPackagePageResponseModel
    {
        /// <summary>
        /// 最后处理的事件ID
        /// </summary>
        public long LastEventId { get; set; }
        
        /// <summary>
        /// 活跃订单列表（当前有效订单）
        /// </summary>
        public List<TpThirdTakeoutOrderInfo> ActiveOrders { get; set; } = new List<TpThirdTakeoutOrderInfo>();
        
        /// <summary>
        /// 订单变更事件
        /// </summary>
        public OrderChangesInfo Changes { get; set; } = new OrderChangesInfo();
        
        /// <summary>
        /// 分页信息
        /// </summary>
        public PaginationInfo Pagination { get; set; } = new PaginationInfo();
    }
    
    /// <summary>
    /// 订单变更信息
    /// </summary>
    public class OrderChangesInfo
    {
        /// <summary>
        /// 事件变更列表
        /// </summary>
        public List<TpThirdTakeoutOrderEventInfo> Events { get; set; } = new List<TpThirdTakeoutOrderEventInfo>();
    }
    
    /// <summary>
    /// 第三方外卖订单变更响应模型
    /// </summary>
    public class OrderChangesResponseModel
    {
        /// <summary>
        /// 下次请求的起始事件ID
        /// </summary>
        public long NextEventId { get; set; }
        
        /// <summary>
        /// 是否还有更多事件
        /// </summary>
        public bool HasMore { get; set; }
        
        /// <summary>
        /// 事件变更列表
        /// </summary>
        public List<TpThirdTakeoutOrderEventInfo> Events { get; set; } = new List<TpThirdTakeoutOrderEventInfo>();
    }
    
    /// <summary>
    /// 第三方外卖订单响应模型
    /// </summary>
    public class ThirdTakeoutOrderResponseModel
    {
        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalCount { get; set; }
        
        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex { get; set; }
        
        /// <summary>
        /// 每页大小
        /// </summary>
        public int PageSize { get; set; }
        
        /// <summary>
        /// 订单列表
        /// </summary>
        public List<TpThirdTakeoutOrderInfo> Orders { get; set; } = new List<TpThirdTakeoutOrderInfo>();
    }
    
    /// <summary>
    /// 客户端状态响应模型
    /// </summary>
    public class ClientStatusResponseModel
    {
        /// <summary>
        /// 客户端ID
        /// </summary>
        public string ClientId { get; set; }
        
        /// <summary>
        /// 最后拉取的事件ID
        /// </summary>
        public long LastEventId { get; set; }
        
        /// <summary>
        /// 最后同步时间
        /// </summary>
        public DateTime LastSyncTime { get; set; }
        
        /// <summary>
        /// 同步状态
        /// </summary>
        public string Status { get; set; }
        
        /// <summary>
        /// 同步进度（百分比）
        /// </summary>
        public int SyncProgress { get; set; }
    }
    
    /// <summary>
    /// 消息确认响应模型
    /// </summary>
    public class MessageAckResponseModel
    {
        /// <summary>
        /// 消息ID
        /// </summary>
        public string MessageId { get; set; }
        
        /// <summary>
        /// 确认是否成功
        /// </summary>
        public bool IsSuccess { get; set; }
        
        /// <summary>
        /// 确认时间
        /// </summary>
        public DateTime AckTime { get; set; }
        
        /// <summary>
        /// 当前最后处理的事件ID
        /// </summary>
        public long LastEventId { get; set; }
    }
    
    /// <summary>
    /// 分页信息
    /// </summary>
    public class PaginationInfo
    {
        /// <summary>
        /// 每页限制数
        /// </summary>
        public int PageSize { get; set; }
        
        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex { get; set; }
        
        /// <summary>
        /// 是否还有更多订单数据
        /// </summary>
        public bool HasMoreOrders { get; set; }
        
        /// <summary>
        /// 是否还有更多事件数据
        /// </summary>
        public bool HasMoreEvents { get; set; }
    }
}
