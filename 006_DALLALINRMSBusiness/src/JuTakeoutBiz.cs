using System;
using System.Linq;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 聚茶外卖 - 业务逻辑层
    /// </summary>
    public class JuTakeoutBiz : BaseBiz
    {
        #region 单例相关

        /// <summary>
        /// 单例静态常量
        /// </summary>
        private static readonly object obj = new object();

        /// <summary>
        /// 单例的静态字段
        /// </summary>
        private static JuTakeoutBiz _instance;

        /// <summary>
        /// 单例属性
        /// </summary>
        public static JuTakeoutBiz Instance
        {
            // Created once on first use; the outer null check avoids taking the lock on every
            // later read, the inner one stops two threads that both saw null from each building an
            // instance.
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new JuTakeoutBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 单例构造函数   
        /// </summary>
        private JuTakeoutBiz()
        {
        }

        #endregion

        /// <summary>
        /// 菜品映射数据表的数据库缓存Cacke建
        /// </summary>
        private string _cacheKey = "ju_takeout_dish_mapping";

        /// <summary>
        /// 缓存的菜品映射及其对应的平台
        /// </summary>
        private class DishMappingCache
        {
            public int Platform;
            public System.Collections.Generic.List<JuTakeoutDishMappingInfo> Mappings;
        }

        /// <summary>
        /// 缓存key
        /// </summary>
        public override string CacheTableName
        {
            // Names the cache slot used by GetFromCache, SetCacheValue and RemoveCache; the same
            // key serves every platform.
            get { return _cacheKey; }
        }

        /// <summary>
        /// 获取绑定信息
        /// </summary>
        /// <param name="platform"></param>
        /// <returns></returns>
        public JuTakeoutBinderInfo GetBinder(int platform)
        {
            // Only active bindings count; a deleted binder keeps its row with status_code 0. The
            // platform value is quoted here but unquoted in the mapping queries.
            string sql = $"SELECT * FROM ju_takeout_binder WHERE platform='{platform}' AND status_code=1 LIMIT 1";
            return GetRepository<JuTakeoutBinderInfo>().ListModelBySql(sql).FirstOrDefault();
        }

        /// <summary>
        /// 删除绑定
        /// </summary>
        /// <param name="binderId"></param>
        public void DeleteBinder(int binderId)
        {
            // Soft delete: the row stays and GetBinder stops returning it because it filters on
            // status_code=1.
            string sql = $"UPDATE ju_takeout_binder SET status_code=0 WHERE binder_id={binderId}";
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 删除同一平台下的门店绑定多有菜品
        /// </summary>
        /// <param name="platform"></param>
        public void DeleteBindDishes(int platform)
        {
            // Hard delete of every mapping for the platform, then the dish mapping cache is cleared
            // so the next read reloads.
            string sql = $"DELETE FROM ju_takeout_dish_mapping WHERE platform={platform}";
            DataManager.IData.ExecuteNonQuery(sql);
            RemoveCache();
        }

        /// <summary>
        /// 保存门店绑定信息
        /// </summary>
        /// <param name="binder"></param>
        public void Save(JuTakeoutBinderInfo binder)
        {
            if (binder == null)
            {
                return;
            }

            // A BinderId of 0 marks a binder never saved, so it gets audit fields and an active
            // status before insert; any other id goes to update unchanged.
            if (binder.BinderId == 0)
            {
                binder.CreatedBy = 0;
                binder.CreatedOn = DateTime.Now;
                binder.StatusCode = 1;
                binder.ModifiedBy = 0;
                binder.ModifiedOn = DateTime.Now;
                GetRepository<JuTakeoutBinderInfo>().Create(binder);
            }
            else
            {
                GetRepository<JuTakeoutBinderInfo>().Update(binder);
            }
        }

        /// <summary>
        /// 查询菜品映射
        /// </summary>
        /// <param name="platform"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<JuTakeoutDishMappingInfo> FindDishMapping(int platform)
        {
            // The cached list is stored under one key regardless of platform, together with the
            // platform it was loaded for, so it is used only for that platform.
            var cached = GetFromCache<DishMappingCache>();
            if (cached != null && cached.Platform == platform)
            {
                return cached.Mappings;
            }

            // The table is read only on a cache miss; every create, update or delete of a mapping
            // clears the cache first so the next read reloads.
            string sql = $"SELECT * FROM ju_takeout_dish_mapping WHERE platform={platform} AND status_code=1";
            var dt = DataManager.IData.ExecuteDataTable(sql, false);

            var mappings = GetRepository<JuTakeoutDishMappingInfo>().ListModel(dt);

            SetCacheValue(new DishMappingCache { Platform = platform, Mappings = mappings });

            return mappings;
        }

        /// <summary>
        /// 创建菜品映射
        /// </summary>
        public void Create(JuTakeoutDishMappingInfo info)
        {
            // The cache is cleared before the write, so a read that runs between the two steps can
            // reload and cache the old rows.
            RemoveCache();
            GetRepository<JuTakeoutDishMappingInfo>().Create(info);
        }

        /// <summary>
        /// 修改菜品映射
        /// </summary>
        public void Update(JuTakeoutDishMappingInfo info)
        {
            RemoveCache();
            GetRepository<JuTakeoutDishMappingInfo>().Update(info);
        }

        /// <summary>
        /// 删除菜品映射
        /// </summary>
        public void DeleteMapping(JuTakeoutDishMappingInfo info)
        {
            RemoveCache();
            string sql = $"DELETE FROM ju_takeout_dish_mapping WHERE mapping_id={info.MappingId}";
            DataManager.IData.ExecuteNonQuery(sql);
        }
    }
}
