/*
 * Declares a serializable per-dish price row tied to the bi_price_scheme_dish_detail table, keyed
 * by price_scheme_dish_detail_id and linked to a scheme through price_scheme_id.
 */
using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "bi_price_scheme_dish_detail")]
    public class BiPriceSchemeDishDetailInfo : Model
    {
        #region Field Mapping
        [TableMapping(FieldName = "price_scheme_dish_detail_id", PrimaryKey = true)]
        public int PriceSchemeDishDetailId { get; set; }
        [TableMapping(FieldName = "dish_id")]
        public int DishId { get; set; }
        [TableMapping(FieldName = "portions_id")]
        public int PortionsId { get; set; }
        /// <summary>
        /// Price, RoomPrice1 and RoomPrice2 are decimal, so money amounts keep exact decimal
        /// digits. Each defaults to 0 when unset.
        /// </summary>
        [TableMapping(FieldName = "price")]
        public decimal Price { get; set; }
        [TableMapping(FieldName = "room_price1")]
        public decimal RoomPrice1 { get; set; }
        [TableMapping(FieldName = "room_price2")]
        public decimal RoomPrice2 { get; set; }
        [TableMapping(FieldName = "price_scheme_id")]
        public int PriceSchemeId { get; set; }
        /// <summary>
        /// DetailStatus is its own column, detail_status, next to the status_code column mapped
        /// below.
        /// </summary>
        [TableMapping(FieldName = "detail_status")]
        public int DetailStatus { get; set; }
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        #endregion
    }
}
