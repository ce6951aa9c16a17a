/*
 * Declares a serializable business timespan record tied to the business_timespan table and keyed
 * by business_timespan_id. It holds a begin and end time, an enabled flag, audit fields and a
 * creating organization.
 */
using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "business_timespan")]
    public class BusinessTimespanInfo : Model
    {
        #region Field Mapping
        [TableMapping(FieldName = "business_timespan_id", PrimaryKey = true)]
        public int BusinessTimespanId { get; set; }
        [TableMapping(FieldName = "business_timespan_serial")]
        public string BusinessTimespanSerial { get; set; }
        /// <summary>
        /// The display name maps to a column called name, where BmBusinessTimespanInfo uses
        /// business_timespan_name.
        /// </summary>
        [TableMapping(FieldName = "name")]
        public string Name { get; set; }
        [TableMapping(FieldName = "mnemonic_code")]
        public string MnemonicCode { get; set; }
        [TableMapping(FieldName = "is_enabled")]
        public int IsEnabled { get; set; }
        /// <summary>
        /// BeginTime and EndTime are strings. Nothing here parses them or checks that the begin
        /// time comes before the end time.
        /// </summary>
        [TableMapping(FieldName = "begin_time")]
        public string BeginTime { get; set; }
        [TableMapping(FieldName = "end_time")]
        public string EndTime { get; set; }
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
        /// <summary>
        /// CreatedOrg is a plain int, separate from CreatedBy, and stays 0 when unset.
        /// </summary>
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        #endregion
    }
}
