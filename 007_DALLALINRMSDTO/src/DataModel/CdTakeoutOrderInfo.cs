/*
 * Describes one row of the cd_takeout_order table as a serializable object. The class attribute
 * names the table, each property attribute names its column, and takeout_order_id is flagged as
 * the primary key. The class declares no methods, only mapped properties plus a constant that
 * repeats the table name. Its time columns are non-nullable DateTime, so an unset time reads as
 * DateTime.MinValue rather than null. Every money column is decimal.
 */
using Evt.Framework.DataAccess;
using System;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 外卖订单
	/// </summary>
    [Serializable]
    [TableMapping(TableName = "cd_takeout_order")]
    public class CdTakeoutOrderInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "cd_takeout_order";

        #region Model
        /// <summary>
        /// The key is int, so values run up to 2,147,483,647. DiningOrderId and StoreId are long by
        /// contrast.
        /// </summary>
        [TableMapping(FieldName = "takeout_order_id", PrimaryKey = true)]
        public int TakeoutOrderId { get; set; }

        /// <summary>
        /// OrderId, ExtId and OrderNo are kept as text, so leading zeros or non-digit characters
        /// survive as received, and comparisons between them are string comparisons.
        /// </summary>
        [TableMapping(FieldName = "orderId")]
        public string OrderId { get; set; }

        [TableMapping(FieldName = "extId")]
        public string ExtId { get; set; }

        [TableMapping(FieldName = "orderNo")]
        public string OrderNo { get; set; }

        [TableMapping(FieldName = "userChannel")]
        public string UserChannel { get; set; }

        [TableMapping(FieldName = "userRemark")]
        public string UserRemark { get; set; }

        /// <summary>
        /// StoreId and OldStoreId are long, the same width as StoreId on CdTakeoutOrderRefundInfo,
        /// so values copy between the two classes without narrowing.
        /// </summary>
        [TableMapping(FieldName = "storeId")]
        public long StoreId { get; set; }

        [TableMapping(FieldName = "oldStoreId")]
        public long OldStoreId { get; set; }

        [TableMapping(FieldName = "storeName")]
        public string StoreName { get; set; }

        [TableMapping(FieldName = "brandId")]
        public int BrandId { get; set; }

        [TableMapping(FieldName = "brandName")]
        public string BrandName { get; set; }

        [TableMapping(FieldName = "name")]
        public string Name { get; set; }

        [TableMapping(FieldName = "phone")]
        public string Phone { get; set; }

        [TableMapping(FieldName = "address")]
        public string Address { get; set; }

        [TableMapping(FieldName = "sendType")]
        public int SendType { get; set; }

        /// <summary>
        /// Non-nullable, so code that looks for a missing time has to compare against
        /// DateTime.MinValue, because null cannot occur. The same holds for OrderDate, CreateTime,
        /// FinishTime and CreatedOn.
        /// </summary>
        [TableMapping(FieldName = "sendTime")]
        public DateTime SendTime { get; set; }

        [TableMapping(FieldName = "fromType")]
        public int FromType { get; set; }

        [TableMapping(FieldName = "payType")]
        public int PayType { get; set; }

        [TableMapping(FieldName = "isInvoice")]
        public int IsInvoice { get; set; }

        [TableMapping(FieldName = "invoiceType")]
        public int InvoiceType { get; set; }

        [TableMapping(FieldName = "invoice")]
        public string Invoice { get; set; }

        /// <summary>
        /// Money fields are decimal, which keeps base-10 amounts exact. For example, 0.1m + 0.2m is
        /// exactly 0.3m, where double would give 0.30000000000000004.
        /// </summary>
        [TableMapping(FieldName = "price")]
        public decimal Price { get; set; }
        
        /// <summary>
        /// 实时菜品总价
        /// </summary>
        [TableMapping(FieldName = "realTimeProductPrice")]
        public decimal RealTimeProductPrice { get; set; }

        [TableMapping(FieldName = "productPrice")]
        public decimal ProductPrice { get; set; }

        [TableMapping(FieldName = "deliveryFee")]
        public decimal DeliveryFee { get; set; }

        [TableMapping(FieldName = "orderStatus")]
        public int OrderStatus { get; set; }

        [TableMapping(FieldName = "orderDate")]
        public DateTime OrderDate { get; set; }

        [TableMapping(FieldName = "userNote")]
        public string UserNote { get; set; }

        /// <summary>
        /// Coordinates are strings, so any distance or map calculation has to parse them first.
        /// This class does not reject an empty or malformed value.
        /// </summary>
        [TableMapping(FieldName = "longitude")]
        public string Longitude { get; set; }

        [TableMapping(FieldName = "latitude")]
        public string Latitude { get; set; }

        [TableMapping(FieldName = "peopleNum")]
        public int PeopleNum { get; set; }

        [TableMapping(FieldName = "isThirdDistribute")]
        public int IsThirdDistribute { get; set; }

        [TableMapping(FieldName = "meiTuanId")]
        public string MeiTuanId { get; set; }

        [TableMapping(FieldName = "thirdSn")]
        public string ThirdSn { get; set; }

        [TableMapping(FieldName = "sn")]
        public string Sn { get; set; }

        /// <summary>
        /// Counts is decimal rather than int, so a fractional quantity such as 1.5 can be
        /// represented.
        /// </summary>
        [TableMapping(FieldName = "counts")]
        public decimal Counts { get; set; }

        /// <summary>
        /// Products and Discounts each hold their contents as a single string, and this class
        /// neither splits nor validates them.
        /// </summary>
        [TableMapping(FieldName = "products")]
        public string Products { get; set; }

        [TableMapping(FieldName = "discountTotalPrice")]
        public decimal DiscountTotalPrice { get; set; }

        [TableMapping(FieldName = "deliveryDisTotalPrice")]
        public decimal DeliveryDisTotalPrice { get; set; }

        [TableMapping(FieldName = "discounts")]
        public string Discounts { get; set; }

        [TableMapping(FieldName = "merchantPrice")]
        public decimal MerchantPrice { get; set; }

        [TableMapping(FieldName = "merchantBearPrice")]
        public decimal MerchantBearPrice { get; set; }

        [TableMapping(FieldName = "thirdPlatformBearPrice")]
        public decimal ThirdPlatformBearPrice { get; set; }

        [TableMapping(FieldName = "commission")]
        public decimal Commission { get; set; }

        [TableMapping(FieldName = "mealFee")]
        public decimal MealFee { get; set; }

        [TableMapping(FieldName = "isStoreFirstOrder")]
        public int IsStoreFirstOrder { get; set; }

        /// <summary>
        /// The column literal is used exactly as written, with a capital I, unlike the camelCase
        /// literals around it. Renaming the column means changing this string.
        /// </summary>
        [TableMapping(FieldName = "IsBrandFirstOrder")]
        public int IsBrandFirstOrder { get; set; }

        [TableMapping(FieldName = "driverStatus")]
        public int DriverStatus { get; set; }

        [TableMapping(FieldName = "userId")]
        public int UserId { get; set; }

        [TableMapping(FieldName = "driveDistance")]
        public decimal DriveDistance { get; set; }

        [TableMapping(FieldName = "tablewareNote")]
        public string TablewareNote { get; set; }

        [TableMapping(FieldName = "createTime")]
        public DateTime CreateTime { get; set; }

        [TableMapping(FieldName = "finishTime")]
        public DateTime FinishTime { get; set; }

        [TableMapping(FieldName = "logisticsNo")]
        public string LogisticsNo { get; set; }

        [TableMapping(FieldName = "isNeedTableware")]
        public int IsNeedTableware { get; set; }

        /// <summary>
        /// From here on the column literals switch to snake_case. Because the property names differ
        /// from the columns, the FieldName literal is what names each column.
        /// </summary>
        [TableMapping(FieldName = "dining_order_id")]
        public long DiningOrderId { get; set; }

        [TableMapping(FieldName = "rms_order_status")]
        public int RmsOrderStatus { get; set; }

        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// TryHandleCount is a plain int column, and nothing in this class increments or caps it.
        /// </summary>
        [TableMapping(FieldName = "try_handle_count")]
        public int TryHandleCount { get; set; }

        /// <summary>
        /// This class sets no initial values, so SyncStatus and StatusCode read 0 on a new instance
        /// until they are assigned.
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }

        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        #endregion Model

    }
}
