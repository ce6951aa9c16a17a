/*
 * Indexes dining tables by DiningTableId in a lazily built dictionary that is cleared together
 * with the base cache.
 */
using SqlSugar;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    ///  桌位信息缓存
    /// </summary>
    public class DiningTableCache : BaseDefaultTableCache<BiDiningTableInfo>
    {
        private Dictionary<long, BiDiningTableInfo> _tablesDic;
        public Dictionary<long, BiDiningTableInfo> TablesDic
        {
            get
            {
                if (_tablesDic == null)
                {
                    // ToDictionary throws if two rows share a DiningTableId, which leaves the
                    // field null.
                    _tablesDic = DataCache.Instance.Tables
                        .ToDictionary(a => a.DiningTableId);
                }
                return _tablesDic;
            }
        }

        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            _tablesDic = null;
        }
    }
}
