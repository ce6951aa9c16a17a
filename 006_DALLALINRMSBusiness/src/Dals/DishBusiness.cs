/*
 * Builds dish and package (set-meal) views from the in-memory DataCache. FindDishList narrows the
 * cached dishes by id, kind and keyword, then turns each match into its cached dish view.
 * FindPackageList uses it to pick package dishes, indexes all cached dishes, package rows and
 * replacement rows into dictionaries once, and the private PacketBaseViewsWithPackage overloads
 * look sub-dishes and replacements up in those dictionaries. Required sub-dishes (IsMust 1) carry
 * their replacement choices and optional ones (IsMust 0) do not, while multi-main-dish packages
 * are first split into package groups, each with its own required and optional lists.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using System.Diagnostics;

namespace DALLALIN.RMS.Business.Dals;
public static class DishBusiness
{/// <summary>
    /// 菜品查询 键值过滤
    /// </summary>
    /// <param name="condition"></param>
    /// <param name="dish"></param>
    /// <returns></returns>
    private static bool CheckDishCondition(BaseDishCondition condition, BiDishInfo dish)
    {
        // Starts false so that, once a key is given, a dish passes only if at least one selected
        // field contains it.
        Boolean matched = false;
        // A null condition, a KeyType of 无 or a blank key means no keyword filter, so every dish
        // matches. KeyType is a flag set: with 菜品名|助记码 and key "gb", a dish passes if its name or
        // its mnemonic code contains "gb", ignoring case, whatever its serial. A KeyType that
        // holds none of the three checked flags matches nothing.
        if (condition != null && condition.KeyType != DishKeyType.无 && !String.IsNullOrWhiteSpace(condition.Key))
        {
            String key = condition.Key;
            if ((condition.KeyType & DishKeyType.菜品名) == DishKeyType.菜品名)
            {
                matched = matched || dish.DishName.Contains(key, StringComparison.OrdinalIgnoreCase);
            }
            if ((condition.KeyType & DishKeyType.菜品编号) == DishKeyType.菜品编号)
            {
                matched = matched || dish.DishSerial.Contains(key, StringComparison.OrdinalIgnoreCase);
            }
            if ((condition.KeyType & DishKeyType.助记码) == DishKeyType.助记码)
            {
                matched = matched || dish.MnemonicCode.Contains(key, StringComparison.OrdinalIgnoreCase);
            }
        }
        else
        {
            matched = true;
        }
        return matched;
    }
    /// <summary>
    /// 根据查询条件 搜索菜品
    /// </summary>
    /// <param name="condition">查询条件</param>
    /// <param name="dishKind">菜品类型 可多选生成查询标志(菜品,套餐,或多主菜)</param>
    /// <param name="isSimple">true简单实体,false详细实体(含主菜单,套餐明细,套餐换菜)</param>
    public static List<BaseDishView> FindDishList(BaseDishCondition condition, DishKindType dishKind, Boolean isSimple)
    {
        // 按过滤条件 搜索菜品
        List<BiDishInfo> baseDishInfoList = [];
        // A positive DishId takes precedence over scanning: only that one cached dish is
        // considered, and if the cache has none the result is empty at once.
        if (condition != null && condition.DishId > 0)
        {
            BiDishInfo info = DataCache.Instance.GetBaseDishById(condition.DishId);
            if (info == null) return [];
            baseDishInfoList.Add(info);
        }
        else
        {
            // AddRange copies the cached dishes into this local list, so the FindAll and RemoveAll
            // calls further on work on the local list rather than on DataCache.Dishes.
            baseDishInfoList.AddRange(DataCache.Instance.Dishes);
        }
        // Filtering is skipped only when any kind is wanted and there is no condition; a condition
        // still goes through CheckDishCondition even after its DishId picked the dish, so its key
        // can still reject that dish.
        if (dishKind != DishKindType.任意 || condition != null)
        {
            baseDishInfoList = baseDishInfoList.FindAll(A => {
                Boolean aa = true;
                if (dishKind != DishKindType.任意)
                {
                    // A dishKind not named in these cases leaves aa true, so only the keyword
                    // check applies.
                    switch (dishKind)
                    {
                        case DishKindType.套餐:
                            aa = A.IsPackageDish;
                            break;
                        case DishKindType.手撸菜:
                            aa = A.IsNormalDish;
                            break;
                        case DishKindType.多主菜:
                            aa = A.IsMultiMainDish;
                            break;
                        case DishKindType.菜品和多主菜:
                            aa = A.IsNormalDish || A.IsMultiMainDish;
                            break;
                    }
                }
                if (!aa) return aa;
                return aa && CheckDishCondition(condition, A);
            });
        }
        return PacketBaseViews(baseDishInfoList, isSimple);
    }
    private static List<BaseDishView> PacketBaseViews(List<BiDishInfo> baseDishInfoList, Boolean isSimple)
    {
        List<BaseDishView> list = [];
        // Null entries are dropped first; each remaining dish is then replaced by its view from
        // GetDishViewById, and dishes without a view are left out, so the result can be shorter
        // than the input but keeps its order.
        baseDishInfoList.RemoveAll(A => A == null);
        if (baseDishInfoList != null && baseDishInfoList.Count > 0)
        {
            // 组装基本资料列表
            foreach (BiDishInfo info in baseDishInfoList)
            {
                BaseDishView view = new();
                view.Dish = DataCache.Instance.GetDishViewById(info.DishId);
                if (view.Dish == null) continue;
                list.Add(view);
            }
        }
        return list;
    }
    /// <summary>
    /// 根据套餐菜品ID,查询菜品组明细
    /// </summary>
    /// <param name="packageId">查询条件(主菜品ID)</param>
    public static List<BiDishPackageGroupInfo> FindDishPackageGroupByPackageId(Int64 packageId)
    {
        // FindAll returns a new list holding the groups whose MainDishId equals packageId, empty
        // when none match.
        return FindPackageDishGroupList().FindAll(f => f.MainDishId == packageId);
    }
    /// <summary>
    /// 根据套餐菜品ID,查询菜品组明细
    /// </summary>
    /// <param name="packageId">查询条件(主菜品ID)</param>
    public static List<BiDishPackageInfo> FindDishPackageByPackageId(Int64 packageId)
    {
        return FindPackageDishList().FindAll(f => f.MainDishId == packageId);
    }
    /// <summary>
    /// 查询所有套餐主菜品组菜品明细
    /// </summary>
    public static List<BiDishPackageGroupInfo> FindPackageDishGroupList()
    {
            return DataCache.Instance.DishPackageGroups;
    }
    /// <summary>
    /// 查询所有套餐菜品明细
    /// </summary>
    public static List<BiDishPackageInfo> FindPackageDishList()
    {
            return DataCache.Instance.DishPackages;
    }
    /// <summary>
    /// 查询所有套餐菜品换菜明细
    /// </summary>
    public static List<BiDishPackageReplaceInfo> FindDishPackageReplaceList()
    {
            return DataCache.Instance.DishPackageReplaces;
    }
    /// <summary>
    /// 根据查询条件查询基础菜品信息列表
    /// </summary>
    /// <param name="condition">查询条件(菜品名称和菜品编号)，为空则查询所有数据</param>
    /// <param name="isSimple">作用未知</param>
    /// <returns></returns>
    public static List<PackageView> FindPackageList(PackageCondition condition, Boolean isSimple)
    {
        Stopwatch sw = new();
        sw.Restart();
        List<PackageView> packageList = [];
        // 按过滤条件 搜索菜品
        List<BaseDishView> dishListForSearch = FindDishList(condition, DishKindType.套餐, isSimple);
        sw.Stop();
        Int64 time1 = sw.ElapsedMilliseconds;
        // Indexes cached dishes by DishId; when ids repeat, GroupBy with FirstOrDefault keeps the
        // first one.
        Dictionary<Int64, BiDishInfo> dishes = DataCache.Instance.Dishes
            .GroupBy(A => A.DishId).ToDictionary(A => A.Key, A => A.FirstOrDefault());
        Dictionary<Int64, List<BiDishPackageInfo>> listPackages = DishBusiness.FindPackageDishList()
            .GroupBy(A => A.MainDishId).ToDictionary(A => A.Key, A => A.ToList());
        // Unlike the GroupBy-based maps, ToDictionary throws an ArgumentException if two views
        // share a DishId.
        Dictionary<Int64, BaseDishView> baseDishes = DishBusiness.FindDishList(null, DishKindType.任意, isSimple)
            .ToDictionary(A => A.Dish.Dish.DishId, A => A);
        // Keyed by DishPackageId, the same key that PacketBaseViewsWithPackage looks up with each
        // sub-dish row's DishPackageId.
        Dictionary<Int64, List<BiDishPackageReplaceInfo>> replaceDishes = DishBusiness.FindDishPackageReplaceList()
            .GroupBy(A => A.DishPackageId).ToDictionary(A => A.Key, A => A.ToList());
        dishListForSearch.ForEach(A =>
        {
            PackageView info = new();
            info.ApplyThis(A);
            // A multi-main-dish is built from its package groups; any other dish takes its
            // sub-dishes from listPackages, and one with no rows there keeps only the data copied
            // by ApplyThis.
            if (A.Dish.Dish.DishProperty == DishPropertyType.多主菜)
            {
                info.PackageGroupList = PacketBaseViewsWithPackageGroup(A, isSimple, baseDishes, dishes, replaceDishes);
            }
            else if (listPackages.ContainsKey(A.Dish.Dish.DishId))
            {
                List<BiDishPackageInfo> childrenlist = listPackages[A.Dish.Dish.DishId];
                if (childrenlist != null && childrenlist.Count > 0)
                {
                    childrenlist = childrenlist.OrderBy(A => A.SubDishFixNum).ToList();
                    // The same sorted rows feed both overloads: the five-argument one keeps IsMust
                    // 1 rows with their replacements, the four-argument one keeps IsMust 0 rows,
                    // and a row with any other IsMust value lands in neither list.
                    info.MustPackageDishList = PacketBaseViewsWithPackage(dishes, baseDishes, childrenlist, replaceDishes, isSimple);
                    info.NotMustPackageDishList = PacketBaseViewsWithPackage(dishes, baseDishes, childrenlist, isSimple);
                }
            }
            packageList.Add(info);
        });
        sw.Stop();
        Int64 time2 = sw.ElapsedMilliseconds;
        return packageList;
    }
    /// <summary>
    /// 根据主菜品ID,查询该主菜品对应的基础菜品列表
    /// </summary>
    /// <param name="A">多主菜菜品</param>
    /// <param name="isSimple">是否简单实体</param>
    /// <param name="baseDishes">菜品字典</param>
    /// <param name="dishes">基础菜品字典</param>
    /// <param name="replaceDishes">换菜字典</param>
    private static List<PackageGroupDishView> PacketBaseViewsWithPackageGroup(BaseDishView A, Boolean isSimple, Dictionary<Int64, BaseDishView> baseDishes, Dictionary<Int64, BiDishInfo> dishes, Dictionary<Int64, List<BiDishPackageReplaceInfo>> replaceDishes)
    {
        List<PackageGroupDishView> list = [];
        // Null input or a dish that is not a multi-main-dish gives an empty list.
        if (A == null || A.Dish == null || A.Dish.Dish.DishProperty != DishPropertyType.多主菜) return list;
        // 当该菜品是套餐
        List<BiDishPackageGroupInfo> package = FindDishPackageGroupByPackageId(A.Dish.Dish.DishId);
        if (package == null || package.Count == 0) return list;
        package = package.OrderBy(A => A.SortIndex).ToList();
        // 找到该多主菜所有的从菜品
        List<BiDishPackageInfo> packageDishList = FindDishPackageByPackageId(A.Dish.Dish.DishId);
        package.ForEach(A => {
            // Each group, taken in SortIndex order, gets the sub-dish rows whose PackageGroupId
            // equals its DishPackageGroupId.
            List<BiDishPackageInfo> arr = packageDishList.FindAll(f => f.PackageGroupId == A.DishPackageGroupId);
            // Replacements are offered only when the group's IsEnableReplaceDish is 1; otherwise
            // an empty dictionary is passed, every TryGetValue lookup misses, and the required
            // dishes get empty replacement lists.
            list.Add(new(){ 
                PackageGroup = A,
                PackageGroupMustDishList = PacketBaseViewsWithPackage(dishes, baseDishes, arr, A.IsEnableReplaceDish == 1 ? replaceDishes : new(), isSimple),
                PackageGroupNotMustDishList = PacketBaseViewsWithPackage(dishes, baseDishes, arr, isSimple)
            });
        });
        return list;
    }
    /// <summary>
    /// 根据基础菜品字典，菜品字典，套餐列表，换菜列表，查询套餐菜品列表(包含换菜数据)
    /// </summary>
    /// <param name="dishes">基础菜品字典</param>
    /// <param name="baseDishes">菜品字典</param>
    /// <param name="packages">从菜品列表</param>
    /// <param name="replaceDishes">换菜列表</param>
    /// <param name="isSimple"></param>
    /// <returns></returns>
    private static List<PackageDishView> PacketBaseViewsWithPackage(Dictionary<Int64, BiDishInfo> dishes, Dictionary<Int64, BaseDishView> baseDishes, List<BiDishPackageInfo> packages, Dictionary<Int64, List<BiDishPackageReplaceInfo>> replaceDishes, Boolean isSimple)
    {
        List<PackageDishView> list = [];
        if (packages == null || packages.Count == 0) return list;
        // Keeps required rows whose SubDishId is in dishes; because OrderBy is stable, this
        // SubDishFixNum order survives only for rows that tie on both keys of the final sort.
        packages.OrderBy(A => A.SubDishFixNum).Where(A => A.IsMust == 1 && dishes.ContainsKey(A.SubDishId)).ToList().ForEach(A => {
            PackageDishView info = new() { PackageDish = A };
            // A sub-dish with no view in baseDishes is dropped here without any log entry.
            if (!baseDishes.Keys.Contains(A.SubDishId)) return;
            info.ApplyThis(baseDishes[A.SubDishId]);
            info.ReplacePackageDishList = [];
            List<BiDishPackageReplaceInfo> replaces = [];
            // TryGetValue overwrites replaces; when the row has no replacement rows nothing is
            // added and the list stays empty.
            if (replaceDishes.TryGetValue(A.DishPackageId, out replaces))
            {
                replaces.OrderBy(A => A.SortIndex).ToList().ForEach(A =>
                {
                    ReplacePackageDishView replaceInfo = new() { ReplacePackageDish = A };
                    if (!baseDishes.TryGetValue(A.ReplaceDishId, out BaseDishView view))
                    {
                        // Only this replacement is skipped; the row's other replacements are still
                        // added.
                        LogUtil.Error($"菜品ID:{A.ReplaceDishId}不存在，可能导致套餐子菜品少菜，请检查方案或者重新同步！");
                        return;
                    }
                    replaceInfo.ApplyThis(view);
                    info.ReplacePackageDishList.Add(replaceInfo);
                });
            }
            // Replacements end up ordered by SortIndex, then DishSerial: two with SortIndex 1 and
            // serials "B02" and "B01" come out as B01, B02.
            info.ReplacePackageDishList = info.ReplacePackageDishList.Where(A => A.Dish != null).OrderBy(A => A.ReplacePackageDish.SortIndex).ThenBy(A => A.Dish.Dish.DishSerial).ToList();
            list.Add(info);
        });
        // Orders the required dishes by their package row's SortIndex, then by dish serial,
        // regardless of the SubDishFixNum order they were built in.
        list = list.OrderBy(A => A.PackageDish.SortIndex).ThenBy(A => A.Dish.Dish.DishSerial).ToList();
        return list;
    }
    /// <summary>
    /// 根据基础菜品字典，菜品字典，套餐列表，查询套餐菜品列表
    /// </summary>
    /// <param name="dishes">基础菜品字典</param>
    /// <param name="baseDishes">菜品字典</param>
    /// <param name="packages">从菜品列表</param>
    /// <param name="isSimple"></param>
    /// <returns></returns>
    private static List<PackageDishView> PacketBaseViewsWithPackage(Dictionary<Int64, BiDishInfo> dishes, Dictionary<Int64, BaseDishView> baseDishes, List<BiDishPackageInfo> packages, Boolean isSimple)
    {
        List<PackageDishView> list = [];
        if (packages == null || packages.Count == 0) return list;
        // Optional rows are those with IsMust 0 whose SubDishId is in dishes, taken in SortIndex
        // order.
        packages.OrderBy(A => A.SortIndex).Where(A => A.IsMust == 0 && dishes.ContainsKey(A.SubDishId)).ToList().ForEach(A => {
            PackageDishView info = new(){ PackageDish = A };
            // A SubDishId present in dishes but absent from baseDishes is skipped here, as in the
            // required-dish overload.
            if (!baseDishes.ContainsKey(A.SubDishId)) return;
            info.ApplyThis(baseDishes[A.SubDishId]);
            // Only views whose Dish is non-null after ApplyThis are added, which the sort below
            // relies on because it reads Dish.Dish.DishSerial.
            if (info.Dish != null)
            {
                list.Add(info);
            }
        });
        // Same ordering as the required list: SortIndex first, then dish serial for ties.
        list = list.OrderBy(A => A.PackageDish.SortIndex).ThenBy(A => A.Dish.Dish.DishSerial).ToList();
        return list;
    }
}
