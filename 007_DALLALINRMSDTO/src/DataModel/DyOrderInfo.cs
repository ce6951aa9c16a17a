/*
 * Maps one row of the ol_douyin_order table and carries largely the same order fields as
 * DouyinTakeoutOrderInfo, plus a sync id, a business type and a modification time. Its key is the
 * int id. The only logic is the constructor, which sets syncStatus to 0 on every new instance.
 * Field types differ from the takeout model in places, so copying between the two needs conversion
 * for the expected time and the two status codes.
 */
using Evt.Framework.Common;
using System;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// ol_douyin_order 表映射的类
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "ol_douyin_order")]
    public class DyOrderInfo : Model
    {
        /// <summary>
        /// Sets syncStatus to 0 for each new instance, which matches the sbyte default; every other
        /// property keeps its default value.
        /// </summary>
        public DyOrderInfo()
        {
            syncStatus = 0;
        }

        /// <summary>
        /// id is the int primary key; orderId below is a separate string.
        /// </summary>
        [TableMapping(FieldName = "id", PrimaryKey = true)]
        public int id { get; set; }

        [TableMapping(FieldName = "org_id")]
        public int orgId { get; set; }

        [TableMapping(FieldName = "poi_id")]
        public string poiId { get; set; }

        [TableMapping(FieldName = "order_id")]
        public string orderId { get; set; }

        [TableMapping(FieldName = "certificate_count")]
        public int certificateCount { get; set; }

        [TableMapping(FieldName = "certificates")]
        public string certificates { get; set; }

        [TableMapping(FieldName = "shop_number")]
        public string shopNumber { get; set; }

        [TableMapping(FieldName = "is_book")]
        public int isBook { get; set; }

        [TableMapping(FieldName = "is_self_deliver")]
        public int isSelfDeliver { get; set; }

        /// <summary>
        /// sysExpectTime is a string here, not DateTime? as in the takeout model, so no parsing or
        /// format check happens when it is set.
        /// </summary>
        [TableMapping(FieldName = "sys_expect_time")]
        public string sysExpectTime { get; set; }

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

        /// <summary>
        /// The other timestamps are nullable DateTime values that stay null when absent.
        /// </summary>
        [TableMapping(FieldName = "delivery_update_time")]
        public DateTime? deliveryUpdateTime { get; set; }

        [TableMapping(FieldName = "products")]
        public string products { get; set; }

        /// <summary>
        /// The amounts are decimal and independent; this class derives none of them from the
        /// others.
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

        [TableMapping(FieldName = "order_update_time")]
        public DateTime? orderUpdateTime { get; set; }

        /// <summary>
        /// orderStatus is an int, while Status and RefundStatus below are free strings with no
        /// check linking them.
        /// </summary>
        [TableMapping(FieldName = "order_status")]
        public int orderStatus { get; set; }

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

        [TableMapping(FieldName = "status")]
        public string Status { get; set; }

        /// <summary>
        /// The refundStatus, syncId and businessType columns use camel-case names unlike the rest;
        /// keep them as written.
        /// </summary>
        [TableMapping(FieldName = "refundStatus")]
        public string RefundStatus { get; set; }

        [TableMapping(FieldName = "is_refund_pass")]
        public int isRefundPass { get; set; }

        [TableMapping(FieldName = "syncId")]
        public int syncId { get; set; }

        [TableMapping(FieldName = "businessType")]
        public int businessType { get; set; }

        /// <summary>
        /// statusCode and syncStatus are sbyte, so each holds only -128 to 127. Assigning an int
        /// needs an explicit cast, and an out-of-range value wraps or throws depending on the
        /// checked context.
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public sbyte statusCode { get; set; }

        [TableMapping(FieldName = "sync_status")]
        public sbyte syncStatus { get; set; }

        /// <summary>
        /// createdOn and modifiedOn are plain DateTime, so an unset one reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime createdOn { get; set; }

        [TableMapping(FieldName = "modified_on")]
        public DateTime modifiedOn { get; set; }
    }
}
