/*
 * Serves active organization rows and their online-extend rows from the BaseBiz cache, loading
 * them from the repository on a cache miss. Update writes an extend row and drops that cached list
 * so the next read reloads it.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    public class OrganizationBiz : BaseBiz
    {
        private static readonly object obj = new object();
        private static OrganizationBiz _instance;

        /// <summary>
        /// Created lazily with double-checked locking, so concurrent first calls still produce a
        /// single instance.
        /// </summary>
        public static OrganizationBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new OrganizationBiz();
                        }
                    }

                }
                return _instance;
            }
        }
        string _cacheKey = "bi_organization";
        public override string CacheTableName => _cacheKey;
        private OrganizationBiz()
        {

        }

        /// <summary>
        /// With fromCache false the database is read, and the cache is neither consulted nor
        /// refreshed. On a miss, the loaded list is cached, even when it is empty.
        /// </summary>
        public List<BiOrganizationInfo> FindOrganizationList(bool fromCache = true)
        {
            if (fromCache)
            {
                var orgInfos = GetFromCache<List<BiOrganizationInfo>>();
                if (orgInfos == null)
                {
                    orgInfos = FindOrganizationListFromDb();
                    SetCacheValue(orgInfos);
                }
                return orgInfos;
            }
            return FindOrganizationListFromDb();


        }
        private List<BiOrganizationInfo> FindOrganizationListFromDb()
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("status_code", 1));
            // Only rows with status_code 1 are kept, sorted with the highest OrganizationSerial
            // first.
            return GetRepository<BiOrganizationInfo>().ListModel(conditions).OrderByDescending(o => o.OrganizationSerial).ToList();
        }
        public const string OrganizationOnlineExtendCacheKey = "bi_organization_online_extend";
        /// <summary>
        /// Cached under its own key, separate from the organization list, so Update clears only
        /// this list.
        /// </summary>
        public List<BiOrganizationOnlineExtendInfo> FindOrganizationExtendList()
        {
            var extendList = GetFromCache<List<BiOrganizationOnlineExtendInfo>>(OrganizationOnlineExtendCacheKey);
            if (extendList == null)
            {
                ConditionCollection conditions = new ConditionCollection();
                conditions.Add(new Condition("status_code", 1));
                extendList = GetRepository<BiOrganizationOnlineExtendInfo>().ListModel(conditions);
                SetCacheValue(OrganizationOnlineExtendCacheKey, extendList);

            }
            return extendList;

        }

        public BiOrganizationOnlineExtendInfo GetCurrentOrganizationExtend()
        {
            // Returns the first extend row whose OrganizationId equals the shop's configured
            // organization, or null when none matches.
            return FindOrganizationExtendList().Find(o => o.OrganizationId == Infrastructure.ShopConfig.Instance.ShopOrg);
        }
        public void Update(BiOrganizationOnlineExtendInfo model)
        {
            GetRepository<BiOrganizationOnlineExtendInfo>().Update(model);
            RemoveCache(OrganizationOnlineExtendCacheKey);
        }

    }
}
