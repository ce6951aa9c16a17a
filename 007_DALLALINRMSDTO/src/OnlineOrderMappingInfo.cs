/*
 * Maps a row of online_order_mapping, linking an online order and fan to the local order,
 * whole-bill and consumption IDs, plus status and scan-to-fetch fields. RMS_MAIN_TABLE repeats the
 * table name as a constant. OrderNum has no column mapping; it is derived from the nickname text
 * on each read.
 */
namespace DALLALIN.RMS.DTO
{
	using Evt.Framework.Common;
	using Evt.Framework.DataAccess;
	using System;
    /// <summary>
    /// The class attribute names the table, and the property attributes name columns, with
    /// online_order_mapping_id as the primary key.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "online_order_mapping")]
    public class OnlineOrderMappingInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "online_order_mapping";

        /// <summary>
        /// 映射ID
        /// </summary>
        [TableMapping(FieldName = "online_order_mapping_id", PrimaryKey = true)]
        public long OnlineOrderMappingId { get; set; }

        /// <summary>
        /// 微信订单ID
        /// </summary>
		[TableMapping(FieldName = "online_order_id")] 
		public int OnlineOrderId { get; set; }

        /// <summary>
        /// 订单整单ID
        /// </summary>
		[TableMapping(FieldName = "order_whole_bill_id")] 
		public long OrderWholeBillId { get; set; }

        /// <summary>
        /// 餐台消费ID
        /// </summary>
		[TableMapping(FieldName = "order_id")] 
		public long OrderId { get; set; }

        /// <summary>
        /// 消费ID
        /// </summary>
		[TableMapping(FieldName = "consumption_id")] 
		public long ConsumptionId { get; set; }

        /// <summary>
        /// 微信粉丝ID
        /// </summary>
		[TableMapping(FieldName = "wx_fans_id")] 
		public int WXFansId { get; set; }

        /// <summary>
        /// 订单来源
        /// </summary>
		[TableMapping(FieldName = "online_order_type")] 
		public int OnlineOrderType { get; set; }

        /// <summary>
        /// 微信昵称
        /// </summary>
		[TableMapping(FieldName = "online_nick_name")] 
		public string OnlineNickName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
		[TableMapping(FieldName = "created_on")] 
		public System.DateTime CreatedOn { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
		[TableMapping(FieldName = "status_code")] 
		public int StatusCode { get; set; }
        /// <summary>
        /// 是否已经扫码取货
        /// </summary>
		[TableMapping(FieldName = "has_scan_fetch_code")]
		public int HasScanFetchCode { get; set; }
		/// <summary>
		/// 是扫码取货时间
		/// </summary>
		[TableMapping(FieldName = "scan_fetch_code_time")]
		public long ScanFetchCodeTime { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderNum
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(OnlineNickName))
                {
                    // A nickname without '|' makes Split return one element, so index 1 throws;
                    // the empty catch turns that into the empty-string result below.
                    try
                    {
                        // The nickname is read as pipe-separated text with the order number in the
                        // second segment; e.g. "nick|A123" and "nick|A123|x" both give "A123".
                        return OnlineNickName.Split('|')[1];
                    }
                    catch {}
                } 
                // Also returned for a null, empty or whitespace nickname.
                return string.Empty;
            }
        }
    }
}
