/*
 * Builds the dish catalogue payloads for the pad API, saves an order's settlement, and returns
 * settlement print data, reason-confirmation flags and the image URL prefix. The catalogue methods
 * share one pipeline: load price models, filter them, let GetDishViewModelList turn them into view
 * models in a list the caller passes in, call SortDish, and then build type, list, temporary-dish
 * and package sections from that list. GetDishList, GetDishBasicList and GetDishDetailInfo call
 * UpdateDishImagesCache before any image-related output is built. SaveConsumptionPaySettle needs
 * an existing pre-submit record, updates and imports it in one transaction, and only then fetches
 * print data.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Business;

namespace DALLALIN.RMS.Services.PadApi
{
	public partial class PadApiServiceFacade
    {
        /// <summary>
        /// 获取所有菜品包括菜品数量，分类等
        /// 查询条件：当前所有的菜品、做法、备注信息
        /// 方法描述：获取所有菜品包括菜品数量，分类等
        /// </summary>
        /// <param name="diningTableId">餐桌Id</param>
        /// <param name="isUseDishSyncPad"></param>
        /// <returns></returns>
        public ApiAllDishInfoViewModel GetDishList(int diningTableId, bool isUseDishSyncPad = false)
        {
            #region 查询表

            // Stays null when the id is 0 or negative, or when the lookup finds nothing; the price
            // query below then gets 0 for both table type and floor.
            DiningTableInfo diningTableInfo = null;
            if (diningTableId > 0)
            {
                diningTableInfo = TableBiz.Instance.GetDiningTableById(diningTableId);
            }

            //菜品图片更新
            UpdateDishImagesCache();

            BusinessSettingBiz.Instance.GetDiningConfig();
            //菜品分类
            var dishTypeList = DishCategoryBiz.Instance.FindDishTypesList();

            //菜品做法类型
            var requestList = DishPracticeBiz.Instance.FindRequestInfoList().OrderBy(m => m.SortIndex).ThenBy(m => m.RequestName).ToList();
            //做法分类
            var requestTypeList = DishPracticeCategoryBiz.Instance.FindRequestTypeList();
            // 已沽清菜品处理
            var saleOutDishsList = DishSaleOutBiz.Instance.FindSaleOutAllList();



            //菜品
            var allDishes = OrderBiz.Instance.FindDishPriceViewList(RMSDateTime.Now, null, diningTableInfo == null ? 0 : diningTableInfo.DiningTableTypeId, diningTableInfo == null ? 0 : diningTableInfo.FloorId);
            // Keeps only enabled normal dishes whose package category is at most Normal, so rows
            // with higher package categories are dropped before any view model is built.
            allDishes = allDishes.FindAll(o => (int)o.Dish.DishProperty == (int)DALLALIN.RMS.DTO.DishProperty.NormalDish && o.Dish.PackageCategory <= (int)DALLALIN.RMS.DTO.PackageCategoryType.Normal && o.Dish.IsEnable == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes);//过滤掉套餐子菜
            #endregion

            #region 处理菜品查询结果

            // Filled as a side effect of GetDishViewModelList. The returned allDishes carries the
            // optional sync-pad filter, so the temporary dishes found next follow that filter too.
            List<ApiDishViewModel> dish = new List<ApiDishViewModel>();

            allDishes = GetDishViewModelList(isUseDishSyncPad, saleOutDishsList, allDishes, dish);
            // Temporary dishes stay in the main dish list as well; they are picked out again here
            // only to build TempDishList.
            var temporaryDishs = allDishes.FindAll(o => o.Dish.IsTemporary == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes);
            #endregion

            //返回mPos菜品数据类
            var tempApiDishViewModel = new ApiAllDishInfoViewModel();
            //地址
            var imageUrlFix = GetImageUrlFix(_request.RequestUri.Authority);
            tempApiDishViewModel.ImageUrlFix = imageUrlFix;

            //菜品做法类型
            var dishCookingGroupList = GetDishCookingGroupList(requestList, requestTypeList);
            tempApiDishViewModel.DishCookingGroupList = dishCookingGroupList;

            //菜品类型
            var dishType = GetDishTypeData(dishTypeList, dish);
            tempApiDishViewModel.DishType = dishType;

            // Runs after GetDishTypeData has read dish and before GetDishListData and
            // GetPackageListData do, so only those later calls see whatever SortDish changes.
            SortDish(dish);
            //菜品列表信息
            var dishList = GetDishListData(dishTypeList, dish);
            tempApiDishViewModel.DishList = dishList;

            // Must be set before GetTemporaryDishes, which calls Add on this list without creating
            // it.
            tempApiDishViewModel.TempDishList = new List<ApiAllDishInfoViewModel.TempDish>();
            GetTemporaryDishes(temporaryDishs, tempApiDishViewModel);

            // Package entries come from the filtered dish list; each package then costs one
            // FindPackageList query in GetPackageDishList.
            var packageList = GetPackageListData(dish);
            tempApiDishViewModel.PackageList = packageList;

            return tempApiDishViewModel;
        }

        /// <summary>
        /// 打印结账的打印数据
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [ActionApi(qmName = "GetPayToOrderPrintData", qmVersion = 1)]
        public object GetPayToOrderPrintData(GetPayToOrderPrintDataQueryModel query)
        {
            // Unpacks the query model and defers to the overload below, which returns an empty
            // list when CashBillId is not positive.
            return GetPayToOrderPrintData(query.PreConsumptionId, query.CashBillId);
        }

        /// <summary>
        /// 打印结账的打印数据
        /// 为了调用普通请求，原来可根据BillId获取带打印账单的签字联的方法要改为现在的到订单ID的外壳
        /// </summary>
        /// <param name="preConsumptionId"></param>
        /// <param name="cashBillId"></param>
        /// <returns></returns>
        public List<ApiPrintGridViewModel> GetPayToOrderPrintData(long preConsumptionId, long cashBillId)
        {
            var res = new List<ApiPrintGridViewModel>();

            // No PreConsumptionService is built when no cash bill id is given; callers then get
            // the empty list created above.
            if (cashBillId > 0)
            {
                var service = new PreConsumptionService(preConsumptionId);
                // The service is scoped to the pre-consumption id, while the bill id picks the
                // bill whose print data is converted to the MPOS layout.
                res = ConvertToMPOSPrintFormat(service.GetPreConsumptionPrintData(cashBillId));
            }

            return res;
        }

        /// <summary>
        /// 结账
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [ActionApi(qmName = "SaveConsumptionPaySettle", qmVersion = 1)]
        public object SaveConsumptionPaySettle(SaveConsumptionPaySettleQueryModel query)
        {
            var printList = new List<ApiPrintGridViewModel>();
            var orderInfo = OrderBiz.Instance.GetOrder(query.OrderId);

            // 小票聚合支付打印失败原因提示
            // 可能是网络原因引起，请在桌台操作中的【收款记录】查看
            var preService = new PreConsumptionService(orderInfo.OrderId, PreConsumptionStatus.PreSubmit, false);
            // The service was loaded with PreSubmit status. A null PreSubmitInfo means there is no
            // pre-settlement record, so a message and an empty print list are returned and nothing
            // is written.
            if (preService.PreSubmitInfo == null)
            {
                // 未生成预结记录时记录异常日志
                LogUtil.Error($"mpos保存订单结账数据error,orderId:{query.OrderId},操作错误，可能是网络原因引起，请在桌台操作中的【收款记录】查看！");
                return new { msg = "操作错误，可能是网络原因引起，请在桌台操作中的【收款记录】查看！", data = printList };
            }
            var preSubmitInfo = preService.PreSubmitInfo;

            try
            {
                // Order dishes are read before the transaction starts. Only the writes below are
                // inside it.
                var orderDish = preService.GetOrderDishes(preSubmitInfo);

                DbUtil.DataManager.BeginTransaction();
                // Package child rows are excluded from the sum. For example, a normal dish at 30,
                // a package at 88 and a child row at 20 give DishAmount 118.
                preSubmitInfo.DishAmount = orderDish.Where(d => !d.IsPackageDishChild).Sum(d => d.DishSaleAmount);  // 修复清洗表历史数据金额总计为负数的问题
                preSubmitInfo.PreStatus = (int)PreConsumptionStatus.Submit;
                // The serial number is generated inside the transaction, after the amount and
                // status are set on the same object.
                preSubmitInfo.SerialNumber = OrderSerialNumBiz.Instance.GenOrderToPayNumber();
                preSubmitInfo.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                // Only the four named columns are written; other changes to preSubmitInfo would
                // not be saved by this call.
                PreConsumptionBiz.Instance.Update(preSubmitInfo, "PreStatus,SerialNumber,CreatedBy,DishAmount");  // 若此订单当日已经是数据清洗生成的订单，则会由于UpdatedOn的变化而导致同步上传错误
                // Import follows the update inside the same transaction, so if either one throws,
                // the rollback below undoes both.
                preService.Import(preSubmitInfo);
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                // The failure is logged with the order id and the transaction is rolled back
                // before the exception is rethrown. The caller gets no print data in that case.
                LogUtil.Error($"mpos导入结账菜品error,orderid:{query.OrderId}", ex);
                DbUtil.DataManager.RollbackTransaction();
                throw ex;
            }

            // Print data is built from the pre-submit record's own PreConsumptionId, with the bill
            // id taken from the request.
            if (query.CashBillId > 0)
            {
                printList = GetPayToOrderPrintData(preSubmitInfo.PreConsumptionId, query.CashBillId);
            }

            // An empty msg marks success; the failure path above returns the same shape with a
            // non-empty msg.
            return new { msg = "", data = printList };

        }

        /// <summary>
        /// 获取反结账前的确认
        /// </summary>
        /// <returns></returns>
        public object GetReasonConfirm()
        {
            // Each flag is true only when its value converts to 1. Any other value, including the
            // 0 fallback passed to ToInt, gives false.
            var reasonInput = new ReasonInputRequestKeyValueCollect();
            var returnDish = TryConvertUtil.ToInt(reasonInput["ReturnDish"], 0) == 1;
            var present = TryConvertUtil.ToInt(reasonInput["Present"], 0) == 1;
            var discount = TryConvertUtil.ToInt(reasonInput["Discount"], 0) == 1;
            var bookCancel = TryConvertUtil.ToInt(reasonInput["BookCancel"], 0) == 1;
            var antiPayment = TryConvertUtil.ToInt(reasonInput["AntiPayment"], 0) == 1;
            var changePrice = TryConvertUtil.ToInt(reasonInput["ChangePrice"], 0) == 1;
            var antiDaySettlement = TryConvertUtil.ToInt(reasonInput["AntiDaySettlement"], 0) == 1;

            // The last property is named antiDaySettlement, starting in lower case, so its
            // serialized name differs in casing from the other flags.
            return new { ReturnDish = returnDish, Present = present, Discount = discount, BookCancel = bookCancel, AntiPayment = antiPayment, ChangePrice = changePrice, antiDaySettlement = antiDaySettlement };
        }

        /// <summary>
        /// 获取图片地址
        /// </summary>
        /// <param name="webApiAuthority"></param>
        /// <returns></returns>
        public string GetImageUrlFix(string webApiAuthority)
        {
            return "http://" + webApiAuthority.TrimEnd('/') + "/Image/GetImageFile";
        }

        /// <summary>
        /// 获取套餐列表
        /// </summary>
        /// <param name="dish">菜品列表</param>
        /// <returns></returns>
        private IList<ApiAllDishInfoViewModel.Package> GetPackageListData(List<ApiDishViewModel> dish)
        {
            // IsPackage holds the dish's PackageCategory, so any value above None counts as a
            // package. Dishes that are not packages get no entry.
            return dish.FindAll(d => d.IsPackage > (int)PackageCategoryType.None).Select(d => new ApiAllDishInfoViewModel.Package()
            {
                DishId = d.DishId,
                PackageDishList = GetPackageDishList(d.DishId)
            }).ToList();
        }

        /// <summary>
        /// 获取套餐明细
        /// </summary>
        /// <param name="dishId">菜品Id</param>
        private IList<ApiAllDishInfoViewModel.PackageDish> GetPackageDishList(int dishId)
        {
            var packageDishBiz = DishPackageBiz.Instance;
            var condition = new PackageCondition { DishId = dishId };
            var packageView = packageDishBiz.FindPackageList(condition, true);
            // A dish with no package definition yields an empty detail list instead of null, so
            // every Package entry has a usable list.
            if (packageView == null || packageView.Count == 0)
            {
                return new List<ApiAllDishInfoViewModel.PackageDish>();
            }

            // Only the first package view's MustPackageDishList is used, and entries without a
            // current portion are skipped. IsReplaceDish is Yes when at least one replacement dish
            // exists.
            return packageView[0].MustPackageDishList.Where(od => od.CurrentDishPortion != null).Select(od => new ApiAllDishInfoViewModel.PackageDish()
                                                                                                {
                                                                                                    PackageDishId = od.PackageDish.PackageDishId,
                                                                                                    DishId = od.PackageDish.DishId,
                                                                                                    PortionsName = od.CurrentDishPortion.DishPortionsName,
                                                                                                    PortionsId = od.CurrentDishPortion.DishPortionsId,
                                                                                                    DishName = od.Dish.DishName,
                                                                                                    DishNum = od.PackageDish.DishNum,
                                                                                                    IsReplaceDish = od.ReplacePackageDishList != null && od.ReplacePackageDishList.Count > 0 ? (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes : (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.No,
                                                                                                    IsMust = od.PackageDish.IsMust
                                                                                                }).ToList();
        }

        /// <summary>
        /// 获取临时菜
        /// </summary>
        /// <param name="temporaryDishs"></param>
        /// <param name="allDishInfoViewModel"></param>
        private static void GetTemporaryDishes(List<DishPriceModel> temporaryDishs, ApiAllDishInfoViewModel allDishInfoViewModel)
        {
            temporaryDishs.ForEach(o =>
            {
                // A temporary dish with no default unit is left out of TempDishList. Otherwise its
                // price is the default unit's current price.
                var defaultDishPorbian = o.Units.Find(t => t.IsDefault);
                if (defaultDishPorbian != null)
                {
                    allDishInfoViewModel.TempDishList.Add(new ApiAllDishInfoViewModel.TempDish()
                    {
                        DishId = (int)o.Dish.DishId,
                        DishName = o.Dish.DishName,
                        DishName2 = o.Dish.DishName2,
                        DishPrice = defaultDishPorbian.CurrentPrice.CurrentPrice,
                        DishSerial = o.Dish.DishSerial,
                        DishSpell = o.Dish.DishSpell,
                        DishTypeId = (int)o.Dish.DishTypeId,
                        IsTemporary = o.Dish.IsTemporary,
                        ParentDishTypeId = (int)o.DishType.ParentId
                    });
                }
            });
        }

        /// <summary>
        /// 获取菜品视图模型列表
        /// </summary>
        /// <param name="isUseDishSyncPad">无线点菜相关</param>
        /// <param name="saleOutDishsList">已沽清菜品列表</param>
        /// <param name="allDishes">所有菜品</param>
        /// <param name="dish">菜品列表</param>
        private static List<DishPriceModel> GetDishViewModelList(bool isUseDishSyncPad, List<DishSaleOutInfo> saleOutDishsList, List<DishPriceModel> allDishes, List<ApiDishViewModel> dish)
        {
            // When the flag is set, only dishes marked IsSyncPad Yes remain. The filtered list is
            // returned, so callers must use the return value rather than their own list.
            if (isUseDishSyncPad)
            {
                allDishes = allDishes.FindAll(o => o.Dish.IsSyncPad == (int)YesOrNo.Yes);
            }

            allDishes.ForEach(o =>
            {
                // True when any unit has a Special price type. The same 1 or 0 is written to both
                // IsPadSpecialPrice and IsSpecialPrice.
                var hasSpecialPrice = o.Units.Exists(por => por.PriceType == OrderDishPriceType.Special);
                // Sold-out data is matched by DishId. A dish with no sold-out row gets 0 for both
                // type and number.
                var dishSaleOutTemp = saleOutDishsList.Find(t => t.DishId == o.Dish.DishId);
                var tempApiDishViewModel = new ApiDishViewModel()
                {
                    CreatedOn = RMSDateTime.Now,
                    DishId = (int)o.Dish.DishId,
                    DishName = o.Dish.DishName,
                    DishName2 = o.Dish.DishName2,
                    DishSerial = o.Dish.DishSerial,
                    DishSpell = o.Dish.DishSpell,
                    DishSummary = o.Dish.DishSummary,
                    DishTypeId = (int)o.Dish.DishTypeId,
                    IsConfirmWeight = o.Dish.IsConfirmWeight,
                    IsPackage = o.Dish.PackageCategory,
                    IsPadSpecialPrice = hasSpecialPrice ? 1 : 0,
                    IsRandomPrice = o.Dish.IsRandomPrice,
                    IsSingleOrder = o.Dish.IsSingleOrder,
                    IsSpecial = o.Dish.IsSpecial,
                    IsSpecialPrice = hasSpecialPrice ? 1 : 0,
                    IsTemporary = o.Dish.IsTemporary,
                    IsModifyNum = o.Dish.IsModifyNum == 1,
                    SalesOutType = dishSaleOutTemp == null ? 0 : dishSaleOutTemp.SaleOutType,
                    SalesOutNum = dishSaleOutTemp == null ? 0 : dishSaleOutTemp.Num,
                    SortIndex = (int)o.Dish.SortIndex,
                };

                // One portion per unit, in unit order. Price and LastPrice both take the unit's
                // current price.
                tempApiDishViewModel.Portions = new List<ApiDishPortionsViewModel>();
                o.Units.ForEach(t =>
                {
                    tempApiDishViewModel.Portions.Add(new ApiDishPortionsViewModel()
                    {
                        IsDefault = t.IsDefault ? 1 : 0,
                        LastPrice = t.CurrentPrice.CurrentPrice,
                        PortionsId = t.PortionsId,
                        PortionsName = t.PortionsName,
                        Price = t.CurrentPrice.CurrentPrice,
                        PriceType = (int)t.PriceType,
                        SortIndex = (int)t.SortIndex
                    });
                });

                // View models are appended in the order of allDishes; any reordering is left to
                // SortDish in the callers.
                dish.Add(tempApiDishViewModel);
            });

            return allDishes;
        }

        /// <summary>
        /// 获取菜品列表
        /// </summary>
        /// <param name="diningTableId">餐桌ID</param>
        /// <param name="isUseDishSyncPad"></param>
        /// <returns></returns>
        public object GetDishExtraList(int diningTableId, bool isUseDishSyncPad = false)
        {

            // Starts from an empty DiningTableInfo instead of null, so the price query can read
            // its properties directly. A missing table is also replaced below.
            DiningTableInfo diningTableInfo = new DiningTableInfo();
            if (diningTableId > 0)
            {
                diningTableInfo = TableBiz.Instance.GetDiningTableById(diningTableId); //根据桌台获取对应的菜品类型和区域
            }

            if (diningTableInfo == null)
            {
                diningTableInfo = new DiningTableInfo();
            }

            var dishTypeList = DishCategoryBiz.Instance.FindDishTypesList();//菜品分类

            var saleOutDishsList = DishSaleOutBiz.Instance.FindSaleOutAllList();// 已沽清菜品处理
            // With no table, the table type and floor are whatever a new DiningTableInfo holds by
            // default.
            var allDishes = OrderBiz.Instance.FindDishPriceViewList(RMSDateTime.Now, null, diningTableInfo.DiningTableTypeId, diningTableInfo.FloorId);
            allDishes = allDishes.FindAll(o => (int)o.Dish.DishProperty == (int)DALLALIN.RMS.DTO.DishProperty.NormalDish && o.Dish.PackageCategory <= (int)DALLALIN.RMS.DTO.PackageCategoryType.Normal && o.Dish.IsEnable == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes);//过滤掉套餐子菜

            #region 处理菜品查询结果
            List<ApiDishViewModel> dish = new List<ApiDishViewModel>();//菜品
            allDishes = GetDishViewModelList(isUseDishSyncPad, saleOutDishsList, allDishes, dish);

            var temporaryDishs = allDishes.FindAll(o => o.Dish.IsTemporary == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes);
            #endregion
            // Sorting happens before both the dish list and the temporary list are built from the
            // same data.
            SortDish(dish);
            return new
            {
                DishList = GetDishListExtraData(dishTypeList, dish), //菜品列表信息
                TempDishList = GetTempDishList(dishTypeList, temporaryDishs) //临时菜
            };

        }

        /// <summary>
        /// 获取基础数据
        /// </summary>
        /// <param name="isUseDishSyncPad"></param>
        /// <returns></returns>
        [ActionApi(qmName = "GetDishBasicList", qmVersion = 2)]
        public object GetDishBasicList(bool isUseDishSyncPad = false)
        {

            #region 查询表

            //图片缓存
            UpdateDishImagesCache();

            // Ids bound to this client device for the DishType binding, looked up by device id and
            // registered terminal type. When the result is empty, the type and dish restrictions
            // below are skipped.
            var posIds = PosComputerBiz.Instance.FindBinderDataIdbySerial(PadApiHelper.GetClientDeviceId(_request), (int)DALLALIN.RMS.DTO.TerminalsBindType.DishType, PadApiHelper.GetRegisterTerminalType(_request));

            //菜品分类
            var dishTypeList = DishCategoryBiz.Instance.FindDishTypesList();

            //菜品做法类型
            List<RequestInfo> requestList = DishPracticeBiz.Instance.FindRequestInfoList().OrderBy(m => m.SortIndex).ThenBy(m => m.RequestName).ToList();

            //菜品做法分类
            List<RequestTypeInfo> requestTypeList = DishPracticeCategoryBiz.Instance.FindRequestTypeList();

            //菜品
            List<DishPriceModel> allDishes = OrderBiz.Instance.FindDishPriceViewList(RMSDateTime.Now);
            // Same filter as the other catalogue methods, but the query gets no table type or
            // floor, so prices are not table-specific.
            allDishes = allDishes.FindAll(o => o.Dish.DishProperty == DishPropertyType.Common && o.Dish.PackageCategory <= (int)PackageCategoryType.Normal && o.Dish.IsEnable == (int)YesOrNo.Yes);//过滤掉套餐子菜

            #endregion

            #region 处理菜品查询结果
            var dish = new List<ApiDishViewModel>();//菜品
            // An empty sold-out list is passed, so SalesOutType and SalesOutNum are 0 for every
            // dish in this payload.
            allDishes = GetDishViewModelList(isUseDishSyncPad, new List<DishSaleOutInfo>(), allDishes, dish);
            SortDish(dish);
            // For each bound id, its child types are added first and then the type itself. For
            // example, bound id 5 with children 51 and 52 gives 51, 52, 5.
            if (posIds.Count > 0)
            {
                var tmpDishTypeList = new List<DishTypeInfo>();
                foreach (var dishBigTypeId in posIds)
                {
                    var tmpList = dishTypeList.FindAll(d => d.ParentId == dishBigTypeId);
                    if (tmpList != null && tmpList.Count > 0)
                    {
                        tmpDishTypeList.AddRange(tmpList);
                    }

                    var tmpInfo = dishTypeList.Find(d => d.DishTypeId == dishBigTypeId);
                    if (tmpInfo != null)
                    {
                        tmpDishTypeList.Add(tmpInfo);
                    }
                }

                dishTypeList = tmpDishTypeList;
            }
            //菜品做法类型功能选项卡型
            var dishCookingGroupList = GetDishCookingGroupList(requestList, requestTypeList);
            // Dishes are regrouped by the order of the restricted type list, and dishes whose type
            // is not in it are dropped. FindAll keeps the SortDish order within each type.
            if (posIds.Count > 0)
            {
                var groupedDishes = new List<ApiDishViewModel>();
                foreach (var type in dishTypeList)
                {
                    var tmpList = dish.FindAll(d => d.DishTypeId == type.DishTypeId);
                    if (tmpList != null && tmpList.Count > 0)
                    {
                        groupedDishes.AddRange(tmpList);
                    }
                }

                dish = groupedDishes;
            }
            #endregion

            return new
            {
                ImageUrlFix = GetImageUrlFix(_request.RequestUri.Authority),//地址
                DishCookingGroupList = dishCookingGroupList,//菜品做法类型
                DishType = GetDishTypeData(dishTypeList, dish),//菜品类型
                DishList = GetDishListBasicData(dishTypeList, dish),//菜品列表信息
                PackageList = GetPackageListData(dish)//套餐列表信息
            };
        }

        /// <summary>
        /// 获取菜品详细信息
        /// </summary>
        /// <param name="dishId"></param>
        /// <returns></returns>
        public ApiDishDetailInfoViewModel GetDishDetailInfo(int dishId)
        {
            // Zero and negative ids are rejected before any cache update or query runs.
            if (dishId <= 0)
            {
                throw new BusinessException("商品ID不能为空");
            }

            //菜品图片更新
            UpdateDishImagesCache();

            //菜品
            var allDishes = OrderBiz.Instance.FindDishPriceViewList(RMSDateTime.Now, null, DALLALIN.RMS.BusinessLogicCommon.Enums.TableTypeDishPriceType.Price, dishId, 0, 0);
            allDishes = allDishes.FindAll(o => (int)o.Dish.DishProperty == (int)DALLALIN.RMS.DTO.DishProperty.NormalDish && o.Dish.PackageCategory <= (int)DALLALIN.RMS.DTO.PackageCategoryType.Normal && o.Dish.IsEnable == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes);//过滤掉套餐子菜

            // Exactly one price model must survive the filter; both zero and several matches raise
            // the not-found error.
            if (allDishes == null || allDishes.Count != 1)
            {
                throw new BusinessException("商品不存在");
            }

            DishPriceModel dishInfo = allDishes[0];

            // A null DishName2 becomes an empty string. Price falls back to 0 when no unit is
            // marked default, and the three image paths are resolved from the dish id.
            var tempApiDishViewModel = new ApiDishDetailViewModel()
            {
                DishName = dishInfo.Dish.DishName,
                DishName2 = dishInfo.Dish.DishName2 ?? string.Empty,
                DishSerial = dishInfo.Dish.DishSerial,
                BigImage = GetDishImagePath((int)dishInfo.Dish.DishId, ImageType.Big),
                MidImage = GetDishImagePath((int)dishInfo.Dish.DishId, ImageType.Mid),
                SmallImage = GetDishImagePath((int)dishInfo.Dish.DishId, ImageType.Small),
                Introduction = dishInfo.Dish.DishSummary,  //菜品介绍描述，字段暂用不到，先预留
                Price = dishInfo.Units.FirstOrDefault(t => t.IsDefault)?.CurrentPrice.CurrentPrice ?? 0,
                IsConfirmWeight = dishInfo.Dish.IsConfirmWeight
            };

            return new ApiDishDetailInfoViewModel()
            {
                DishInfo = tempApiDishViewModel
            };
        }
    }
}
