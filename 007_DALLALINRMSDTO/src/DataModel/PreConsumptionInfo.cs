/*
 * Represents one pre-consumption entry in pre_consumption. It holds a serial number, the dish data
 * as one string, the total amount, and who imported it and when. It also holds a linked order id
 * and a print count. PreStatus is 1 while the entry is in pre-consumption and 2 once it is
 * settled. Dish and payment links are stored as rows of PreConsumptionDishMappingInfo and
 * PreConsumptionPayMappingInfo that carry this entry's PreConsumptionId.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 预消费表
	/// </summary>
	[Serializable()]
	[TableMapping(TableName = "pre_consumption")]
	public class PreConsumptionInfo : Model
	{
		/// <summary>
		/// Empty constructor; PreStatus starts at 0, a value outside the documented 1 and 2, until
		/// it is set.
		/// </summary>
		public PreConsumptionInfo ()
		{
		}
		
		/// <summary>
		/// PreConsumptionId is the long primary key that the two pre-consumption mapping classes
		/// refer to.
		/// </summary>
		[TableMapping(FieldName = "pre_consumption_id", PrimaryKey = true)]
		public long PreConsumptionId { get; set; }
		
		/// <summary>
		/// 编码
		/// </summary>
		[TableMapping(FieldName = "serial_number")]
		public string SerialNumber { get; set; }
		
		/// <summary>
		/// 菜品数据
		/// </summary>
		[TableMapping(FieldName = "dish_data")]
		public string DishData { get; set; }
		
		/// <summary>
		/// 预消费状态：1预消费中 2已结账
		/// </summary>
		[TableMapping(FieldName = "pre_status")]
		public int PreStatus { get; set; }
		
		/// <summary>
		/// 导入职员id
		/// </summary>
		[TableMapping(FieldName = "import_staff_id")]
		public int ImportStaffId { get; set; }
		
		/// <summary>
		/// 导入时间
		/// </summary>
		[TableMapping(FieldName = "import_time")]
		public DateTime ImportTime { get; set; }
		
		/// <summary>
		/// 关联订单ID
		/// </summary>
		[TableMapping(FieldName = "consumption_id")]
		public long ConsumptionId { get; set; }
		
		/// <summary>
		/// created_by has no summary; ImportStaffId is a separate int column.
		/// </summary>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy { get; set; }
		
		/// <summary>
		/// 总金额
		/// </summary>
		[TableMapping(FieldName = "dish_amount")]
		public decimal DishAmount { get; set; }
		
		/// <summary>
		/// Unassigned, created_on stays DateTime.MinValue.
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }
		
		/// <summary>
		/// 状态
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }
		
		/// <summary>
		/// 打印次数
		/// </summary>
		[TableMapping(FieldName = "print_count")]
		public int PrintCount { get; set; }
		
	}
}
