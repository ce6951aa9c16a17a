/*
 * Describes seven database row models, each deriving from Model and bound to a table through a
 * class-level TableMapping attribute, with a TableMapping on each property giving its column name.
 * The classes hold no behaviour beyond constructors: two of them set the sync status to 0, and the
 * others are empty. Every class except ElmTakeoutOrderDetailInfo flags exactly one property with
 * PrimaryKey = true. The classes share no state, but some share column names: takeout_order_id
 * appears in both elm_takeout_order tables, and dining_order_id appears in both takeout order
 * tables.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// Rows of ol_ele_order; the table name is written twice, here and in RMS_MAIN_TABLE below, so
    /// a rename must touch both. Most property names equal their column names in camelCase. The
    /// exceptions are createdOn, modifiedOn, orgId, syncStatus and statusCode, which map to
    /// snake_case columns such as created_on and sync_status.
    /// </summary>
    [TableMapping(TableName = "ol_ele_order")]
    [Serializable()]
    public class EleOrderInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "ol_ele_order";

        /// <summary>
        /// A new instance gets syncStatus 0 explicitly; every other property keeps its type
        /// default, so strings start null, decimals and integers 0, and each DateTime starts at
        /// DateTime.MinValue until assigned.
        /// </summary>
        public EleOrderInfo() {
            syncStatus = 0; }
        /// <summary>
        /// Money amounts in this class are decimal, so sums such as totalPrice minus activityTotal
        /// stay exact in base ten without binary rounding.
        /// </summary>
        [TableMapping(FieldName = "activityTotal")]
        public decimal activityTotal { get; set; }
        [TableMapping(FieldName = "cancelOrderCreatedAt")]
        public DateTime cancelOrderCreatedAt { get; set; }
        [TableMapping(FieldName = "cancelOrderDescription")]
        public string cancelOrderDescription { get; set; }
        [TableMapping(FieldName = "coldBoxFee")]
        public decimal coldBoxFee { get; set; }
        [TableMapping(FieldName = "consignee")]
        public string consignee { get; set; }
        /// <summary>
        /// createdOn (column created_on) and createdAt (column createdAt) are two separate DateTime
        /// columns; writing one does not touch the other.
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime createdOn { get; set; }
        [TableMapping(FieldName = "createdAt")]
        public DateTime createdAt { get; set; }
        /// <summary>
        /// daySn is held as int, while ElmTakeoutOrderInfo.DaySn and MtTakeoutOrderInfo.DaySeq are
        /// also int, so copying between them needs no conversion.
        /// </summary>
        [TableMapping(FieldName = "daySn")]
        public int daySn { get; set; }
        [TableMapping(FieldName = "deliverFee")]
        public decimal deliverFee { get; set; }
        [TableMapping(FieldName = "deliveryPoiAddress")]
        public string deliveryPoiAddress { get; set; }
        [TableMapping(FieldName = "elemePart")]
        public decimal elemePart { get; set; }
        [TableMapping(FieldName = "hongbao")]
        public decimal hongbao { get; set; }
        /// <summary>
        /// The sole primary key of ol_ele_order is this string id, so identity is compared as text
        /// rather than as a number; a null or changed id means the row cannot be matched by key.
        /// </summary>
        [TableMapping(FieldName = "id", PrimaryKey = true)]
        public string id { get; set; }
        [TableMapping(FieldName = "income")]
        public decimal income { get; set; }
        [TableMapping(FieldName = "modified_on")]
        public DateTime modifiedOn { get; set; }
        /// <summary>
        /// onlinePaid is an int here and in ElmTakeoutOrderInfo, unlike several flags in this class
        /// that are kept as strings.
        /// </summary>
        [TableMapping(FieldName = "onlinePaid")]
        public int onlinePaid { get; set; }
        [TableMapping(FieldName = "originalPrice")]
        public decimal originalPrice { get; set; }
        [TableMapping(FieldName = "packageFee")]
        public decimal packageFee { get; set; }
        [TableMapping(FieldName = "phoneList")]
        public string phoneList { get; set; }
        [TableMapping(FieldName = "refundStatus")]
        public string refundStatus { get; set; }
        [TableMapping(FieldName = "serviceFee")]
        public decimal serviceFee { get; set; }
        [TableMapping(FieldName = "serviceRate")]
        public decimal serviceRate { get; set; }
        /// <summary>
        /// shopId is a long, matching ElmTakeoutOrderInfo.ShopId, so values above int range
        /// (2,147,483,647) fit.
        /// </summary>
        [TableMapping(FieldName = "shopId")]
        public long shopId { get; set; }
        [TableMapping(FieldName = "shopPart")]
        public decimal shopPart { get; set; }
        [TableMapping(FieldName = "status")]
        public string status { get; set; }
        [TableMapping(FieldName = "totalPrice")]
        public decimal totalPrice { get; set; }
        [TableMapping(FieldName = "vipDeliveryFeeDiscount")]
        public decimal vipDeliveryFeeDiscount { get; set; }
        /// <summary>
        /// orgId is unsigned, so it holds 0 to 4,294,967,295 and cannot take a negative value;
        /// assigning a negative int needs an explicit cast and would wrap.
        /// </summary>
        [TableMapping(FieldName = "org_id")]
        public uint orgId { get; set; }
        /// <summary>
        /// syncStatus is an sbyte (range -128 to 127), set to 0 by the constructor; it is a
        /// distinct column from syncId further down.
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public sbyte syncStatus { get; set; }
        /// <summary>
        /// statusCode is a signed byte kept in column status_code, separate from the string status
        /// column above; the two are not linked by any code in this class.
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public sbyte statusCode { get; set; }
        [TableMapping(FieldName = "address")]
        public string address { get; set; }
        [TableMapping(FieldName = "activeAt")]
        public DateTime activeAt { get; set; }
        [TableMapping(FieldName = "merchantDeliverySubsidy")]
        public decimal merchantDeliverySubsidy { get; set; }
        [TableMapping(FieldName = "deliverTime")]
        public DateTime deliverTime { get; set; }
        [TableMapping(FieldName = "instantOrderDeliverTime")]
        public DateTime instantOrderDeliverTime { get; set; }
        [TableMapping(FieldName = "description")]
        public string description { get; set; }
        /// <summary>
        /// groups is stored as a plain string; this class does no parsing, so any structure inside
        /// it is left to whoever reads the property.
        /// </summary>
        [TableMapping(FieldName = "groups")]
        public string groups { get; set; }
        [TableMapping(FieldName = "invoice")]
        public string invoice { get; set; }
        [TableMapping(FieldName = "invoiceEmail")]
        public string invoiceEmail { get; set; }
        [TableMapping(FieldName = "book")]
        public string book { get; set; }
        [TableMapping(FieldName = "openId")]
        public string openId { get; set; }
        [TableMapping(FieldName = "shopName")]
        public string shopName { get; set; }
        /// <summary>
        /// userIdStr is a string column, whereas ElmTakeoutOrderInfo keeps a userId column as int;
        /// moving a value between the two classes needs a parse that can fail on non-numeric text.
        /// </summary>
        [TableMapping(FieldName = "userIdStr")]
        public string userIdStr { get; set; }
        [TableMapping(FieldName = "deliveryGeo")]
        public string deliveryGeo { get; set; }
        /// <summary>
        /// invoiced is a string here but an int in ElmTakeoutOrderInfo; the same applies to book
        /// and downgraded, so these three need conversion when copying between the two classes.
        /// </summary>
        [TableMapping(FieldName = "invoiced")]
        public string invoiced { get; set; }
        [TableMapping(FieldName = "allowanceServiceFee")]
        public decimal allowanceServiceFee { get; set; }
        [TableMapping(FieldName = "baseLogisticsServiceFee")]
        public decimal baseLogisticsServiceFee { get; set; }
        [TableMapping(FieldName = "timeIntervalMarkUpFee")]
        public decimal timeIntervalMarkUpFee { get; set; }
        [TableMapping(FieldName = "distanceIncreaseFee")]
        public decimal distanceIncreaseFee { get; set; }
        [TableMapping(FieldName = "additionServicePrice")]
        public decimal additionServicePrice { get; set; }
        [TableMapping(FieldName = "pricePremiums")]
        public decimal pricePremiums { get; set; }
        [TableMapping(FieldName = "downgraded")]
        public string downgraded { get; set; }
        /// <summary>
        /// secretPhoneExpireTime is a non-nullable DateTime, so an unset value reads as
        /// DateTime.MinValue rather than null, as with every DateTime property in this file.
        /// </summary>
        [TableMapping(FieldName = "secretPhoneExpireTime")]
        public DateTime secretPhoneExpireTime { get; set; }
        [TableMapping(FieldName = "orderActivities")]
        public string orderActivities { get; set; }
        [TableMapping(FieldName = "invoiceType")]
        public string invoiceType { get; set; }
        [TableMapping(FieldName = "taxpayerId")]
        public string taxpayerId { get; set; }
        [TableMapping(FieldName = "orderCommissions")]
        public string orderCommissions { get; set; }
        [TableMapping(FieldName = "baiduWaimai")]
        public string baiduWaimai { get; set; }
        [TableMapping(FieldName = "consigneePhones")]
        public string consigneePhones { get; set; }
        [TableMapping(FieldName = "userExtraInfo")]
        public string userExtraInfo { get; set; }
        [TableMapping(FieldName = "superVip")]
        public string superVip { get; set; }
        [TableMapping(FieldName = "confirmCookingTime")]
        public DateTime confirmCookingTime { get; set; }
        [TableMapping(FieldName = "orderBusinessType")]
        public int orderBusinessType { get; set; }
        [TableMapping(FieldName = "pickUpTime")]
        public DateTime pickUpTime { get; set; }
        /// <summary>
        /// pickUpNumber is an int, while pickUpTime above is a DateTime; they are independent
        /// columns.
        /// </summary>
        [TableMapping(FieldName = "pickUpNumber")]
        public int pickUpNumber { get; set; }
        [TableMapping(FieldName = "specUserPart")]
        public decimal specUserPart { get; set; }
        [TableMapping(FieldName = "isBusinessOrder")]
        public string isBusinessOrder { get; set; }
        [TableMapping(FieldName = "pinTuanOrder")]
        public string pinTuanOrder { get; set; }
        /// <summary>
        /// extraJson is kept as a raw string with no validation in this class.
        /// </summary>
        [TableMapping(FieldName = "extraJson")]
        public string extraJson { get; set; }
        [TableMapping(FieldName = "orderSourceTag")]
        public string orderSourceTag { get; set; }
        [TableMapping(FieldName = "logisticsActivity")]
        public string logisticsActivity { get; set; }
        [TableMapping(FieldName = "cpcAmount")]
        public decimal cpcAmount { get; set; }
        [TableMapping(FieldName = "contributionAmount")]
        public decimal contributionAmount { get; set; }
        [TableMapping(FieldName = "timeSlice")]
        public string timeSlice { get; set; }
        [TableMapping(FieldName = "timeSliceStart")]
        public DateTime timeSliceStart { get; set; }
        [TableMapping(FieldName = "timeSliceEnd")]
        public DateTime timeSliceEnd { get; set; }
        [TableMapping(FieldName = "deliveryProductId")]
        public int deliveryProductId { get; set; }
        [TableMapping(FieldName = "brandMemberInfo")]
        public string brandMemberInfo { get; set; }
        [TableMapping(FieldName = "xyPackFlag")]
        public string xyPackFlag { get; set; }
        [TableMapping(FieldName = "fulfillServiceFee")]
        public decimal fulfillServiceFee { get; set; }
        [TableMapping(FieldName = "refundInfo")]
        public string refundInfo { get; set; }
        /// <summary>
        /// syncId is an int column distinct from syncStatus; the constructor sets only syncStatus,
        /// so syncId starts at 0 from its type default.
        /// </summary>
        [TableMapping(FieldName = "syncId")]
        public int syncId { get; set; }
        [TableMapping(FieldName = "businessType")]
        public int businessType { get; set; }
    }
    /// <summary>
    /// Rows of elm_takeout_order_detail. This is the only class in the file with no property
    /// flagged PrimaryKey. It carries takeout_order_id, the same column name that is the key of
    /// elm_takeout_order below.
    /// </summary>
    [TableMapping(TableName = "elm_takeout_order_detail")]
    [Serializable()]
    public class ElmTakeoutOrderDetailInfo : Model
    {
        [TableMapping(FieldName = "takeout_order_id")]
        public int TakeoutOrderId { get; set; }
        [TableMapping(FieldName = "groups")]
        public string Groups { get; set; }
        /// <summary>
        /// Groups and OrderActivities reuse the column names groups and orderActivities that
        /// ol_ele_order also has, and both are plain strings here too.
        /// </summary>
        [TableMapping(FieldName = "orderActivities")]
        public string OrderActivities { get; set; }
        #region Constructor

        public ElmTakeoutOrderDetailInfo()
        {
        }

        #endregion
    }
    /// <summary>
    /// Rows of elm_takeout_order. It has many of the same column names as ol_ele_order but with
    /// PascalCase properties and some different types. It adds dining_order_id, order_status,
    /// status_code and sync_status columns.
    /// </summary>
    [TableMapping(TableName = "elm_takeout_order")]
    [Serializable()]
    public class ElmTakeoutOrderInfo : Model
    {
        /// <summary>
        /// The key is the int takeout_order_id; the string Id further down maps to column id but is
        /// not flagged as a key in this class, unlike EleOrderInfo where id is the key.
        /// </summary>
        [TableMapping(FieldName = "takeout_order_id", PrimaryKey = true)]
        public int TakeoutOrderId { get; set; }
        [TableMapping(FieldName = "address")]
        public string Address { get; set; }
        [TableMapping(FieldName = "createdAt")]
        public DateTime CreatedAt { get; set; }
        [TableMapping(FieldName = "activeAt")]
        public DateTime ActiveAt { get; set; }
        [TableMapping(FieldName = "deliverFee")]
        public decimal DeliverFee { get; set; }
        [TableMapping(FieldName = "vipDeliveryFeeDiscount")]
        public decimal VipDeliveryFeeDiscount { get; set; }
        [TableMapping(FieldName = "deliverTime")]
        public DateTime DeliverTime { get; set; }
        [TableMapping(FieldName = "description")]
        public string Description { get; set; }
        [TableMapping(FieldName = "invoice")]
        public string Invoice { get; set; }
        /// <summary>
        /// Book is an int here, while EleOrderInfo.book is a string for the same column name.
        /// </summary>
        [TableMapping(FieldName = "book")]
        public int Book { get; set; }
        [TableMapping(FieldName = "onlinePaid")]
        public int OnlinePaid { get; set; }
        /// <summary>
        /// Id is a string non-key column; matching a row of this table by Id alone does not use the
        /// table's flagged key.
        /// </summary>
        [TableMapping(FieldName = "id")]
        public string Id { get; set; }
        [TableMapping(FieldName = "phoneList")]
        public string PhoneList { get; set; }
        [TableMapping(FieldName = "shopId")]
        public long ShopId { get; set; }
        [TableMapping(FieldName = "openId")]
        public string OpenId { get; set; }
        [TableMapping(FieldName = "shopName")]
        public string ShopName { get; set; }
        [TableMapping(FieldName = "daySn")]
        public int DaySn { get; set; }
        [TableMapping(FieldName = "status")]
        public string Status { get; set; }
        [TableMapping(FieldName = "refundStatus")]
        public string RefundStatus { get; set; }
        /// <summary>
        /// UserId is an int, so values beyond 2,147,483,647 do not fit; EleOrderInfo stores its
        /// user id as the string userIdStr instead.
        /// </summary>
        [TableMapping(FieldName = "userId")]
        public int UserId { get; set; }
        [TableMapping(FieldName = "totalPrice")]
        public decimal TotalPrice { get; set; }
        [TableMapping(FieldName = "originalPrice")]
        public decimal OriginalPrice { get; set; }
        [TableMapping(FieldName = "consignee")]
        public string Consignee { get; set; }
        [TableMapping(FieldName = "deliveryGeo")]
        public string DeliveryGeo { get; set; }
        [TableMapping(FieldName = "deliveryPoiAddress")]
        public string DeliveryPoiAddress { get; set; }
        /// <summary>
        /// Invoiced is an int, while the same column name in EleOrderInfo is a string.
        /// </summary>
        [TableMapping(FieldName = "invoiced")]
        public int Invoiced { get; set; }
        [TableMapping(FieldName = "income")]
        public decimal Income { get; set; }
        [TableMapping(FieldName = "serviceRate")]
        public decimal ServiceRate { get; set; }
        [TableMapping(FieldName = "serviceFee")]
        public decimal ServiceFee { get; set; }
        [TableMapping(FieldName = "hongbao")]
        public decimal Hongbao { get; set; }
        [TableMapping(FieldName = "packageFee")]
        public decimal PackageFee { get; set; }
        [TableMapping(FieldName = "activityTotal")]
        public decimal ActivityTotal { get; set; }
        [TableMapping(FieldName = "shopPart")]
        public decimal ShopPart { get; set; }
        [TableMapping(FieldName = "elemePart")]
        public decimal ElemePart { get; set; }
        /// <summary>
        /// Downgraded is an int here, a string in EleOrderInfo.
        /// </summary>
        [TableMapping(FieldName = "downgraded")]
        public int Downgraded { get; set; }
        [TableMapping(FieldName = "secretPhoneExpireTime")]
        public DateTime SecretPhoneExpireTime { get; set; }
        [TableMapping(FieldName = "invoiceType")]
        public string InvoiceType { get; set; }
        [TableMapping(FieldName = "taxpayerId")]
        public string TaxpayerId { get; set; }
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// DiningOrderId is a long column, dining_order_id, which MtTakeoutOrderInfo also declares
        /// with the same type.
        /// </summary>
        [TableMapping(FieldName = "dining_order_id")]
        public long DiningOrderId { get; set; }
        /// <summary>
        /// OrderStatus, StatusCode and the string Status above are three separate columns; nothing
        /// in this class keeps them consistent with each other.
        /// </summary>
        [TableMapping(FieldName = "order_status")]
        public int OrderStatus { get; set; }
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        /// <summary>
        /// SyncStatus is an int here, not an sbyte as in EleOrderInfo, and no constructor sets it,
        /// so it starts at 0 from its type default.
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }

        #region Constructor

        public ElmTakeoutOrderInfo()
        {
        }

        #endregion
    }
    /// <summary>
    /// Rows of hang_order_dish. Unlike every other class in this file, it carries no [Serializable]
    /// attribute, so runtime serializers that require that attribute will reject it.
    /// </summary>
    [TableMapping(TableName = "hang_order_dish")]
    public class HangOrderDishInfo : Model
    {
        /// <summary>
        /// The key is a long, hang_order_dish_id; OrderId below is a separate long column and is
        /// not flagged as a key.
        /// </summary>
        [TableMapping(FieldName = "hang_order_dish_id", PrimaryKey = true)]
        public long HangOrderDishId { get; set; }
        [TableMapping(FieldName = "order_id")]
        public long OrderId { get; set; }
        /// <summary>
        /// HangContent is free text and HangType an int code, stored side by side; this class does
        /// not check that they agree.
        /// </summary>
        [TableMapping(FieldName = "hang_content")]
        public string HangContent { get; set; }
        [TableMapping(FieldName = "hang_type")]
        public int HangType { get; set; }
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        #region Constructor

        /// <summary>
        /// The empty constructor leaves every property at its type default, e.g. CreatedOn at
        /// DateTime.MinValue and StatusCode at 0.
        /// </summary>
        public HangOrderDishInfo()
        {
        }

        #endregion
    }
    /// <summary>
    /// Rows of mt_takeout_order, with snake_case columns and PascalCase properties. Like
    /// ElmTakeoutOrderInfo it has an int takeout_order_id key plus dining_order_id, order_status,
    /// status_code and sync_status columns.
    /// </summary>
    [TableMapping(TableName = "mt_takeout_order")]
    [Serializable()]
    public class MtTakeoutOrderInfo : Model
    {
        [TableMapping(FieldName = "takeout_order_id", PrimaryKey = true)]
        public int TakeoutOrderId { get; set; }
        [TableMapping(FieldName = "caution")]
        public string Caution { get; set; }
        /// <summary>
        /// DeliveryTime is a long, not a DateTime, and so is OrderSendTime below; no conversion to
        /// a date happens in this class.
        /// </summary>
        [TableMapping(FieldName = "delivery_time")]
        public long DeliveryTime { get; set; }
        [TableMapping(FieldName = "detail")]
        public string Detail { get; set; }
        [TableMapping(FieldName = "city_id")]
        public long CityId { get; set; }
        [TableMapping(FieldName = "e_poi_id")]
        public string EPoiId { get; set; }
        [TableMapping(FieldName = "extras")]
        public string Extras { get; set; }
        [TableMapping(FieldName = "has_invoiced")]
        public int HasInvoiced { get; set; }
        [TableMapping(FieldName = "invoice_title")]
        public string InvoiceTitle { get; set; }
        [TableMapping(FieldName = "logistics_code")]
        public string LogisticsCode { get; set; }
        [TableMapping(FieldName = "logistics_status")]
        public int LogisticsStatus { get; set; }
        /// <summary>
        /// MtOrderId and OrderIdView are both long columns and are stored independently; neither is
        /// the table key.
        /// </summary>
        [TableMapping(FieldName = "mt_order_id")]
        public long MtOrderId { get; set; }
        [TableMapping(FieldName = "order_id_view")]
        public long OrderIdView { get; set; }
        [TableMapping(FieldName = "order_send_time")]
        public long OrderSendTime { get; set; }
        [TableMapping(FieldName = "original_price")]
        public decimal OriginalPrice { get; set; }
        [TableMapping(FieldName = "pay_type")]
        public int PayType { get; set; }
        /// <summary>
        /// PickType is an sbyte (range -128 to 127), the only signed-byte property in this class.
        /// </summary>
        [TableMapping(FieldName = "pick_type")]
        public sbyte PickType { get; set; }
        [TableMapping(FieldName = "poi_address")]
        public string PoiAddress { get; set; }
        [TableMapping(FieldName = "poi_id")]
        public long PoiId { get; set; }
        [TableMapping(FieldName = "poi_name")]
        public string PoiName { get; set; }
        [TableMapping(FieldName = "poi_phone")]
        public string PoiPhone { get; set; }
        [TableMapping(FieldName = "recipient_address")]
        public string RecipientAddress { get; set; }
        [TableMapping(FieldName = "recipient_name")]
        public string RecipientName { get; set; }
        [TableMapping(FieldName = "recipient_phone")]
        public string RecipientPhone { get; set; }
        [TableMapping(FieldName = "shipper_phone")]
        public string ShipperPhone { get; set; }
        [TableMapping(FieldName = "shipping_fee")]
        public decimal ShippingFee { get; set; }
        /// <summary>
        /// MtStatus, OrderStatus and StatusCode are three separate int columns in this table.
        /// </summary>
        [TableMapping(FieldName = "mt_status")]
        public int MtStatus { get; set; }
        [TableMapping(FieldName = "total_amount")]
        public decimal TotalAmount { get; set; }
        [TableMapping(FieldName = "day_seq")]
        public int DaySeq { get; set; }
        [TableMapping(FieldName = "dinners_number")]
        public int DinnersNumber { get; set; }
        [TableMapping(FieldName = "is_favorites")]
        public int IsFavorites { get; set; }
        [TableMapping(FieldName = "is_poi_first_order")]
        public int IsPoiFirstOrder { get; set; }
        /// <summary>
        /// RefundList is kept as a raw string; any list structure inside it is not parsed here.
        /// </summary>
        [TableMapping(FieldName = "refund_list")]
        public string RefundList { get; set; }
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        [TableMapping(FieldName = "dining_order_id")]
        public long DiningOrderId { get; set; }
        [TableMapping(FieldName = "order_status")]
        public int OrderStatus { get; set; }
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }

        #region Constructor

        public MtTakeoutOrderInfo()
        {
        }

        #endregion
    }
    /// <summary>
    /// Rows of mem_activity_filters_setting_dishes, keyed by an int id. ActivityFiltersSettingId
    /// holds the id of a parent setting, and ItemId and UnitId identify an item and its unit.
    /// </summary>
    [TableMapping(TableName = "mem_activity_filters_setting_dishes")]
    [Serializable()]
    public class MemActivityFiltersSettingDishesInfo : Model
    {
        [TableMapping(FieldName = "activity_filters_setting_dishes_id", PrimaryKey = true)]
        public int ActivityFiltersSettingDishesId { get; set; }
        /// <summary>
        /// ActivityFiltersSettingId is a plain int column; this class does no checking of it
        /// against any other table.
        /// </summary>
        [TableMapping(FieldName = "activity_filters_setting_id")]
        public int ActivityFiltersSettingId { get; set; }
        [TableMapping(FieldName = "item_id")]
        public int ItemId { get; set; }
        [TableMapping(FieldName = "item_name")]
        public string ItemName { get; set; }
        [TableMapping(FieldName = "item_type")]
        public int ItemType { get; set; }
        [TableMapping(FieldName = "unit_id")]
        public int UnitId { get; set; }
        [TableMapping(FieldName = "unit_name")]
        public string UnitName { get; set; }
        /// <summary>
        /// IsFiltered is an int, so any flag meaning is carried by its numeric value and not
        /// enforced as a bool.
        /// </summary>
        [TableMapping(FieldName = "is_filtered")]
        public int IsFiltered { get; set; }
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        /// <summary>
        /// CreatedOn and ModifiedOn are non-nullable DateTime values, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
       
        #region Constructor

        public MemActivityFiltersSettingDishesInfo()
        {
        }

        #endregion
    }
    /// <summary>
    /// Rows of mem_strategy_organization. It uses uint for the strategy, organization and audit
    /// user ids, and sbyte for StatusCode and SyncStatus, unlike the int columns used in the other
    /// mem_ class.
    /// </summary>
    [TableMapping(TableName = "mem_strategy_organization")]
    [Serializable()]
    public class MemStrategyOrganizationInfo :Model
    {
        /// <summary>
        /// The constructor sets SyncStatus to 0; the other properties keep their type defaults.
        /// </summary>
        public MemStrategyOrganizationInfo()
        {
            this.SyncStatus = 0;
        }
        /// <summary>
        /// The key is an int, while the id columns it links to below are uint; comparing them needs
        /// a cast.
        /// </summary>
        [TableMapping(FieldName = "strategy_organization_id", PrimaryKey = true)]
        public int StrategyOrganizationId { get; set; }
        /// <summary>
        /// CouponStrategyId is unsigned, so it holds 0 to 4,294,967,295 and no negative value;
        /// StrategyType beside it is a signed int.
        /// </summary>
        [TableMapping(FieldName = "coupon_strategy_id")]
        public uint CouponStrategyId { get; set; }
        [TableMapping(FieldName = "strategy_type")]
        public int StrategyType { get; set; }
        [TableMapping(FieldName = "organization_id")]
        public uint OrganizationId { get; set; }
        [TableMapping(FieldName = "created_org")]
        public uint CreatedOrg { get; set; }
        [TableMapping(FieldName = "created_by")]
        public uint CreatedBy { get; set; }
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        [TableMapping(FieldName = "modified_by")]
        public uint ModifiedBy { get; set; }
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }
        /// <summary>
        /// StatusCode and SyncStatus are sbyte, each limited to -128 to 127; storing a larger int
        /// needs an explicit cast that would wrap the value.
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public sbyte StatusCode { get; set; }
        [TableMapping(FieldName = "sync_status")]
        public sbyte SyncStatus { get; set; }
    }
}
