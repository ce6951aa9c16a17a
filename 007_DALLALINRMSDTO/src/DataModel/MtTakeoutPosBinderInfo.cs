using System;using System.Collections;using System.Collections.Generic;using System.Data;using System.Text;using Evt.Framework.Common;using Evt.Framework.DataAccess;





namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// Model MtTakeoutPosBinderInfo:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	[TableMapping(TableName="mt_takeout_pos_binder")]
	public class MtTakeoutPosBinderInfo:Model
	{
		#region Model
		/// <summary>
		/// AutoID
		/// </summary>
		[TableMapping(FieldName="takeout_pos_binder_id",PrimaryKey=true)]
		public int TakeoutPosBinderId {get;set;}
		/// <summary>
		/// 定单标记
		/// </summary>
		[TableMapping(FieldName="single_flag")]
		public string SingleFlag {get;set;}
		/// <summary>
		/// Mac地址
		/// </summary>
		[TableMapping(FieldName="mac")]
		public string Mac {get;set;}
		/// <summary>
		/// IsSelected
		/// </summary>
		[TableMapping(FieldName="is_selected")]
		public int IsSelected {get;set;}
		/// <summary>
		/// LastAccessTime
		/// </summary>
		[TableMapping(FieldName="last_access_time")]
		public DateTime LastAccessTime {get;set;}
		/// <summary>
		/// 创建时间
		/// </summary>
		[TableMapping(FieldName="created_on")]
		public DateTime CreatedOn {get;set;}
		/// <summary>
		/// 外卖类型
		/// </summary>
		[TableMapping(FieldName="takeout_type")]
		public int TakeoutType {get;set;}
		#endregion Model

	}
}
