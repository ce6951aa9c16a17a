/*
 * Loads the active staff of the configured shop organization, plus system staff, from the database
 * and keeps that list in the base-class cache. Lookups by id, by serial and by role are all served
 * from this cached list. The query runs again only when the cache returns null. Callers reach the
 * class through its single, lazily created instance.
 */
namespace DALLALIN.RMS.Business
{
    using Evt.Framework.Common;
    using Evt.Framework.DataAccess;
    using DALLALIN.RMS.Business.Infrastructure;
    using DALLALIN.RMS.DTO;
    using DALLALIN.RMS.DTO.DataModel;
    using DALLALIN.RMS.DTO.Member;
    using DALLALIN.RMS.Infrastructure;
    using DALLALIN.RMS.Infrastructure.ORM;
    using System.Collections.Generic;

    public class StaffBiz : BaseBiz
    {
        /// <summary>
        /// Name handed to the base class for this class's cache entry; FindStaffList reads and
        /// writes its list through the base cache calls.
        /// </summary>
        public override string CacheTableName => "staff";
        private static readonly object obj = new object();
        private StaffBiz() { }

        /// <summary>
        /// 服务器实例
        /// </summary>
        private static StaffBiz _instance;
        /// <summary>
        /// The first null check skips the lock once the instance exists; the second, inside the
        /// lock, stops two threads that both saw null from each creating an instance.
        /// </summary>
        public static StaffBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new StaffBiz();
                        }
                    }
                }

                return _instance;
            }
        }

        public DALLALIN.RMS.DTO.DataModel.StaffInfo GetStaffById(int id)
        {
            // List.Find returns the first match, or null when no staff has this id.
            return FindStaffList().Find(o => o.StaffId == id);
        }

        public StaffInfo GetStaffByStaffSerial(string staffSerial)
        {
            return FindStaffList().Find(o => o.StaffSerial == staffSerial);
        }
        public List<StaffInfo> FindStaffList()
        {
            var temp = this.GetFromCache<List<StaffInfo>>();
            if (temp == null)
            {
                // The left join yields one row per matching organization map row, so DISTINCT
                // collapses duplicates; is_system staff are kept even with no map row for the shop
                // organization.
                var querySql = @"
SELECT DISTINCT a.* FROM 
(SELECT s.* FROM `staff` s LEFT JOIN `bi_staff_organization_map` m ON s.`staff_id`=m.`staff_id` AND m.status_code=1 AND is_enable=1 
WHERE s.`status_code`=1 AND (m.`organization_id`=@shopOrg OR s.is_system=1)) AS a
";
                var param = new ParameterCollection();
                param.Add("@shopOrg", ShopConfig.Instance.ShopOrg);
                var dt = DbUtil.DataManager.IData.ExecuteDataTable(querySql, param, false);
                temp = GetRepository<StaffInfo>().ListModel(dt);

                // Stored so later calls skip the query until the cache entry is cleared or lost.
                SetCacheValue(temp);
            }
            return temp;
        }

        public List<StaffInfo> FindStaffListByRole(StaffRoleFlag staffRole, PagerQueryModel pager)
        {
            var allStaffList = FindStaffList();
            // Only SendFood narrows the list, keeping staff with IsTakeOut equal to 1; every other
            // flag returns the full cached list.
            switch (staffRole)
            {
                case StaffRoleFlag.All:
                    return allStaffList;
                case StaffRoleFlag.Purchase:
                    return allStaffList;
                case StaffRoleFlag.Receive:
                    return allStaffList;
                case StaffRoleFlag.SendFood:
                    return allStaffList.FindAll(o => o.IsTakeOut == 1);
                default:
                    return allStaffList;
            }

        }
    }
}
