/*
 * Stores and applies a per-dish weight coefficient kept in the dish_weight_unit_mapping table.
 * FindAll builds the query over active rows (status_code=1) and can narrow it to given dish ids.
 * GetUnitWeight, SetUnitWeight and the dish-id overload of RealWeight each call FindAll with a
 * single id. When a dish has no active mapping, a coefficient of 1000 is used, which makes
 * RealWeight return the reading unchanged. One shared instance is created on first use through
 * Instance.
 */
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 菜品重量单位映射
    /// </summary>
    public class DishWeightUnitMappingBiz : BaseBiz
    {
        #region 单例模式

        /// <summary>
        /// Created on first read of Instance, under the lock held on obj.
        /// </summary>
        private static DishWeightUnitMappingBiz _instance;
        private static readonly object obj = new object();

        /// <summary>
        /// 获取业务类的单例类
        /// </summary>
        public static DishWeightUnitMappingBiz Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists.
                if (_instance==null)
                {
                    lock (obj)
                    {
                        // This check is repeated inside the lock because another thread may have
                        // created the instance while this one waited. Without it, two instances
                        // could be built.
                        if (_instance == null)
                        {
                            _instance = new DishWeightUnitMappingBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        #endregion

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <returns></returns>
        public List<DishWeightUnitMappingInfo> FindAll(List<int> dishIds)
        {
            string sql = "SELECT * FROM dish_weight_unit_mapping WHERE status_code=1";
            // A null or empty list adds no filter, so every active mapping is returned.
            if (dishIds!=null&&dishIds.Count>0)
            {
                // For example, ids 3 and 7 append " AND dish_id IN(3,7)".
                sql += " AND dish_id IN(" + string.Join(",", dishIds) + ")";
            }
            return GetRepository<DishWeightUnitMappingInfo>().ListModelBySql(sql);
        }

        /// <summary>
        /// 根据菜品ID获取重量换算系数
        /// </summary>
        /// <param name="dishId"></param>
        /// <returns></returns>
        public int GetUnitWeight(int dishId)
        {
            var items = this.FindAll(new List<int>() { dishId });
            // If a dish has several active rows, the first one returned is used.
            var model = items.FirstOrDefault();
            // The default of 1000 makes RealWeight compute weight*1000/1000, so the reading is
            // left unchanged.
            return model?.UnitWeight ?? 1000;
        }

        /// <summary>
        /// 设置菜品的重量单位
        /// </summary>
        /// <param name="dishId"></param>
        /// <param name="weight"></param>
        public void SetUnitWeight(int dishId, int weight)
        {
            var items = this.FindAll(new List<int>() { dishId });
            // An existing active row is written only when the weight actually differs, so
            // ModifiedOn moves only on a real change.
            if (items!=null&&items.Count>0)
            {
                var model = items[0];
                if (model.UnitWeight != weight)
                {
                    model.UnitWeight = weight;
                    model.ModifiedOn = RMSDateTime.Now;
                    GetRepository<DishWeightUnitMappingInfo>().Update(model);
                }
                return;
            }

            // Reached only when the dish has no active row. The new row gets status 1, so later
            // FindAll calls will see it.
            var info = new DishWeightUnitMappingInfo()
            {
                CreatedOn = RMSDateTime.Now,
                DishId = dishId,
                MappingId=0,
                ModifiedOn = RMSDateTime.Now,
                StatusCode = 1,
                UnitWeight = weight
            };
            GetRepository<DishWeightUnitMappingInfo>().Create(info);
        }

        /// <summary>
        /// 计算真实重量
        /// </summary>
        /// <param name="weight">获取到的重量值</param>
        /// <param name="unitWeight">重量系数</param>
        /// <returns></returns>
        public decimal RealWeight(decimal weight,int unitWeight)
        {
            // For example, a reading of 2.5 with unitWeight 500 gives 2.5*1000/500 = 5. A
            // unitWeight of 0 throws DivideByZeroException.
            return weight * 1000 / unitWeight;
        }

        /// <summary>
        /// 计算真实重量
        /// </summary>
        /// <param name="dishId"></param>
        /// <param name="weight"></param>
        /// <returns></returns>
        public decimal RealWeight(int dishId, decimal weight)
        {
            var items = this.FindAll(new List<int>() { dishId });
            var model = items.FirstOrDefault();
            // This uses the same fallback of 1000 as GetUnitWeight.
            int unitWeight = model?.UnitWeight ?? 1000;
            return this.RealWeight(weight, unitWeight);
        }
    }
}
