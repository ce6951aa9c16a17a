/*
 * Holds one row of the customer_call table as a Model subclass, with each property bound to a
 * column through TableMappingAttribute and customer_call_id as the primary key. It records the
 * local and customer phone numbers, when the call connected, its state and the dining order it
 * belongs to, plus created and modified audit columns.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel{
    [TableMappingAttribute(TableName = "customer_call")]
    [Serializable]
    public class CustomerCallInfo : Model
    {
		/// <summary>
		/// The key is an int, whereas DiningOrderId below is a long, the same type as
		/// DiningOrderInfo.OrderId.
		/// </summary>
		[TableMappingAttribute(FieldName="customer_call_id", PrimaryKey = true)]
		public int CustomerCallId { get; set; }

		/// <summary>
		/// 本机号码
		/// </summary>
		[TableMappingAttribute(FieldName="local_tel")]
		public string LocalTel { get; set; }

		/// <summary>
		/// 对方号码
		/// </summary>
		[TableMappingAttribute(FieldName="customer_tel")]
		public string CustomerTel { get; set; }

		/// <summary>
		/// 接通时间
		/// </summary>
		[TableMappingAttribute(FieldName="call_time")]
		public DateTime CallTime { get; set; }

		/// <summary>
		/// 接通状态（int 创建状态）
		/// </summary>
		[TableMappingAttribute(FieldName="call_state")]
		public int CallState { get; set; }

		/// <summary>
		/// 账单Id（long 预创建状态赋值）
		/// </summary>
		[TableMappingAttribute(FieldName="dining_order_id")]
		public long DiningOrderId { get; set; }

		[TableMappingAttribute(FieldName="created_by")]
		public int CreatedBy { get; set; }

		[TableMappingAttribute(FieldName="created_on")]
		public DateTime CreatedOn { get; set; }

		[TableMappingAttribute(FieldName="modified_by")]
		public int ModifiedBy { get; set; }

		[TableMappingAttribute(FieldName="modified_on")]
		public DateTime ModifiedOn { get; set; }

    }
}
