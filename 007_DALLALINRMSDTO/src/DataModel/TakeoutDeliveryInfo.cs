using System;using System.Collections;using System.Collections.Generic;using System.Data;using System.Text;using Evt.Framework.Common;using Evt.Framework.DataAccess;





namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// Model TakeoutDeliveryInfo:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	[TableMapping(TableName="takeout_delivery")]
	public class TakeoutDeliveryInfo:Model
	{
		/// <summary>
		/// 本地库表名
		/// </summary>
		public const string RMS_MAIN_TABLE = "takeout_delivery";

		#region Model
		/// <summary>
		/// 外卖配送ID
		/// </summary>
		[TableMapping(FieldName="takeout_delivery_id",PrimaryKey=true)]
		public long TakeoutDeliveryId {get;set;}
		/// <summary>
		/// 接收地址
		/// </summary>
		[TableMapping(FieldName="recipient_address")]
		public string RecipientAddress {get;set;}
		/// <summary>
		/// 接收人姓名
		/// </summary>
		[TableMapping(FieldName="recipient_name")]
		public string RecipientName {get;set;}
		/// <summary>
		/// 接收人手机号
		/// </summary>
		[TableMapping(FieldName="recipient_phone")]
		public string RecipientPhone {get;set;}
		/// <summary>
		/// 送餐时间
		/// </summary>
		[TableMapping(FieldName="delivery_time")]
		public DateTime DeliveryTime {get;set;}
		/// <summary>
		/// 配送人员ID
		/// </summary>
		[TableMapping(FieldName="deliveryman_id")]
		public int DeliveryManId {get;set;}
		/// <summary>
		/// RMS平台生成的订单ID
		/// </summary>
		[TableMapping(FieldName="rms_order_id")]
		public long RmsOrderId {get;set;}
		/// <summary>
		/// 第三方平台的订单ID
		/// </summary>
		[TableMapping(FieldName="third_order_id")]
		public string ThirdOrderId {get;set;}
		/// <summary>
		/// 第三方平台类型
		/// </summary>
		[TableMapping(FieldName="third_takeout_type")]
		public int ThirdTakeoutType {get;set;}
		/// <summary>
		/// 配送状态
		/// </summary>
		[TableMapping(FieldName="delivery_status")]
		public int DeliveryStatus {get;set;}
		/// <summary>
		/// 配送开始时间
		/// </summary>
		[TableMapping(FieldName="delivery_start_time")]
		public DateTime DeliveryStartTime {get;set;}
		/// <summary>
		/// 配送结束时间
		/// </summary>
		[TableMapping(FieldName="delivery_end_time")]
		public DateTime DeliveryEndTime {get;set;}
		/// <summary>
		/// 配送费
		/// </summary>
		[TableMapping(FieldName="delivery_fee")]
		public decimal DeliveryFee {get;set;}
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
		/// <summary>
		/// 同步状态
		/// </summary>
		[TableMapping(FieldName="sync_status")]
		public int SyncStatus {get;set;}
		#endregion Model

	}
}
