/*
 * Declares a serializable geographic area record tied to the bi_geographic_area table, keyed by
 * geographic_area_id, with one property per column.
 */
using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "bi_geographic_area")]
    public class BiGeographicAreaInfo : Model
    {
        #region Field Mapping
        [TableMapping(FieldName = "geographic_area_id", PrimaryKey = true)]
        public int GeographicAreaId { get; set; }
        [TableMapping(FieldName = "geographic_area_serial")]
        public string GeographicAreaSerial { get; set; }
        [TableMapping(FieldName = "geographic_area_name")]
        public string GeographicAreaName { get; set; }
        [TableMapping(FieldName = "mnemonic_code")]
        public string MnemonicCode { get; set; }
        /// <summary>
        /// ParentId and LevelId are plain ints with no check here. A parent reference is only a
        /// number and defaults to 0 when unset.
        /// </summary>
        [TableMapping(FieldName = "parent_id")]
        public int ParentId { get; set; }
        [TableMapping(FieldName = "level_id")]
        public int LevelId { get; set; }
        /// <summary>
        /// AreaCode is a string column kept apart from the serial and the mnemonic code. All three
        /// are null until assigned.
        /// </summary>
        [TableMapping(FieldName = "area_code")]
        public string AreaCode { get; set; }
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
