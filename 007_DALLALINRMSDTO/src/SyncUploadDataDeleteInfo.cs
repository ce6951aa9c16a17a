using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 需要同步上传的已删除的数据
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "sync_upload_data_delete")]
    public class SyncUploadDataDeleteInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "sync_upload_data_delete";

        #region 属性

        /// <summary>
        /// syncUploadDataDeleteId(数据类型：int,数据列长度：4)
        /// </summary>
        [TableMapping(FieldName = "sync_upload_data_delete_id", PrimaryKey = true)]
        public int SyncUploadDataDeleteId { get; set; }

        /// <summary>
        /// deleteItemId(数据类型：int,数据列长度：4)
        /// </summary>
        [TableMapping(FieldName = "delete_item_id")]
        public int DeleteItemId { get; set; }


        /// <summary>
        /// tableName(数据类型：varchar,数据列长度：100)
        /// </summary>
        [TableMapping(FieldName = "table_name")]
        public string TableName { get; set; }

         /// <summary>
        /// syncStatus(数据类型：int,数据列长度：4)
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }

        #endregion

    }
}
