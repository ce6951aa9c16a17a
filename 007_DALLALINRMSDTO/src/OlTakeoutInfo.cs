using System;

namespace DALLALIN.RMS.DTO
{
    using System.ComponentModel.DataAnnotations;
    using Evt.Framework.DataAccess;
    using Evt.Framework.Common;

    /// <summary>
    /// Row of table ol_takeout, holding the delivery and pickup state that goes with one online
    /// order.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "ol_takeout")]
    public class OlTakeoutInfo : Model
    {
		/// <summary>
		/// Primary key of the takeout row, separate from OlOrderId, which links it to its
		/// ol_online_order row.
		/// </summary>
		[TableMapping(FieldName = "ol_takeout_id",  PrimaryKey = true)]
		public int OlTakeoutId{ get; set; }
		/// <summary>
		/// 	外带单ID
		/// </summary>
		[TableMapping(FieldName = "ol_order_id")]
		public int OlOrderId{ get; set; }
		/// <summary>
		/// 	单号
		/// </summary>
		[TableMapping(FieldName = "short_order_no")]
		public String ShortOrderNo{ get; set; }
		/// <summary>
		/// 	外带状态，1-等在厨；2-出餐中；3-已出餐；4-派送中；5-已完成；6-已取消
		/// </summary>
		[TableMapping(FieldName = "order_status")]
		public int OrderStatus{ get; set; }
		/// <summary>
		/// 	用户要求取消,1-是,0-否
		/// </summary>
		[TableMapping(FieldName = "user_require_cancel")]
		public int UserRequireCancel{ get; set; }
		/// <summary>
		/// 	支付方式,4-线下支付,8-微信支付,77-线上到店支付,12-微会员卡支付,14-云POS支付
		/// </summary>
		[TableMapping(FieldName = "pay_way")]
		public int PayWay{ get; set; }
		/// <summary>
		/// 	用户是否要求自取
		/// </summary>
		[TableMapping(FieldName = "self_taken")]
		public int SelfTaken{ get; set; }
		/// <summary>
		/// 	取餐方式
		/// </summary>
		[TableMapping(FieldName = "self_taken_method")]
		public int SelfTakenMethod{ get; set; }
		/// <summary>
		/// 	用户是否要求开具发票
		/// </summary>
		[TableMapping(FieldName = "require_invoice")]
		public int RequireInvoice{ get; set; }
		/// <summary>
		/// 	地址薄ID
		/// </summary>
		[TableMapping(FieldName = "user_address_id")]
		public int UserAddressId{ get; set; }
		/// <summary>
		/// 	收货地址
		/// </summary>
		[TableMapping(FieldName = "address")]
		public String Address{ get; set; }
		/// <summary>
		/// 	用户期望到达时间
		/// </summary>
		[TableMapping(FieldName = "expected_arrival")]
		public DateTime ExpectedArrival{ get; set; }
		/// <summary>
		/// 	商家接收订单的时间
		/// </summary>
		[TableMapping(FieldName = "merchant_decided_time")]
		public DateTime MerchantDecidedTime{ get; set; }
		/// <summary>
		/// 	商家发货时间
		/// </summary>
		[TableMapping(FieldName = "merchant_shipped_time")]
		public DateTime MerchantShippedTime{ get; set; }
		/// <summary>
		/// 	完成时间
		/// </summary>
		[TableMapping(FieldName = "completed_time")]
		public DateTime CompletedTime{ get; set; }
		/// <summary>
		/// 	取消时间
		/// </summary>
		[TableMapping(FieldName = "cancel_time")]
		public DateTime CancelTime{ get; set; }
		/// <summary>
		/// 	取消原因id
		/// </summary>
		[TableMapping(FieldName = "cancel_reason_id")]
		public int CancelReasonId{ get; set; }
		/// <summary>
		/// 	配送反馈时间
		/// </summary>
		[TableMapping(FieldName = "shipping_feedback_time")]
		public DateTime ShippingFeedbackTime{ get; set; }
		/// <summary>
		/// 	商家拒绝原因id
		/// </summary>
		[TableMapping(FieldName = "rejected_reason_id")]
		public Int64 RejectedReasonId{ get; set; }
		/// <summary>
		/// 	商家确认拒绝退款/退款时间
		/// </summary>
		[TableMapping(FieldName = "merchant_confirmed_rejected_time")]
		public DateTime MerchantConfirmedRejectedTime{ get; set; }
		/// <summary>
		/// 	商家可完成时间
		/// </summary>
		[TableMapping(FieldName = "merchant_completable_time")]
		public DateTime MerchantCompletableTime{ get; set; }
		/// <summary>
		/// 	配送员工id
		/// </summary>
		[TableMapping(FieldName = "deliveryman_id")]
		public int DeliverymanId{ get; set; }
		/// <summary>
		/// 	用户是否删除订单
		/// </summary>
		[TableMapping(FieldName = "is_user_deleted")]
		public int IsUserDeleted{ get; set; }
		/// <summary>
		/// 	计件记录ID,关联takeout_deduction.deduction_id
		/// </summary>
		[TableMapping(FieldName = "takeout_deduction_id")]
		public int TakeoutDeductionId{ get; set; }
		/// <summary>
		/// 	创建员工所属组织id
		/// </summary>
		[TableMapping(FieldName = "created_org")]
		public int CreatedOrg{ get; set; }
		/// <summary>
		/// 	取消类型，1-顾客要求取消；2-商家取消；3-平台取消
		/// </summary>
		[TableMapping(FieldName = "cancel_type")]
		public int CancelType{ get; set; }
		/// <summary>
		/// 	取消备注
		/// </summary>
		[TableMapping(FieldName = "cancel_remark")]
		public String CancelRemark{ get; set; }
		/// <summary>
		/// 	创建人
		/// </summary>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy{ get; set; }
		/// <summary>
		/// 	创建时间
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn{ get; set; }
		/// <summary>
		/// 	修改人
		/// </summary>
		[TableMapping(FieldName = "modified_by")]
		public int ModifiedBy{ get; set; }
		/// <summary>
		/// 	修改时间
		/// </summary>
		[TableMapping(FieldName = "modified_on")]
		public DateTime ModifiedOn{ get; set; }
		/// <summary>
		/// 	状态码
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode{ get; set; }
		/// <summary>
		/// 	同步状态，0：未同步；1：已同步
		/// </summary>
		[TableMapping(FieldName = "sync_status")]
		public int SyncStatus{ get; set; }

    }
}
