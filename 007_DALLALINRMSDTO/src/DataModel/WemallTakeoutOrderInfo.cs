using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 电商外卖
	/// </summary>
	[Serializable()]
	[TableMapping(TableName = "wemall_takeout_order")]
	public class WemallTakeoutOrderInfo : Model
	{
		/// <summary>
		/// 本地库表名
		/// </summary>
		public const string RMS_MAIN_TABLE = "wemall_takeout_order";

		/// <summary>
		/// A delivery order from the online shop. Payable is TotalAmount minus DeductionMoney; for
		/// example 50 total with 8 deducted gives 42 to pay.
		/// </summary>
		public WemallTakeoutOrderInfo ()
		{
		}
		
		/// <summary>
		/// 主键
		/// </summary>
		[TableMapping(FieldName = "takeout_order_id", PrimaryKey = true)]
		public long TakeoutOrderId { get; set; }
		
		/// <summary>
		/// 订单编号
		/// </summary>
		[TableMapping(FieldName = "order_id")]
		public string OrderId { get; set; }
		
		/// <summary>
		/// 自然天流水号
		/// </summary>
		[TableMapping(FieldName = "daysn")]
		public int Daysn { get; set; }
		
		/// <summary>
		/// 订单原始金额
		/// </summary>
		[TableMapping(FieldName = "original_amount")]
		public decimal OriginalAmount { get; set; }
		
		/// <summary>
		/// 各种平台优惠，比如优惠码抵扣的金额，会员优惠等
		/// </summary>
		[TableMapping(FieldName = "deduction_money")]
		public decimal DeductionMoney { get; set; }
		
		/// <summary>
		/// 需支付即顾客实付金额，总价-抵扣的金额
		/// </summary>
		[TableMapping(FieldName = "payable")]
		public decimal Payable { get; set; }
		
		/// <summary>
		/// 联系人姓名
		/// </summary>
		[TableMapping(FieldName = "contact_name")]
		public string ContactName { get; set; }
		
		/// <summary>
		/// 订单详细地址
		/// </summary>
		[TableMapping(FieldName = "address")]
		public string Address { get; set; }
		
		/// <summary>
		/// 联系电话
		/// </summary>
		[TableMapping(FieldName = "contact_mobile")]
		public string ContactMobile { get; set; }
		
		/// <summary>
		/// 预计送达时间，消费者选择的送达时间
		/// </summary>
		[TableMapping(FieldName = "expect_deliver_time")]
		public string ExpectDeliverTime { get; set; }
		
		/// <summary>
		/// The meaning of the pay_way values is not documented here.
		/// </summary>
		[TableMapping(FieldName = "pay_way")]
		public int PayWay { get; set; }
		
		/// <summary>
		/// 总价，商品总金额 + 配送费（含商品折扣）
		/// </summary>
		[TableMapping(FieldName = "total_amount")]
		public decimal TotalAmount { get; set; }
		
		/// <summary>
		/// 配送费
		/// </summary>
		[TableMapping(FieldName = "logistics_fee")]
		public decimal LogisticsFee { get; set; }
		
		/// <summary>
		/// 基本配送类型，oss配送7，呼叫配送类型6，到店自取8
		/// </summary>
		[TableMapping(FieldName = "logistic_type")]
		public int LogisticType { get; set; }
		
		/// <summary>
		/// 门店抽成
		/// </summary>
		[TableMapping(FieldName = "commissions")]
		public decimal Commissions { get; set; }
		
		/// <summary>
		/// 订单状态,0,'待商家确认',1,'已开台等上菜',2,'已出餐',3,'配送中',4,'已完成'
		/// </summary>
		[TableMapping(FieldName = "order_status")]
		public int OrderStatus { get; set; }
		
		/// <summary>
		/// 买家留言
		/// </summary>
		[TableMapping(FieldName = "remark")]
		public string Remark { get; set; }
		
		/// <summary>
		/// 支付时间
		/// </summary>
		[TableMapping(FieldName = "pay_time")]
		public DateTime PayTime { get; set; }
		
		/// <summary>
		/// 创建时间
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }
		
		/// <summary>
		/// 订单所包含的外卖菜品，json。data["dish_amount"]是没打折之前的金额.根据这个计算器折扣金额
		/// </summary>
		[TableMapping(FieldName = "products")]
		public string Products { get; set; }
		
		/// <summary>
		/// rms订单id
		/// </summary>
		[TableMapping(FieldName = "dining_order_id")]
		public long DiningOrderId { get; set; }
		
		/// <summary>
		/// rms订单状态： 0 商户未接单 ，1 商户接单 ，2 已在pos机开台接单，3厨打已出餐，4商家结单收款完成，5买家确认收货
		/// </summary>
		[TableMapping(FieldName = "rms_order_status")]
		public int RmsOrderStatus { get; set; }
		
		/// <summary>
		/// 处理外卖单次数
		/// </summary>
		[TableMapping(FieldName = "try_handle_count")]
		public int TryHandleCount { get; set; }
		
		/// <summary>
		/// 状态
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }
		
		/// <summary>
		/// 同步状态
		/// </summary>
		[TableMapping(FieldName = "sync_status")]
		public int SyncStatus { get; set; }
		
	}
}
