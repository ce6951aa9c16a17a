/*
 * Reports unsettled dish totals. It selects order lines for the given dish ids whose orders pass
 * the status and property filters, sums quantity and sale amount per dish and portion pair, and
 * then adds names from the dish, category and portion lists of other singleton services. ReportBiz
 * itself is created lazily as a single shared instance.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    public class ReportBiz : BaseBiz
    {
        /// <summary>
        /// 单例
        /// </summary>
        private static ReportBiz _instance;

        private static readonly object obj = new Object();

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops two threads that both passed the first check from each creating one.
        /// </summary>
        public static ReportBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new ReportBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private ReportBiz()
        {
        }

        /// <summary>
        /// 未结账菜品统计
        /// </summary>
        /// <param name="dishIds"></param>
        /// <returns></returns>
        public List<NoSettledDishStatVewModel> GetNoSettledDishes(List<int> dishIds)
        {
            // A null or empty id list returns null rather than an empty list, and it also avoids
            // building an empty IN () clause.
            if (dishIds == null || dishIds.Count == 0)
            {
                return null;
            }

            //聚合未结账菜品
            var sqlGetNoSettledDishStats = $"SELECT \r\nd.dish_id,d.dish_portions_id,d.dish_num,d.dish_sale_amount\r\nFROM  order_dish d \r\nINNER JOIN dining_order o ON d.dining_order_id = o.order_id\r\nWHERE o.order_status<99 AND d.status_code=1 AND o.status_code=1 AND o.order_property=1 AND d.dish_property<>2\r\nAND d.dish_id IN({string.Join(",", dishIds)});\r\n";
            // The ids are joined straight into the SQL text. Rows are grouped by dish id and
            // portion id, so rows (5,1,qty 2) and (5,1,qty 1) merge into key (5,1) with quantity
            // 3, while (5,2) stays a separate entry.
            var dishStats = IData.ExecuteDataTable(sqlGetNoSettledDishStats, false).AsEnumerable().Select(dr => new { DishId = dr[0].ToInt(), UnitId = dr[1].ToInt(), DishNum = dr[2].ToDecimal(), SaleAmount = dr[3].ToDecimal().tommmmmde() }).GroupBy(g => new { g.DishId, g.UnitId }).ToDictionary(k => k.Key, v => new { DishNum = v.Sum(t => t.DishNum), SaleAmount = v.Sum(t => t.SaleAmount) });

            // The three lookup lists are loaded only when at least one grouped row exists.
            if (dishStats.Count > 0)
            {
                //菜品集合
                var dishes = DishBiz.Instance.FindAllDishList();

                //菜品类别集合
                var categories = DishCategoryBiz.Instance.FindDishTypesList();

                //单位
                var units = DishDealBiz.Instance.FindDishPortionsList();

                var list = new List<NoSettledDishStatVewModel>();
                foreach (var key in dishStats.Keys)
                {
                    var dish = dishes.Find(t => t.DishId == key.DishId);
                    // A grouped key whose dish is missing from the full dish list is logged and
                    // dropped, so the result can hold fewer entries than dishStats.
                    if (dish == null)
                    {
                        LogUtil.Warn("商品不存在");
                        continue;
                    }

                    // A category or portion that is not found gives an empty name instead of
                    // failing.
                    list.Add(new NoSettledDishStatVewModel
                    {
                        CategoryName = categories.Find(t => t.DishTypeId == dish.DishTypeId)?.DishTypeName ?? "",
                        DishName = dish.DishName,
                        TotalAmount = dishStats[key].SaleAmount,
                        TotalNum = dishStats[key].DishNum,
                        DishSerial = dish.DishSerial,
                        DishSpell = dish.DishSpell,
                        UnitName = units.Find(t => t.DishPortionsId == key.UnitId)?.DishPortionsName ?? ""
                    });
                }

                return list;
            }
            // Matching no rows gives an empty list, which differs from the null returned for empty
            // input.
            return new List<NoSettledDishStatVewModel> { };
        }
    }
}
