/*
 * Links a pre-consumption record to an ordered dish, one pair per row of
 * pre_consumption_dish_mapping. PreConsumptionId holds the same long key as
 * PreConsumptionInfo.PreConsumptionId.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 预消费点菜关系表
	/// </summary>
	[Serializable()]
	[TableMapping(TableName = "pre_consumption_dish_mapping")]
	public class PreConsumptionDishMappingInfo : Model
	{
		/// <summary>
		/// Empty constructor; both ids start at 0 until assigned.
		/// </summary>
		public PreConsumptionDishMappingInfo ()
		{
		}
		
		/// <summary>
		/// MappingId is a long primary key for the link row itself.
		/// </summary>
		[TableMapping(FieldName = "mapping_id", PrimaryKey = true)]
		public long MappingId { get; set; }
		
		/// <summary>
		/// 预消费ID
		/// </summary>
		[TableMapping(FieldName = "pre_consumption_id")]
		public long PreConsumptionId { get; set; }
		
		/// <summary>
		/// 点菜ID
		/// </summary>
		[TableMapping(FieldName = "order_dish_id")]
		public long OrderDishId { get; set; }
		
		/// <summary>
		/// created_by is an int, unlike the long ids of the linked records.
		/// </summary>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy { get; set; }
		
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }
		
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }
		
	}
}
