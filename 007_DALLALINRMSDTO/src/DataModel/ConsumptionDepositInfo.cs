using System;using System.Collections;using System.Collections.Generic;using System.Data;using System.Text;using Evt.Framework.Common;using Evt.Framework.DataAccess;





namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// Model ConsumptionDepositInfo:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	[TableMapping(TableName="consumption_deposit")]
	public class ConsumptionDepositInfo:Model
	{
		#region Model
		/// <summary>
		/// AutoID
		/// </summary>
		[TableMapping(FieldName="consumption_deposit_id",PrimaryKey=true)]
		public long ConsumptionDepositId {get;set;}
		/// <summary>
		/// 消费标识
		/// </summary>
		[TableMapping(FieldName="consumption_id")]
		public long ConsumptionId {get;set;}
		/// <summary>
		/// 电话号码
		/// </summary>
		[TableMapping(FieldName="phone")]
		public string Phone {get;set;}
		/// <summary>
		/// 姓名
		/// </summary>
		[TableMapping(FieldName="customer_name")]
		public string CustomerName {get;set;}
		/// <summary>
		/// 备注信息
		/// </summary>
		[TableMapping(FieldName="remark")]
		public string Remark {get;set;}
		/// <summary>
		/// 打印次数
		/// </summary>
		[TableMapping(FieldName="print_count")]
		public int PrintCount {get;set;}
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
