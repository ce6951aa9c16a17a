using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.DTO.DataModel
{
/// <summary>
/// A system module entry. IsExtension and IsDisplay use 1 for yes and 0 for no. SortIndex is a
/// decimal, so a new module can be placed between two others, for example 1.5 between 1 and 2,
/// without renumbering. StatusCode is 1 for live and 101 for deleted.
/// </summary>
[Serializable]
[TableMapping(TableName = "system_model_config")]
 public class SystemModelConfigInfo : Model
{
		///<Comment>
		///模块识别号
		///</Comment>
		[TableMapping(FieldName = "model_id", PrimaryKey = true)]
		public int ModelId { get; set; }
		///<Comment>
		///模块名称
		///</Comment>
		[TableMapping(FieldName = "model_name")]
		public string ModelName { get; set; }
		///<Comment>
		///是否允许扩展。1允许，0不允许
		///</Comment>
		[TableMapping(FieldName = "is_extension")]
		public int IsExtension { get; set; }
		///<Comment>
		///是否系统界面显示。1显示，0不显示
		///</Comment>
		[TableMapping(FieldName = "is_display")]
		public int IsDisplay { get; set; }
		///<Comment>
		///排序
		///</Comment>
		[TableMapping(FieldName = "sort_index")]
		public decimal SortIndex { get; set; }
		///<Comment>
		///状态码:1为新增，修改，101为删除
		///</Comment>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }
		///<Comment>
		///创建人编号
		///</Comment>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy { get; set; }
		///<Comment>
		///创建时间
		///</Comment>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }
		///<Comment>
		///修改人编号
		///</Comment>
		[TableMapping(FieldName = "modified_by")]
		public int ModifiedBy { get; set; }
		///<Comment>
		///修改时间
		///</Comment>
		[TableMapping(FieldName = "modified_on")]
		public DateTime ModifiedOn { get; set; }

}
}
