/*
 * Holds the local table and column names used when uploading data, each wrapped in an Item whose
 * Name is set once by its constructor. The four names are static readonly fields, so every caller
 * shares the same instances.
 */
namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 上传数据时用到的本地表名与列名
    /// </summary>
    public static class ConstData
    {
        /// <summary>
        /// 一个表名或列名
        /// </summary>
        public sealed class Item
        {
            public Item(string name)
            {
                Name = name;
            }

            /// <summary>
            /// The private setter leaves the constructor as the only place the name is set.
            /// </summary>
            public string Name { get; private set; }
        }

        /// <summary>
        /// 可上传的字典数据表
        /// </summary>
        public static readonly Item BiDicDataCanUp = new Item("bi_dic_data_can_up");

        /// <summary>
        /// 创建机构（服务器端按它区分数据归属的门店）
        /// </summary>
        public static readonly Item CreatedOrg = new Item("created_org");

        /// <summary>
        /// 本地同步状态
        /// </summary>
        public static readonly Item SyncStatus = new Item("sync_status");

        /// <summary>
        /// 是否已日结（历史表数据）
        /// </summary>
        public static readonly Item IsDailySettlement = new Item("is_daily_settlement");
    }
}
