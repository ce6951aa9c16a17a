using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// Container for result types from the second delivery platform, nested like MtApiResult.
    /// Property names are lower camel case in OrderList and OStringType, matching the JSON they
    /// carry rather than C# style.
    /// </summary>
    public class ElmOOrderResult
    {
        /// <summary>
        /// 订单列表
        /// </summary>
        public class OrderList
        {
            /// <summary>
            /// 订单
            /// </summary>
            public List<ElmOrderViewModel> list { get; set; }

            /// <summary>
            /// 总数
            /// </summary>
            public int total { get; set; }
        }

        /// <summary>
        /// 订单类型
        /// </summary>
        public class OStringType
        {
            /// <summary>
            /// 类型
            /// </summary>
            public string typeKey { get; set; }

            /// <summary>
            /// 数量
            /// </summary>
            public string typeValue { get; set; }
        }

        /// <summary>
        /// 订单数量
        /// </summary>
        public class OOrderCount
        {
            /// <summary>
            /// 未处理的新订单
            /// </summary>
            public int UnprocessOrdersCount { get; set; }

            /// <summary>
            /// 未处理的催单
            /// </summary>
            public int UnreplyRemindersCount { get; set; }

            /// <summary>
            /// 待取消订单
            /// </summary>
            public int CancelOrdersCount { get; set; }

            /// <summary>
            /// 待退款订单
            /// </summary>
            public int RefundOrdersCount { get; set; }
        }

        /// <summary>
        /// 配置
        /// </summary>
        public class Config
        {
            /// <summary>
            /// 饿了么外卖服务 0：关闭 1：开通
            /// </summary>
            public int IsOpen { get; set; }

            /// <summary>
            /// 自动确认订单
            /// </summary>
            public bool IsAutoConfirmOrder { get; set; }
        }
    }
}
