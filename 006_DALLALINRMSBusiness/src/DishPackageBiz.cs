/*
 * Loads set-meal (package) records, namely groups, sub-dishes and sub-dish replacement options,
 * and turns them into the views and checks that callers use. Each of the three raw lists is read
 * once from its repository, keeping only rows with status_code 1 in created_on order, and is then
 * kept in the cache under its own key. Every later lookup filters those cached lists in memory,
 * and a flattened summary view is built from them and cached under a fourth key. FindPackageList
 * combines the cached lists with dish data to build full PackageView objects, grouped or
 * ungrouped, and Get returns one of them. ClearCache removes all four keys so the next read loads
 * fresh data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;

namespace DALLALIN.RMS.Business
{
	/// <summary>
	/// 套餐信息同步、查询、去缓存等
	/// </summary>
	public class DishPackageBiz : BaseDishBiz
	{
		#region 非静态成员及构造函数
		/// <summary>
		/// Single shared instance, created on first access; the lock on obj plus the second null
		/// check means two threads racing on first use still create only one object.
		/// </summary>
		private static DishPackageBiz _instance = null;
		public static DishPackageBiz Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (obj)  //加入线程锁机制 
					{
						if (_instance == null)
						{
							_instance = new DishPackageBiz();
						}
					}
				}
				return _instance;
			}
		}

		/// <summary>
		/// Built on first read of SortIndexHelper over the DishPackageInfo repository, with
		/// "SortIndex" and "StatusCode" passed as the column names; the same object is reused
		/// afterwards.
		/// </summary>
		private SortIndexHelper<DishPackageInfo> _sortIndexHelper;

		private DishPackageBiz()
		{
			;
		}

		private static readonly Object obj = new Object();
		public SortIndexHelper<DishPackageInfo> SortIndexHelper
		{
			get
			{
				if (_sortIndexHelper == null)
				{
					_sortIndexHelper = SortIndexHelper<DishPackageInfo>.CreateInstance(GetRepository<DishPackageInfo>(), "SortIndex", "StatusCode");
				}
				return _sortIndexHelper;
			}
		}

		#endregion

		#region  套餐专用的缓存处理  贴签方案和菜品的一对多也可以用类似的方式进行处理

		/// <summary>
		/// Cache keys shared by the loaders below and by ClearCache; each key holds one whole list,
		/// and SimplePackageDishCacheName holds a view derived from the sub-dish and replace lists.
		/// </summary>
		public const string PackagDishGroupCacheTableName = "dish_package_group";
		public const string PackagDishSubCacheTableName = "dish_package";
		public const string PackagDishReplaceCacheTableName = "dish_package_replace";
		public const string SimplePackageDishCacheName = "SimplePackageDishCacheName";

		/// <summary>
		/// 清理缓存
		/// </summary>
		public void ClearCache()
		{
			// All four keys go together: the simple view is built from the sub-dish and replace
			// lists, so removing only those would leave it stale.
			RemoveCache(PackagDishGroupCacheTableName);
			RemoveCache(PackagDishSubCacheTableName);
			RemoveCache(PackagDishReplaceCacheTableName);
			RemoveCache(SimplePackageDishCacheName);
		}

		/// <summary>
		/// 根据套餐Id查询 套餐-分组表
		/// </summary>
		public List<DishPackageGroupInfo> FindDishPackageGroupByPackageId(int packageId)
		{
			// Filters the whole cached group list in memory; an unknown package id gives an empty
			// list rather than null.
			return FindPackageDishGroupList().FindAll(o => o.PackageId == packageId);
		}

		/// <summary>
		/// 查找套餐包含的子菜品
		/// </summary>
		/// <param name="packageId"></param>
		/// <returns></returns>
		public List<DishPackageInfo> FindDishPackageByPackageId(int packageId)
		{
			return FindPackageDishList().FindAll(o => o.PackageId == packageId);
		}

		/// <summary>
		/// 查询套餐子菜品替换信息
		/// </summary>
		public List<DishPackageReplaceInfo> FindDishPackageReplaceByPackageDishId(int packageDishId)
		{
			return FindDishPackageReplaceList().FindAll(o => o.PackageDishId == packageDishId);
		}

		/// <summary>
		/// 查询套餐分组
		/// </summary>
		public List<DishPackageGroupInfo> FindPackageDishGroupList()
		{
			// A null from the cache means the list is not loaded, so it is read from the
			// repository and stored; an empty but non-null list is also cached, so the query does
			// not repeat until ClearCache runs.
			List<DishPackageGroupInfo> list = GetFromCache<List<DishPackageGroupInfo>>(PackagDishGroupCacheTableName);
			if (list == null)
			{
				ConditionCollection conditions = new ConditionCollection();
				conditions.Add(new Condition("status_code", 1));//只查询有效数据
				var orders = new OrderByCollection();
				orders.Add("created_on", SortTypeEnum.Asc);
				list = GetRepository<DishPackageGroupInfo>().ListModel(conditions, null, orders);
				SetCacheValue(PackagDishGroupCacheTableName, list);
			}
			return list;
		}

		/// <summary>
		/// 查询所有 套餐——分组内菜品
		/// </summary>
		/// <returns></returns>
		public List<DishPackageInfo> FindPackageDishList()
		{
			// Same load-then-cache pattern as the group list, for sub-dish rows; PackageId on
			// these rows is the DishId of the package dish itself.
			List<DishPackageInfo> list = GetFromCache<List<DishPackageInfo>>(PackagDishSubCacheTableName);
			if (list == null)
			{
				ConditionCollection conditions = new ConditionCollection();
				conditions.Add(new Condition("status_code", 1));//只查询有效数据
				var orders = new OrderByCollection();
				orders.Add("created_on", SortTypeEnum.Asc);
				list = GetRepository<DishPackageInfo>().ListModel(conditions, null, orders);
				SetCacheValue(PackagDishSubCacheTableName, list);
			}
			return list;
		}

		/// <summary>
		/// 查询所有套餐替换菜品
		/// </summary>
		public List<DishPackageReplaceInfo> FindDishPackageReplaceList()
		{
			// Same load-then-cache pattern for replacement options; each row points to a sub-dish
			// through PackageDishId and to its package through PackageId.
			List<DishPackageReplaceInfo> list = GetFromCache<List<DishPackageReplaceInfo>>(PackagDishReplaceCacheTableName);
			if (list == null)
			{
				ConditionCollection conditions = new ConditionCollection();
				conditions.Add(new Condition("status_code", 1));//只查询有效数据
				var orders = new OrderByCollection();
				orders.Add("created_on", SortTypeEnum.Asc);
				list = GetRepository<DishPackageReplaceInfo>().ListModel(conditions, null, orders);
				SetCacheValue(PackagDishReplaceCacheTableName, list);
			}
			return list;
		}

		/// <summary>
		/// 根据预点菜品Id获取所有包含该菜品的套餐菜品（套餐&套餐菜品选项）
		/// </summary>
		/// <param name="dishId"></param>
		/// <returns></returns>
		public List<DishInfo> FindPackageMainDishList(int dishId)
		{
			// Returns an empty list when the dish id is unknown, and returns the dish alone when
			// it is itself a package (PackageCategory > 0).
			List<DishInfo> list = new List<DishInfo>();
			List<DishInfo> dishes = DishBiz.Instance.FindAllDishList();
			DishInfo dish = dishes.FirstOrDefault(o => o.DishId == dishId);
			if (dish == null)
			{
				return list;
			}
			// Otherwise package ids are collected from sub-dish rows and replacement rows that use
			// this dish, then de-duplicated and matched against package dishes. Example: dish 7 is
			// a sub-dish of package 100 and a replacement in packages 100 and 200, so ids [100,
			// 100, 200] become [100, 200] and both package DishInfo records are returned.
			if (dish.PackageCategory > 0)
			{
				list.Add(dish);
				return list;
			}

			//查询所有包含该预点菜品的套餐菜品DishId
			List<int> ids = FindPackageDishList().FindAll(o => o.DishId == dishId).Select(o => o.PackageId).ToList();
			//查询所有该预点菜品的替换选项菜品DishId
			ids.AddRange(FindDishPackageReplaceList().FindAll(o => o.DishId == dishId).Select(o => o.PackageId).ToList());
			//去重
			ids = ids.Distinct().ToList();
			//查询所有的套餐菜品
			list.AddRange(dishes.FindAll(o => o.PackageCategory > 0 && ids.Contains(o.DishId)));
			//返回查询结果
			return list;
		}

		#endregion

		/// <summary>
		/// 获取简化的套餐数据
		/// </summary>
		/// <returns></returns>
		public List<SimplePackageDishView> FindSimplePackageDish()
		{
			// Cached flattened view: one entry per package id that has at least one sub-dish row,
			// so packages with no sub-dishes do not appear.
			List<SimplePackageDishView> list = GetFromCache<List<SimplePackageDishView>>(SimplePackageDishCacheName);
			if (list == null)
			{
				var packageDishes = FindPackageDishList();
				var packageReplaces = FindDishPackageReplaceList();

				// GroupBy keeps first-appearance order, so packages come out in the created_on
				// order of their earliest sub-dish row, and sub-dishes keep that order inside each
				// package.
				var dicPackage = packageDishes.GroupBy(o => o.PackageId).ToDictionary(k => k.Key, v => v.ToList());

				list = new List<SimplePackageDishView>();

				foreach (var pid in dicPackage.Keys)
				{
					List<SimplePackageDishView.SubDishesView> subDishes = new List<SimplePackageDishView.SubDishesView>();
					foreach (var dishpack in dicPackage[pid])
					{
						SimplePackageDishView.SubDishesView subDish = new SimplePackageDishView.SubDishesView()
						{
							AddPrice = 0,
							DishId = dishpack.DishId,
							DishNum = dishpack.DishNum,
							GroupId = dishpack.DishPackageGroupId,
							IsMust = dishpack.IsMust == 1,
							ReplaceDishes = new List<SimplePackageDishView.SubDishesView>(),
							UnitId = dishpack.DishPortionsId,

							PackageDishId = dishpack.PackageDishId,
							PackageDishReplaceId = default(int)
						};
						//填充替换影选项菜品
						var replaceDishes = packageReplaces.FindAll(o => o.PackageId == pid && o.PackageDishId == dishpack.PackageDishId).Select(o => new SimplePackageDishView.SubDishesView
						{
							AddPrice = o.PriceChanging,
							DishId = o.DishId,
							DishNum = o.DishNum,
							GroupId = 0,//不参与选择
							IsMust = subDish.IsMust,
							ReplaceDishes = new List<SimplePackageDishView.SubDishesView>(),
							UnitId = o.DishPortionsId,

							PackageDishId = o.PackageDishId,
							PackageDishReplaceId = o.PackageDishReplaceId
						}).ToList();
						// Replacements are matched on both package id and sub-dish id. Each one
						// carries its PriceChanging as AddPrice and GroupId 0, and copies the
						// parent's IsMust. A sub-dish with no replacements keeps an empty list
						// instead of null.
						subDish.ReplaceDishes = replaceDishes;
						subDishes.Add(subDish);
					}
					//填充主菜(分类中的套餐菜品)选项
					list.Add(new SimplePackageDishView { DishId = pid, SubDishes = subDishes });
				}
				// The result is cached even when empty, so an empty result is not rebuilt on every
				// call.
				SetCacheValue(SimplePackageDishCacheName, list);
			}
			return list;
		}

		#region 套餐视图相关的实用方法


		/// <summary>
		/// 验证菜品是否属于套餐 DishPackageBiz.Instance.FindPackageDishList
		/// </summary>
		/// <param name="dishId"></param>
		/// <param name="unitId"></param>
		/// <param name="packageDishId"></param>
		/// <param name="packageDishReplaceId"></param>
		/// <returns></returns>
		public bool IsExistsPageDish(int dishId, int unitId, int packageDishId, int packageDishReplaceId)
		{
			// The dish must exist and have IsEnable == 1. A positive packageDishReplaceId is
			// checked against replacement rows on dish, portion, replace id and sub-dish id. A
			// zero or negative one falls through to the sub-dish rows on dish, portion and
			// sub-dish id. The package id itself is never checked.
			DishInfo dish = DishBiz.Instance.GetDish(dishId);
			bool isEnable = dish != null && dish.IsEnable == 1;
			if (packageDishReplaceId > 0)//替换项菜品
			{
				return isEnable && FindDishPackageReplaceList().Exists(t => t.DishId == dishId && t.DishPortionsId == unitId && t.PackageDishReplaceId == packageDishReplaceId && t.PackageDishId == packageDishId);
			}
			//正常套餐菜品
			return isEnable && FindPackageDishList().Exists(t => t.DishId == dishId && t.DishPortionsId == unitId && t.PackageDishId == packageDishId);
		}

		/// <summary>
		/// 查找套餐信息list
		/// 注：目前PackageView类中没有PackageId和PackageDishId属性，在POSINFO中就是dishid和 packageDishId
		/// </summary>
		public List<PackageView> FindPackageList(PackageCondition condition, bool isSimple)
		{
			var benchMark1 = new System.Diagnostics.Stopwatch();
			benchMark1.Restart();
			List<PackageView> packageList = new List<PackageView>();

			// Base package views come from the shared dish query filtered by condition and kind
			// Package, so every package category is included.
			List<BaseDishView> packages = FindDishList(condition, DishKindType.Package, isSimple);//包含普通，替换和分组套餐
			benchMark1.Stop();
			var time1 = benchMark1.ElapsedMilliseconds;

			// Lookups are built once per call so each package is matched by key rather than by
			// scanning lists. Dishes are grouped by DishId and keep the first, sub-dishes are
			// keyed by PackageId, and replacements are keyed by PackageDishId.
			var dishes = DishBiz.Instance.FindAllDishList().GroupBy(d => d.DishId).ToDictionary(k => k.Key, v => v.FirstOrDefault());//菜品表
			var listPackages = FindPackageDishList().GroupBy(g => g.PackageId).ToDictionary(k => k.Key, v => v.ToList());	//查询所有套餐信息
			var listReplaceDishes = FindDishPackageReplaceList().GroupBy(g => g.PackageDishId).ToDictionary(k => k.Key, v => v.ToList());//查询所有套餐项备选菜品

			//查询每个套餐详情
			Dictionary<int, BaseDishView> baseDishes = FindDishList(null, DishKindType.All, isSimple).ToDictionary(k => k.Dish.DishId, v => v);//菜品表
			// Each package copies its base view. Category 2 packages get per-group lists, and all
			// others get must and not-must lists from their sub-dish rows; a package with no
			// sub-dish rows keeps only its base data.
			packages.ForEach(o =>
			 {
				 PackageView package = new PackageView();//内部必定有部分对packagegorupview和packagedishview及OrderKindItemView等的包含引用
				 package.ApplyThis(o);

				 //查询分组
				 if (o.Dish.PackageCategory == 2)//分组套餐
				 {
					 package.PackageGroupList = FindPackageGroupDishView(o, isSimple, baseDishes, dishes, listReplaceDishes);
				 }
				 else
				 {
					 if (listPackages.ContainsKey(o.Dish.DishId))
					 {
						 List<DishPackageInfo> packageDishList = listPackages[o.Dish.DishId];
						 if (packageDishList != null && packageDishList.Count > 0)
						 {
							 // Pre-sorted by OrderNum; both helpers filter and sort again, so this
							 // order only feeds their input.
							 packageDishList = packageDishList.OrderBy(p => p.OrderNum).ToList();
							 package.MustPackageDishList = FindMustPackageDishView(dishes, baseDishes, packageDishList, listReplaceDishes, isSimple);
							 package.NotMustPackageDishList = FindNotMustPackageDishView(dishes, baseDishes, packageDishList, isSimple);
						 }
					 }
				 }
				 //必点菜品
				 //非必点菜品
				 packageList.Add(package);
			 });
			benchMark1.Stop();
			var time2 = benchMark1.ElapsedMilliseconds;

			return packageList;
		}

		/// <summary>
		/// Builds group views only for category 2 packages, and returns an empty list for null
		/// input, other categories or packages without groups.
		/// </summary>
		private List<PackageGroupDishView> FindPackageGroupDishView(BaseDishView baseView, bool isSimple, Dictionary<int, BaseDishView> baseDishes, Dictionary<int, DishInfo> dishes, Dictionary<int, List<DishPackageReplaceInfo>> replaceDishes)
		{
			List<PackageGroupDishView> list = new List<PackageGroupDishView>();
			if (baseView == null || baseView.Dish == null || baseView.Dish.PackageCategory != 2)
			{
				return list;
			}
			List<DishPackageGroupInfo> packageGroupList = FindDishPackageGroupByPackageId(baseView.Dish.DishId);
			if (packageGroupList == null || packageGroupList.Count == 0)
			{
				return list;
			}
			else
			{
				// Groups are shown in SortIndex order; the sub-dishes inside each group are
				// ordered by the helpers.
				packageGroupList = packageGroupList.OrderBy(o => o.SortIndex).ToList();
			}
			// Each group takes the sub-dishes whose DishPackageGroupId matches it. A group with no
			// matches still appears with empty lists, and sub-dishes whose group id matches no
			// group are left out.
			List<DishPackageInfo> packageDishList = FindDishPackageByPackageId(baseView.Dish.DishId);
			packageGroupList.ForEach(o =>
			{
				var curPackageDishList = packageDishList.FindAll(p => p.DishPackageGroupId == o.DishPackageGroupId);
				list.Add(new PackageGroupDishView
				{
					PackageGroup = o,
					PackageGroupMustDishList = FindMustPackageDishView(dishes, baseDishes, curPackageDishList, replaceDishes, isSimple),
					PackageGroupNotMustDishList = FindNotMustPackageDishView(dishes, baseDishes, curPackageDishList, isSimple),
				});
			});
			return list;
		}

		/// <summary>
		/// 查询所有必点套餐菜品
		/// </summary>
		/// <param name="dishes">所有菜品列表</param>
		/// <param name="baseDishes">所有菜品视图</param>
		/// <param name="dishPackageList">套餐子菜品列表</param>
		/// <param name="replaceDishes">套餐子菜品替换项</param>
		/// <param name="isSimple"></param>
		/// <returns></returns>
		private List<PackageDishView> FindMustPackageDishView(Dictionary<int, DishInfo> dishes, Dictionary<int, BaseDishView> baseDishes, List<DishPackageInfo> dishPackageList, Dictionary<int, List<DishPackageReplaceInfo>> replaceDishes, bool isSimple)
		{
			// Keeps rows with IsMust == 1 whose dish is present in both lookups, and attaches each
			// row's replacements ordered by SortIndex; replacements whose dish has no view are
			// logged and skipped.
			List<PackageDishView> mustPackageDishList = new List<PackageDishView>();
			if (dishPackageList == null && dishPackageList.Count == 0)
			{
				return mustPackageDishList;
			}

			dishPackageList.FindAll(o => o.IsMust == 1 && dishes.ContainsKey(o.DishId)).OrderBy(o => o.OrderNum).ToList().ForEach(o =>
			{
				PackageDishView packageDish = new PackageDishView { PackageDish = o };
				if (!baseDishes.Keys.Contains(o.DishId))
				{
					// A return inside the ForEach lambda skips only this sub-dish, not the whole
					// method.
					return;
				}
				packageDish.ApplyThis(baseDishes[o.DishId]);
				packageDish.ReplacePackageDishList = new List<ReplacePackageDishView>();

				if (replaceDishes.ContainsKey(o.PackageDishId))
				{
					replaceDishes[o.PackageDishId].OrderBy(r => r.SortIndex).ToList().ForEach(r =>
					{
						ReplacePackageDishView replacePackageDish = new ReplacePackageDishView { ReplacePackageDish = r };
						if (!baseDishes.ContainsKey(r.DishId))
						{
							// The logged error names the missing dish id, because the package will
							// then silently show fewer options.
							LogUtil.Error(string.Format("菜品ID:{0}不存在，可能导致套餐子菜品少菜，请检查方案或者重新同步！", r.DishId));
							return;
						}
						replacePackageDish.ApplyThis(baseDishes[r.DishId]);
						packageDish.ReplacePackageDishList.Add(replacePackageDish);
					});
				}

				// After ApplyThis, entries with no Dish are dropped, and the rest are ordered by
				// SortIndex with DishSerial breaking ties; for example, two replacements with
				// SortIndex 1 and serials 5 and 3 come out as 3 then 5.
				packageDish.ReplacePackageDishList = packageDish.ReplacePackageDishList.Where(r => r.Dish != null).OrderBy(r => r.ReplacePackageDish.SortIndex).ThenBy(r => r.Dish.DishSerial).ToList();
				mustPackageDishList.Add(packageDish);
			});
			//排序
			mustPackageDishList = mustPackageDishList.OrderBy(o => o.PackageDish.OrderNum).ThenBy(o => o.Dish.DishSerial).ToList();
			// The final list is ordered by OrderNum, then by DishSerial for sub-dishes that share
			// an OrderNum.
			return mustPackageDishList;
		}

		/// <summary>
		/// Only rows with IsMust == 0 whose dish is in both lookups are used, and no replacement
		/// lists are attached. An IsMust value other than 0 or 1 appears in neither this list nor
		/// the must list.
		/// </summary>
		private List<PackageDishView> FindNotMustPackageDishView(Dictionary<int, DishInfo> dishes, Dictionary<int, BaseDishView> baseDishes, List<DishPackageInfo> dishPackageList, bool isSimple)
		{
			List<PackageDishView> notMustPackageDishList = new List<PackageDishView>();
			if (dishPackageList == null && dishPackageList.Count == 0)
			{
				return notMustPackageDishList;
			}

			dishPackageList.FindAll(o => o.IsMust == 0 && dishes.ContainsKey(o.DishId) && baseDishes.ContainsKey(o.DishId)).OrderBy(o => o.OrderNum).ToList().ForEach(o =>
			{
				PackageDishView packageDish = new PackageDishView { PackageDish = o };
				packageDish.ApplyThis(baseDishes[o.DishId]);
				if (packageDish.Dish != null)
				{
					notMustPackageDishList.Add(packageDish);
				}
			});
			//排序
			notMustPackageDishList = notMustPackageDishList.OrderBy(o => o.PackageDish.OrderNum).ThenBy(o => o.Dish.DishSerial).ToList();
			return notMustPackageDishList;
		}

		#endregion

		/// <summary>
		/// A non-positive id throws without querying. Otherwise full (non-simple) views are
		/// filtered by DishId, an empty result throws BusinessException, and only the first match
		/// is returned.
		/// </summary>
		public PackageView Get(int packageId)
		{
			bool isExist = packageId > 0;
			List<PackageView> item = new List<PackageView>();
			if (isExist)
			{
				item.AddRange(FindPackageList(new PackageCondition { DishId = packageId }, false));
				isExist = item.Count > 0;
			}
			if (!isExist)
			{
				throw new BusinessException("套餐数据不存在！");
			}

			return item[0];
		}

		/// <summary>
		/// 运用DishCheck前自定义的父菜品+子菜品验证规则
		/// </summary>     
		/// <param name="dishView"></param>
		/// <param name="existsDishView"></param>
		protected override void SubDishCheck(BaseDishView dishView, BaseDishView existsDishView)
		{

			// The package-specific rules: the data must be a PackageView, category 2 needs at
			// least one group, and every category except 3 needs sub-dishes. Every sub-dish needs
			// DishNum > 0, and every replacement needs PriceChanging >= 0, so zero is allowed.
			var packageView = dishView as PackageView;
			if (packageView == null)
			{
				throw new BusinessException("不是有效的套餐商品数据！");
			}
			if (packageView.Dish.PackageCategory == 2)
			{
				//验证分组
				if (packageView.PackageGroupList == null || packageView.PackageGroupList.Count == 0)
				{
					throw new BusinessException("分组套餐分组信息不能为空！");
				}
			}
			if (packageView.Dish.PackageCategory != 3)//替换套餐不需要传递最外层的主菜必点
			{
				//验证子菜品
				if (packageView.PackageDishList == null || packageView.PackageDishList.Count == 0)
				{
					throw new BusinessException("套餐子商品不能为空！");
				}
			}

			// The null guard matters because a category 3 package may arrive with no
			// PackageDishList; it then passes both quantity and price checks.
			if (packageView.PackageDishList != null && packageView.PackageDishList.Exists(o => o.PackageDish.DishNum <= 0))
			{
				throw new BusinessException("套餐子商品数量需大于0！");
			}
			if (packageView.PackageDishList != null && packageView.PackageDishList.Exists(o => o.ReplacePackageDishList != null && o.ReplacePackageDishList.Count > 0 && o.ReplacePackageDishList.Exists(r => r.ReplacePackageDish.PriceChanging < 0)))
			{
				throw new BusinessException("套餐子商品替换项加价金额不能小于0！");
			}
		}
	}
}
