using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;


namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// Row of table ol_yiding_order, tying a reservation-platform order (ResvOrder) to the store
	/// dining order (DiningOrderId). OrderType and OrderStatus are sbyte, so the listed codes must
	/// stay within -128 to 127. The status list mixes two-digit codes such as 40 and 91 with single
	/// digits. Detail holds the order lines as a JSON string and is not parsed here. ResvDate and
	/// the order times are nullable, so a missing value is stored as null rather than a default
	/// date.
	/// </summary>
	[TableMapping(TableName = "ol_yiding_order")]
	[Serializable]
	public class YidingOrderInfo : Model
	{
		/// <summary>
		/// 主键
		/// </summary>
		[TableMapping(FieldName = "yiding_order_id", PrimaryKey = true)]
		public long YidingOrderId { get; set; }


		/// <summary>
		/// 翼订系统关联id
		/// </summary>
		[TableMapping(FieldName = "pos_book_id")]
		public int PosBookId { get; set; }


		/// <summary>
		/// 门店系统就餐订单号
		/// </summary>
		[TableMapping(FieldName = "dining_order_id")]
		public long DiningOrderId { get; set; }


		/// <summary>
		/// 翼订平台预订单号
		/// </summary>
		[TableMapping(FieldName = "resv_order")]
		public string ResvOrder { get; set; }


		/// <summary>
		/// 预约日期
		/// </summary>
		[TableMapping(FieldName = "resv_date")]
		public DateTime? ResvDate { get; set; }


		/// <summary>
		/// 区域编号
		/// </summary>
		[TableMapping(FieldName = "area_code")]
		public string AreaCode { get; set; }


		/// <summary>
		/// 台位编号
		/// </summary>
		[TableMapping(FieldName = "table_code")]
		public string TableCode { get; set; }


		/// <summary>
		/// 预约人数
		/// </summary>
		[TableMapping(FieldName = "resv_num")]
		public int ResvNum { get; set; }


		/// <summary>
		/// 预约人手机
		/// </summary>
		[TableMapping(FieldName = "vip_phone")]
		public string VipPhone { get; set; }


		/// <summary>
		/// 姓名
		/// </summary>
		[TableMapping(FieldName = "vip_name")]
		public string VipName { get; set; }


		/// <summary>
		/// 性别
		/// </summary>
		[TableMapping(FieldName = "vip_sex")]
		public string VipSex { get; set; }


		/// <summary>
		/// 备注
		/// </summary>
		[TableMapping(FieldName = "remark")]
		public string Remark { get; set; }


		/// <summary>
		/// 市别编号
		/// </summary>
		[TableMapping(FieldName = "meal_type_code")]
		public string MealTypeCode { get; set; }


		/// <summary>
		/// 市别名称
		/// </summary>
		[TableMapping(FieldName = "meal_type_name")]
		public string MealTypeName { get; set; }


		/// <summary>
		/// 按时点菜账户
		/// </summary>
		[TableMapping(FieldName = "app_user_code")]
		public string AppUserCode { get; set; }


		/// <summary>
		/// 按时点菜账户
		/// </summary>
		[TableMapping(FieldName = "app_user_name")]
		public string AppUserName { get; set; }


		/// <summary>
		/// 是否点餐
		/// </summary>
		[TableMapping(FieldName = "is_dish")]
		public sbyte IsDish { get; set; }


		/// <summary>
		/// 10：预约
		/// 20：点单
		/// </summary>
		[TableMapping(FieldName = "order_type")]
		public sbyte OrderType { get; set; }


		/// <summary>
		/// 预约付款方式，只有存在时才推送 4：模拟预占金抵扣方式
		/// </summary>
		[TableMapping(FieldName = "pay_type")]
		public sbyte PayType { get; set; }


		/// <summary>
		/// Json字符串详单
		/// </summary>
		[TableMapping(FieldName = "detail")]
		public string Detail { get; set; }


		/// <summary>
		/// 订单创建时间
		/// </summary>
		[TableMapping(FieldName = "order_create_time")]
		public DateTime? OrderCreateTime { get; set; }


		/// <summary>
		/// 确认时间
		/// </summary>
		[TableMapping(FieldName = "order_confirm_time")]
		public DateTime? OrderConfirmTime { get; set; }


		/// <summary>
		/// 0无状态
		/// 1预定中
		/// 2预定成功
		/// 3预定失败
		/// 4已到达
		/// 5已撤销
		/// 6已失效
		/// 40点单处理中
		/// 41点单成功
		/// 42点单失败
		/// 80转单成功
		/// 81转单失败
		/// 9支付成功
		/// 91支付失败
		/// </summary>
		[TableMapping(FieldName = "order_status")]
		public sbyte OrderStatus { get; set; }


		/// <summary>
		/// 创建人
		/// </summary>
		[TableMapping(FieldName = "created_by")]
		public uint CreatedBy { get; set; }


		/// <summary>
		/// 创建时间
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }


		/// <summary>
		/// 修改人
		/// </summary>
		[TableMapping(FieldName = "modified_by")]
		public uint ModifiedBy { get; set; }


		/// <summary>
		/// 修改时间
		/// </summary>
		[TableMapping(FieldName = "modified_on")]
		public DateTime ModifiedOn { get; set; }


		/// <summary>
		/// 状态码
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public sbyte StatusCode { get; set; }


		/// <summary>
		/// 同步状态
		/// </summary>
		[TableMapping(FieldName = "sync_status")]
		public sbyte SyncStatus { get; set; }
	}
}
