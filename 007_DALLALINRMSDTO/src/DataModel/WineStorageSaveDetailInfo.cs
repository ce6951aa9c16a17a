using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 储酒保存明细
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "wine_storage_save_detail")]
    public class WineStorageSaveDetailInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "wine_storage_save_detail";

        /// <summary>
        /// 存储明细id
        /// </summary>
        [TableMapping(FieldName = "save_detail_id", PrimaryKey = true)]
        public long SaveDetailId { get; set; }

        /// <summary>
        /// 储酒保存id
        /// </summary>
        [TableMapping(FieldName = "storage_save_id")]
        public long StorageSaveId { get; set; }

        /// <summary>
        /// 菜品id
        /// </summary>
        [TableMapping(FieldName = "dish_id")]
        public int DishId { get; set; }

        /// <summary>
        /// 菜品名称
        /// </summary>
        [TableMapping(FieldName = "dish_name")]
        public string DishName { get; set; }

        /// <summary>
        /// 存储单位
        /// </summary>
        [TableMapping(FieldName = "unit_name")]
        public string UnitName { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        [TableMapping(FieldName = "unit_id")]
        public int UnitId { get; set; }

        /// <summary>
        /// 储存数量
        /// </summary>
        [TableMapping(FieldName = "save_num")]
        public decimal SaveNum { get; set; }

        /// <summary>
        /// 剩余数量
        /// </summary>
        [TableMapping(FieldName = "left_num")]
        public decimal LeftNum { get; set; }

        /// <summary>
        /// 取走总数量
        /// </summary>
        [TableMapping(FieldName = "fetch_num")]
        public decimal FetchNum { get; set; }

        /// <summary>
        /// 储存位置
        /// </summary>
        [TableMapping(FieldName = "position_id")]
        public long PositionId { get; set; }

        /// <summary>
        /// 计价价格
        /// </summary>
        [TableMapping(FieldName = "assess_price")]
        public decimal AssessPrice { get; set; }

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
