/*
 * Maps a table_status_mapping row onto a Model subclass. It ties one dining table id to one dining
 * order id, together with a table status, a creation time and the owning user id.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.DTO.DataModel
{
/// <summary>
/// DiningOrderId is a long while the other ids are int, so order ids are read and written in the
/// wider 64-bit range.
/// </summary>
[Serializable]
[TableMapping(TableName = "table_status_mapping")]
 public class TableStatusMappingInfo : Model
{
		///<Comment>
		///主键编号
		///</Comment>
		[TableMapping(FieldName = "table_status_mapping_id", PrimaryKey = true)]
		public int TableStatusMappingId { get; set; }
		///<Comment>
		///餐桌编号
		///</Comment>
		[TableMapping(FieldName = "dining_table_id")]
		public int DiningTableId { get; set; }
		///<Comment>
		///餐台账单
		///</Comment>
		[TableMapping(FieldName = "dining_order_id")]
		public long DiningOrderId { get; set; }
		///<Comment>
		///餐桌状态
		///</Comment>
		[TableMapping(FieldName = "table_status")]
		public int TableStatus { get; set; }
		///<Comment>
		///记录创建时间
		///</Comment>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }
		///<Comment>
		///所属营业员
		///</Comment>
		[TableMapping(FieldName = "belong_user_id")]
		public int BelongUserId { get; set; }

}
}
