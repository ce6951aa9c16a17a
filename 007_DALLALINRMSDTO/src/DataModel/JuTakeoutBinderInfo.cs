/*
 * Represents one row of ju_takeout_binder, which binds a shop to a third-party takeout platform.
 * It stores the app_id, access_key, secret and third_store_id columns and four generic key columns
 * as strings. It also carries a platform code plus audit and status columns. It is a plain mapped
 * record with no behavior; each property names the column it is read from and written to.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 第三方外卖绑定平台
	/// </summary>
	[Serializable()]
	[TableMapping(TableName = "ju_takeout_binder")]
	public class JuTakeoutBinderInfo : Model
	{
		/// <summary>
		/// Empty constructor, so a new instance has null strings, 0 ints and DateTime.MinValue
		/// dates until set.
		/// </summary>
		public JuTakeoutBinderInfo ()
		{
		}
		
		/// <summary>
		/// BinderId is the only member flagged PrimaryKey, so it is the column that identifies a
		/// row.
		/// </summary>
		[TableMapping(FieldName = "binder_id", PrimaryKey = true)]
		public int BinderId { get; set; }
		
		[TableMapping(FieldName = "app_id")]
		public string AppId { get; set; }
		
		[TableMapping(FieldName = "access_key")]
		public string AccessKey { get; set; }
		
		[TableMapping(FieldName = "secret")]
		public string Secret { get; set; }
		
		/// <summary>
		/// ThirdStoreId is a string rather than an int, so store identifiers from the other
		/// platform are kept exactly as given, including letters or leading zeros.
		/// </summary>
		[TableMapping(FieldName = "third_store_id")]
		public string ThirdStoreId { get; set; }
		
		/// <summary>
		/// Key1 to Key4 are generic string columns with no fixed meaning in this class; what each
		/// holds depends on the code that fills them.
		/// </summary>
		[TableMapping(FieldName = "key_1")]
		public string Key1 { get; set; }
		
		[TableMapping(FieldName = "key_2")]
		public string Key2 { get; set; }
		
		[TableMapping(FieldName = "key_3")]
		public string Key3 { get; set; }
		
		[TableMapping(FieldName = "key_4")]
		public string Key4 { get; set; }
		
		/// <summary>
		/// Platform is an int code with no values defined here; JuTakeoutDishMappingInfo has a
		/// platform column of the same name and type.
		/// </summary>
		[TableMapping(FieldName = "platform")]
		public int Platform { get; set; }
		
		/// <summary>
		/// 创建者
		/// </summary>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy { get; set; }
		
		/// <summary>
		/// 创建时间
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }
		
		/// <summary>
		/// 修改者
		/// </summary>
		[TableMapping(FieldName = "modified_by")]
		public int ModifiedBy { get; set; }
		
		/// <summary>
		/// 修改时间
		/// </summary>
		[TableMapping(FieldName = "modified_on")]
		public DateTime ModifiedOn { get; set; }
		
		/// <summary>
		/// 状态
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }
		
	}
}
