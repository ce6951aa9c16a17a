/*
 * Maps one row of the kds_common_config table through TableMapping attributes. The row stores a
 * mode number, its configuration as a raw JSON string, and creation, modification, status and sync
 * columns.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// TableName binds this class to its table, so the string must match the table's actual name.
    /// </summary>
    [TableMapping(TableName = "kds_common_config")]
    public class KdsCommonConfigInfo : Model
    {
        /// <summary>
        /// FieldName, not the property name, names each column. Properties can be renamed, but
        /// their FieldName strings must keep matching the columns, and Id stays the single primary
        /// key.
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "id")]
        public long Id { get; set; }

        /// <summary>
        /// 1账单检索
        /// </summary>
        [TableMapping(FieldName = "kds_mode")]
        public int KdsMode { get; set; }

        /// <summary>
        /// 配置json
        /// </summary>
        [TableMapping(FieldName = "config_json")]
        public string ConfigJson { get; set; }

        /// <summary>
        /// 创建机构ID
        /// </summary>
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        /// <summary>
        /// 创建人ID
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 状态码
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
