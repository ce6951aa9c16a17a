/*
 * Maps rows of ol_jd_order, one order record per row, with an unsigned int id as the key. Unlike
 * CdTakeoutOrderInfo, its time columns are DateTime?, so an unset time stays null instead of
 * becoming DateTime.MinValue. The constructor sets SyncStatus to 0, and every other value-type
 * column starts at its default. Every property except Id, SyncId and BusinessType also appears,
 * with the same name and type, on JdTakeoutOrderInfo.
 */
using Evt.Framework.DataAccess;
using System;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "ol_jd_order")]
	public class JdOrderInfo : Model
	{
        public JdOrderInfo()
		{
			// A new instance starts with SyncStatus 0, and any later assignment by a caller or a
			// loader replaces that value.
			this.SyncStatus=0;
		}
        #region Model
        /// <summary>
        /// BusinessTag is held as a single string. JdTakeoutOrderInfo splits the same kind of value
        /// on ';' and matches tags ignoring case, but this class offers no such helper.
        /// </summary>
        [TableMapping(FieldName = "business_tag")]
        public string BusinessTag { get; set; }

        [TableMapping(FieldName = "buyer_city")]
        public string BuyerCity { get; set; }

        [TableMapping(FieldName = "buyer_city_name")]
        public string BuyerCityName { get; set; }

        [TableMapping(FieldName = "buyer_country")]
        public string BuyerCountry { get; set; }

        [TableMapping(FieldName = "buyer_country_name")]
        public string BuyerCountryName { get; set; }

        [TableMapping(FieldName = "buyer_full_address")]
        public string BuyerFullAddress { get; set; }

        [TableMapping(FieldName = "buyer_full_name")]
        public string BuyerFullName { get; set; }

        [TableMapping(FieldName = "buyer_mobile")]
        public string BuyerMobile { get; set; }

        [TableMapping(FieldName = "buyer_remark")]
        public string BuyerRemark { get; set; }

        [TableMapping(FieldName = "buyer_telephone")]
        public string BuyerTelephone { get; set; }

        /// <summary>
        /// Nullable, so a missing created time stays null. Readers must check HasValue before using
        /// .Value, which throws InvalidOperationException on null.
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime? CreatedOn { get; set; }

        [TableMapping(FieldName = "delivery_bill_no")]
        public string DeliveryBillNo { get; set; }

        [TableMapping(FieldName = "delivery_carrier_name")]
        public string DeliveryCarrierName { get; set; }

        [TableMapping(FieldName = "delivery_carrier_no")]
        public string DeliveryCarrierNo { get; set; }

        [TableMapping(FieldName = "delivery_confirm_time")]
        public DateTime? DeliveryConfirmTime { get; set; }

        [TableMapping(FieldName = "extras")]
        public string Extras { get; set; }

        /// <summary>
        /// The key is uint, ranging from 0 to 4,294,967,295, so it cannot hold a negative id.
        /// Assigning a negative int needs an explicit cast, which wraps in unchecked code: -1
        /// becomes 4,294,967,295.
        /// </summary>
        [TableMapping(FieldName = "id", PrimaryKey = true)]
        public uint Id { get; set; }

        /// <summary>
        /// JdOrderId and OrderNum are long, while SrcOrderId is a string, so the two kinds of
        /// identifier cannot be compared without conversion.
        /// </summary>
        [TableMapping(FieldName = "jd_order_id")]
        public long JdOrderId { get; set; }

        [TableMapping(FieldName = "modified_by")]
        public uint ModifiedBy { get; set; }

        [TableMapping(FieldName = "modified_on")]
        public DateTime? ModifiedOn { get; set; }

        [TableMapping(FieldName = "order_aging_type")]
        public int OrderAgingType { get; set; }

        [TableMapping(FieldName = "order_base_freight_money")]
        public decimal OrderBaseFreightMoney { get; set; }

        /// <summary>
        /// The money columns are decimal, and nothing here recomputes one total from the others or
        /// checks them against each other.
        /// </summary>
        [TableMapping(FieldName = "order_buyer_payable_money")]
        public decimal OrderBuyerPayableMoney { get; set; }

        [TableMapping(FieldName = "order_cancel_remark")]
        public string OrderCancelRemark { get; set; }

        [TableMapping(FieldName = "order_cancel_time")]
        public DateTime? OrderCancelTime { get; set; }

        [TableMapping(FieldName = "order_discount_money")]
        public decimal OrderDiscountMoney { get; set; }

        [TableMapping(FieldName = "order_freight_money")]
        public decimal OrderFreightMoney { get; set; }

        [TableMapping(FieldName = "order_num")]
        public long OrderNum { get; set; }

        [TableMapping(FieldName = "order_pay_type")]
        public int OrderPayType { get; set; }

        [TableMapping(FieldName = "order_pre_end_delivery_time")]
        public DateTime? OrderPreEndDeliveryTime { get; set; }

        [TableMapping(FieldName = "order_pre_start_delivery_time")]
        public DateTime? OrderPreStartDeliveryTime { get; set; }

        [TableMapping(FieldName = "order_purchase_time")]
        public DateTime? OrderPurchaseTime { get; set; }

        [TableMapping(FieldName = "order_start_time")]
        public DateTime? OrderStartTime { get; set; }

        [TableMapping(FieldName = "order_status")]
        public int OrderStatus { get; set; }

        [TableMapping(FieldName = "order_total_money")]
        public decimal OrderTotalMoney { get; set; }

        [TableMapping(FieldName = "org_code")]
        public string OrgCode { get; set; }

        [TableMapping(FieldName = "org_id")]
        public uint OrgId { get; set; }

        [TableMapping(FieldName = "packaging_money")]
        public decimal PackagingMoney { get; set; }

        /// <summary>
        /// Product is kept as a single string, and this class does not parse it into items.
        /// </summary>
        [TableMapping(FieldName = "product")]
        public string Product { get; set; }

        [TableMapping(FieldName = "src_order_id")]
        public string SrcOrderId { get; set; }

        [TableMapping(FieldName = "src_order_type")]
        public string SrcOrderType { get; set; }

        [TableMapping(FieldName = "station_no")]
        public string StationNo { get; set; }

        [TableMapping(FieldName = "station_no_isv")]
        public string StationNoIsv { get; set; }

        /// <summary>
        /// StatusCode and SyncStatus are sbyte, with a range of -128 to 127. Storing 128 from an
        /// int needs a cast, and in unchecked code it wraps to -128.
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public sbyte StatusCode { get; set; }

        [TableMapping(FieldName = "sync_status")]
        public sbyte SyncStatus { get; set; }

        /// <summary>
        /// SyncId and BusinessType are ints that JdTakeoutOrderInfo does not have, so code copying
        /// values between the two classes has to leave them out.
        /// </summary>
        [TableMapping(FieldName = "sync_id")]
        public int SyncId { get; set; }

        [TableMapping(FieldName = "business_type")]
        public int BusinessType { get; set; }
        #endregion Model
    }
}
