using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 抖音订单结果实体
    /// </summary>
    public class DyOOrderResult
    {
        /// <summary>
        /// 订单列表
        /// </summary>
        public class OrderList
        {
            /// <summary>
            /// One page of orders. total is the overall count, which can be larger than the number
            /// of items in list.
            /// </summary>
            public List<DyOrderViewModel> list { get; set; }

            /// <summary>
            /// The count across all pages, not just the length of list.
            /// </summary>
            public int total { get; set; }
        }

        /// <summary>
        /// 订单状态下拉实体
        /// </summary>
        public class OStringType
        {
            /// <summary>
            /// 订单状态
            /// </summary>
            public string typeKey { get; set; }
            /// <summary>
            /// 订单状态显示值
            /// </summary>
            public string typeValue { get; set; }

        }
        /// <summary>
        /// 订单各状态数量
        /// </summary>
        public class OOrderCount
        {
            /// <summary>
            /// 待处理订单数
            /// </summary>
            public int UnprocessOrdersCount { get; set; }
            /// <summary>
            /// 待回应催单数
            /// </summary>
            public int UnreplyRemindersCount { get; set; }
            /// <summary>
            /// 待处理退订单数
            /// </summary>
            public int CancelOrdersCount { get; set; }
            /// <summary>
            /// 待处理售后单数
            /// </summary>
            public int RefundOrdersCount { get; set; }
        }


        /// <summary>
        /// 抖音外卖设置
        /// </summary>
        public class Config
        {
            /// <summary>
            /// 是否开启接单 1.开启接单 2.结束接单
            /// </summary>
            public int IsOpen { get; set; }

            /// <summary>
            /// 自动接单
            /// </summary>
            public bool IsAutoConfirmOrder { get; set; }
        }
    }
}
