using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataDTO.Business
{
    /// <summary>
    /// Container for the nested order result types; the outer class holds no data of its own.
    /// </summary>
    public class OOrderResult
    {
        /// <summary>
        /// 订单返回对象
        /// </summary>
        public class OrderList
        {
            /// <summary>
            /// 销售订单集合
            /// </summary>
            public List<ElmApiResult.OOrder> list { get; set; }
            /// <summary>
            /// 总数
            /// </summary>
            public int total { get; set; }

        }
        /// <summary>
        /// 菜单类型对象
        /// </summary>
        public class OStringType
        {
            /// <summary>
            /// 菜单类型Key
            /// </summary>
            public string typeKey { get; set; }
            /// <summary>
            /// 菜单类型
            /// </summary>
            public string typeValue { get; set; }
        }

        /// <summary>
        /// 饿了么订单统计
        /// </summary>
        public class OOrderCount
        {
            /// <summary>
            /// 待处理订单数
            /// </summary>
            public int UnprocessOrdersCount { get; set; }
            /// <summary>
            /// 催单数
            /// </summary>
            public int UnreplyRemindersCount { get; set; }
            /// <summary>
            /// 取消订单数
            /// </summary>
            public int CancelOrdersCount { get; set; }
            /// <summary>
            /// 退款订单数
            /// </summary>
            public int RefundOrdersCount { get; set; }
            /// <summary>
            /// 待处理订单
            /// </summary>
            public List<ElmApiResult.OOrder> NewOrders { get; set; }
            /// <summary>
            /// 退款申请订单
            /// </summary>
            public List<ElmApiResult.OOrder> RefundOrders { get; set; }
            /// <summary>
            /// 取消订单
            /// </summary>
            public List<ElmApiResult.OOrder> CancelOrders { get; set; }
        }
    }
}
