/*
 * Holds one row of cd_takeout_order_refund, with refund_id as the int key and every other column
 * as a plain property. OrderId is a string and StoreId is a long, the same types as on
 * CdTakeoutOrderInfo, so values move between the two classes without conversion.
 */
using Evt.Framework.DataAccess;
using System;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "cd_takeout_order_refund")]
	public class CdTakeoutOrderRefundInfo : Model
	{
		/// <summary>
		/// 本地库表名
		/// </summary>
		public const string RMS_MAIN_TABLE = "cd_takeout_order_refund";

        #region Model
        [TableMapping(FieldName = "refund_id", PrimaryKey = true)]
        public int RefundId { get; set; }

        [TableMapping(FieldName = "orderId")]
        public string OrderId { get; set; }

        [TableMapping(FieldName = "fromType")]
        public int FromType { get; set; }

        [TableMapping(FieldName = "extOrderId")]
        public string ExtOrderId { get; set; }

        [TableMapping(FieldName = "refundReason")]
        public string RefundReason { get; set; }

        /// <summary>
        /// RefundPrice is decimal, so an amount such as 12.35 stays exact when it is added to or
        /// compared with order prices.
        /// </summary>
        [TableMapping(FieldName = "refundPrice")]
        public decimal RefundPrice { get; set; }

        [TableMapping(FieldName = "refundType")]
        public int RefundType { get; set; }

        [TableMapping(FieldName = "refundStatus")]
        public int RefundStatus { get; set; }

        [TableMapping(FieldName = "storeId")]
        public long StoreId { get; set; }

        [TableMapping(FieldName = "orderRefundProducts")]
        public string OrderRefundProducts { get; set; }

        /// <summary>
        /// HandleStatus, StatusCode and SyncStatus start at 0 on a new instance, and nothing here
        /// assigns other values.
        /// </summary>
        [TableMapping(FieldName = "handle_status")]
        public int HandleStatus { get; set; }

        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
        #endregion Model
    }
}
