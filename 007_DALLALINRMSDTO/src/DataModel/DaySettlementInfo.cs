/*
 * Maps one row of day_settlement through TableMappingAttribute, keyed by the long
 * day_settlement_id. A row holds a business date and the next business date, a begin and end time,
 * a settlement status and type, and a reason id and related settlement id, both longs. SyncStatus
 * is the only nullable column, so a null there is distinct from the 0 state its comment lists.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel{
    /// <summary>
    /// The table name is written both here and in RMS_MAIN_TABLE below as two separate literals, so
    /// renaming the table means changing both.
    /// </summary>
    [TableMappingAttribute(TableName = "day_settlement")]
    [Serializable]
    public class DaySettlementInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "day_settlement";

		[TableMappingAttribute(FieldName="day_settlement_id", PrimaryKey = true)]
		public long DaySettlementId { get; set; }

		/// <summary>
		/// BusinessDate and NextBusinessDate are independent columns; nothing in this class derives
		/// one from the other.
		/// </summary>
		[TableMappingAttribute(FieldName="business_date")]
		public DateTime BusinessDate { get; set; }

		[TableMappingAttribute(FieldName="next_business_date")]
		public DateTime NextBusinessDate { get; set; }

		/// <summary>
		/// 日结状态
		/// </summary>
		[TableMappingAttribute(FieldName="settlement_status")]
		public int SettlementStatus { get; set; }

		/// <summary>
		/// 日结类型
		/// </summary>
		[TableMappingAttribute(FieldName="settlement_type")]
		public int SettlementType { get; set; }

		[TableMappingAttribute(FieldName="begin_time")]
		public DateTime BeginTime { get; set; }

		[TableMappingAttribute(FieldName="end_time")]
		public DateTime EndTime { get; set; }

		/// <summary>
		/// 反日结原因
		/// </summary>
		[TableMappingAttribute(FieldName="resettlement_reason_id")]
		public long ResettlementReasonId { get; set; }

		[TableMappingAttribute(FieldName="related_settlement_id")]
		public long RelatedSettlementId { get; set; }

		[TableMappingAttribute(FieldName="created_on")]
		public DateTime CreatedOn { get; set; }

		[TableMappingAttribute(FieldName="created_by")]
		public int CreatedBy { get; set; }

		/// <summary>
		/// 状态
		/// </summary>
		[TableMappingAttribute(FieldName="status_code")]
		public int StatusCode { get; set; }

		/// <summary>
		/// 0表示为未同步，1表示已上传日结账单，2表示已日结
		/// </summary>
		[TableMappingAttribute(FieldName="sync_status")]
		public sbyte? SyncStatus { get; set; }

    }
}
