/*
 * Builds store-side dish views and prepares dish edits for saving. Every public lookup funnels
 * into one filtering overload, which loads one dish by ID or all dishes, filters them by kind and
 * keyword, and hands them to the private builder. The builder joins each dish with its category,
 * parent category and portion mappings. Edits go through Check, then FullFillAddDish or
 * FullFillModifyDish. Both fill-in methods stamp audit fields from ServiceContext.Current.User and
 * renumber the portion sort order.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using Newtonsoft.Json;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using System.Linq;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DishKind = DALLALIN.RMS.DTO.DishKindType;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business
{
    public class BaseDishBiz : BaseBiz
    {
        /// <summary>
        /// 处理商品记录列表
        /// </summary>
        private List<BaseDishView> FindDishList(List<DishInfo> dishList, bool isSimple)
        {
            var retList = new List<BaseDishView>();
            dishList.RemoveAll(o => o == null);
            if (dishList != null && dishList.Count > 0)
            {
                // Portions, mappings and categories are each loaded once per call and shared by
                // every dish in the loop, not fetched per dish.
                var portionsList = DishDealBiz.Instance.FindDishPortionsList();
                var mappingDic = DishBiz.Instance.FindDishPortionsMappingList()
               .GroupBy(g => g.DishId)
               .ToDictionary(k => k.Key, v => v.ToList());

                // ToDictionary throws if two categories share a DishTypeId.
                var dishTypeDic = DishCategoryBiz.Instance.FindDishTypesList()
                    .ToDictionary(k => k.DishTypeId, v => v);

                foreach (var dish in dishList)
                {
                    var dishView = new BaseDishView();
                    dishView.Dish = dish;

                    if (dishTypeDic.ContainsKey(dish.DishTypeId))
                    {
                        var dishCategory = dishTypeDic[dish.DishTypeId];
                        if (dishCategory != null)
                        {
                            dishView.DishCategory = dishCategory;

                            DishTypeInfo parentCategory = null;
                            // A ParentId of 0 or less means a top-level category, and
                            // ParentDishCategory stays null. A positive ParentId that cannot be
                            // resolved skips the dish entirely.
                            if (dishCategory.ParentId > 0)
                            {
                                if (!dishTypeDic.ContainsKey(dishCategory.ParentId))
                                {
                                    continue;
                                }
                                parentCategory = dishTypeDic[dishCategory.ParentId];
                                if (parentCategory == null)
                                {
                                    continue;
                                }
                            }

                            dishView.ParentDishCategory = parentCategory;

                            if (mappingDic.ContainsKey(dish.DishId))
                            {
                                var dishMapping = mappingDic[dish.DishId];
                                dishView.DishExtendedList = dishMapping;
                                // The join keeps the order of the global portion list and yields
                                // one portion per matching mapping row.
                                dishView.PortionsList = portionsList.Join(dishMapping, p => p.DishPortionsId, e => e.DishPortionsId, (p, e) => p).ToList();
                                var defaultPortion = dishView.DefaultPortion;
                                // If DefaultPortion is found in the list, it is moved to index 0,
                                // so consumers can treat the first portion as the default.
                                if (dishView.PortionsList.Remove(defaultPortion))
                                {
                                    dishView.PortionsList.Insert(0, defaultPortion);
                                }
                                retList.Add(dishView);
                            }
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// 查询基础商品列表（门店）
        /// </summary>
        public virtual List<BaseDishView> FindDishList(bool isSimple)
        {
            return FindDishList(DishKind.All, isSimple);
        }

        /// <summary>
        /// 查询基础商品列表（门店）
        /// </summary>
        public virtual List<BaseDishView> FindDishList(BaseDishCondition condition, bool isSimple)
        {
            return FindDishList(condition, DishKind.All, isSimple);
        }

        /// <summary>
        /// 获取商品（门店）
        /// </summary>
        /// <param name="dishId">商品ID</param>
        public virtual BaseDishView GetDish(int dishId, bool isSimple)
        {
            // Non-positive IDs return null without querying. A positive ID goes through the DishId
            // branch of the filtering overload, so the list holds at most one view.
            if (dishId <= 0)
            {
                return null;
            }
            var condition = new BaseDishCondition();
            condition.DishId = dishId;
            var list = FindDishList(condition, isSimple);
            if (list != null && list.Count > 0)
                return list[0];
            return null;
        }

        /// <summary>
        /// 查询基础商品列表（门店）
        /// </summary>
        public virtual List<BaseDishView> FindDishList(DishKind dishKind, bool isSimple)
        {
            return FindDishList(null, dishKind, isSimple);
        }

        /// <summary>
        /// 查询基础商品列表（门店）
        /// </summary>
        /// <param name="condition">查询条件</param>
        public virtual List<BaseDishView> FindDishList(BaseDishCondition condition, DishKind dishKind, bool isSimple)
        {
            var dishList = new List<DishInfo>();
            // A positive DishId fetches just that dish. A missing dish returns an empty list at
            // once, before any filtering or view building.
            if (condition != null && condition.DishId > 0)
            {
                var dish = DishBiz.Instance.GetDish(condition.DishId);
                if (dish == null)
                {
                    return new List<BaseDishView>();
                }
                dishList.Add(dish);
            }
            else
            {
                dishList.AddRange(DishBiz.Instance.FindAllDishList());
            }

            // Filtering runs only when a kind other than All is requested or a condition is given.
            // Otherwise every loaded dish goes straight to view building.
            if (dishKind != DishKind.All || condition != null)
            {
                dishList = dishList.FindAll(o =>
                {
                    //处理商品状态
                    bool flag = true;
                    if (dishKind != DishKind.All)
                    {
                        switch (dishKind)
                        {
                            // Package means PackageCategory is above 0. Pure means a non-package
                            // dish whose DishProperty is Common. Multi means a non-package dish
                            // with any other property.
                            case DishKind.Package:
                                {
                                    flag = o.PackageCategory > 0;
                                    break;
                                }
                            case DishKind.Pure:
                                {
                                    flag = o.PackageCategory == 0 && o.DishProperty == (int)DishPropertyType.Common;
                                    break;
                                }
                            case DishKind.Multi:
                                {
                                    flag = o.PackageCategory == 0 && o.DishProperty != (int)DishPropertyType.Common;
                                    break;
                                }
                            case DishKind.Normal:
                                // Both halves require PackageCategory == 0 and together cover
                                // every DishProperty value, so Normal keeps exactly the
                                // non-package dishes.
                                flag = (o.PackageCategory == 0 && o.DishProperty == (int)DishPropertyType.Common) || (o.PackageCategory == 0 && o.DishProperty != (int)DishPropertyType.Common);
                                break;
                            default:
                                break;
                        }
                    }

                    if (!flag)
                    {
                        return flag;
                    }

                    // Any other kind value leaves flag true, so only the keyword test applies to
                    // it.
                    return flag && IsMathDishCondition(condition, o);
                });
            }

            return FindDishList(dishList, isSimple);
        }

        /// <summary>
        /// 判断菜品是否符合条件
        /// </summary>
        protected virtual bool IsMathDishCondition(BaseDishCondition condition, DishInfo dish)
        {
            bool isMatch = false;
            // A null condition, KeyType None, or a blank Key all count as a match. The keyword
            // only narrows the result when all three are present.
            if (condition != null && condition.KeyType != DishKeyType.None && !string.IsNullOrWhiteSpace(condition.Key))
            {
                // Key and fields are lowercased before substring search, so matching ignores case.
                // For example, key "Ch" matches the name "chicken".
                var key = condition.Key.ToLower();
                // KeyType is tested as bit flags, and any set flag whose field contains the key
                // makes a match. With Name and Code set, a hit in either the name or the spell
                // code is enough.
                if ((condition.KeyType & DishKeyType.Name) == DishKeyType.Name)
                {
                    isMatch = isMatch || dish.DishName.ToLower().IndexOf(key) >= 0;
                }
                if ((condition.KeyType & DishKeyType.Serial) == DishKeyType.Serial)
                {
                    // DishSerial is null-checked because it may be absent. DishName and DishSpell
                    // are read directly.
                    isMatch = isMatch || (dish.DishSerial != null && dish.DishSerial.ToLower().IndexOf(key) >= 0);
                }
                if ((condition.KeyType & DishKeyType.Code) == DishKeyType.Code)
                {
                    isMatch = isMatch || dish.DishSpell.ToLower().IndexOf(key) >= 0;
                }
            }
            else
            {
                isMatch = true;
            }

            return isMatch;
        }

        /// <summary>
        /// 检查添加或修改资料
        /// </summary>
        public void Check(BaseDishView dishView, BaseDishView existsDishView)
        {
            // Validations run in order and the first failure throws a BusinessException, so
            // callers see only one message per attempt.
            if (dishView == null || dishView.Dish == null || dishView.PortionsList == null || dishView.PortionsList.Count == 0 || dishView.DishExtendedList == null || dishView.DishExtendedList.Count == 0)
            {
                throw new BusinessException("数据不完整！");
            }
            if (string.IsNullOrWhiteSpace(dishView.Dish.DishName))
            {
                throw new BusinessException("名称不能为空！");
            }
            if (string.IsNullOrWhiteSpace(dishView.Dish.DishSpell))
            {
                throw new BusinessException("助记码不能为空！");
            }
            if (dishView.Dish.DishTypeId <= 0)
            {
                throw new BusinessException("类型不能为空！");
            }
            if (dishView.PortionsList == null || dishView.PortionsList.Count == 0 || dishView.PortionsList.Exists(o => o.DishPortionsId <= 0) || dishView.DishExtendedList == null || dishView.DishExtendedList.Count == 0 || dishView.DishExtendedList.Exists(o => o.DishPortionsId <= 0))
            {
                throw new BusinessException("单位不能为空！");
            }

            // Exactly which mapping is the default is not enforced here, only that at least one
            // row has IsDefault == 1.
            var defaultPortion = dishView.DishExtendedList.Find(o => o.IsDefault == 1);
            if (defaultPortion == null)
            {
                throw new BusinessException("默认单位不能为空！");
            }

            if (dishView.DishExtendedList.Count > 1)
            {
                // Grouping by DishPortionsId finds a portion mapped twice. For example, IDs 3, 5,
                // 3 produce a group of count 2 and throw.
                if (dishView.DishExtendedList.GroupBy(o => o.DishPortionsId).ToList().Exists(o => o.Count() > 1))
                {
                    throw new BusinessException("单位不能重复！");
                }
            }

            // Zero prices pass. Only a negative value in any of the six price fields is rejected.
            if (dishView.DishExtendedList == null || dishView.DishExtendedList.Count == 0 || dishView.DishExtendedList.Exists(o => o.Price < 0 || o.Price1 < 0 || o.Price2 < 0 || o.VipPrice < 0 || o.VipPrice1 < 0 || o.VipPrice2 < 0))
            {
                throw new BusinessException("价格不能为空！");
            }

            var dishs = DishBiz.Instance.FindAllDishList();

            // The dish's own DishId is excluded from both uniqueness tests, so a modified dish may
            // keep its current name and serial. Name comparison is exact and case-sensitive.
            if (dishs.Exists(o => o.DishId != dishView.Dish.DishId && o.DishName == dishView.Dish.DishName))
            {
                throw new BusinessException("名称已存在！");
            }
            // An empty or null serial skips the serial uniqueness test, so any number of dishes
            // may have no serial.
            if (!string.IsNullOrEmpty(dishView.Dish.DishSerial) && dishs.Exists(o => o.DishId != dishView.Dish.DishId && o.DishSerial == dishView.Dish.DishSerial))
            {
                throw new BusinessException("编号已存在！");
            }
            // The subclass hook runs only after every base rule has passed.
            SubDishCheck(dishView, existsDishView);
        }

        /// <summary>
        /// 检查子类数据
        /// </summary>
        protected virtual void SubDishCheck(BaseDishView dishView, BaseDishView existsDishView)
        {
        }

        /// <summary>
        /// 补全添加商品数据
        /// </summary>
        public void FullFillAddDish(BaseDishView dish)
        {
            dish.Dish.IsSingleOrder = (int)StatusCodeEnum.Normal;
            // Non-positive IDs are normalized to 0, and positive IDs are kept.
            dish.Dish.DishId = dish.Dish.DishId <= 0 ? 0 : dish.Dish.DishId;
            dish.Dish.CreatedBy = (int)ServiceContext.Current.User.StaffId;
            dish.Dish.CreatedOn = RMSDateTime.Now;
            dish.Dish.StatusCode = (int)StatusCodeEnum.Normal;
            if (dish.Image != null)
            {
                dish.Image.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                dish.Image.CreatedOn = RMSDateTime.Now;
                dish.Image.StatusCode = (int)StatusCodeEnum.Normal;
            }
            else
            {
                // Without an image object, ImageId is reset to 0 so the dish does not reference an
                // image that is not being saved.
                dish.Dish.ImageId = 0;
            }
            var sortIndex = 1;
            // Portions are sorted by their SortIndex, and the matching mapping rows are renumbered
            // from 1. For example, portions with SortIndex 5, 2, 9 give their mappings 2, 1 and 3.
            // Mapping rows with no matching portion keep their values.
            dish.PortionsList.OrderBy(o => o.SortIndex).ToList().ForEach(o =>
            {
                var portions = dish.DishExtendedList.Find(e => e.DishPortionsId == o.DishPortionsId);
                if (portions != null)
                {
                    portions.DishId = dish.Dish.DishId;
                    portions.SortIndex = sortIndex++;
                    portions.StatusCode = (int)StatusCodeEnum.Normal;
                }
            });
        }

        /// <summary>
        /// 补全修改商品数据
        /// </summary>
        public void FullFillModifyDish(BaseDishView dish, BaseDishView existsDish)
        {
            if (existsDish == null)
            {
                throw new BusinessException("商品数据不存在！");
            }
            // Identity, creator, creation time and status come from the stored dish, so a modify
            // request cannot change them. Only the modifier fields take the current user and time.
            dish.Dish.DishId = existsDish.Dish.DishId;
            dish.Dish.CreatedBy = existsDish.Dish.CreatedBy;
            dish.Dish.CreatedOn = existsDish.Dish.CreatedOn;
            dish.Dish.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
            dish.Dish.ModifiedOn = RMSDateTime.Now;
            dish.Dish.StatusCode = existsDish.Dish.StatusCode;
            // A changed, positive ImageId with an image object is stamped as a new image. A
            // changed ImageId without both is cleared to 0 with no image. An unchanged ImageId
            // leaves the image fields untouched.
            if (dish.Dish.ImageId != existsDish.Dish.ImageId && dish.Dish.ImageId > 0 && dish.Image != null)
            {
                dish.Image.ImageId = dish.Dish.ImageId;
                dish.Image.ItemId = dish.Dish.DishId;
                dish.Image.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                dish.Image.CreatedOn = RMSDateTime.Now;
                dish.Image.StatusCode = (int)StatusCodeEnum.Normal;
            }
            else if (dish.Dish.ImageId != existsDish.Dish.ImageId)
            {
                if (dish.Dish.ImageId <= 0 || dish.Image == null)
                {
                    dish.Dish.ImageId = 0;
                    dish.Image = null;
                }
            }

            var sortIndex = 1;
            // The same renumbering as for adding. The mappings take the stored DishId assigned
            // above.
            dish.PortionsList.OrderBy(o => o.SortIndex).ToList().ForEach(o =>
            {
                var portions = dish.DishExtendedList.Find(e => e.DishPortionsId == o.DishPortionsId);
                if (portions != null)
                {
                    portions.DishId = dish.Dish.DishId;
                    portions.SortIndex = sortIndex++;
                    portions.StatusCode = (int)StatusCodeEnum.Normal;
                }
            });
        }
    }
}
