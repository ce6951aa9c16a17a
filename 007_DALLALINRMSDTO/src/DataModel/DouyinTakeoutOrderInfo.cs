/*
 * Stores one row of the douyin_takeout_order table: order, store and certificate details, receiver
 * and address fields, rider and delivery state, decimal amounts, order timestamps, cancel and
 * refund reasons, and local link and status columns. Property names mix camelCase and PascalCase,
 * but each attribute carries its own FieldName, so the column names, not the property names, are
 * what must match the table. The same order fields also appear in DyOrderInfo, which keeps some of
 * them with other types.
 */
using Evt.Framework.Common;
using System;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 抖音系列外卖订单表 数据对象模型
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "douyin_takeout_order")]
    public class DouyinTakeoutOrderInfo : Model
    {
        #region Public Properties

        /// <summary>
        /// TakeoutOrderId is the int key, separate from the string orderId below.
        /// </summary>
        [TableMapping(FieldName = "takeout_order_id", PrimaryKey = true)]
        public int TakeoutOrderId { get; set; }

        [TableMapping(FieldName = "org_id")]
        public int orgId { get; set; }

        [TableMapping(FieldName = "poi_id")]
        public string poiId { get; set; }

        [TableMapping(FieldName = "order_id")]
        public string orderId { get; set; }

        [TableMapping(FieldName = "certificate_count")]
        public int certificateCount { get; set; }

        /// <summary>
        /// certificates and products hold text as received, with certificateCount kept beside it;
        /// nothing here checks that the count agrees with the certificate text.
        /// </summary>
        [TableMapping(FieldName = "certificates")]
        public string certificates { get; set; }

        [TableMapping(FieldName = "shop_number")]
        public string shopNumber { get; set; }

        [TableMapping(FieldName = "is_book")]
        public int isBook { get; set; }

        [TableMapping(FieldName = "is_self_deliver")]
        public int isSelfDeliver { get; set; }

        /// <summary>
        /// The order and delivery timestamps are nullable, so a missing time stays null. Only
        /// CreatedOn is a plain DateTime and reads as DateTime.MinValue if never set.
        /// </summary>
        [TableMapping(FieldName = "sys_expect_time")]
        public DateTime? sysExpectTime { get; set; }

        [TableMapping(FieldName = "remark")]
        public string remark { get; set; }

        [TableMapping(FieldName = "receiver_name")]
        public string receiverName { get; set; }

        [TableMapping(FieldName = "receiver_phone")]
        public string receiverPhone { get; set; }

        [TableMapping(FieldName = "secret_number")]
        public string secretNumber { get; set; }

        [TableMapping(FieldName = "province")]
        public string province { get; set; }

        [TableMapping(FieldName = "city")]
        public string city { get; set; }

        [TableMapping(FieldName = "district")]
        public string district { get; set; }

        [TableMapping(FieldName = "town")]
        public string town { get; set; }

        [TableMapping(FieldName = "location_address")]
        public string locationAddress { get; set; }

        [TableMapping(FieldName = "delivery_status")]
        public int deliveryStatus { get; set; }

        [TableMapping(FieldName = "rider_name")]
        public string riderName { get; set; }

        [TableMapping(FieldName = "rider_phone")]
        public string riderPhone { get; set; }

        [TableMapping(FieldName = "delivery_update_time")]
        public DateTime? deliveryUpdateTime { get; set; }

        [TableMapping(FieldName = "products")]
        public string products { get; set; }

        /// <summary>
        /// Eight decimal amounts are stored side by side. This class computes none of them from the
        /// others, so any total or discount relation must be kept by whoever fills them.
        /// </summary>
        [TableMapping(FieldName = "pay_amount")]
        public decimal payAmount { get; set; }

        [TableMapping(FieldName = "origin_amount")]
        public decimal originAmount { get; set; }

        [TableMapping(FieldName = "merchant_discount_amount")]
        public decimal merchantDiscountAmount { get; set; }

        [TableMapping(FieldName = "platform_discount_amount")]
        public decimal platformDiscountAmount { get; set; }

        [TableMapping(FieldName = "product_origin_amount")]
        public decimal productOriginAmount { get; set; }

        [TableMapping(FieldName = "pay_discount_amount")]
        public decimal payDiscountAmount { get; set; }

        [TableMapping(FieldName = "origin_deliver_fee")]
        public decimal originDeliverFee { get; set; }

        [TableMapping(FieldName = "pay_deliver_fee")]
        public decimal payDeliverFee { get; set; }

        [TableMapping(FieldName = "order_create_time")]
        public DateTime? orderCreateTime { get; set; }

        [TableMapping(FieldName = "order_pay_time")]
        public DateTime? orderPayTime { get; set; }

        /// <summary>
        /// OrderStatus is an int while Status and RefundStatus further down are strings. They are
        /// independent fields, and nothing here keeps them in agreement.
        /// </summary>
        [TableMapping(FieldName = "order_status")]
        public int OrderStatus { get; set; }

        [TableMapping(FieldName = "order_update_time")]
        public DateTime? orderUpdateTime { get; set; }

        [TableMapping(FieldName = "cancel_apply_source")]
        public string cancelApplySource { get; set; }

        [TableMapping(FieldName = "cancel_reasons")]
        public string cancelReasons { get; set; }

        [TableMapping(FieldName = "poi_cancel_reasons")]
        public string poiCancelReasons { get; set; }

        [TableMapping(FieldName = "reject_reasons")]
        public string rejectReasons { get; set; }

        [TableMapping(FieldName = "refuse_audit_reasons")]
        public string refuseAuditReasons { get; set; }

        [TableMapping(FieldName = "is_refund_pass")]
        public int isRefundPass { get; set; }

        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// DiningOrderId is a long, the same type as OrderId in the dining order extend models.
        /// </summary>
        [TableMapping(FieldName = "dining_order_id")]
        public long DiningOrderId { get; set; }

        [TableMapping(FieldName = "status")]
        public string Status { get; set; }

        /// <summary>
        /// The column is named refundStatus in camel case, unlike the snake_case names around it;
        /// keep it exactly as written.
        /// </summary>
        [TableMapping(FieldName = "refundStatus")]
        public string RefundStatus { get; set; }

        /// <summary>
        /// StatusCode and SyncStatus are ints here, while DyOrderInfo keeps its matching columns as
        /// sbyte.
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }

        #endregion

    }
}
