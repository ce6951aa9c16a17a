using System;using System.Collections;using System.Collections.Generic;using System.Data;using System.Text;using Evt.Framework.Common;using Evt.Framework.DataAccess;





namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// Model TransferDataConfigInfo:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	[TableMapping(TableName="transfer_data_config")]
	public class TransferDataConfigInfo:Model
	{
		#region Model
		/// <summary>
		/// 数据转移方式 1:自动转移 0:手动转移
		/// </summary>
		[TableMapping(FieldName="use_transfer_type")]
		public int UseTransferType {get;set;}
		/// <summary>
		/// 转移多少笔订单数据 1:100 2:300 3:500 4:1000 
		/// </summary>
		[TableMapping(FieldName="transfer_order_rate")]
		public int TransferOrderRate {get;set;}
		/// <summary>
		/// 转移是否任意支付方式 1:任意方式 0:限制某种指定支付方式
		/// </summary>
		[TableMapping(FieldName="payment_limit")]
		public int PaymentLimit {get;set;}
		/// <summary>
		/// 指定支付方式转移需要要发送IDs 以逗号分割 例如:"1,2,3"
		/// </summary>
		[TableMapping(FieldName="limit_payment_ids")]
		public string LimitPaymentIds {get;set;}
		/// <summary>
		/// 自动转移时间 0:凌晨5点 1:凌晨2点 
		/// </summary>
		[TableMapping(FieldName="daysettle_to_transfer")]
		public int DaysettleToTransfer {get;set;}
		/// <summary>
		/// 转移成功删除 1:转移成功办删除 0:表示转移成功保留 
		/// </summary>
		[TableMapping(FieldName="transfer_to_delete")]
		public int TransferToDelete {get;set;}
		/// <summary>
		/// 转移数据库IP地址，表名后面会补充内部网邦定店号 例如:'192.168.1.222' 
		/// </summary>
		[TableMapping(FieldName="transfer_db_ip")]
		public string TransferDbIp {get;set;}
		/// <summary>
		/// 预研字段 
		/// </summary>
		[TableMapping(FieldName="t_z1")]
		public string TZL {get;set;}
		/// <summary>
		/// 订单转移支付限制集合，组内是and的关系，组之间是or的关系，[[6,7],[4],[5,9]],数据存储在cache里面，管理后台开关启动停止后台程序 
		/// </summary>
		[TableMapping(FieldName="group_limit_payment_json")]
		public string GroupLimitPaymentJson {get;set;}
		/// <summary>
		/// Creation time, the only nullable DateTime in this record. Null means no time was set.
		/// Readers must check HasValue before using Value, or an InvalidOperationException is
		/// thrown. The property name CretedOn must stay as spelled for code that refers to it. The
		/// column mapping comes from FieldName, not from the property name.
		/// </summary>
		[TableMapping(FieldName="created_on")]
		public DateTime? CretedOn {get;set;}
		#endregion Model

	}
}
