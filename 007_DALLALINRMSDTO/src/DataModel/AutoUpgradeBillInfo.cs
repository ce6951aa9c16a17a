/*
 * Holds one row of the auto_upgrade_bill table. Each row describes an upgrade from SourceVersion
 * to DestinationVersion and DestinationSubVersion, with the package MD5, a description, a failure
 * reason and a status. Per the field comment, the status runs 0 not started, 1 upgrading, 2
 * succeeded, 3 failed. The class and property attributes tie the type to that table and each
 * property to its column, with upgrade_bill_id as the primary key. AutoUpgradeBillLogInfo rows
 * point back to that key through their own UpgradeBillId.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// The class checks no ranges, so UpgradeStatus, DownCompleteRun and SyncStatus accept any int.
    /// Keeping the 0–3 status codes valid is left to the code that sets them.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "auto_upgrade_bill")]
    public class AutoUpgradeBillInfo : Model
    {
        /// <summary>
        /// 升级单ID
        /// </summary>
        [TableMapping(FieldName = "upgrade_bill_id", PrimaryKey = true)]
        public int UpgradeBillId { get; set; }
        /// <summary>
        /// 原升级单ID
        /// </summary>
        [TableMapping(FieldName = "bill_id")]
        public int BillId { get; set; }
        /// <summary>
        /// 原版本
        /// </summary>
        [TableMapping(FieldName = "source_version")]
        public string SourceVersion { get; set; }
        /// <summary>
        /// 目标版本
        /// </summary>
        [TableMapping(FieldName = "destination_version")]
        public string DestinationVersion { get; set; }
        /// <summary>
        /// 目标版本补丁
        /// </summary>
        [TableMapping(FieldName = "destination_sub_version")]
        public string DestinationSubVersion { get; set; }
        /// <summary>
        /// 升级状态 0：未开始 1：升级中 2：升级成功 3：升级失败
        /// </summary>
        [TableMapping(FieldName = "upgrade_status")]
        public int UpgradeStatus { get; set; }
        /// <summary>
        /// 升级包MD5
        /// </summary>
        [TableMapping(FieldName = "upgrade_packer_md5")]
        public string UpgradePackerMd5 { get; set; }
        /// <summary>
        /// 升级描述
        /// </summary>
        [TableMapping(FieldName = "upgrade_desc")]
        public string UpgradeDesc { get; set; }
        /// <summary>
        /// 下载完成时运行
        /// </summary>
        [TableMapping(FieldName = "down_complete_run")]
        public int DownCompleteRun { get; set; }
        /// <summary>
        /// 升级机构标识
        /// </summary>
        [TableMapping(FieldName = "bill_flag")]
        public string BillFlag { get; set; }
        /// <summary>
        /// 失败原因
        /// </summary>
        [TableMapping(FieldName = "failed_reason")]
        public string FailedReason { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        /// <summary>
        /// 同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [TableMapping(FieldName = "remark")]
        public string Remark { get; set; }
    }
}
