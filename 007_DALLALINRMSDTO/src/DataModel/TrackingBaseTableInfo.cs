/*
 * Maps tracking_base_table, whose primary key is the string ShopId, so each shop has exactly one
 * row holding its sync version marks. Both version fields are long, so they hold 64-bit change
 * numbers without overflow. The class only stores them and never compares or advances them.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 同步基部表
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "tracking_base_table")]
    public class TrackingBaseTableInfo : Model
    {
        /// <summary>
        /// 分店ID
        /// </summary>
        [TableMapping(FieldName = "shop_id", PrimaryKey = true)]
        public string ShopId
        {
            get;
            set;
        }

        /// <summary>
        /// 当前同步到的版本号
        /// </summary>
        [TableMapping(FieldName = "sync_last_change_version")]
        public long SyncLastChangeVersion
        {
            get;
            set;
        }

        /// <summary>
        /// 当次变更的原始同步版本
        /// </summary>
        [TableMapping(FieldName = "sync_original_version")]
        public long SyncOriginalVersion
        {
            get;
            set;
        }

        /// <summary>
        /// 初始化实体类
        /// </summary>
        public TrackingBaseTableInfo()
        {
        }
    }
}
