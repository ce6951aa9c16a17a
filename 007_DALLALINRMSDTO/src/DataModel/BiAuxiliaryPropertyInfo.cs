/*
 * Declares a serializable record whose class is tied to the bi_auxiliary_property table and each
 * property to one column, with auxiliary_property_id marked as the primary key.
 */
using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "bi_auxiliary_property")]
    public class BiAuxiliaryPropertyInfo : Model
    {
        #region Field Mapping
        [TableMapping(FieldName = "auxiliary_property_id", PrimaryKey = true)]
        public int AuxiliaryPropertyId { get; set; }
        /// <summary>
        /// The type link is only a plain int. Nothing here checks that a matching type row exists,
        /// and an unset value stays 0.
        /// </summary>
        [TableMapping(FieldName = "auxiliary_property_type_id")]
        public int AuxiliaryPropertyTypeId { get; set; }
        [TableMapping(FieldName = "auxiliary_property_serial")]
        public string AuxiliaryPropertySerial { get; set; }
        [TableMapping(FieldName = "auxiliary_property_name")]
        public string AuxiliaryPropertyName { get; set; }
        [TableMapping(FieldName = "mnemonic_code")]
        public string MnemonicCode { get; set; }
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        /// <summary>
        /// The audit dates are non-nullable DateTime, so a record built in code without them holds
        /// DateTime.MinValue, not null.
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        #endregion
    }
}
