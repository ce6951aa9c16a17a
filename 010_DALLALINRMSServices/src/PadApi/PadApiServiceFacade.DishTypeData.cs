/*
 * Builds the dish-type data the pad client reads: how much of each crossed dish can still be
 * returned, summed per category and per parent category, the parent/child category tree with
 * comma-joined cooking-method ids, a flat dish list with image paths and cooking ids, a
 * settings-driven dish sort, and a price lookup by table type and portion. The methods read from
 * the business singletons (OrderBiz, DishBiz, DishCategoryBiz, DishPracticeBiz) and shape the
 * results into anonymous objects or view models. GetDishTypeData calls GetSubDishTypeByDishTypeId,
 * which feeds GetDishCookingList. No state is kept between calls, so each call reads the data
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

using Evt.Framework.Common;

using Newtonsoft.Json;

using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Utils;
using DALLALIN.RMS.BusinessLogicCommon.Models;

using RabbitMQ.Client;
using RabbitMQ.Client.Exceptions;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Exceptions;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// 获取退菜信息。
        /// </summary>
        /// <param name="query">查询参数</param>
        /// <returns>退菜信息</returns>
        public object GetDishTypeTakeUpData(OrderIdQueryModel query)
        {
            // 退菜信息
            List<OrderDishInfo> dish = OrderBiz.Instance.GetOrderDishByOrderId(query.DiningOrderId);
            // Keeps only lines that are not themselves return records, still have a quantity left
            // and are in Crossed status. For example, DishNum 3 with DishReturnCount 1 leaves 2,
            // so the line is kept; 2 and 2 leaves 0, so it is dropped.
            dish = dish.FindAll(o => o.ReturnOrderDishId <= 0 && o.DishNum - o.DishReturnCount > 0 && o.OrderDishStatus == (int)OrderDishStatusType.Crossed);

            //添加menutype信息
            dish.ForEach(o => o.DishTypeId = DishBiz.Instance.GetDish(o.DishId)?.DishTypeId ?? 0);


            // 其他(退单）
            List<object> typeTakeOutList = new List<object>();
            // 菜品
            List<object> dishTakeOutList = new List<object>();

            // 菜品类别信息
            List<DishTypeInfo> typeList = DishCategoryBiz.Instance.FindDishTypesList();

            // 菜品类别退菜信息：key:类别Id，value:退菜数量
            var dishCategoryTakeUpDict = dish
                .GroupBy(k => k.DishTypeId)
                .ToDictionary(k => k.Key, v => new
                {
                    TypeId = v.Key,
                    Num = v.Sum(o => o.DishNum - o.DishReturnCount)
                });
            // 添加类别信息
            foreach (int item in dishCategoryTakeUpDict.Keys)
            {
                // Categories missing from typeList are skipped. This includes DishTypeId 0, set
                // above when GetDish found no dish, unless a type with id 0 exists.
                DishTypeInfo info = typeList.Find(o => o.DishTypeId == item);
                if (info != null)
                {
                    // The property name Num comes from the member access, so the serialized fields
                    // are TypeName, Num and Key.
                    typeTakeOutList.Add(new
                    {
                        TypeName = info.DishTypeName,
                        dishCategoryTakeUpDict[item].Num, //退菜数量
                        Key = item
                    });
                }
            }

            // 父类别退菜信息:key:父类别Id，value:退菜数量
            var dishTypeTakeUpDict = (from d in dish
                                      from st in typeList
                                      from bt in typeList
                                      where d.DishTypeId == st.DishTypeId && bt.DishTypeId == st.ParentId //找到dish中匹配typeList的子类别，再查对应父类
                                      select new
                                      {
                                          // The triple join pairs each dish with its own type and
                                          // then with that type's parent. A dish whose type has no
                                          // parent in typeList adds nothing here. Example:
                                          // remaining 2 in subcategory 11 and 3 in subcategory 12,
                                          // both under parent 1, give parent 1 a total of 5.
                                          TypeId = bt.DishTypeId,
                                          Num = d.DishNum - d.DishReturnCount
                                      })
                          .GroupBy(g => g.TypeId)
                          .ToDictionary(k => k.Key, v => v.Sum(o => o.Num));

            // 添加父类别信息
            foreach (int item in dishTypeTakeUpDict.Keys)
            {
                // Parent totals end up in dishTakeOutList, while direct-category totals went into
                // typeTakeOutList above.
                DishTypeInfo info = typeList.Find(o => o.DishTypeId == item);
                if (info != null)
                {

                    dishTakeOutList.Add(new
                    {
                        TypeName = info.DishTypeName,
                        Num = dishTypeTakeUpDict[item],
                        Key = item
                    });
                }
            }
            // The serialized property names are the local variable names dishTakeOutList and
            // typeTakeOutList.
            return new
            {
                dishTakeOutList,
                typeTakeOutList
            };
        }

        /// <summary>
        /// Joins ids with commas, e.g. [3, 7] becomes "3,7"; an empty list gives an empty string.
        /// </summary>
        private string GetDishCookingList(List<int> dishTypeCookingList)
        {
            return string.Join(",", dishTypeCookingList);
        }
        private string GetDishCookingList(List<DishCookieMappingInfo> dishCookingList)
        {
            // Collects DishCookieId in list order, so the joined string keeps the mapping order,
            // duplicates included.
            List<int> list = new List<int>();
            foreach (DishCookieMappingInfo item in dishCookingList)
            {
                list.Add(item.DishCookieId);
            }
            return string.Join(",", list);
        }

        /// <summary>
        /// 根据设置排序。
        /// </summary>
        /// <param name="dish">菜品数据</param>
        private void SortDish(List<ApiDishViewModel> dish)
        {
            // The settings are read once before sorting, so every comparison in one Sort call uses
            // the same key and direction.
            IpadConfigKeyValueCollect config = new IpadConfigKeyValueCollect();
            string ipadDishSortBy = config["ipad_dish_sort_by"];
            string ipadDishSortDirection = config["ipad_dish_sort_Direction"];
            dish.Sort((d1, d2) =>
            {
                // Null entries sort ahead of all non-null dishes, whatever the direction setting.
                if (d1 == null && d2 == null)
                {
                    return 0;
                }
                if (d1 == null)
                {
                    return -1;
                }
                if (d2 == null)
                {
                    return 1;
                }

                // If ipad_dish_sort_by has any value other than "1" to "4", every pair compares
                // equal, and List.Sort, which is not stable, leaves no defined order.
                int n = 0;
                switch (ipadDishSortBy)
                {
                    // 默认
                    case "1":
                        // Comparing d2 to d1 puts the newest CreatedOn first. Direction "1"
                        // negates the result, giving oldest first.
                        n = d2.CreatedOn.CompareTo(d1.CreatedOn);
                        if (ipadDishSortDirection == "1")
                        {
                            n = n * -1;
                        }
                        break;
                    // 销售价
                    case "2":
                        // Falls back to the first portion when none is marked default; a dish with
                        // no portions has no price and sorts after dishes that have one.
                        ApiDishPortionsViewModel p1 = d1.Portions.Find(p => p.IsDefault == 1);
                        ApiDishPortionsViewModel p2 = d2.Portions.Find(p => p.IsDefault == 1);
                        if (p1 == null && d1.Portions.Count > 0)
                        {
                            p1 = d1.Portions[0];
                        }

                        if (p2 == null && d2.Portions.Count > 0)
                        {
                            p2 = d2.Portions[0];
                        }

                        if (p1 == null || p2 == null)
                        {
                            // false sorts before true, so a dish without any portion compares
                            // greater and goes after priced dishes. This runs before the direction
                            // flip, so the setting does not move those dishes.
                            n = (p1 == null).CompareTo(p2 == null);
                            break;
                        }

                        var p1Price = p1.Price;
                        var p2Price = p2.Price;

                        // A dish flagged as special price is compared by its portion's LastPrice
                        // instead of Price.
                        if (d1.IsSpecialPrice == 1 && d1.Portions.Count > 0)
                        {
                            p1Price = p1.LastPrice;
                        }

                        if (d2.IsSpecialPrice == 1 && d2.Portions.Count > 0)
                        {
                            p2Price = p2.LastPrice;
                        }

                        // The default is highest price first: prices 10 and 20 put the 20 dish
                        // first, and direction "1" gives 10 first.
                        n = p2Price.CompareTo(p1Price);
                        if (ipadDishSortDirection == "1")
                        {
                            n = n * -1;
                        }
                        break;
                    // 自定义
                    case "3":
                        // DishSerial uses the same pattern: descending by default, ascending when
                        // direction is "1".
                        n = d2.DishSerial.CompareTo(d1.DishSerial);
                        if (ipadDishSortDirection == "1")
                        {
                            n = n * -1;
                        }
                        break;
                    // 排序
                    case "4":
                        // SortIndex also sorts descending by default and ascending when direction
                        // is "1".
                        n = d2.SortIndex.CompareTo(d1.SortIndex);
                        if (ipadDishSortDirection == "1")
                        {
                            n = n * -1;
                        }
                        break;
                }
                return n;
            });
        }

        private IList<ApiAllDishInfoViewModel.DishTypeModel> GetDishTypeData(List<DishTypeInfo> dishType,
                                                                             List<ApiDishViewModel> dish)
        {
            // The inner join keeps only types with id > 0 that have at least one dish and takes
            // their ParentId values without duplicates. Joining those ids back to dishType drops
            // any parent id missing from the list, then orders the parents by SortOrder.
            return (from d in
                   (
                       from dt in (from dt in dishType
                                   join d in dish on
                                       dt.DishTypeId equals d.DishTypeId
                                   let a = new
                                   {
                                       dt,
                                       d
                                   }
                                   where a.dt.DishTypeId > 0
                                   select new
                                   {
                                       a.dt,
                                       a.d
                                   } into a
                                   orderby a.dt.SortOrder
                                   select new
                                   {
                                       // Only the parent id survives here, so the earlier orderby
                                       // on the child SortOrder does not decide the final order;
                                       // the later orderby on the parent does.
                                       DishTypeId = a.dt.ParentId
                                   }).Distinct()
                       join d in dishType on dt.DishTypeId equals d.DishTypeId
                       orderby d.SortOrder
                       select new
                       {
                           d.DishTypeId,
                           d.DishTypeName
                       })
                    select new ApiAllDishInfoViewModel.DishTypeModel
                    {
                        // Each parent lists all of its child types from dishType, including
                        // children with no dishes in the dish list.
                        DishTypeId = d.DishTypeId,
                        DishTypeName = d.DishTypeName,
                        SubDishType = GetSubDishTypeByDishTypeId(d.DishTypeId, dishType)
                    }
                   ).ToList();
        }
        /// <summary>
        /// 根据菜品类别获取子类别数据集合
        /// </summary>
        /// <param name="dishTypeId"></param>
        /// <param name="dishTypes"></param>
        /// <returns></returns>
        private IList<ApiAllDishInfoViewModel.SubDishType> GetSubDishTypeByDishTypeId(int dishTypeId, List<DishTypeInfo> dishTypes)
        {
            // A parent with no children gets an empty SubDishType list.
            List<DishTypeInfo> dishCategories = dishTypes.FindAll(dt => dt.ParentId == dishTypeId);
            // The mapping is fetched and grouped on every call, which means once for each parent
            // type that GetDishTypeData returns.
            var dishCookieMappings = DishPracticeBiz.Instance.FindDishTypeCookieMapping();
            //菜品类别分组
            var cookieGroup = dishCookieMappings.GroupBy(g => g.DishTypeId)
                .ToDictionary(k => k.Key, v => v.Select(t => t.DishCookieId).ToList());
            // Children come in SortOrder. DishCookings is the comma-joined cookie ids for the
            // child type, or an empty string when the type has no mapping.
            return (from d in dishCategories.OrderBy(d => d.SortOrder)
                    select new ApiAllDishInfoViewModel.SubDishType
                    {
                        DishTypeId = d.DishTypeId,
                        DishTypeName = d.DishTypeName,

                        DishCookings =
                        cookieGroup.ContainsKey(d.DishTypeId) ? GetDishCookingList(cookieGroup[d.DishTypeId]) : string.Empty
                    }).ToList();
        }

        /// <summary>
        /// 新版获取菜品基础数据。
        /// </summary>
        /// <param name="dishType">菜品类别数据</param>
        /// <param name="dish">菜品数据</param>
        /// <returns>菜品基础数据</returns>
        private object GetDishListBasicData(List<DishTypeInfo> dishType, List<ApiDishViewModel> dish)
        {
            // Key:食品ID，Value:菜品口味列表
            var cookies = DishPracticeBiz.Instance.FindDishCookieMappingInfo()
                .GroupBy(k => k.DishId)
                .ToDictionary(k => k.Key, v => v.ToList());

            // A dish is kept only when its DishTypeId matches an entry in dishType. It appears
            // once for each matching entry, so duplicate type ids would repeat the dish.
            return (from d in (from d in dish
                               from dt in dishType
                               where d.DishTypeId == dt.DishTypeId
                               select new
                               {
                                   d,
                                   dt
                               })
                    select new
                    {
                        // DishName2 turns null into an empty string. Three image sizes are
                        // resolved per dish. DishCookings is the comma-joined cookie ids for the
                        // dish, or an empty string when the dish has no mapping.
                        d.d.DishId,
                        d.d.DishTypeId,
                        d.dt.ParentId,
                        d.d.DishName,
                        DishName2 = d.d.DishName2 ?? string.Empty,
                        DishImage = GetDishImagePath(d.d.DishId, ImageType.Big),
                        DishImageMid = GetDishImagePath(d.d.DishId, ImageType.Mid),
                        DishImageSmall = GetDishImagePath(d.d.DishId, ImageType.Small),
                        d.d.DishSerial,
                        d.d.DishSpell,
                        d.d.IsConfirmWeight,
                        d.d.IsSpecial,
                        d.d.IsTemporary,
                        d.d.IsRandomPrice,
                        d.d.IsSingleOrder,
                        d.d.IsPackage,
                        DishCookings = GetDishCookingList(cookies.ContainsKey(d.d.DishId) ? cookies[d.d.DishId] : new List<DishCookieMappingInfo>()),
                        d.d.DishSummary,
                        d.d.IsModifyNum,
                    }).ToList();
        }

        //得到配置加价方案要返回的价格信息
        public decimal GetBaoFangPrice(int dishId, int diningTableTypeId, int dishPortionsId, MemberCardViewModel cardInfo)
        {
            // Looks up the price rows for the current time, the member card, the table type and
            // the dish.
            List<DishPriceModel> dishPriceView = OrderBiz.Instance.FindDishPriceViewList(RMSDateTime.Now, cardInfo, diningTableTypeId, dishId);
            // The price is used only when the lookup returns exactly one row; no rows or several
            // rows fall through to zero.
            if (dishPriceView != null
                && dishPriceView.Count == 1)
            {
                // Selects the unit for the requested portion. If that portion is not among the
                // units, the method also returns zero.
                var unit = dishPriceView[0].Units.Find(o => o.PortionsId == dishPortionsId);
                if (unit != null)
                {
                    return unit.CurrentPrice.CurrentPrice;
                }
            }
            // A zero result can mean that no price matched as well as a real zero price; the
            // return value alone does not tell the two apart.
            return 0.00m;
        }



    }
}
