/*
 * Declares a serializable row tied to the bi_price_scheme_week table, which links one price scheme
 * id to one week_day value under its own key.
 */
using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "bi_price_scheme_week")]
    public class BiPriceSchemeWeekInfo : Model
    {
        #region Field Mapping
        [TableMapping(FieldName = "price_scheme_week_id", PrimaryKey = true)]
        public int PriceSchemeWeekId { get; set; }
        [TableMapping(FieldName = "price_scheme_id")]
        public int PriceSchemeId { get; set; }
        /// <summary>
        /// WeekDay is a plain int with no range check here. Which day each number stands for is not
        /// defined in this class.
        /// </summary>
        [TableMapping(FieldName = "week_day")]
        public int WeekDay { get; set; }
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        #endregion
    }
}
