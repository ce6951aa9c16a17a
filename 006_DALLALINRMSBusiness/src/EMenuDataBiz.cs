/*
 * Supplies e-Menu reference data for the shop organisation set in ShopConfig.Instance.ShopOrg:
 * projects, pricing strategies, strategy detail lines and common configuration. Each method first
 * reads its own cache key and queries the database only when the cache gives back null. It then
 * stores the loaded list under that same key, so later calls are served from the cache. Every
 * query keeps only rows with status_code 1 and restricts them to the shop organisation. One shared
 * instance is reached through Instance.
 */
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// e-Menu数据接口
    /// </summary>
    public class EMenuDataBiz:BaseBiz
    {
        /// <summary>
        /// Lock object that serialises the first creation of the instance in Instance.
        /// </summary>
        private static readonly object obj = new object();

        #region 单例模式

        //必须声明为 private 静态变量，才能确保唯一
        private static EMenuDataBiz _instance;

        /// <summary>
        /// 获取业务类的单例类
        /// </summary>
        public static EMenuDataBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The lock is taken only while no instance exists yet.
                    lock(obj)
                    {
                        // The check is repeated inside the lock so that a thread which waited does
                        // not build a second instance.
                        if (_instance == null)
                        {
                            _instance = new EMenuDataBiz();
                        }
                    }
                    
                }
                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Private, so Instance is the only way to obtain an object of this class.
        /// </summary>
        private EMenuDataBiz()
        {           
        }

        /// <summary>
        /// 查询所有项目，为电子菜单需要
        /// </summary>
        /// <returns></returns>
        public List<EmProjectInfo> FindAllProject()
        {
            // 先从缓存取出
            var items = GetFromCache<List<EmProjectInfo>>("em_project");
            // 判断缓存中是否有数据
            if (items == null)
            {
                // 定义查询条件
                ConditionCollection condition = new ConditionCollection();
                // Projects must be active, not system projects, not stopped, and belong to the
                // shop organisation.
                condition.Add(new Condition("status_code", 1));
                condition.Add(new Condition("is_system", 0));
                condition.Add(new Condition("is_stop", 0));
                condition.Add(new Condition("org_id", ShopConfig.Instance.ShopOrg));

                // Ordered by id descending, so the highest ids come first.
                items = GetRepository<EmProjectInfo>().ListModel(condition, order: new OrderBy() { FieldName = "id",
                    SortType = SortTypeEnum.Desc });
                // 加入进缓存
                SetCacheValue("em_project", items);
            }
            return items;
        }

        /// <summary>
        /// 查询定价策略数据
        /// </summary>
        /// <returns></returns>
        public List<EmDishStrategyInfo> FindAllDishStrategy()
        {
            // 从缓存中读取数据
            var items = GetFromCache<List<EmDishStrategyInfo>>("em_dish_strategy");
            // Strategies are matched on created_org rather than org_id.
            if (items == null)
            {
                ConditionCollection condition = new ConditionCollection();
                condition.Add(new Condition("status_code", 1));
                condition.Add(new Condition("created_org", ShopConfig.Instance.ShopOrg));
                // Ordered by strategy_id descending, so the highest strategy ids come first.
                items = GetRepository<EmDishStrategyInfo>().ListModel(condition, order: new OrderBy() { FieldName = "strategy_id", 
                    SortType = SortTypeEnum.Desc });
                // 加到缓存
                SetCacheValue("em_dish_strategy", items);
            }
            return items;
        }

        /// <summary>
        /// 查询定价策略数据明细
        /// </summary>
        /// <returns></returns>
        public List<EmDishStrategyDtlInfo> FindAllDishStrategyDetails()
        {
            // 从缓存中读取数据
            var items = GetFromCache<List<EmDishStrategyDtlInfo>>("em_dish_strategy_dtl");
            if (items == null)
            {
                // The join keeps only detail rows whose own status and whose parent strategy's
                // status are both 1, with the parent created by the shop organisation. This
                // matches the strategy set returned by FindAllDishStrategy.
                string sql = $@"SELECT d.* FROM em_dish_strategy_dtl d
                            INNER JOIN em_dish_strategy s ON d.strategy_id = s.strategy_id
                            WHERE s.status_code=1 AND d.status_code=1 AND s.created_org={ShopConfig.Instance.ShopOrg}";
                items = GetRepository<EmDishStrategyDtlInfo>().ListModelBySql(sql);
                // 加到缓存
                SetCacheValue("em_dish_strategy_dtl", items);
            }
            return items;
        }

        /// <summary>
        /// 查询配置数据
        /// </summary>
        /// <returns></returns>
        public List<EmCommonConfigInfo> FindConfigs()
        {
            var items = GetFromCache<List<EmCommonConfigInfo>>("em_common_config");
            if (items == null)
            {
                ConditionCollection condition = new ConditionCollection();
                condition.Add(new Condition("status_code", 1));
                condition.Add(new Condition("org_id", ShopConfig.Instance.ShopOrg));
                // No ordering is requested, unlike the project and strategy queries.
                items = GetRepository<EmCommonConfigInfo>().ListModel(condition);
                SetCacheValue("em_common_config", items);
            }
            return items;
        }
    }
}
