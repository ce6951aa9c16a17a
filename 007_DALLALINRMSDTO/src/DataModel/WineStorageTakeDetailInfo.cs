using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 储酒取走明细
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "wine_storage_take_detail")]
    public class WineStorageTakeDetailInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "wine_storage_take_detail";

        /// <summary>
        /// 储酒取走明细id
        /// </summary>
        [TableMapping(FieldName = "storage_take_detail_id", PrimaryKey = true)]
        public long StorageTakeDetailId { get; set; }
        /// <summary>
        /// 储酒取走id
        /// </summary>
        [TableMapping(FieldName = "storage_take_id")]
        public long StorageTakeId { get; set; }
        /// <summary>
        /// 储酒保存明细id
        /// </summary>
        [TableMapping(FieldName = "save_detail_id")]
        public long SaveDetailId { get; set; }

        /// <summary>
        ///  取出数量
        /// </summary>
        [TableMapping(FieldName = "fetch_num")]
        public decimal FetchNum { get; set; }

        /// <summary>
        /// 取出备注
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
