/*
 * Declares a serializable price scheme header tied to the bi_price_scheme table and keyed by
 * price_scheme_id. The discount-detail, dish-detail, member-type mapping and week classes each
 * carry a price_scheme_id column with the same name. The header holds the validity window, scope
 * flags, audit state and holiday settings as plain columns.
 */
using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "bi_price_scheme")]
    public class BiPriceSchemeInfo : Model
    {
        #region Field Mapping
        [TableMapping(FieldName = "price_scheme_id", PrimaryKey = true)]
        public int PriceSchemeId { get; set; }
        [TableMapping(FieldName = "scheme_serial")]
        public string SchemeSerial { get; set; }
        [TableMapping(FieldName = "scheme_name")]
        public string SchemeName { get; set; }
        [TableMapping(FieldName = "trademark_id")]
        public int TrademarkId { get; set; }
        [TableMapping(FieldName = "scheme_status")]
        public int SchemeStatus { get; set; }
        /// <summary>
        /// The validity dates are DateTime, but the matching begin and end times below are strings.
        /// The date range and the time-of-day range live in separate columns of different types.
        /// </summary>
        [TableMapping(FieldName = "valid_begin_date")]
        public DateTime ValidBeginDate { get; set; }
        [TableMapping(FieldName = "valid_end_date")]
        public DateTime ValidEndDate { get; set; }
        [TableMapping(FieldName = "valid_begin_time")]
        public string ValidBeginTime { get; set; }
        [TableMapping(FieldName = "valid_end_time")]
        public string ValidEndTime { get; set; }
        /// <summary>
        /// IsAllShop and IsAllMemberType are int flags. ApplyMemberType and PriceSchemeType are
        /// further int columns whose values are not constrained here.
        /// </summary>
        [TableMapping(FieldName = "is_all_shop")]
        public int IsAllShop { get; set; }
        [TableMapping(FieldName = "description")]
        public string Description { get; set; }
        [TableMapping(FieldName = "is_all_member_type")]
        public int IsAllMemberType { get; set; }
        [TableMapping(FieldName = "price_scheme_type")]
        public int PriceSchemeType { get; set; }
        [TableMapping(FieldName = "apply_member_type")]
        public int ApplyMemberType { get; set; }
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }
        /// <summary>
        /// AuditorId, AuditStatus and AuditTime are separate from the created and modified fields.
        /// An unaudited scheme built in code keeps AuditorId at 0 and AuditTime at
        /// DateTime.MinValue.
        /// </summary>
        [TableMapping(FieldName = "auditor_id")]
        public int AuditorId { get; set; }
        [TableMapping(FieldName = "audit_status")]
        public int AuditStatus { get; set; }
        [TableMapping(FieldName = "discount_type")]
        public int DiscountType { get; set; }
        [TableMapping(FieldName = "audit_time")]
        public DateTime AuditTime { get; set; }
        /// <summary>
        /// The holiday, discount and auto-use flags are ints, and HolidayPriority is an int with no
        /// range enforced in this class.
        /// </summary>
        [TableMapping(FieldName = "is_holiday_enable")]
        public int IsHolidayEnable { get; set; }
        [TableMapping(FieldName = "is_discount")]
        public int IsDiscount { get; set; }
        [TableMapping(FieldName = "is_dish_auto_use")]
        public int IsDishAutoUse { get; set; }
        [TableMapping(FieldName = "holiday_priority")]
        public int HolidayPriority { get; set; }
        #endregion
    }
}
