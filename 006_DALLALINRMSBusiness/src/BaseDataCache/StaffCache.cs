/*
 * Caches staff rows and lazily builds a lookup keyed by StaffId. The removal hook clears the
 * lookup so the next access rebuilds it from current rows.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 员工信息缓存
    /// </summary>
    public class StaffCache : BaseDefaultTableCache<BiStaffInfo>
    {

        private Dictionary<long, BiStaffInfo> _staffDic;
        /// <summary>
        /// 字典缓存
        /// </summary>
        public Dictionary<long, BiStaffInfo> StaffDic
        {
            get
            {
                if (_staffDic == null)
                {
                    // ToDictionary throws if two staff rows share a StaffId.
                    _staffDic = DataCache.Instance.Staffs.ToDictionary(a => a.StaffId);
                }
                return _staffDic;
            }
        }

        /// <summary>
        /// 移除相关缓存
        /// </summary>
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            this._staffDic = null;
        }
    }
}
