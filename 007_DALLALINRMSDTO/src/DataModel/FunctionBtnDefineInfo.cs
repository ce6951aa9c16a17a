using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
namespace DALLALIN.RMS.DTO.DataModel
{
	///<summary>
	///FunctionBtnDefineInfo
	///</summary>
	[TableMapping( TableName = "function_btn_define" )]
	[Serializable]
	public class FunctionBtnDefineInfo : Model
	{		
		///<summary>
		///
		///<para>按钮ID:</para>
		///</summary>
		[TableMapping( FieldName = "btn_id" ,PrimaryKey=true)]
		public int BtnId{ get; set; }

		///<summary>
		///
		///<para>按钮名称:</para>
		///</summary>
		[TableMapping( FieldName = "btn_name")]
		public string BtnName {get; set;}

		///<summary>
		///
		///<para>描述:</para>
		///</summary>
		[TableMapping( FieldName = "btn_description")]
		public string BtnDescription {get; set;}

		///<summary>
		///
		///<para>快捷键:</para>
		///</summary>
		[TableMapping( FieldName = "btn_shortcut_key")]
		public string BtnShortcutKey {get; set;}

		///<summary>
		///
		///<para>快捷按钮UI:</para>
		///</summary>
		[TableMapping( FieldName = "btn_ui")]
		public int BtnUi{ get; set; }

		///<summary>
		///
		///<para>按钮UI:</para>
		///</summary>
		[TableMapping( FieldName = "btn_area")]
		public int BtnArea{ get; set; }

		///<summary>
		///
		///<para>UI排序号:</para>
		///</summary>
		[TableMapping( FieldName = "ui_sort_index")]
		public decimal UiSortIndex{ get; set; }

		///<summary>
		///
		///<para>区域UI排序号:</para>
		///</summary>
		[TableMapping( FieldName = "area_sort_index")]
		public decimal AreaSortIndex{ get; set; }

		///<summary>
		///
		///<para>创建者:</para>
		///</summary>
		[TableMapping( FieldName = "created_by")]
		public int CreatedBy{ get; set; }
		
		///<summary>
		///
		///<para>创建时间:</para>
		///</summary>
		[TableMapping( FieldName = "created_on")]
		public DateTime CreatedOn{ get; set; }
		
		///<summary>
		///
		///<para>修改者:</para>
		///</summary>
		[TableMapping( FieldName = "modified_by")]
		public int ModifiedBy{ get; set; }
		
		///<summary>
		///
		///<para>修改时间:</para>
		///</summary>
		[TableMapping( FieldName = "modified_on")]
		public DateTime ModifiedOn{ get; set; }
		
		///<summary>
		///
		///<para>数据状态:</para>
		///</summary>
		[TableMapping( FieldName = "status_code")]
		public int StatusCode{ get; set; }
	}
}
