/*
 * Builds the pad client's base-data payload: dish big and small categories, cooking requests and
 * their categories, dishes with units, images and costs, package contents, unit names and staff.
 * Each section loads rows through the business singletons, derives a flag string from them and
 * compares it with the matching flag in the query. Only on a mismatch does the section carry
 * IsChanged = true, the new Flag and a Result list; otherwise it keeps the default of IsChanged =
 * false with an empty Flag. Sending back the Flag values from the last response lets unchanged
 * sections be skipped, except the multi-mapping section, whose flag is new on every call.
 */
using System;
using System.Transactions;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Infrastructure;
using LeShuaPay;
#region WXSK
using DALLALIN.RMS.Infrastructure.WxPayAPI;

#endregion

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        #region --基础数据处理--

        /// <summary>
        /// 加载基础数据（菜品大类、小类、菜品）
        /// </summary>
        /// <param name="query">数据摘要</param>
        /// <returns></returns>
        public object LoadBaseDataCache(LoadBaseDataCacheQueryModel query)
        {
            //查询数据库
            List<DishTypeInfo> dishTypes = DishCategoryBiz.Instance.FindDishTypesList();// 菜品种类
            // All lookups are loaded up front because several sections cross-reference them, e.g.
            // cookings filters both the small-category and the per-dish cooking id lists.
            List<RequestInfo> cookings = DishPracticeBiz.Instance.FindRequestInfoList();// 菜品做法
            List<RequestTypeInfo> requestTypes = DishPracticeCategoryBiz.Instance.FindRequestTypeList();// 菜品做法类别
            List<DishTypeCookieMappingInfo> dishTypeCookieMapping = DishPracticeBiz.Instance.FindDishTypeCookieMapping();// 菜品大类和做法关联
            List<DishCookieMappingInfo> dicDishCookieMapping = DishPracticeBiz.Instance.FindDishCookieMappingInfo();// 菜品和做法关联
            List<DishViewModel> dishes = DishBiz.Instance.FindDishViewList();// 菜品
            List<DishImageViewModel> listImage = DishBiz.Instance.GetDishImages();
            // Split by ParentId: 0 marks a big category and any positive value a small one whose
            // parent is the big category with that DishTypeId; a negative ParentId lands in
            // neither list.
            List<DishTypeInfo> bigDishTypes = dishTypes.FindAll(o => o.ParentId == 0);// 大类
            List<DishTypeInfo> smallDishTypes = dishTypes.FindAll(o => o.ParentId > 0);// 小类
            List<DishPortionsInfo> portions = DishDealBiz.Instance.FindDishPortionsList();// 菜品单位

            // Each section starts in the unchanged state and is only replaced when its flag
            // differs, so an unchanged section reaches the client with no Result member at all.
            object dishUnitMappingAndDishCookingMapping = new { IsChanged = false, Flag = string.Empty };
            object dishTypeFlag = new { IsChanged = false, Flag = string.Empty };
            object dishSmallTypeFlag = new { IsChanged = false, Flag = string.Empty };
            object dishCookingFlags = new { IsChanged = false, Flag = string.Empty };
            object dishCookingTypeFlags = new { IsChanged = false, Flag = string.Empty };
            object dishPackageFlags = new { IsChanged = false, Flag = string.Empty };
            object dishUnitFlags = new { IsChanged = false, Flag = string.Empty };
            object dishStaffFlags = new { IsChanged = false, Flag = string.Empty };
            object dishPortionsFlags = new { IsChanged = false, Flag = string.Empty };

            //菜品大类相关基础数据
            var baseBigDishTypeFlag = dishTypes.GetHashCode().ToString();
            // The big-category flag is only the hash code of the dishTypes list turned into a
            // string, compared by plain string equality with the client's value.
            if (baseBigDishTypeFlag != query.BaseBigDishTypeFlag)
            {
                // Each big category lists the ids of its small categories, matched by ParentId ==
                // DishTypeId; a big category with no children gets an empty list.
                dishTypeFlag = new
                {
                    IsChanged = true,
                    Flag = baseBigDishTypeFlag,
                    Result = bigDishTypes.Select(t => new
                    {
                        DishTypeId = t.DishTypeId,
                        DishTypeName = t.DishTypeName,
                        DishTypeSerial = t.DishTypeSerial,
                        SortOrder = t.SortOrder,
                        SmallDishTypeIds = smallDishTypes.Where(o => o.ParentId == t.DishTypeId).Select(o => o.DishTypeId).ToList()
                    }).ToList()
                };
            }

            //菜品小类相关基础数据
            var baseDishTypeFlag = dishTypes.GetHashCode().ToString() + DALLALIN.RMS.Infrastructure.SecurityUtil.ConvertToMD5(dishTypeCookieMapping == null || dishTypeCookieMapping.Count == 0 ? "" : string.Join("", dishTypeCookieMapping.Select(t => string.Format("{0}_{1}", t.DishCookieId, t.DishTypeId))));
            // Compared against BaseDishTypeFlag, which is separate from BaseBigDishTypeFlag, so
            // the two category sections can change independently.
            if (baseDishTypeFlag != query.BaseDishTypeFlag)
            {
                dishSmallTypeFlag = new
                {
                    IsChanged = true,
                    Flag = baseDishTypeFlag,
                    Result = smallDishTypes.Select(t => new
                    {
                        DishTypeId = t.DishTypeId,
                        DishTypeName = t.DishTypeName,
                        DishTypeSerial = t.DishTypeSerial,
                        SortOrder = t.SortOrder,
                        DishCookingIds = dishTypeCookieMapping
                            .Where(o => cookings.Exists(m => m.RequestId == o.DishCookieId))
                            .Where(o => o.DishTypeId == t.DishTypeId)
                            .Select(o => o.DishCookieId).ToList()
                    }).ToList()
                };
            }

            //菜品做法相关基础数据
            var baseCookingFlag = cookings.GetHashCode().ToString();
            // The cooking flag is just the cookings list's hash code; request-type changes do not
            // feed into it.
            if (baseCookingFlag != query.BaseCookingFlag)
            {
                dishCookingFlags = new
                {
                    IsChanged = true,
                    Flag = baseCookingFlag,
                    Result = cookings.Where(o => requestTypes.Exists(m => m.RequestTypeId == o.RequestTypeId)).Select(o => new
                    {
                        RequestId = o.RequestId,
                        RequestName = o.RequestName,
                        RequestPrice = o.RequestPrice,
                        IsRequestNum = o.IsRequestNum,
                        RequestTypeId = o.RequestTypeId,
                        IsRequestNumWithDish = o.IsRequestNumWithDish
                    }).ToList()
                };
            }

            //菜品做法类别相关基础数据
            var baseCookingTypeFlag = requestTypes.GetHashCode().ToString();
            // Cooking categories use their own flag, derived from the requestTypes list alone.
            if (baseCookingTypeFlag != query.BaseCookingTypeFlag)
            {
                dishCookingTypeFlags = new
                {
                    IsChanged = true,
                    Flag = baseCookingTypeFlag,
                    Result = requestTypes.Select(o => new
                    {
                        RequestTypeId = o.RequestTypeId,
                        RequestTypeName = o.Name,
                        SortIndex = o.SortIndex,
                        IsMustChoice = o.IsMustChoice,
                        MustChoiceNum = o.MustChoiceNum,
                        AllowMultipleSelect = o.AllowMultipleSelect
                    }).ToList()
                };
            }

            // Unit mapping rows supply EstimatedCost per dish and unit; the list's hash code is
            // one of the three parts of the dish flag.
            var dishUnitMapping = DishBiz.Instance.FindDishPortionsMappingList();
            var baseDishUnitMappingFlag = dishUnitMapping.GetHashCode();

            // Same pairing scheme as the small-category digest but with three fields,
            // "mappingId_cookieId_dishId", so adding or removing any dish-cooking link changes the
            // digest.
            var dishCookingMapping = DALLALIN.RMS.Infrastructure.SecurityUtil.ConvertToMD5(dicDishCookieMapping == null || dicDishCookieMapping.Count == 0 ? "" : string.Join("", dicDishCookieMapping.Select(t => string.Format("{0}_{1}_{2}", t.DishCookieMappingId, t.DishCookieId, t.DishId))));

            // Keyed as "DishId_PortionsId", e.g. dish 101 with unit 3 becomes "101_3"; if several
            // rows share a key, only the first is kept, which avoids the duplicate-key exception
            // ToDictionary would otherwise throw.
            var dishUnitMappingDict = dishUnitMapping
                .GroupBy(k => k.DishId.ToString() + "_" + k.DishPortionsId.ToString())
                .ToDictionary(k => k.Key, v => v.ToList().FirstOrDefault());//把菜品单位数据转换成字典，方便单位后面根据菜品获取发菜成本。
            //baseDishFlag总集合
            var baseDishMD5 = dishes.GetHashCode().ToString() + dishCookingMapping.ToString() + baseDishUnitMappingFlag.ToString();
            //菜品和单位的特殊价格
            var dishUnitSpecialMaps = BiDishUnitSpecialMapBiz.Instance.FindAll(true).GroupBy(g => string.Format("{0}_{1}", g.DishId, g.UnitId)).ToDictionary(k => k.Key, v => v.FirstOrDefault().MinOrderNum);
            // Per dish, the ids of cookings that still exist in cookings; dishes with no surviving
            // links are absent and get an empty list further down.
            var dicDishCookieMappingDict = dicDishCookieMapping.Where(t => cookings.Exists(m => m.RequestId == t.DishCookieId)).GroupBy(k => k.DishId).ToDictionary(k => k.Key, v => v.ToList().Select(o => o.DishCookieId).ToList());
            if (query.BaseDishFlag != baseDishMD5)
            {
                // The image URL prefix is only read when the dish section is actually rebuilt.
                var dishImagePrefix = DALLALIN.RMS.Business.ROMImageProxy.Instance.ImageUrl;
                dishUnitMappingAndDishCookingMapping = new
                {
                    IsChanged = true,
                    Flag = baseDishMD5,
                    Result = dishes.Select(o =>
                     {
                         // Dish fields are copied into locals first and then placed in the
                         // anonymous Dish object.
                         var o_Dish_DishId = o.Dish.DishId;
                         var o_Dish_DishName = o.Dish.DishName;
                         var o_Dish_IsTemporary = o.Dish.IsTemporary;
                         var o_Dish_IsRandomPrice = o.Dish.IsRandomPrice;
                         var o_Dish_DishProperty = o.Dish.DishProperty;
                         var o_Dish_DishSerial = o.Dish.DishSerial;
                         var o_Dish_DishTypeId = o.Dish.DishTypeId;
                         var o_Dish_DishSpell = o.Dish.DishSpell;
                         // IsConfirmWeight becomes a boolean: 1 gives true, any other value false.
                         var IsConfirmWeight = o.Dish.IsConfirmWeight == 1 ? true : false; //获取及计算称重确认
                         var PackageCategory = o.Dish.PackageCategory; //大包类型
                         // DishProperty 2 or 3 marks a dish as package-capable (IsPackage = 1);
                         // only 2 also sets IsFoodStep below.
                         int IsPackage = ((int)o.Dish.DishProperty == 2 || (int)o.Dish.DishProperty == 3) ? 1 : 0; //是否可套餐
                         // Image paths take the first image row with the same DishId and prepend
                         // the prefix; with no image list or no matching row the path is an empty
                         // string.
                         return new
                         {
                             Dish = new
                             {
                                 DishId = o_Dish_DishId,
                                 DishName = o_Dish_DishName,
                                 IsTemporary = o_Dish_IsTemporary,
                                 IsRandomPrice = o_Dish_IsRandomPrice,
                                 DishProperty = o_Dish_DishProperty,
                                 DishSerial = o_Dish_DishSerial,
                                 DishTypeId = o_Dish_DishTypeId,
                                 DishSpell = o_Dish_DishSpell,
                                 IsConfirmWeight = IsConfirmWeight,
                                 PackageCategory = PackageCategory,
                                 IsPackage,
                                 IsFoodStep = (int)o.Dish.DishProperty == 2 ? 1 : 0, //0:单品 1：加食
                                 IsRateDiscount = o.Dish.IsRateDiscount,
                                 IsModifyNum = o.Dish.IsModifyNum,
                                 DishImagePath = (listImage == null ? "" : (listImage.FindAll(x => x.DishId == o.Dish.DishId).FirstOrDefault() == null ? "" : dishImagePrefix + listImage.FindAll(x => x.DishId == o.Dish.DishId).FirstOrDefault().BigImage)),
                                 DishImagePathMid = (listImage == null ? "" : (listImage.FindAll(x => x.DishId == o.Dish.DishId).FirstOrDefault() == null ? "" : dishImagePrefix + listImage.FindAll(x => x.DishId == o.Dish.DishId).FirstOrDefault().MidImage))
                             },
                             DishCookingIds = dicDishCookieMappingDict.ContainsKey((int)o.Dish.DishId) ? dicDishCookieMappingDict[(int)o.Dish.DishId] : new List<int>(),
                             DishUnits = o.Portions.Select(t => new
                             {
                                 PortionsId = t.PortionsId,
                                 PortionsName = t.PortionsName,
                                 IsDefault = t.IsDefault,
                                 Price = t.Price,
                                 EstimatedCost = dishUnitMappingDict.ContainsKey(o.Dish.DishId.ToString() + "_" + t.PortionsId.ToString()) ? dishUnitMappingDict[o.Dish.DishId.ToString() + "_" + t.PortionsId.ToString()].EstimatedCost : -1,
                                 MinOrderNum = dishUnitSpecialMaps.ContainsKey(string.Format("{0}_{1}", o.Dish.DishId, t.PortionsId)) ? dishUnitSpecialMaps[string.Format("{0}_{1}", o.Dish.DishId, t.PortionsId)] : 0
                             }).OrderByDescending(t => t.IsDefault).ToList()
                         };
                     }).ToList()
                };
            }
            #region 套餐基础数据
            //套餐基础数据
            var packageDishFlag = dishes.FindAll(x => (int)x.Dish.DishProperty == 2);
            if (packageDishFlag != null && packageDishFlag.Count > 0)
            {
                // Collected by calling FindDishMultiMapping once per dish and unit pair, so the
                // number of calls grows with the number of package dishes times their units.
                List<DishMultiMappingInfo> multiMapList = new List<DishMultiMappingInfo>();
                packageDishFlag.ForEach(dish =>
                {
                    // Dishes without any units contribute no mappings.
                    if (dish.Portions != null && dish.Portions.Count > 0)
                    {
                        dish.Portions.ForEach(portion =>
                        {
                            multiMapList.AddRange(BusinessService.Instance.FindDishMultiMapping((int)dish.Dish.DishId, portion.PortionsId));
                        });
                    }
                });
                // When no mappings are found, the section keeps its unchanged default.
                if (multiMapList.Count > 0)
                {
                    // The Flag here is a hash of a fresh Guid and is not compared with anything in
                    // the query, so whenever mappings exist this section is sent with IsChanged =
                    // true on every call, and its Flag is a number rather than a string.
                    dishUnitFlags = new
                    {
                        IsChanged = true,
                        Flag = Guid.NewGuid().GetHashCode(),
                        Result = multiMapList.GroupBy(x => new { x.MainDishId, x.MainDishPortionsId }).Select(x => new
                        {
                            DishId = x.Key.MainDishId,
                            PortionsId = x.Key.MainDishPortionsId,
                            DishList = x.Select(z => new
                            {
                                DishId = z.SubDishId,
                                PortionsId = z.SubDishPortionsId,
                                DishName = dishes.Find(dish => dish.Dish.DishId == z.SubDishId)?.Dish.DishName,
                                Price = dishes.Find(dish => dish.Dish.DishId == z.SubDishId)?.Portions.Find(portion => portion.PortionsId == z.SubDishPortionsId)?.Price
                            }).ToList()
                        }).ToList()
                    };
                }
            }
            #endregion
            #region 套餐相关
            //套餐相关
            var baseDishGroupCount = DishPackageBiz.Instance.FindPackageDishGroupList().GetHashCode();
            var baseDishCount = DishPackageBiz.Instance.FindPackageDishList().GetHashCode();
            var baseReplaceCount = DishPackageBiz.Instance.FindDishPackageReplaceList().GetHashCode();

            var basePackageDishFlag = baseDishGroupCount.ToString() + baseDishCount.ToString() + baseReplaceCount.ToString(); //套餐数据摘要
            if (basePackageDishFlag != query.BasePackageDishFlag) // 判断新旧套餐数据对比
            {
                // Full package details are only loaded when the package flag differs, as this call
                // is not needed otherwise.
                var packages = BusinessService.Instance.FindPackages(new PackageCondition(), true);
                dishPackageFlags = new
                {
                    IsChanged = true,
                    Flag = basePackageDishFlag,
                    Result = packages.Select(o => new
                    {
                        DishId = o.Dish.DishId,
                        PackageMains = o.PackageDishList.Select(t => new
                        {
                            PackageDish = new
                            {
                                PackageDishId = t.PackageDish.PackageDishId,
                                PackageId = t.PackageDish.PackageId,
                                IsMust = t.PackageDish.IsMust,
                                SubDishPrice = t.PackageDish.SubDishPrice,
                                DishId = t.PackageDish.DishId,
                                DishNum = t.PackageDish.DishNum,
                                DishPackageGroupId = t.PackageDish.DishPackageGroupId,
                                DishPortionsId = t.PackageDish.DishPortionsId,
                                CanReplace = t.PackageDish.CanReplace,
                                DishName = t.Dish.DishName,
                                IsDefaultSelect = t.PackageDish.IsDefaultSelect
                            },
                            ReplacePackageDishList = t.ReplacePackageDishList.Select(m => new
                            {
                                PriceChanging = m.ReplacePackageDish.PriceChanging, //此替换产生的价格变动
                                DishId = m.ReplacePackageDish.DishId,
                                DishPortionsId = m.ReplacePackageDish.DishPortionsId,
                                DishNum = m.ReplacePackageDish.DishNum,
                                PackageDishReplaceId = m.ReplacePackageDish.PackageDishReplaceId,
                                PackageDishId = m.ReplacePackageDish.PackageDishId,
                                DishName = m.Dish.DishName
                            }).ToList()
                        }).ToList(),
                        PackageGroups = o.PackageGroupList.Select(t => new
                        {
                            PackageGroup = new
                            {
                                DishNum = t.PackageGroup.DishNum,
                                MinDishCount = t.PackageGroup.MinDishCount,
                                DishPackageGroupName = t.PackageGroup.DishPackageGroupName,
                                DishPackageGroupId = t.PackageGroup.DishPackageGroupId,
                                OnlyOneForSameDish = t.PackageGroup.OnlyOneForSameDish
                            }
                        }).ToList()
                    }).ToList()
                };
            }
            #endregion

            //菜品单位相关基础数据
            if (query.BaseDishFlag != baseDishMD5)
            {
                dishPortionsFlags = new
                {
                    IsChanged = true,
                    Flag = baseDishMD5,
                    Result = portions.Select(o => new
                    {
                        PortionsId = o.DishPortionsId,
                        PortionsName = o.DishPortionsName,
                        SerialNumber = o.SerialNumber
                    }).ToList()
                };
            }
            //员工相关基础数据
            var staffs = DALLALIN.RMS.Business.StaffBiz.Instance.FindStaffList();
            // The staff flag is the staff list's hash code, compared with query.StaffsFlag as a
            // string.
            var baseStaffFlag = staffs.GetHashCode();
            if (baseStaffFlag.ToString() != query.StaffsFlag)
            {
                // Only staff with IsEnable == 1 are sent.
                var staffsResult = staffs.Where(t => t.IsEnable == 1).Select(t => new
                {
                    StaffId = t.StaffId,
                    StaffName = t.StaffName,
                    StaffSerial = t.StaffSerial,
                    IsAllowPushMoney = t.IsAllowPushMoney,
                    StaffDisplayName = t.StaffDisplayName
                }).ToList();
                // A placeholder entry with StaffId 0 is put at index 0, ahead of the real staff,
                // with push money allowed.
                staffsResult.Insert(0, new
                {
                    StaffId = 0,
                    StaffName = "服务员",
                    StaffSerial = string.Empty,
                    IsAllowPushMoney = 1,
                    StaffDisplayName = "服务员"
                });

                dishStaffFlags = new
                {
                    IsChanged = true,
                    Flag = baseStaffFlag.ToString(),
                    Result = staffsResult
                };
            }
            // Each property holds either the unchanged default or a changed section with Flag and
            // Result; the property names here are what the client reads, including the lowercase
            // dishPackageFlags.
            return new
            {
                DishUnitMappingAndDishCookingFlags = dishUnitMappingAndDishCookingMapping,//菜品和单位关联及菜品和做法关联
                DishTypesFlag = dishTypeFlag,
                DishSmallTypesFlag = dishSmallTypeFlag,
                DishCookingFlags = dishCookingFlags,
                DishCookingTypeFlags = dishCookingTypeFlags,
                dishPackageFlags = dishPackageFlags,
                DishMultiMappingFlags = dishUnitFlags,
                DishStaffFlags = dishStaffFlags,
                DishUnitFlags = dishPortionsFlags,
            };
        }
        #endregion

    }
}
