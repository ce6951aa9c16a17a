/*
 * Maps one row of the bi_terminal_binder table to a serializable object, binding each property to
 * its column by name and flagging terminal_binder_id as the primary key. A row attaches a terminal
 * to another record, identified by a binder type code and a data id, and carries audit, status and
 * sync columns.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "bi_terminal_binder")]
    public class BiTerminalBinderInfo : Model
    { 
        [TableMapping(PrimaryKey = true, FieldName = "terminal_binder_id")]
        public int TerminalBinderId { get; set; }


        [TableMapping(FieldName = "terminal_id")]
        public int TerminalId { get; set; }


        /// <summary>
        /// BinderType and BinderDataId are read as a pair, because the data id only has meaning
        /// under the type stored beside it.
        /// </summary>
        [TableMapping(FieldName = "binder_type")]
        public int BinderType { get; set; }


        [TableMapping(FieldName = "binder_data_id")]
        public int BinderDataId { get; set; }


        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }


        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }


        [TableMapping(FieldName = "created_on")]
        public System.DateTime CreatedOn { get; set; }


        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }


        [TableMapping(FieldName = "modified_on")]
        public System.DateTime ModifiedOn { get; set; }


        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }


        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
    }
}
