/*
 * Groups nested result shapes: a page of orders as list plus total, a string key/value pair, and
 * four counters for unprocessed orders, unreplied reminders, cancellations and refunds.
 */
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataDTO.Business;


namespace DALLALIN.RMS.Services
{
    public class OOrderResult{
        public class OrderList
        {
            public List<ElmApiResult.OOrder> list { get; set; }
            /// <summary>
            /// Set separately from list; nothing here keeps it equal to list.Count.
            /// </summary>
            public int total { get; set; }
        }
        public class OStringType
        {
            public string typeKey { get; set; }
            public string typeValue { get; set; }
        }
        public class OOrderCount
        {
            /// <summary>
            /// 未处理订单数
            /// </summary>
            public int UnprocessOrdersCount { get; set; }
            /// <summary>
            /// 未回复催单数
            /// </summary>
            public int UnreplyRemindersCount { get; set; }
            /// <summary>
            /// 取消单数
            /// </summary>
            public int CancelOrdersCount { get; set; }
            /// <summary>
            /// 退款单数
            /// </summary>
            public int RefundOrdersCount { get; set; }
        }

    }
}
