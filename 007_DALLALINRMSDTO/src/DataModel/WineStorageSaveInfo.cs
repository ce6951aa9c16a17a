using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 储酒保存
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "wine_storage_save")]
    public class WineStorageSaveInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "wine_storage_save";

        /// <summary>
        /// 储存id
        /// </summary>
        [TableMapping(FieldName = "storage_save_id", PrimaryKey = true)]
        public long StorageSaveId { get; set; }
        /// <summary>
        /// 储存编号
        /// </summary>
        [TableMapping(FieldName = "storage_save_serial")]
        public string StorageSaveSerial { get; set; }
        /// <summary>
        /// 顾客电话
        /// </summary>
        [TableMapping(FieldName = "mobile")]
        public string Mobile { get; set; }
        /// <summary>
        /// 存储客户名称
        /// </summary>
        [TableMapping(FieldName = "customer_name")]
        public string CustomerName { get; set; }
        /// <summary>
        /// 状态 0：已取完 1: 等待取走中
        /// </summary>
        [TableMapping(FieldName = "storage_status")]
        public int StorageStatus { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [TableMapping(FieldName = "remark")]
        public string Remark { get; set; }
        /// <summary>
        /// 过期时间
        /// </summary>
        [TableMapping(FieldName = "expiry_date")]
        public DateTime ExpiryDate { get; set; }
        /// <summary>
        /// 会员ID
        /// </summary>
        [TableMapping(FieldName = "member_id")]
        public int MemberId { get; set; }
        /// <summary>
        /// 会员卡ID
        /// </summary>
        [TableMapping(FieldName = "card_id")]
        public int CardId { get; set; }
        /// <summary>
        /// 保存人身份证
        /// </summary>
        [TableMapping(FieldName = "customer_id_num")]
        public string CustomerIdNum { get; set; }
        /// <summary>
        /// 其他证件号码
        /// </summary>
        [TableMapping(FieldName = "other_id_num")]
        public string OtherIdNum { get; set; }
        /// <summary>
        /// 证件类型
        /// </summary>
        [TableMapping(FieldName = "other_id_name")]
        public string OtherIdName { get; set; }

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
    }
}
