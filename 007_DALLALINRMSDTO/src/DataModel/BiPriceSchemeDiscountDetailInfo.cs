/*
 * Declares a serializable per-dish discount row tied to the bi_price_scheme_discount_detail table,
 * keyed by price_scheme_discount_id. Its price_scheme_id column matches the primary key name of
 * BiPriceSchemeInfo.
 */
using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "bi_price_scheme_discount_detail")]
    public class BiPriceSchemeDiscountDetailInfo : Model
    {
        #region Field Mapping
        [TableMapping(FieldName = "price_scheme_discount_id", PrimaryKey = true)]
        public int PriceSchemeDiscountId { get; set; }
        [TableMapping(FieldName = "dish_id")]
        public int DishId { get; set; }
        [TableMapping(FieldName = "portions_id")]
        public int PortionsId { get; set; }
        [TableMapping(FieldName = "dish_type_id")]
        public int DishTypeId { get; set; }
        [TableMapping(FieldName = "dish_property")]
        public int DishProperty { get; set; }
        /// <summary>
        /// DiscountRate is an int, so it cannot hold a fractional value. Whatever scale it uses is
        /// not set by this class.
        /// </summary>
        [TableMapping(FieldName = "discount_rate")]
        public int DiscountRate { get; set; }
        [TableMapping(FieldName = "price_scheme_id")]
        public int PriceSchemeId { get; set; }
        /// <summary>
        /// Status and StatusCode map to two separate columns, status and status_code. Setting one
        /// leaves the other untouched.
        /// </summary>
        [TableMapping(FieldName = "status")]
        public int Status { get; set; }
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        #endregion
    }
}
