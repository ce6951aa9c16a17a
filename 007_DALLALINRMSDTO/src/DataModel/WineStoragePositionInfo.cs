/*
 * Holds one wine storage position row of the wine_storage_position table, with a serial code, a
 * name, a status and audit fields. DisplayName combines the serial and name into one label.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 储酒位置
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "wine_storage_position")]
    public class WineStoragePositionInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "wine_storage_position";

        /// <summary>
        /// 储酒位置id
        /// </summary>
        [TableMapping(FieldName = "storage_position_id", PrimaryKey = true)]
        public long StoragePositionId { get; set; }

        /// <summary>
        /// 储酒柜编码
        /// </summary>
        [TableMapping(FieldName = "storage_position_serial")]
        public string StoragePositionSerial { get; set; }

        /// <summary>
        /// 储酒柜名称
        /// </summary>
        [TableMapping(FieldName = "storage_position_name")]
        public string StoragePositionName { get; set; }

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
        /// 状态 0：关闭 1：正常
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }

        /// <summary>
        /// DisplayName has no TableMapping attribute, unlike the other properties, so it is derived
        /// from StoragePositionSerial and StoragePositionName rather than mapped to a column.
        /// </summary>
        public string DisplayName
        {
            // The label is rebuilt on each read and nothing is cached, so it always reflects the
            // current serial and name.
            get
            {
                // IsNullOrWhiteSpace treats a serial of spaces the same as a missing one. That
                // keeps labels like "  -Cabinet" from appearing.
                if (!string.IsNullOrWhiteSpace(StoragePositionSerial))
                {
                    // With serial "A01" and name "Cabinet1" this returns "A01-Cabinet1". If the
                    // name is null, C# concatenation treats it as empty and the result is "A01-".
                    return StoragePositionSerial + "-" + StoragePositionName;
                }
                // When there is no usable serial, the name is returned as is, so the result can be
                // null if the name is null.
                return StoragePositionName;
            }
        }
    }
}
