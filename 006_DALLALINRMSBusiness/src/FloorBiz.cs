/*
 * Serves the shop's floor settings through a lazily created singleton that loads them once from
 * the repository and keeps the list in the cache entry named by FloorCacheTableName. FindFloorList
 * fills that cache on a miss, and GetFloorById searches the cached list, so storage is queried
 * only when the cache entry is empty.
 */
using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;

namespace DALLALIN.RMS.Business
{
    public class FloorBiz : BaseBiz
    {

        #region single way

        private static FloorBiz _instance;

        public const string FloorCacheTableName = "floor_setting";

        private static readonly object obj = new object();

        public static FloorBiz Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // creating an instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new FloorBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private FloorBiz()
        {
        }

        /// <summary>
        /// 查询楼层设置
        /// </summary>
        /// <returns></returns>
        public List<FloorSettingInfo> FindFloorList()
        {
            var result = GetFromCache<List<FloorSettingInfo>>(FloorCacheTableName);
            // Only null counts as a miss; an empty list cached earlier is returned as is without
            // querying again.
            if (result == null)
            {
                var condition = new ConditionCollection();
                // Only Normal-status floors created by this shop's org are loaded, newest
                // CreatedOn first.
                condition.Add(new Condition(FloorSettingInfo.FieldStatusCode, (int) StatusCodeEnum.Normal));
                condition.Add(new Condition(FloorSettingInfo.FieldCreatedOrg, Infrastructure.ShopConfig.Instance.ShopOrg));
                result = GetRepository<FloorSettingInfo>().ListModel(condition, orderBy: new OrderBy() { FieldName = FloorSettingInfo.FieldCreatedOn, SortType = SortTypeEnum.DESC });
                SetCacheValue(FloorCacheTableName, result);
            }
            return result;
        }


        public FloorSettingInfo GetFloorById(int id, bool throwError = true)
        {
            var entity = FindFloorList().Find(o => o.FloorSettingId.Equals(id));
            // With throwError false a missing id simply returns null; with it true a missing or
            // Deleted floor raises business error "1030005".
            if (throwError)
                if (entity is null || entity.StatusCode == (int) StatusCodeEnum.Deleted)
                    throw new BusinessException("1030005");

            return entity;
        }

        #endregion

    }
}
