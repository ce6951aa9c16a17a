/*
 * Declares a serializable brand record tied to the bi_enterprise_brand table, with one property
 * per column and enterprise_brand_id as the primary key.
 */
using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "bi_enterprise_brand")]
    public class BiEnterpriseBrandInfo : Model
    {
        #region Field Mapping
        [TableMapping(FieldName = "enterprise_brand_id", PrimaryKey = true)]
        public int EnterpriseBrandId { get; set; }
        /// <summary>
        /// Both the property and the column spell the serial as Brend, unlike Brand in the other
        /// names of this class. The FieldName string is what names the column, so it must keep that
        /// spelling.
        /// </summary>
        [TableMapping(FieldName = "enterprise_brend_serial")]
        public string EnterpriseBrendSerial { get; set; }
        [TableMapping(FieldName = "enterprise_brand_name")]
        public string EnterpriseBrandName { get; set; }
        [TableMapping(FieldName = "mnemonic_code")]
        public string MnemonicCode { get; set; }
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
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
