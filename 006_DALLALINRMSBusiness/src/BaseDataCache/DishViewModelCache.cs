/*
 * Builds and caches dish view models by joining the dish list from DataCache with categories,
 * parent categories, departments, income subjects, units and spec mappings. QueryFromDb calls
 * FindDishViewList with every filter switched off, and callers can pass filters to search the same
 * join directly. A dish is kept only if its category exists and at least one of its spec mappings
 * resolves to a known spec. DishDic gives lookup by dish id; it is built lazily from
 * DataCache.Instance.DishViewList and dropped by RemoveRelatedCache.
 */
using Microsoft.IdentityModel.Tokens;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 菜品视图模型缓存
    /// </summary>
    public class DishViewModelCache : BaseDefaultTableCache<DishViewModel>
    {
        /// <summary>
        /// 菜品搜索字典型(字典型的特殊点)
        /// </summary>
        private Dictionary<long, DishViewModel> _dishDic = null;
        /// <summary>
        /// Built on first access and reused until RemoveRelatedCache sets the field back to null;
        /// ToDictionary throws if two view models share a DishId.
        /// </summary>
        public Dictionary<long, DishViewModel> DishDic
        {
            get
            {
                if (_dishDic == null)
                {
                    _dishDic = DataCache.Instance.DishViewList.ToDictionary(b => b.Dish.DishId);
                }
                return _dishDic;
            }
        }

        /// <summary>
        /// 移除相关联的缓存(默认不清移除当前缓存)
        /// </summary>
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            // Only the lookup is dropped here; the next DishDic read rebuilds it from the current
            // view list.
            _dishDic = null;
        }

        /// <summary>
        /// 加载当前企业菜品视图模型
        /// </summary>
        /// <returns></returns>
        protected override List<DishViewModel> QueryFromDb()
        {
            // Null strings and -1 ids disable those filters, since only ids above zero filter; -1
            // for isTemporary also disables its filter, because only 0 or 1 apply.
            return FindDishViewList(null, null, -1, -1, -1);
        }

        /// <summary>
        /// 查询菜品视图模型列表
        /// </summary>
        public List<DishViewModel> FindDishViewList(string dishSerial, string dishSpell, long dishTypeId, long dishId, int isTemporary)
        {
            var dishs = DataCache.Instance.Dishes;
            var dishTypes = DataCache.Instance.DishTypes;
            var dishSpecMaps = DataCache.Instance.DishSpecMaps;
            var specs = DataCache.Instance.Specs;
            var units = DataCache.Instance.Units;
            // The filters below are chained lazily and run once, while the foreach enumerates.
            IEnumerable<BiDishInfo> serDishs = dishs.AsEnumerable();
            if (!string.IsNullOrWhiteSpace(dishSerial))
            {
                // Serial and mnemonic filters are case-insensitive substring matches, so "ab"
                // matches a serial "XABY".
                serDishs = serDishs.Where(c => c.DishSerial.Contains(dishSerial, StringComparison.OrdinalIgnoreCase));
            }
            if (!string.IsNullOrWhiteSpace(dishSpell))
            {
                serDishs = serDishs.Where(c => c.MnemonicCode.Contains(dishSpell, StringComparison.OrdinalIgnoreCase));
            }
            if (dishTypeId > 0)
            {
                serDishs = serDishs.Where(c => c.DishTypeId.Equals(dishTypeId));
            }
            if (dishId > 0)
            {
                serDishs = serDishs.Where(c => c.DishId.Equals(dishId));
            }
            // Any other isTemporary value, such as -1 or 2, keeps both temporary and regular
            // dishes.
            if (isTemporary == 0 || isTemporary == 1)
            {
                serDishs = serDishs.Where(c => c.IsTemporary.Equals(isTemporary));
            }
            // Categories, specs and units go straight through ToDictionary, which throws on a
            // repeated id; departments and income subjects are grouped first, so a repeated id
            // keeps its first row.
            var dic_dishTypeMaps = dishTypes.ToDictionary(k => k.DishTypeId, v => v);
            var dic_dishSepcMaps = dishSpecMaps.GroupBy(k => k.DishId).ToDictionary(k => k.Key, v => v.ToList());
            var dic_specs = specs.ToDictionary(k => k.SpecId, v => v);
            var dic_deps = DataCache.Instance.Departments.GroupBy(k => k.DepartmentId).ToDictionary(k => k.Key, v => v.FirstOrDefault());
            var dic_incomeSubject = DataCache.Instance.IncomeSubjects.GroupBy(k => k.IncomeSubjectId).ToDictionary(k => k.Key, v => v.FirstOrDefault());
            var dic_units = units.ToDictionary(k => k.UnitId, v => v);
            var dishViewModels = new Dictionary<long, DishViewModel>();
            foreach (var dish in serDishs)
            {
                var dishViewModel = new DishViewModel();
                dishViewModel.Dish = dish.CopyToDishModel();
                // Names default to empty, so a dish whose department or income subject id is not
                // found still gets a non-null name.
                dishViewModel.Dish.DepartmentName = string.Empty;
                if (dic_deps.TryGetValue(dishViewModel.Dish.DepartmentId, out var depInfo))
                {
                    dishViewModel.Dish.DepartmentName = depInfo.DepartmentName;
                }
                dishViewModel.Dish.IncomeSubjectName = "";
                if (dic_incomeSubject.TryGetValue(dishViewModel.Dish.IncomeSubjectId, out var incomeInfo))
                {
                    dishViewModel.Dish.IncomeSubjectName = incomeInfo.IncomeSubjectName;
                }
                // A dish whose DishTypeId is missing from the category table is skipped entirely
                // and never reaches the result.
                if (dic_dishTypeMaps.TryGetValue(dish.DishTypeId, out var dishTypeInfo))
                {
                    dishViewModel.Dish.UnitName = string.Empty;
                    // A unit id of zero, or one not in the unit table, leaves UnitName empty;
                    // OrderUnitName is only assigned when its unit is found.
                    if (dish.UnitId > 0 && dic_units.TryGetValue(dish.UnitId, out var unitInfo))
                    {
                        dishViewModel.Dish.UnitName = unitInfo.UnitName;
                    }
                    if (dish.OrderUnitId > 0 && dic_units.TryGetValue(dish.OrderUnitId, out var orderUnitInfo))
                    {
                        dishViewModel.Dish.OrderUnitName = orderUnitInfo.UnitName;
                    }
                    dishViewModel.DishType = dishTypeInfo != null ? dishTypeInfo.CopyToDishTypeModel() : new DishTypeModel();
                    // A category whose parent id is not in the category table gets an empty
                    // parent category.
                    dishViewModel.ParentDishType = dic_dishTypeMaps.TryGetValue(dishTypeInfo.ParentId, out var parentTypeInfo) ? parentTypeInfo.CopyToDishTypeModel() : new DishTypeModel();
                    // Example: category 5 with ParentId 2, where category 2 exists, gives
                    // BigDishTypeName equal to category 2's name; a ParentId not in the table
                    // takes the name of an empty DishTypeModel.
                    dishViewModel.DishType.BigDishTypeName = dishViewModel.ParentDishType.DishTypeName;
                    dishViewModel.Specs = new List<DishSpecViewModel>();
                    // Dishes with no spec mapping rows get no further work and are left out of the
                    // result.
                    if (dic_dishSepcMaps.ContainsKey(dish.DishId))
                    {
                        var tmpSpecList = dic_dishSepcMaps[dish.DishId];
                        if (!tmpSpecList.IsNullOrEmpty() && dishViewModel.DishType != null)
                        {
                            foreach (var spec in tmpSpecList)
                            {
                                // A mapping whose SpecId is not in the spec table is skipped;
                                // SortIndex is always set to 0 here.
                                if (dic_specs.TryGetValue(spec.SpecId, out var specInfo))
                                {
                                    var dishSpec = new DishSpecViewModel()
                                    {
                                        Id = spec.Id,
                                        IsDefault = spec.IsDefault,
                                        SpecId = spec.SpecId,
                                        SpecName = specInfo?.SpecName,
                                        SortIndex = 0,
                                        DishPrice = spec.DishPrice,
                                        DishPrice1 = spec.DishPrice1,
                                        DishPrice2 = spec.DishPrice2,
                                        DishPrice3 = spec.DishPrice3,
                                        DishPrice4 = spec.DishPrice4,
                                        DishPrice5 = spec.DishPrice5,
                                        Barcode = spec.Barcode,
                                        DishId = spec.DishId,
                                        EstimatedCosts = spec.EstimatedCosts,
                                        SpecSerial = specInfo?.SpecSerial,
                                        PackingBoxDishId = spec.PackingBoxDishId,
                                        PackingBoxDishNum = spec.PackingBoxDishNum
                                    };
                                    dishViewModel.Specs.Add(dishSpec);
                                }
                            }
                            // Example: a dish with three mappings, none of which resolve, ends
                            // with an empty Specs list and is dropped.
                            if (!dishViewModel.Specs.IsNullOrEmpty())
                            {
                                // Each dish id is added once; a later dish with the same id is
                                // ignored, so the first one enumerated wins.
                                if (!dishViewModels.ContainsKey(dishViewModel.Dish.DishId))
                                {
                                    dishViewModels.Add(dishViewModel.Dish.DishId, dishViewModel);
                                }
                            }
                        }
                    }
                }
            }
            return dishViewModels.Values.ToList();
        }
    }
}
