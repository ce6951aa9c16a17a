/*
 * Describes a set-meal dish with its required sub-dishes, optional sub-dishes and grouped
 * sub-dishes. Read-only properties flatten all of these into one list. Two further lists are
 * projected from that flattened list: the set-meal detail records, and the replacement records
 * behind each sub-dish's replacement options. The list properties start as empty lists, but null
 * assignments are tolerated when flattening.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 套餐视图：套餐菜品及其必选、可选、分组子菜品
    /// </summary>
    [Serializable]
    public class PackageView : DishView
    {
        /// <summary>
        /// 分组套餐的分组
        /// </summary>
        public List<PackageGroupDishView> PackageGroupList { get; set; } = new List<PackageGroupDishView>();

        /// <summary>
        /// 必选子菜品
        /// </summary>
        public List<PackageDishView> MustPackageDishList { get; set; } = new List<PackageDishView>();

        /// <summary>
        /// 可选子菜品
        /// </summary>
        public List<PackageDishView> NotMustPackageDishList { get; set; } = new List<PackageDishView>();

        /// <summary>
        /// 全部子菜品（必选、可选及各分组中的子菜品）
        /// </summary>
        public List<PackageDishView> PackageDishList
        {
            // Builds a new list on every read, so changes to the returned list never reach the
            // source lists. The order is required sub-dishes, then optional sub-dishes, then each
            // group's required and optional sub-dishes in group order.
            get
            {
                var list = new List<PackageDishView>();
                if (MustPackageDishList != null)
                {
                    list.AddRange(MustPackageDishList);
                }
                if (NotMustPackageDishList != null)
                {
                    list.AddRange(NotMustPackageDishList);
                }
                if (PackageGroupList != null)
                {
                    PackageGroupList.ForEach(g =>
                    {
                        // A group whose sub-dish list is null adds nothing instead of failing in
                        // AddRange.
                        list.AddRange(g.PackageGroupMustDishList ?? new List<PackageDishView>());
                        list.AddRange(g.PackageGroupNotMustDishList ?? new List<PackageDishView>());
                    });
                }
                return list;
            }
        }

        /// <summary>
        /// 全部子菜品的套餐明细
        /// </summary>
        public List<DishPackageInfo> DishPackageList
        {
            // Re-flattens on each read and skips sub-dishes that have no detail record.
            get { return PackageDishList.Where(p => p.PackageDish != null).Select(p => p.PackageDish).ToList(); }
        }

        /// <summary>
        /// 全部子菜品的替换菜品
        /// </summary>
        public List<DishPackageReplaceInfo> DishPackageReplaceList
        {
            get
            {
                // Flattens every sub-dish's replacement options into one list of replacement
                // records. Null option lists and options with no record are skipped.
                return PackageDishList.Where(p => p.ReplacePackageDishList != null)
                    .SelectMany(p => p.ReplacePackageDishList)
                    .Where(r => r.ReplacePackageDish != null)
                    .Select(r => r.ReplacePackageDish).ToList();
            }
        }
    }
}
