/*
 * Builds the priced, sellable dish list for one sales channel and table, and copies a chosen dish
 * and spec into an order line. FindDishPriceViewList filters dishes by channel and an optional id
 * list. It prices each spec with BuildDishSpecInfo, attaches time-menu entries per spec and asks
 * DishPriceModel.GetSaleInfo whether each spec can sell now. The OrderOneDish overloads and
 * OrderOneThirdTakeoutDish take such a model plus a resolved spec sale result and fill the
 * caller's OrderItemData in place. The remaining static helpers map order values to display labels
 * or channel types.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Basic;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.Models.DishPriceModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using System.Text.Json;

namespace DALLALIN.RMS.BusinessLogicCommon
{
    public static class LogicBiz
    {
        /// <summary>
        /// Returns dishes that can sell first, then dishes whose every spec is disabled right now,
        /// each group sorted by Dish.SortIndex. A dish is skipped when it is limited to some
        /// channels and the channel's integer value, as text, is not found in SaleChannels. When
        /// dishIds is null every remaining dish is kept; an empty list keeps none. A null timeMenus
        /// gives empty maps, so no spec gets time-menu entries.
        /// </summary>
        public static List<DishPriceModel> FindDishPriceViewList(ChannelType channelType,
            List<DishViewModel> baseDishes, List<DishTimeMenuVModel>? timeMenus, TableVModel table,
            List<long>? dishIds = null)
        {
            List<DishPriceModel> canSaleDishPrices = new List<DishPriceModel>();

            var tableSalePlanDishIdMaps = baseDishes.GroupBy(f => f.Dish.DishId).ToDictionary(f => f.Key, f => f.FirstOrDefault());

            //获取时间菜单
            var timeMenuMaps = timeMenus?.Select(f =>
            {
                var timeMenu = new TimeMenuVModel()
                {
                    IsCustomPrice = f.Menu.IsCustomPrice == 1,
                    DishTimeMenuId = f.Menu.DishTimeMenuId,
                    DishTimeMenuName = f.Menu.DishTimeMenuName,
                    ExtraConfigJson = f.Menu.ExtraConfigJson,
                    IsAllSellDays = f.Menu.IsAllSellDays == 1,
                    SellBeginDate = f.Menu.SellBeginDate,
                    SellEndDate = f.Menu.SellEndDate,
                    SellDayList = new(),
                    SellTimespanList = new(),
                    SellWeekList = new()
                };
                if (!string.IsNullOrWhiteSpace(f.Menu.SellWeeks))
                {
                    // SellWeeks is a comma-separated list of integers, e.g. "1,3,5" becomes [1, 3,
                    // 5]. An entry that is not an integer makes Convert.ToInt32 throw.
                    timeMenu.SellWeekList = f.Menu.SellWeeks.Split(",").Select(w => Convert.ToInt32(w)).ToList();
                }
                if (!string.IsNullOrWhiteSpace(f.Menu.SellTimespans))
                {
                    // SellTimespans holds a JSON array that is read into TimeRange items.
                    timeMenu.SellTimespanList = SystemJsonConvert.Deserialize<List<TimeRange>>(f.Menu.SellTimespans);
                }
                if (!string.IsNullOrWhiteSpace(f.Menu.SellDays))
                {
                    timeMenu.SellDayList = f.Menu.SellDays.Split(",").Select(d => Convert.ToInt32(d)).ToList();
                }
                return timeMenu;
            })?.ToDictionary(f => f.DishTimeMenuId);
            timeMenuMaps ??= new();

            // Gathers the dish entries of all menus and groups them by DishId. One dish can then
            // carry entries from several menus and for several specs.
            var dishSpecTimeMenuMap = timeMenus?.SelectMany(f => f.Dishes)?.GroupBy(f =>
            {
                return f.DishId;
            })?.ToDictionary(f =>
            {
                return f.Key;
            }, f =>
            {
                return f.ToList();
            }) ?? new Dictionary<long, List<MenuDishModel>>();

            var cannotSaleSpecIds = new List<DishPriceModel>();

            foreach (var baseDish in baseDishes)
            {
                // A value of 0 means the dish is limited to the channels listed in SaleChannels.
                if (baseDish.Dish.IsAllSaleChannels == 0)
                {
                    if (!baseDish.Dish.SaleChannels.Contains(((int)channelType).ToString()))
                        continue;
                }

                if (dishIds == null || dishIds.Contains(baseDish.Dish.DishId))
                {
                    var sortResultDishPrice = new DishPriceModel()
                    {
                        Dish = baseDish.Dish,
                        DishType = baseDish.DishType,
                        Specs = baseDish.Specs.Select(f => BuildDishSpecInfo(table, f, baseDish.Dish)).ToList()
                    };
                    sortResultDishPrice.DishTimeMenus = new();
                    // The default spec is the first one flagged IsDefault, else the first spec.
                    // With no specs it stays null.
                    sortResultDishPrice.DefaultSpec = sortResultDishPrice.Specs.FirstOrDefault(f => f.IsDefault) ?? sortResultDishPrice.Specs.FirstOrDefault();

                    // Time-menu entries are built only when menus exist and this dish appears in
                    // at least one of them. Otherwise DishTimeMenus stays empty and the spec map
                    // below is empty.
                    if (timeMenuMaps.Count > 0 && dishSpecTimeMenuMap.TryGetValue(sortResultDishPrice.Dish.DishId, out var dishTimeMenuAndSpecs))
                    {
                        // Splits this dish's entries by menu. A menu id that has no matching
                        // parsed menu is ignored.
                        foreach (var dishSpecMenuMap in dishTimeMenuAndSpecs.GroupBy(f => f.DishTimeMenuId).ToDictionary(f => f.Key, f => f.ToList()))
                        {
                            if (timeMenuMaps.TryGetValue(dishSpecMenuMap.Key, out var finedTMenu))
                            {
                                foreach (var dishSpec in sortResultDishPrice.Specs)
                                {
                                    // Takes the first entry for this spec in this menu. Example:
                                    // specs A and B, with menu 7 listing only A, give one entry
                                    // for A at menu 7's custom price.
                                    var finedMenuSpec = dishSpecMenuMap.Value.FirstOrDefault(f => f.SpecId == dishSpec.SpecId);
                                    if (finedMenuSpec != null)
                                    {
                                        // The sell-day, week and timespan lists are assigned by
                                        // reference, so every entry built from the same menu
                                        // shares the same list instances.
                                        sortResultDishPrice.DishTimeMenus.Add(new TimeMenuVModel()
                                        {
                                            CustomPrice = finedMenuSpec.DishPrice,
                                            DishId = sortResultDishPrice.Dish.DishId,
                                            SpecId = dishSpec.SpecId,
                                            IsAllSellDays = finedTMenu.IsAllSellDays,
                                            DishTimeMenuName = finedTMenu.DishTimeMenuName,
                                            DishTimeMenuId = finedTMenu.DishTimeMenuId,
                                            IsCustomPrice = finedTMenu.IsCustomPrice,
                                            ExtraConfigJson = finedTMenu.ExtraConfigJson,
                                            SellBeginDate = finedTMenu.SellBeginDate,
                                            SellDayList = finedTMenu.SellDayList,
                                            SellEndDate = finedTMenu.SellEndDate,
                                            SellWeekList = finedTMenu.SellWeekList,
                                            SellTimespanList = finedTMenu.SellTimespanList
                                        });
                                    }
                                }
                            }
                        }
                    }

                    // Keys the entries by SpecId. A spec with no time-menu entry has no key here,
                    // which GetSaleInfo has to handle.
                    sortResultDishPrice.DishSpecTimeMenuMaps = sortResultDishPrice.DishTimeMenus.GroupBy(f => f.SpecId).ToDictionary(f => f.Key, f => f.ToList());

                    List<DishSpecSaleResult> dishPriceSaleInfos = new List<DishSpecSaleResult>();
                    foreach (var dishSpec in sortResultDishPrice.Specs)
                    {
                        // Evaluates each spec against its time-menu entries. The result carries
                        // CanSale and UsedTimespan, which decide the dish status below.
                        dishPriceSaleInfos.Add(sortResultDishPrice.GetSaleInfo(dishSpec));
                    }
                    // Starting value when no sellable spec depends on a timespan. Example: spec
                    // results (CanSale false) and (CanSale true, UsedTimespan false) leave
                    // SaleNoTimeSpan.
                    sortResultDishPrice.InitSaleStatus = DishPriceModelInitSaleStatus.SaleNoTimeSpan;



                    // The dish is disabled only when none of its specs can sell right now. With
                    // no specs, neither check matches, so the dish stays SaleNoTimeSpan.
                    if (dishPriceSaleInfos.Count > 0 && !dishPriceSaleInfos.Any(f => f.CanSale))
                    {
                        sortResultDishPrice.InitSaleStatus = DishPriceModelInitSaleStatus.CurrentTimeSpanDisabledSale;
                    }
                    else if (dishPriceSaleInfos.Any(f => f.CanSale && f.UsedTimespan))
                    {
                        sortResultDishPrice.InitSaleStatus = DishPriceModelInitSaleStatus.CurrentTimeSpanSale;
                    }

                    // Disabled dishes go to a separate list so they can be appended after the
                    // sellable ones.
                    if (sortResultDishPrice.InitSaleStatus == DishPriceModelInitSaleStatus.CurrentTimeSpanDisabledSale)
                    {
                        cannotSaleSpecIds.Add(sortResultDishPrice);
                    }
                    else
                    {
                        canSaleDishPrices.Add(sortResultDishPrice);
                    }
                }
            }

            var resultDishPrices = new List<DishPriceModel>();
            // OrderBy is stable, so dishes with equal SortIndex keep their input order within each
            // group.
            resultDishPrices.AddRange(canSaleDishPrices.OrderBy(f => f.Dish.SortIndex));

            resultDishPrices.AddRange(cannotSaleSpecIds.OrderBy(f => f.Dish.SortIndex));
            return resultDishPrices;
        }



        /// <summary>
        /// Copies spec fields into a DishSpecModel and takes the start and step quantities from the
        /// parent dish. The base price is chosen by the table's PriceType.
        /// </summary>
        private static DishSpecModel BuildDishSpecInfo(TableVModel table, DishSpecViewModel dishSpec, DishModel dish)
        {
            DishSpecModel tempDishSpec = new DishSpecModel()
            {
                Barcode = dishSpec.Barcode,
                EstimatedCosts = dishSpec.EstimatedCosts,
                IsDefault = dishSpec.IsDefault == 1,
                PackingBoxId = dishSpec.PackingBoxDishId,
                PackingBoxNum = dishSpec.PackingBoxDishNum,
                SortIndex = dishSpec.SortIndex,
                SpecId = dishSpec.SpecId,
                SpecName = dishSpec.SpecName,
                StartNum = dish.SaleMinCount,
                StepNum = dish.SaleAddCount,
            };

            // Each DishPrice1 to DishPrice5 type picks the matching price column. Any other
            // PriceType falls back to the plain DishPrice.
            switch (table.PriceType)
            {
                case FloorDishPriceType.DishPrice1:
                    tempDishSpec.OriginPrice = dishSpec.DishPrice1;
                    break;
                case FloorDishPriceType.DishPrice2:
                    tempDishSpec.OriginPrice = dishSpec.DishPrice2;
                    break;
                case FloorDishPriceType.DishPrice3:
                    tempDishSpec.OriginPrice = dishSpec.DishPrice3;
                    break;
                case FloorDishPriceType.DishPrice4:
                    tempDishSpec.OriginPrice = dishSpec.DishPrice4;
                    break;
                case FloorDishPriceType.DishPrice5:
                    tempDishSpec.OriginPrice = dishSpec.DishPrice5;
                    break;
                default:
                    tempDishSpec.OriginPrice = dishSpec.DishPrice;
                    break;
            }

            return tempDishSpec;
        }

        /// <summary>
        /// Resolves the spec's sale result (price and menu) through the model, then fills the order
        /// line through the overload that takes that result.
        /// </summary>
        public static void OrderOneDish(ref OrderItemData orderDishData, DishPriceModel model, DishSpecModel spec, decimal dishNum, ChannelType channelType,
            Func<long> generateId,
          bool isSimple = false)
        {
            var saleInfo = model.GetSaleInfo(spec);
            OrderOneDish(ref orderDishData, model, saleInfo, dishNum, channelType, generateId, isSimple);
        }

        /// <summary>
        /// Fills the caller's OrderItemData in place. If spec or orderDishData is null, the
        /// reference is set to null and nothing is filled, so callers must check it afterwards.
        /// When isSimple is true, the type extra, price extra and DishExtra JSON are skipped and
        /// those fields keep whatever the object already held.
        /// </summary>
        public static void OrderOneDish(ref OrderItemData orderDishData, DishPriceModel model, DishSpecSaleResult spec, decimal dishNum, ChannelType channelType,
            Func<long> generateId,
          bool isSimple = false)
        {
            if (spec == null || orderDishData == null)
            {
                orderDishData = null;
                return;
            }

            orderDishData.ItemType = OrderDishItemType.Dish;
            orderDishData.MultipleNum = 1;
            orderDishData.ChannelType = channelType;
            orderDishData.ItemId = model.Dish.DishId;
            orderDishData.ItemName = model.Dish.DishName;
            orderDishData.ItemNum = dishNum;
            orderDishData.SpecId = spec.Spec.SpecId;
            //免单
            orderDishData.FreeType = FreeDishType.None;
            //称重
            orderDishData.ConfirmWeightStatus = model.Dish.IsConfirmWeight == 1 ? OrderDishConfirmWeightType.NeedManualConfirmWeight : OrderDishConfirmWeightType.NotNeedConfirmWeight;
            //称重单位
            if (orderDishData.ConfirmWeightStatus != OrderDishConfirmWeightType.NotNeedConfirmWeight)
            {
                // OrderUnitNum is written only for dishes needing a weight check; for other dishes
                // the incoming value is left as is.
                orderDishData.OrderUnitNum = 1;
            }
            orderDishData.PackageAddPrice = 0;
            orderDishData.DishProperty = OrderDishProperty.None;

            orderDishData.ItemOriginPrice = spec.SalePrice;
            // Origin and actual amount start equal: sale price times quantity, fixed to 2
            // decimals. For example, 12.5 × 3 gives 37.50.
            orderDishData.ItemOriginAmount = orderDishData.ItemActualAmount = LogicCommonUtil.ToFixed(spec.SalePrice * dishNum, 2);

            if (!isSimple)
            {
                orderDishData.RefreshItemTypeExtra(new OrderItemTypeExtraVModel()
                {
                    BigDishTypeId = model.DishType.ParentId,
                    BigDishTypeName = model.DishType.BigDishTypeName,
                    SmallDishTypeId = model.DishType.DishTypeId,
                    SmallDishTypeName = model.DishType.DishTypeName
                });

                // Records which time menu priced the line and the spec's packing-box and quantity
                // steps, so the price source travels with the order line.
                orderDishData.RefreshPriceItemExtra(new PriceItemExtraVModel()
                {
                    MenuId = spec.MenuId,
                    MenuName = spec.MenuName,
                    OriginPrice = spec.SalePrice,
                    PackingBoxId = spec.Spec.PackingBoxId,
                    PackingBoxNum = spec.Spec.PackingBoxNum,
                    StartNum = spec.Spec.StartNum,
                    StepNum = spec.Spec.StepNum
                });
            }
            orderDishData.SpecName = spec.Spec.SpecName;
            orderDishData.ItemTypeId = model.DishType.DishTypeId;
            orderDishData.ItemTypeName = model.DishType.DishTypeName;
            orderDishData.ItemSerial = model.Dish.DishSerial;
            orderDishData.ItemAlias = model.Dish.DishAlias;
            orderDishData.IncomeSubjectId = model.Dish.IncomeSubjectId;
            orderDishData.IncomeSubjectName = model.Dish.IncomeSubjectName;
            orderDishData.DepartmentId = model.Dish.DepartmentId;
            orderDishData.DepartmentName = model.Dish.DepartmentName;
            orderDishData.EstimatedCosts = spec.Spec.EstimatedCosts;
            orderDishData.TaxRate = model.Dish.TaxRate;
            orderDishData.UnitId = model.Dish.UnitId;
            orderDishData.UnitName = model.Dish.UnitName;
            // The order unit and weight rate are copied only for double-unit dishes with a
            // positive OrderUnitId. Otherwise the object's previous values stay.
            if (model.Dish.IsDoubleUnit == 1 && model.Dish.OrderUnitId > 0)
            {
                orderDishData.OrderUnitId = model.Dish.OrderUnitId;
                orderDishData.OrderUnitName = model.Dish.OrderUnitName;
                orderDishData.UnitWeightRate = (decimal)model.Dish.UnitWeightRate;
            }
            if (!isSimple)
            {
                // Stores print, discount and display settings as JSON. PackageChildOriginPrice is
                // set only here, not in the third-party takeout variant.
                orderDishData.DishExtra = JsonSerializer.Serialize(new OrderDishExtraConfig()
                {
                    AllowKitPrint = model.Dish.Config.IsKitPrint == 1,
                    AllowPrintLabel = model.Dish.Config.IsAllowPrintLabel == 1,
                    IsManualDiscount = model.Dish.IsManualDiscount == 1,
                    IsCurrentPrice = model.Dish.IsCurrentPrice == 1,
                    IsAllowModifyPrice = model.Dish.Config.IsAllowModifyPrice == 1,
                    IsPrintTableBill = model.Dish.Config.IsPrintTableBill == 1,
                    IsPrintSettleBill = model.Dish.Config.IsPrintBill,
                    IsPrintPreSettleBill = model.Dish.Config.IsPrintPreBill,
                    ImgUrl = model.Dish.ThumbnailImageUrl,
                    IsMultiSpec = model.Dish.IsMultiSpec,
                    EatMoreType = model.Dish.IsEatMore == 1 && model.Dish.EatMoreType == 1 ? EatMoreTypeEnum.Main : EatMoreTypeEnum.Normal,
                    PackageChildOriginPrice = spec.SalePrice
                });
            }

            // Package, multi and package-type flags are reset before the package check. A reused
            // OrderItemData therefore carries no stale package state.
            orderDishData.PackageFlag = OrderDishPackageFlag.None;
            orderDishData.MultiFlag = OrderDishMultiFlag.None;
            orderDishData.PackageType = OrderDishPackageType.None;
            orderDishData.BigItemTypeName = model.DishType.BigDishTypeName;
            orderDishData.BigItemTypeId = model.DishType.ParentId;
            //套菜处理
            if (model.Dish.IsPackageDish)
            {
                // Package dishes never need a weight check, whatever IsConfirmWeight says. This
                // override runs after OrderUnitNum was set above.
                orderDishData.ConfirmWeightStatus = OrderDishConfirmWeightType.NotNeedConfirmWeight;
                orderDishData.PackageName = model.Dish.DishName;
                //套菜主菜
                orderDishData.PackageFlag = OrderDishPackageFlag.Main;
                //套菜属性
                switch (model.Dish.DishProperty)
                {
                    case DishPropertyType.GroupPackageDish:
                        orderDishData.PackageType = OrderDishPackageType.Group;
                        break;
                    case DishPropertyType.TempPackageDish:
                        orderDishData.PackageType = OrderDishPackageType.Temp;
                        break;
                    case DishPropertyType.YanXiPackageDish:
                        orderDishData.PackageType = OrderDishPackageType.YanXi;
                        break;
                    default:
                        throw new Exception("数据错误，无效的套餐！");
                }
            }
            if (model.Dish.IsPackageDish)
            {
                orderDishData.DishProperty = OrderDishProperty.PackageDishMain;
            }
            // A fresh 32-digit hex GUID without hyphens gives each ordered line its own group
            // flag.
            orderDishData.GroupUniFlag = Guid.NewGuid().ToString("N");
            // When no id generator is passed, Id becomes 0.
            orderDishData.Id = generateId?.Invoke() ?? 0L;
            orderDishData.IsTemp = model.Dish.IsTemporary;
        }

        /// <summary>
        /// Fills an order line for a third-party takeout order, mostly like OrderOneDish. It sets
        /// no OrderUnitNum, no PackageChildOriginPrice and no IsTemp, and it writes the big type
        /// fields before the flag resets. The null-spec and null-data handling and the package
        /// rules are the same: a null input nulls the reference, and an unknown package property
        /// throws.
        /// </summary>
        public static void OrderOneThirdTakeoutDish(ref OrderItemData orderDishData, DishPriceModel model, DishSpecSaleResult spec, decimal dishNum, ChannelType channelType,
            Func<long> generateId,
            bool isSimple = false)
        {
            if (spec == null || orderDishData == null)
            {
                orderDishData = null;
                return;
            }

            orderDishData.ItemType = OrderDishItemType.Dish;
            orderDishData.MultipleNum = 1;
            orderDishData.ChannelType = channelType;
            orderDishData.ItemId = model.Dish.DishId;
            orderDishData.ItemName = model.Dish.DishName;
            orderDishData.ItemNum = dishNum;
            orderDishData.SpecId = spec.Spec.SpecId;
            //免单
            orderDishData.FreeType = FreeDishType.None;
            //称重
            orderDishData.ConfirmWeightStatus = model.Dish.IsConfirmWeight == 1 ? OrderDishConfirmWeightType.NeedManualConfirmWeight : OrderDishConfirmWeightType.NotNeedConfirmWeight;
            orderDishData.PackageAddPrice = 0;
            orderDishData.DishProperty = OrderDishProperty.None;

            orderDishData.ItemOriginPrice = spec.SalePrice;
            // Same 2-decimal rounding of price times quantity as the dine-in path. Origin and
            // actual amount start equal.
            orderDishData.ItemOriginAmount = orderDishData.ItemActualAmount = LogicCommonUtil.ToFixed(spec.SalePrice * dishNum, 2);

            if (!isSimple)
            {
                // The type extra is refreshed only when the model has a dish type.
                if (model.DishType != null)
                {
                    orderDishData.RefreshItemTypeExtra(new OrderItemTypeExtraVModel()
                    {
                        BigDishTypeId = model.DishType.ParentId,
                        BigDishTypeName = model.DishType.BigDishTypeName,
                        SmallDishTypeId = model.DishType.DishTypeId,
                        SmallDishTypeName = model.DishType.DishTypeName
                    });
                }

                if (spec != null)
                {
                    orderDishData.RefreshPriceItemExtra(new PriceItemExtraVModel()
                    {
                        MenuId = spec.MenuId,
                        MenuName = spec.MenuName,
                        OriginPrice = spec.SalePrice,
                        PackingBoxId = spec.Spec.PackingBoxId,
                        PackingBoxNum = spec.Spec.PackingBoxNum,
                        StartNum = spec.Spec.StartNum,
                        StepNum = spec.Spec.StepNum
                    });
                }
            }
            // From here on the code reads model.DishType without a guard.
            orderDishData.SpecName = spec.Spec.SpecName;
            orderDishData.ItemTypeId = model.DishType.DishTypeId;
            orderDishData.ItemTypeName = model.DishType.DishTypeName;
            orderDishData.BigItemTypeId = model.DishType.ParentId;
            orderDishData.BigItemTypeName = model.DishType.BigDishTypeName;
            orderDishData.ItemSerial = model.Dish.DishSerial;
            orderDishData.ItemAlias = model.Dish.DishAlias;
            orderDishData.IncomeSubjectId = model.Dish.IncomeSubjectId;
            orderDishData.IncomeSubjectName = model.Dish.IncomeSubjectName;
            orderDishData.DepartmentId = model.Dish.DepartmentId;
            orderDishData.DepartmentName = model.Dish.DepartmentName;
            orderDishData.EstimatedCosts = spec.Spec.EstimatedCosts;
            orderDishData.TaxRate = model.Dish.TaxRate;
            orderDishData.UnitId = model.Dish.UnitId;
            orderDishData.UnitName = model.Dish.UnitName;
            // As in OrderOneDish, double-unit fields are copied only for double-unit dishes with a
            // positive OrderUnitId.
            if (model.Dish.IsDoubleUnit == 1 && model.Dish.OrderUnitId > 0)
            {
                orderDishData.OrderUnitId = model.Dish.OrderUnitId;
                orderDishData.OrderUnitName = model.Dish.OrderUnitName;
                orderDishData.UnitWeightRate = (decimal)model.Dish.UnitWeightRate;
            }
            if (!isSimple)
            {
                orderDishData.DishExtra = JsonSerializer.Serialize(new OrderDishExtraConfig()
                {
                    AllowKitPrint = model.Dish.Config.IsKitPrint == 1,
                    AllowPrintLabel = model.Dish.Config.IsAllowPrintLabel == 1,
                    IsManualDiscount = model.Dish.IsManualDiscount == 1,
                    IsCurrentPrice = model.Dish.IsCurrentPrice == 1,
                    IsAllowModifyPrice = model.Dish.Config.IsAllowModifyPrice == 1,
                    IsPrintTableBill = model.Dish.Config.IsPrintTableBill == 1,
                    IsPrintSettleBill = model.Dish.Config.IsPrintBill,
                    IsPrintPreSettleBill = model.Dish.Config.IsPrintPreBill,
                    ImgUrl = model.Dish.ThumbnailImageUrl,
                    IsMultiSpec = model.Dish.IsMultiSpec,
                    EatMoreType = model.Dish.IsEatMore == 1 && model.Dish.EatMoreType == 1 ? EatMoreTypeEnum.Main : EatMoreTypeEnum.Normal
                });
            }

            // Resets the flags so that only package dishes end up marked below.
            orderDishData.PackageFlag = OrderDishPackageFlag.None;
            orderDishData.MultiFlag = OrderDishMultiFlag.None;
            orderDishData.PackageType = OrderDishPackageType.None;
            //套菜处理
            if (model.Dish.IsPackageDish)
            {
                orderDishData.ConfirmWeightStatus = OrderDishConfirmWeightType.NotNeedConfirmWeight;
                orderDishData.PackageName = model.Dish.DishName;
                //套菜主菜
                orderDishData.PackageFlag = OrderDishPackageFlag.Main;
                //套菜属性
                switch (model.Dish.DishProperty)
                {
                    case DishPropertyType.GroupPackageDish:
                        orderDishData.PackageType = OrderDishPackageType.Group;
                        break;
                    case DishPropertyType.TempPackageDish:
                        orderDishData.PackageType = OrderDishPackageType.Temp;
                        break;
                    case DishPropertyType.YanXiPackageDish:
                        orderDishData.PackageType = OrderDishPackageType.YanXi;
                        break;
                    default:
                        throw new Exception("数据错误，无效的套餐！");
                }
            }
            if (model.Dish.IsPackageDish)
            {
                orderDishData.DishProperty = OrderDishProperty.PackageDishMain;
            }
            // Each call gets a new group flag, and Id falls back to 0 when generateId is null.
            orderDishData.GroupUniFlag = Guid.NewGuid().ToString("N");
            orderDishData.Id = generateId?.Invoke() ?? 0L;
        }


        /// <summary>
        /// Builds (label, key) pairs for an order line's state badges in a fixed order: present,
        /// return, urgent, package, multi, cohere, crossed, waiting, takeaway and must. Several
        /// flags can apply at once. A line with none of them gives an empty list.
        /// </summary>
        public static List<Tuple<string, string>> GetDishFlags(OrderItemData dish)
        {

            List<Tuple<string, string>> dishFlags = new List<Tuple<string, string>>();

            if (dish.FreeType == FreeDishType.Present)
            {
                dishFlags.Add(new Tuple<string, string>("赠", "free"));
            }

            if (dish.IsReturn == 1)
            {
                dishFlags.Add(new Tuple<string, string>("退", "return"));
            }

            if (dish.IsUrgent == 1)
            {
                dishFlags.Add(new Tuple<string, string>("急", "isurgent"));
            }

            // Only the package main line gets a package badge. Temporary and YanXi packages get
            // their own labels; group and any other type use the general package label. Temporary
            // and general package badges share the "package" key.
            if (dish.PackageFlag == OrderDishPackageFlag.Main)
            {
                if (dish.PackageType == OrderDishPackageType.Temp)
                {
                    dishFlags.Add(new Tuple<string, string>("临套", "package"));
                }
                else if (dish.PackageType == OrderDishPackageType.YanXi)
                {
                    dishFlags.Add(new Tuple<string, string>("宴", "yanxi"));
                }
                else
                {
                    dishFlags.Add(new Tuple<string, string>("套", "package"));
                }
            }

            if (dish.MultiFlag == OrderDishMultiFlag.Main)
            {
                dishFlags.Add(new Tuple<string, string>("多", "multipackage"));
            }

            if (dish.CohereFlag == OrderDishCohereFlag.Main)
            {
                dishFlags.Add(new Tuple<string, string>("拼", "spell"));
            }

            if (dish.IsCrossed == 1)
            {
                dishFlags.Add(new Tuple<string, string>("划", "huacai"));
            }

            if (dish.IsCallUp == 1)
            {
                dishFlags.Add(new Tuple<string, string>("等", "waitcall"));
            }

            if (dish.IsTakeOut == 1)
            {
                dishFlags.Add(new Tuple<string, string>("包", "pack"));
            }
            if (dish.IsMust == 1)
            {
                dishFlags.Add(new Tuple<string, string>("必", "must"));
            }

            return dishFlags;
        }

        /// <summary>
        /// Maps a part index from 1 to 20 to its Chinese ordinal label. Any other value, including
        /// 0 and negatives, returns the generic label.
        /// </summary>
        public static string ConvertMultiDishPartName(int partIdx)
        {
            switch (partIdx)
            {
                case 1:
                    return "一吃";
                case 2:
                    return "二吃";
                case 3:
                    return "三吃";
                case 4:
                    return "四吃";
                case 5:
                    return "五吃";
                case 6:
                    return "六吃";
                case 7:
                    return "七吃";
                case 8:
                    return "八吃";
                case 9:
                    return "九吃";
                case 10:
                    return "十吃";
                case 11:
                    return "十一吃";
                case 12:
                    return "十二吃";
                case 13:
                    return "十三吃";
                case 14:
                    return "十四吃";
                case 15:
                    return "十五吃";
                case 16:
                    return "十六吃";
                case 17:
                    return "十七吃";
                case 18:
                    return "十八吃";
                case 19:
                    return "十九吃";
                case 20:
                    return "二十吃";
                default:
                    return "多吃";
            }
        }

        /// <summary>
        /// 根据订单来源确定渠道类型
        /// </summary>
        public static ChannelType GetChannelByOrderSource(OrderSourceType orderSource)
        {
            // Groups order sources into channels. Any source not listed falls back to DineIn, the
            // same as a POS order.
            switch (orderSource)
            {
                case OrderSourceType.POS:
                case OrderSourceType.MPOS:
                case OrderSourceType.EMenu:
                case OrderSourceType.PosSelfOrder:
                    return ChannelType.DineIn;

                case OrderSourceType.POSBooking:
                case OrderSourceType.CustomerSelfBooking:
                    return ChannelType.BookOrder;

                case OrderSourceType.WxScanOrderDish:
                case OrderSourceType.ZfbScanOrderDish:
                case OrderSourceType.YsfScanOrderDish:
                    return ChannelType.ScanOrder;

                case OrderSourceType.DALLALINTakeout:
                    return ChannelType.Takeout;

                case OrderSourceType.DALLALINSelftTakeout:
                    return ChannelType.SelfTakeout;

                case OrderSourceType.MTTakeout:
                case OrderSourceType.ELETakeout:
                case OrderSourceType.JdTakeout:
                case OrderSourceType.DyTakeout:
                    return ChannelType.ThirdTakeout;

                default:
                    return ChannelType.DineIn;
            }
        }

        /// <summary>
        /// Maps fixed payment account codes to display labels by exact match. A code not listed
        /// returns an empty string, so callers can tell that no label exists.
        /// </summary>
        public static string SetPaymentAccountTypeName(long paymentAccountType)
        {
            if (paymentAccountType == 62L)
            {
                return "扫码支付(支付宝)";
            }
            else if (paymentAccountType == 61L)
            {
                return "扫码支付(微信支付)";
            }
            else if (paymentAccountType == 63L)
            {
                return "扫码支付(云闪付)";
            }
            else if (paymentAccountType == 201L)
            {
                return "美团外卖代收";
            }
            else if (paymentAccountType == 202L)
            {
                return "淘宝闪购代收";
            }
            else if (paymentAccountType == 81L)
            {
                return "抵用券(菜品券)";
            }
            else if (paymentAccountType == 82L)
            {
                return "抵用券(代金券)";
            }
            else if (paymentAccountType == 100L)
            {
                return "美团券";
            }
            else if (paymentAccountType == 101L)
            {
                return "抖音券";
            }
            else if (paymentAccountType == 102L)
            {
                return "京东券";
            }
            return string.Empty;
        }
    }
}
