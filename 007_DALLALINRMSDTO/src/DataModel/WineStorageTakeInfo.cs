using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 储酒取走
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "wine_storage_take")]
    public class WineStorageTakeInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "wine_storage_take";

        /// <summary>
        /// 储酒取走id
        /// </summary>
        [TableMapping(FieldName = "storage_take_id", PrimaryKey = true)]
        public long StorageTakeId { get; set; }

        /// <summary>
        /// 储存编号
        /// </summary>
        [TableMapping(FieldName = "storage_take_serial")]
        public string StorageTakeSerial { get; set; }

        /// <summary>
        /// 取酒客户姓名
        /// </summary>
        [TableMapping(FieldName = "take_customer_name")]
        public string TakeCustomerName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [TableMapping(FieldName = "remark")]
        public string Remark { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 最后修改人
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 状态 0：关闭 1：已取走
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
    }
}
