/*
 * Declares a serializable row tied to the bi_price_scheme_member_type_mapping table, which pairs a
 * price scheme id with a member type id under its own key.
 */
using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "bi_price_scheme_member_type_mapping")]
    public class BiPriceSchemeMemberTypeMappingInfo : Model
    {
        #region Field Mapping
        [TableMapping(FieldName = "price_scheme_member_type_id", PrimaryKey = true)]
        public int PriceSchemeMemberTypeId { get; set; }
        [TableMapping(FieldName = "price_scheme_id")]
        public int PriceSchemeId { get; set; }
        /// <summary>
        /// Both ids are plain ints. This class does not stop the same scheme and member type pair
        /// from appearing twice.
        /// </summary>
        [TableMapping(FieldName = "member_type_id")]
        public int MemberTypeId { get; set; }
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        #endregion
    }
}
