/*
 * Declares a serializable record tied to the bm_business_timespan table, keyed by
 * business_timespan_id, with a name, serial, mnemonic code and start time.
 */
using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "bm_business_timespan")]
    public class BmBusinessTimespanInfo : Model
    {
        #region Field Mapping
        [TableMapping(FieldName = "business_timespan_id", PrimaryKey = true)]
        public int BusinessTimespanId { get; set; }
        [TableMapping(FieldName = "business_timespan_serial")]
        public string BusinessTimespanSerial { get; set; }
        [TableMapping(FieldName = "business_timespan_name")]
        public string BusinessTimespanName { get; set; }
        [TableMapping(FieldName = "mnemonic_code")]
        public string MnemonicCode { get; set; }
        /// <summary>
        /// StartTime is a string, not a time type, so no format is checked here. The class has no
        /// end time and no audit columns.
        /// </summary>
        [TableMapping(FieldName = "start_time")]
        public string StartTime { get; set; }
        #endregion
    }
}
