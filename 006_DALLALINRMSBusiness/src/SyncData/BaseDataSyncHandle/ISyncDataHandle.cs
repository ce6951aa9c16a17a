using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 同步数据处理接口
    /// </summary>
    public interface ISyncDataHandle
    {
        /// <summary>
        /// 保存同步数据
        /// </summary>
        /// <param name="data">同步数据</param>
        Task SaveSyncData(object data);

        /// <summary>
        /// 删除所有同步数据
        /// </summary>
        Task DeleteAll();

        /// <summary>
        /// 清除缓存，需要读取最新数据时使用
        /// </summary>
        void ClearCache();
    }
}
