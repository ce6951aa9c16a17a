#region

using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

#endregion

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 消费优惠明细
	/// </summary>
	[Serializable]
	[TableMapping(TableName = "consumption_coupon_detail")]
	public class ConsumptionCouponDetailInfo : Model
	{
		/// <summary>
		/// 本地库表名
		/// </summary>
		public const string RMS_MAIN_TABLE = "consumption_coupon_detail";

		#region 属性

		/// <summary>
		/// 消费单ID
		/// </summary>
		[TableMapping(FieldName = "consumption_id")]
		public long ConsumptionId { get; set; }

		/// <summary>
		/// 消费支付ID
		/// </summary>
		[TableMapping(FieldName = "payment_id")]
		public long PaymentId { get; set; }

		/// <summary>
		/// 优惠金额
		/// </summary>
		[TableMapping(FieldName = "amount")]
		public decimal Amount { get; set; }

		/// <summary>
		/// 优惠类型0无1券2折券
		/// </summary>
		[TableMapping(FieldName = "coupon_type")]
		public int CouponType { get; set; }

		/// <summary>
		/// 创建时间
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }

		/// <summary>
		/// 状态
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }

		#endregion
	}
}
