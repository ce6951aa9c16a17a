/*
 * Builds the cached time-menu view models for the store. Each time menu with StatusCode 1 and
 * IsEnable 1 becomes one model, holding a copied MenuModel and the MenuDishModel copies of its
 * detail rows, matched on DishTimeMenuId.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 当前门店启用中的时段菜视图模型
    /// </summary>
    public class DishTimeMenuVModelCache : BaseDefaultTableCache<DishTimeMenuVModel>
    {
        /// <summary>
        /// 加载当前门店启用中的时段菜视图模型
        /// </summary>
        /// <returns></returns>
        protected override List<DishTimeMenuVModel> QueryFromDb()
        {
            var publishedTimeMenuInfos = DataCache.Instance.TimeMenus;
            var publishedTimeMenuDetailInfos = DataCache.Instance.TimeMenuDetails;
            // If either source list is null or empty the result is null, not an empty list, so no
            // model is built even when menus exist without details.
            if (publishedTimeMenuInfos.IsNullOrEmpty() || publishedTimeMenuDetailInfos.IsNullOrEmpty())
            {
                return null;
            }
            return publishedTimeMenuInfos.Where(b => b.StatusCode == 1
            && b.IsEnable == 1).Select(b => new DishTimeMenuVModel()
            {
                Menu = ObjectCopyUtil.CopyFrom<BmDishTimeMenuPublishedInfo, MenuModel>(b),
                Dishes = publishedTimeMenuDetailInfos.Where(z => z.DishTimeMenuId.Equals(b.DishTimeMenuId))
                .Select(z => ObjectCopyUtil.CopyFrom<BmDishTimeMenuDetailPublishedInfo, MenuDishModel>(z)).ToList()
            }).ToList();
        }
    }
}
