/*
 * Lists every wine storage position through a lazily created singleton. It loads all rows from the
 * repository and sorts them in memory by StoragePositionSerial.
 */
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 存酒位置
    /// </summary>
    public class WineStoragePositionBiz : BaseBiz
    {
        private static readonly object obj = new object();
        private static WineStoragePositionBiz _instance;

        public static WineStoragePositionBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new WineStoragePositionBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private WineStoragePositionBiz() { }

        /// <summary>
        /// 全部存酒位置，按编号排列
        /// </summary>
        public List<WineStoragePositionInfo> FindAll()
        {
            // The sort runs after the full list is loaded, so the repository's order does not
            // matter. OrderBy is stable, so equal serials keep the order the repository returned.
            return GetRepository<WineStoragePositionInfo>().ListModel().OrderBy(p => p.StoragePositionSerial).ToList();
        }
    }
}
