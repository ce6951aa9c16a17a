/*
 * Links a pre-consumption record to a payment method in pre_consumption_pay_mapping; each row
 * pairs one PreConsumptionId with one PaymentId.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 预消费支付方式映射表
	/// </summary>
	[Serializable()]
	[TableMapping(TableName = "pre_consumption_pay_mapping")]
	public class PreConsumptionPayMappingInfo : Model
	{
		/// <summary>
		/// Empty constructor; both ids start at 0 until assigned.
		/// </summary>
		public PreConsumptionPayMappingInfo ()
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
		/// 支付方式ID
		/// </summary>
		[TableMapping(FieldName = "payment_id")]
		public long PaymentId { get; set; }
		
		/// <summary>
		/// created_by is an int, while the linked ids are long.
		/// </summary>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy { get; set; }
		
		/// <summary>
		/// Unassigned, created_on stays DateTime.MinValue.
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }
		
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }
		
	}
}
