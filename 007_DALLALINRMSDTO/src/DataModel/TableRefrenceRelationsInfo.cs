/*
 * Maps a table_refrence_relations row onto a Model subclass. Each row pairs a table and column on
 * the source side with a table and column on the target side, all held as plain strings.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.DTO.DataModel
{
[Serializable]
[TableMapping(TableName = "table_refrence_relations")]
 public class TableRefrenceRelationsInfo : Model
{
		[TableMapping(FieldName = "refrence_relations_id", PrimaryKey = true)]
		public int RefrenceRelationsId { get; set; }
		[TableMapping(FieldName = "source_table")]
		public string SourceTable { get; set; }
		[TableMapping(FieldName = "source_table_field")]
		public string SourceTableField { get; set; }
		[TableMapping(FieldName = "target_table")]
		public string TargetTable { get; set; }
		[TableMapping(FieldName = "target_table_description")]
		public string TargetTableDescription { get; set; }
		[TableMapping(FieldName = "target_table_field")]
		public string TargetTableField { get; set; }
		/// <summary>
		/// IsIncludeStatus is an int flag column and is held as read, with no conversion to bool.
		/// </summary>
		[TableMapping(FieldName = "is_include_status")]
		public int IsIncludeStatus { get; set; }

}
}
