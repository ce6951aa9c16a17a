using System;using System.Collections;using System.Collections.Generic;using System.Data;using System.Text;using Evt.Framework.Common;using Evt.Framework.DataAccess;





namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// Model ConsumptionDepositPaymentInfo:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	[TableMapping(TableName="consumption_deposit_payment")]
	public class ConsumptionDepositPaymentInfo:Model
	{
		#region Model
		/// <summary>
		/// AutoID
		/// </summary>
		[TableMapping(FieldName="deposit_payment_id",PrimaryKey=true)]
		public long DepositPaymentId {get;set;}
		/// <summary>
		/// 加菜ID
		/// </summary>
		[TableMapping(FieldName="consumption_deposit_id")]
		public long ConsumptionDepositId {get;set;}
		/// <summary>
		/// 消费金额
		/// </summary>
		[TableMapping(FieldName="pay_amount")]
		public decimal PayAmount {get;set;}
		/// <summary>
		/// 支付标识
		/// </summary>
		[TableMapping(FieldName="payment_id")]
		public long PaymentId {get;set;}
		/// <summary>
		/// 付款方式ID
		/// </summary>
		[TableMapping(FieldName="payment_type_id")]
		public int PaymentTypeId {get;set;}
		/// <summary>
		/// 创建人
		/// </summary>
		[TableMapping(FieldName="created_by")]
		public int CreatedBy {get;set;}
		/// <summary>
		/// 创建时间
		/// </summary>
		[TableMapping(FieldName="created_on")]
		public DateTime CreatedOn {get;set;}
		/// <summary>
		/// 状态码
		/// </summary>
		[TableMapping(FieldName="status_code")]
		public int StatusCode {get;set;}
		#endregion Model

	}
}
