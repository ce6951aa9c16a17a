/*
 * Holds a Douyin takeout order as received. It carries store and receiver fields, delivery state,
 * decimal amounts, nullable timestamps and status strings. Dishes sit in a nested Product,
 * Commodit, Item tree. DyOrderViewModel reuses the nested Product type when it deserializes an
 * order's stored products JSON, so the names in that tree act as JSON keys.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// Every nested type below is also marked [Serializable]. Runtime serialization of this object
    /// graph fails on any contained type that lacks the attribute, so a new nested class needs it
    /// too.
    /// </summary>
    [Serializable]
    public class DyReceiveOrderViewModel
    {

        public string id { get; set; }

        public int orgId { get; set; }

        public string poiId { get; set; }

        public int certificateCount { get; set; }

        public string certificates { get; set; }

        public string shopNumber { get; set; }

        public int isBook { get; set; }

        public int isSelfDeliver { get; set; }

        public string sysExpectTime { get; set; }

        public string remark { get; set; }

        public string receiverName { get; set; }

        public string receiverPhone { get; set; }

        public string secretNumber { get; set; }

        public string province { get; set; }

        public string city { get; set; }

        public string district { get; set; }

        public string town { get; set; }

        public string locationAddress { get; set; }

        public int deliveryStatus { get; set; }

        public string riderName { get; set; }

        public string riderPhone { get; set; }

        /// <summary>
        /// The DateTime? fields stay null when a time is absent, so readers must check HasValue
        /// before use.
        /// </summary>
        public DateTime? deliveryUpdateTime { get; set; }

        /// <summary>
        /// Products arrive here as a typed list, while DyOrderViewModel reads them from a JSON
        /// string on the stored order.
        /// </summary>
        public List<Product> products { get; set; }

        public decimal payAmount { get; set; }

        public decimal originAmount { get; set; }

        public decimal merchantDiscountAmount { get; set; }

        public decimal platformDiscountAmount { get; set; }

        public decimal productOriginAmount { get; set; }

        public decimal payDiscountAmount { get; set; }

        public decimal originDeliverFee { get; set; }

        public decimal payDeliverFee { get; set; }

        public DateTime? orderCreateTime { get; set; }

        public DateTime? orderPayTime { get; set; }

        public DateTime? orderUpdateTime { get; set; }

        public string cancelApplySource { get; set; }

        public string cancelReasons { get; set; }

        public string poiCancelReasons { get; set; }

        public string rejectReasons { get; set; }

        public string refuseAuditReasons { get; set; }

        public int isRefundPass { get; set; }

        public string status { get; set; }

        public string refundStatus { get; set; }

        public bool IsAutoAcceptOrder { get; set; }

        /// <summary>
        /// 菜品
        /// </summary>
        [Serializable]
        public class Product
        {
            /// <summary>
            /// These names must equal the JSON keys apart from case, because Json.NET binds by name
            /// and does not translate underscores. A renamed property keeps its default value after
            /// deserialization.
            /// </summary>
            public string product_id { get; set; }

            public string sku_id { get; set; }

            public string product_name { get; set; }

            public int num { get; set; }

            /// <summary>
            /// Each Commodit groups Items under group_name, with total_count and option_count kept
            /// exactly as given.
            /// </summary>
            public List<Commodit> commodities { get; set; }


            public string ext_sku_id { get; set; }

            public decimal product_origin_amount { get; set; }

            public decimal origin_amount { get; set; }
            /// <summary>
            /// 菜品价格说明
            /// </summary>
            [Serializable]
            public class Commodit
            {
                public string group_name { get; set; }

                public int total_count { get; set; }

                public int option_count { get; set; }

                public List<Item> items { get; set; }

                [Serializable]
                public class Item
                {
                    public string name { get; set; }

                    public int count { get; set; }

                    public string unit { get; set; }

                    public decimal price { get; set; }
                }

            }
        }
    }
}
