/*
 * Represents one row of ju_takeout_dish_mapping. It pairs a dish and unit identified by the
 * third-party platform as strings with an RMS dish and unit identified as ints. The pairing is
 * scoped by a Platform code and comes with audit fields and a status code. Like the other models
 * here it carries mapped columns only.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 第三方外卖菜品映射表
	/// </summary>
	[Serializable()]
	[TableMapping(TableName = "ju_takeout_dish_mapping")]
	public class JuTakeoutDishMappingInfo : Model
	{
		/// <summary>
		/// Empty constructor; DishId and UnitId start at 0 and the third-party ids at null until
		/// assigned.
		/// </summary>
		public JuTakeoutDishMappingInfo ()
		{
		}
		
		/// <summary>
		/// MappingId is the primary key; nothing in this class marks the third-party dish and unit
		/// pair as unique.
		/// </summary>
		[TableMapping(FieldName = "mapping_id", PrimaryKey = true)]
		public int MappingId { get; set; }
		
		/// <summary>
		/// 第三方菜品id
		/// </summary>
		[TableMapping(FieldName = "third_dish_id")]
		public string ThirdDishId { get; set; }
		
		/// <summary>
		/// 第三方菜品规格id
		/// </summary>
		[TableMapping(FieldName = "third_unit_id")]
		public string ThirdUnitId { get; set; }
		
		/// <summary>
		/// rms菜品id
		/// </summary>
		[TableMapping(FieldName = "dish_id")]
		public int DishId { get; set; }
		
		/// <summary>
		/// RMS菜品规格id
		/// </summary>
		[TableMapping(FieldName = "unit_id")]
		public int UnitId { get; set; }
		
		/// <summary>
		/// Platform uses the same column name and int type as JuTakeoutBinderInfo.Platform.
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
