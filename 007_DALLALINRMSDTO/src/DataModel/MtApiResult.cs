using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// Container for result types from the first delivery platform. The nested classes are only
    /// grouped here; they share no state with the outer class.
    /// </summary>
    public class MtApiResult
    {
        /// <summary>
        /// Each count field sits beside a matching order list. The counts are set independently of
        /// the lists, so a count need not equal its list's length, and a list may be null when
        /// nothing was loaded.
        /// </summary>
        public class MTOrderCount
        {
            /// <summary>
            /// 未处理的新订单
            /// </summary>
            public int UnConfirmCount { get; set; }

            /// <summary>
            /// 待确认订单
            /// </summary>
            public List<MTOrderViewModel> UnProcessConfirmOrders { get; set; }

            /// <summary>
            /// 未处理的取消单
            /// </summary>
            public int CancleCount { get; set; }

            /// <summary>
            /// 未同步取消成功的订单
            /// </summary>
            public int UnCancleSyncCount { get; set; }

            /// <summary>
            /// 申请中的退款
            /// </summary>
            public List<MTOrderViewModel> CancleOrders { get; set; }

            /// <summary>
            /// 待处理退款数
            /// </summary>
            public int WaiteRefundCount { get; set; }

            /// <summary>
            /// 待处理退款单
            /// </summary>
            public List<MTOrderViewModel> UnProcessRefundOrders { get; set; }

            /// <summary>
            /// 未同步确认成功的订单
            /// </summary>
            public int UnSyncConfirmedCount { get; set; }

            /// <summary>
            /// 未同步确认成功的订单
            /// </summary>
            public List<MTOrderViewModel> UnSyncConfrimedOrders { get; set; }
        }

        /// <summary>
        /// 配置
        /// </summary>
        public class Config
        {
            /// <summary>
            /// 美团外卖服务 0：关闭 1：开通
            /// </summary>
            public int IsOpen { get; set; }

            /// <summary>
            /// 自动确认订单
            /// </summary>
            public bool IsAutoConfirmOrder { get; set; }

            /// <summary>
            /// 过期订单提示语
            /// </summary>
            public string ExpireMessage { get; set; }
        }

        /// <summary>
        /// 订单视图模型
        /// </summary>
        public class ListMTOrderViewModel
        {
            /// <summary>
            /// 订单
            /// </summary>
            public List<MTOrderViewModel> Data { get; set; }

            /// <summary>
            /// 总数
            /// </summary>
            public int TotalCount { get; set; }
        }
    }
}
