using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.DTO.DataModel
{
/// <summary>
/// Drives table sync, one row per table. TableFields is placed into a select list and may contain
/// SQL functions. When IsMultiKey is 1, PrimaryKey2 and PrimaryKey3 also form the key. SyncType 1
/// streams each row change and SyncType 2 sends the whole table on a schedule. The trigger flags
/// pick which of insert, update or delete are sent. The DirectionType comment lists 0 twice, so
/// check which value means download before relying on it.
/// </summary>
[Serializable]
[TableMapping(TableName = "sync_tables_config")]
 public class SyncTablesConfigInfo : Model
{
		///<Comment>
		///配置识别号
		///</Comment>
		[TableMapping(FieldName = "config_id", PrimaryKey = true)]
		public int ConfigId { get; set; }
		///<Comment>
		///表名
		///</Comment>
		[TableMapping(FieldName = "table_name")]
		public string TableName { get; set; }
		///<Comment>
		///所需同步的字段。该字段支持“select函数”
		///</Comment>
		[TableMapping(FieldName = "table_fields")]
		public string TableFields { get; set; }
		///<Comment>
		///是否为多主键。0不是多主键，1是多主键
		///</Comment>
		[TableMapping(FieldName = "is_multi_key")]
		public int IsMultiKey { get; set; }
		///<Comment>
		///主键字段
		///</Comment>
		[TableMapping(FieldName = "primary_key_1")]
		public string PrimaryKey1 { get; set; }
		///<Comment>
		///主键字段
		///</Comment>
		[TableMapping(FieldName = "primary_key_2")]
		public string PrimaryKey2 { get; set; }
		///<Comment>
		///主键字段
		///</Comment>
		[TableMapping(FieldName = "primary_key_3")]
		public string PrimaryKey3 { get; set; }
		///<Comment>
		///同步类型
		///1，实时记录数据变化；2，定时返回整个表
		///</Comment>
		[TableMapping(FieldName = "sync_type")]
		public int SyncType { get; set; }
		///<Comment>
		///是否新增时触发
		///</Comment>
		[TableMapping(FieldName = "is_add_trig")]
		public int IsAddTrig { get; set; }
		///<Comment>
		///是否修改时触发
		///</Comment>
		[TableMapping(FieldName = "is_update_trig")]
		public int IsUpdateTrig { get; set; }
		///<Comment>
		///是否删除时触发
		///</Comment>
		[TableMapping(FieldName = "is_delete_trig")]
		public int IsDeleteTrig { get; set; }
		///<Comment>
		///方向类型：0上下均可，1上行（上传），0下行（下载）
		///</Comment>
		[TableMapping(FieldName = "direction_type")]
		public int DirectionType { get; set; }
		///<Comment>
		///是否基础类型的数据
		///</Comment>
		[TableMapping(FieldName = "is_base_table")]
		public int IsBaseTable { get; set; }
		///<Comment>
		///是否同步目标为IDC的配置。0,1
		///</Comment>
		[TableMapping(FieldName = "is_sync_idc")]
		public int IsSyncIdc { get; set; }
		///<Comment>
		///是否同步目标为总部的配置。0,1
		///</Comment>
		[TableMapping(FieldName = "is_sync_headquarters")]
		public int IsSyncHeadquarters { get; set; }
		///<Comment>
		///排序
		///</Comment>
		[TableMapping(FieldName = "sort_index")]
		public decimal SortIndex { get; set; }

}
}
