/*
 * Declares a serializable table call record tied to the table_call table, keyed by table_call_id,
 * holding a table id, an order id, a terminal MAC string and a processed flag.
 */
using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "table_call")]
    public class TableCallInfo : Model
    {
        #region Field Mapping
        [TableMapping(FieldName = "table_call_id", PrimaryKey = true)]
        public int TableCallId { get; set; }
        [TableMapping(FieldName = "table_id")]
        public int TableId { get; set; }
        /// <summary>
        /// OrderId is a long, while the other ids in this class are int, so the order id can exceed
        /// the int range.
        /// </summary>
        [TableMapping(FieldName = "order_id")]
        public long OrderId { get; set; }
        [TableMapping(FieldName = "terminal_mac")]
        public string TerminalMac { get; set; }
        /// <summary>
        /// IsProcessed is an int flag that defaults to 0 when a record is built in code.
        /// </summary>
        [TableMapping(FieldName = "is_processed")]
        public int IsProcessed { get; set; }
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }
        #endregion
    }
}
