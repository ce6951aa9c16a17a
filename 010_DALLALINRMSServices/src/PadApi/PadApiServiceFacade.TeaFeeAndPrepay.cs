/*
 * Serves tablet (pad) endpoints that read tea fees, sold-out dishes, dish images and package
 * contents, and that list, load and settle pre-settlement bills for an order. Each method loads
 * its data through the business-layer singletons, filters and joins it in memory, and maps it into
 * API view models or anonymous objects. The pre-settlement methods all go through
 * PreConsumptionService for the order's consumption. GetConsumptionPaySettle also changes shared
 * state: it clears the user order data, saves the submitted dishes, and then pushes them back into
 * the order session before amounts are refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using ConsumptionInfo = DALLALIN.RMS.DTO.DataModel.ConsumptionInfo;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// Returns tea fee options for an order. The list is filled only while the order has no
        /// dishes yet; once any dish is ordered, the model comes back with an empty list.
        /// </summary>
        public ApiTeaFeeViewModel GetTeaFeeList(long diningOrderId)
        {
            if (diningOrderId <= 0)
                throw new BusinessException("订单号不能为空!");
            var model = new ApiTeaFeeViewModel { TeaFeeList = new List<ApiTeaFeeViewModel.TeaFee>() };
            var dishSaleOutInfoList = new OrderDishConfigKeyValueCollect();
            DiningOrderInfo order = OrderBiz.Instance.GetOrder(diningOrderId);
            if (order == null)
                throw new BusinessException("订单号不存在!");
            // Stays null when the order has no member card (MemberCardId of zero or less). It is
            // passed to the price lookup as is.
            MemberCardViewModel mv = null;
            if (order.MemberCardId > 0)
            {
                mv = GetCardModel(order.MemberCardId);
            }
            if (order.OrderDishCount == 0)
            {
                int businesstimespanid = order.BusinessTimespanId;
                var diningTable = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
                // Tea fee rules are picked by the table's type and the order's business time span.
                List<TeaFeeInfo> teafeelist = TeaFeeBiz.Instance.FindTeaFee(diningTable.DiningTableTypeId, businesstimespanid);
                if (teafeelist.Count > 0)
                {
                    //获取pad的菜类权限
                    IList<int> diningTableArea = PosComputerBiz.Instance.FindBinderDataIdbySerial(PadApiHelper.GetClientDeviceId(_request),
                        Convert.ToInt32(DALLALIN.RMS.DTO.TerminalsType.PAD), PadApiHelper.GetRegisterTerminalType(_request));
                    //取得所有菜类列表                   
                    var dishTypeInfoList = DishCategoryBiz.Instance.FindDishTypesList();
                    var dishTypeLists = new List<DishTypeInfo>();
                    // When the pad is bound to no dish categories, every dish type is kept.
                    // Otherwise each bound id adds its child types (ParentId equal to the id) and
                    // the type whose own id matches. For example, bound id 10 keeps type 10 and
                    // every type under it.
                    if (diningTableArea.Count > 0)
                    {
                        foreach (int dishBigTypeId in diningTableArea)
                        {
                            var datatpelists = dishTypeInfoList.FindAll(d => d.ParentId == dishBigTypeId);
                            if (datatpelists != null && datatpelists.Count > 0)
                            {
                                dishTypeLists.AddRange(datatpelists);
                            }
                            var sbdt = dishTypeInfoList.Find(d => d.DishTypeId == dishBigTypeId);
                            if (sbdt != null)
                            {
                                dishTypeLists.Add(sbdt);
                            }
                        }
                        dishTypeInfoList = dishTypeLists;
                    }
                    var dishlists = DishBiz.Instance.FindAllDishListForApi();
                    var dishmappinglists = DishBiz.Instance.FindDishPortionsMappingList();
                    var dishportionslist = DishDealBiz.Instance.FindDishPortionsList();

                    // These are inner joins, so a tea fee is dropped when its dish, its portion,
                    // or the dish's type is missing from the lists. The type join also removes
                    // dishes outside the pad's permitted categories.
                    model.TeaFeeList = (from t in teafeelist
                                        join d in dishlists on t.DishId equals d.DishId
                                        join p in dishportionslist on t.DishPortionsId equals p.DishPortionsId
                                        join dt in dishTypeInfoList on d.DishTypeId equals dt.DishTypeId
                                        select new ApiTeaFeeViewModel.TeaFee
                                        {
                                            TeaFeeId = t.TeaFeeId,
                                            DishId = t.DishId,
                                            DishName = d.DishName,
                                            DishPortions = p.DishPortionsName,
                                            DishPortionsId = t.DishPortionsId,
                                            LastPrice = GetBaoFangPrice(t.DishId, diningTable.DiningTableTypeId, t.DishPortionsId, mv),
                                            IsDefault = t.IsDefault,
                                            TeaFeeType = t.TeaFeeType + 1,
                                        }).ToList();
                }
            }
            return model;
        }

        /// <summary>
        /// Lists sold-out dishes joined to their dish details. A sale-out record whose DishId
        /// matches no dish is left out.
        /// </summary>
        public ApiOutDishViewModel GetOutDishList()
        {
            var saleOutList = DishSaleOutBiz.Instance.FindSaleOutAllList();
            var dishInfoList = DishBiz.Instance.FindAllDishListForApi();
            return new ApiOutDishViewModel
            {
                OutDishList = (from o in saleOutList
                               from d in dishInfoList
                               where o.DishId == d.DishId
                               select new ApiOutDishViewModel.OutDish
                               {
                                   DishId = d.DishId,
                                   DishName = d.DishName,
                                   DishName2 = d.DishName2,
                                   DishSerial = d.DishSerial,
                                   SalesOutType = o.SaleOutType,
                                   SalesOutNum = o.Num
                               }).ToList()
            };
        }

        /// <summary>
        /// Refreshes the dish image cache and splits it into three lists of equal length. Index i
        /// of each list belongs to the same cached dish. The URL prefix is built from the authority
        /// of the current request.
        /// </summary>
        public ApiDishImageViewModel UpdateDishImage()
        {
            var list = UpdateDishImagesCache();
            var bigImages = new List<string>();
            var midImages = new List<string>();
            var smallImages = new List<string>();
            list.ForEach(d =>
            {
                bigImages.Add(d.BigImage);
                midImages.Add(d.MidImage);
                smallImages.Add(d.SmallImage);
            });
            return new ApiDishImageViewModel
            {
                ImageUrlFix = GetImageUrlFix(_request.RequestUri.Authority),
                BigImage = bigImages,
                MidImage = midImages,
                SmallImage = smallImages
            };
        }

        /// <summary>
        /// Returns the required dishes of one package, with replacement options and sold-out flags.
        /// The result is empty when no package matches the id.
        /// </summary>
        public IList<ApiPackageDishInfoViewModel> GetPackageDishInfo(PackageDishInfoQueryModel query)
        {
            var allDishList = DishBiz.Instance.FindAllDishListForApi();
            var dishSaleOutInfoList = DishSaleOutBiz.Instance.FindSaleOutAllList();
            var packageList = DishPackageBiz.Instance.FindPackageList(new PackageCondition { DishId = query.PackageId }, true);
            if (packageList == null || packageList.Count == 0)
            {
                return new List<ApiPackageDishInfoViewModel>();
            }
              // The cache refresh runs before the GetDishImagePath calls below, and only after a
              // package has been found.
              UpdateDishImagesCache();
            // Only the first package returned is used.
            var package = packageList[0];
            var apiModel = new List<ApiPackageDishInfoViewModel>();
            package.MustPackageDishList.ForEach(o =>
           {
               // A required dish with no current portion is skipped and produces no row.
               if (o.CurrentDishPortion == null)
                   return;

               var dishSaleOutInfo = dishSaleOutInfoList.Find(t => t.DishId == o.Dish.DishId);
               var viewModel = new ApiPackageDishInfoViewModel
               {
                   PackageDishId = o.PackageDish.PackageDishId,
                   DishSerial = o.Dish.DishSerial,
                   DishName = o.Dish.DishName,
                   DishName2 = o.Dish.DishName2,
                   DishTypeId = o.Dish.DishTypeId,
                   ParentDishTypeId = o.DishCategory.ParentId,
                   BigImage = GetDishImagePath(o.PackageDish.DishId, ImageType.Big),
                   MidImage = GetDishImagePath(o.PackageDish.DishId, ImageType.Mid),
                   SmallImage = GetDishImagePath(o.PackageDish.DishId, ImageType.Small),
                   DishId = o.PackageDish.DishId,
                   DishNum = o.PackageDish.DishNum,
                   DishPortions = o.CurrentDishPortion.DishPortionsName,
                   DishPortionId = o.CurrentDishPortion.DishPortionsId,
                   DishPrice = o.PackageDish.SubDishPrice,
                   ChangePrice = 0,
                   IsReplaceDish = o.ReplacePackageDishList != null && o.ReplacePackageDishList.Count > 0 ? 1 : 0,
                   IsSaleOut = dishSaleOutInfo != null ? dishSaleOutInfo.Num == 0 ? 1 : 0 : 0,
                   IsConfirmWeight = o.Dish.IsConfirmWeight,
                   IsMust = 1,
                   ReplaceDishInfo = GetPackageReplaceDishes(o, dishSaleOutInfoList)
               };
               apiModel.Add(viewModel);
           });
            return apiModel;
        }

        /// <summary>
        /// 抽取预结单主要信息
        /// </summary>
        public object GetPayToOrdeDetails(GetPrepayBillQrQueryModel query)
        {
            var order = OrderBiz.Instance.GetOrder(query.OrderId);
            var preSubmitList = new PreConsumptionService(order.ConsumptionId, null, false);
            var consPayList = ConsumptionPaymentBiz.Instance.GetByConsumptionId(order.ConsumptionId, false);
            var preMap = preSubmitList.PaymentMapping;
            var model = new List<object>();
            foreach (PreConsumptionInfo preConsumption in preSubmitList.PreConsumptions)
            {
                //获取预结单菜品
                var dishes = preSubmitList.GetOrderDishes(preConsumption);
                // Package child dishes are left out of both the count and the amount sum, so each
                // package counts once, through its parent row.
                var dishCountSum = dishes.Where(o => o.IsPackageDishChild == false).Sum(o => o.DishNum);
                int preStatus = preConsumption.PreStatus;
                if (preStatus != (int)PreConsumptionStatus.PreSubmit)
                {
                    // Default label; it is replaced only for the Canceled and Submit statuses.
                    string statusName = "待下单";
                    if (preStatus == (int)PreConsumptionStatus.Canceled)
                    {
                        statusName = "已取消";
                    }
                    else if (preStatus == (int)PreConsumptionStatus.Submit)
                    {
                        statusName = "已下单";
                    }
                    else if (preStatus == (int)PreConsumptionStatus.PreSubmit || preStatus == (int)PreConsumptionStatus.PreSubmit)
                    {
                        statusName = "待下单";
                    }

                    List<string> paymentNames = new List<string>();
                    // Collects payment type names for this bill through the payment mapping.
                    // Mappings whose payment is not among the consumption payments are ignored.
                    // Each name appears once even when several payments share a type.
                    foreach (var pay in preMap)
                    {
                        if (pay.PreConsumptionId == preConsumption.PreConsumptionId)
                        {
                            var cpay = consPayList.Find(o => o.PaymentId == pay.PaymentId);
                            if (cpay != null)
                            {
                                var payPattern = PaymentPatternBiz.Instance.GetById(cpay.PaymentTypeId);
                                if (payPattern != null &&
                                    !paymentNames.Contains(payPattern.PaymentPatternName))
                                {
                                    paymentNames.Add(payPattern.PaymentPatternName);
                                }
                            }
                        }
                    }
                    model.Add(new
                    {
                        PreConsumptionId = preConsumption.PreConsumptionId,
                        PreConsumptionCode = preConsumption.SerialNumber,
                        CreatedOn = preConsumption.CreatedOn.ToString("HH:mm"),
                        PreStatus = preStatus,
                        PreStatusName = statusName,
                        PreSubAmount = dishCountSum,
                        PreSubAmountSum = dishes.Where(o => o.IsPackageDishChild == false).Sum(o => o.DishSaleAmount),
                        FullName = UserBiz.Instance.GetLoginNameAndRealNameByUserId(preConsumption.CreatedBy),
                        PaymentList = string.Join(",", paymentNames)
                    });
                }

            }
            return model;
        }

        /// <summary>
        /// Returns the dishes of the order's current PreSubmit bill, mapped for the pad. Any
        /// exception is logged and an empty list is returned instead of an error.
        /// </summary>
        public object GetPayToOrderDishes(GetPrepayBillQrQueryModel query)
        {
            var list = new List<OrderDishViewModel>();
            try
            {
                var order = OrderBiz.Instance.GetOrder(query.OrderId);
                var preSubmitList = new PreConsumptionService(order.ConsumptionId, PreConsumptionStatus.PreSubmit, false);
                if (preSubmitList.PreSubmitInfo != null)
                {
                    list = preSubmitList.GetOrderDishes(preSubmitList.PreSubmitInfo);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("GetPayToOrderDishes->", ex);
            }
            return list
                .Select(o =>
                {
                    // Each dish is stamped with the queried order id before mapping.
                    o.DiningOrderId = query.OrderId;
                    return GetOrderDishViewModel(o);
                })
                .ToList();
        }

        /// <summary>
        /// Settles a snack-dining order against its pre-settlement bill. Permissions are checked
        /// before anything is saved. The dishes are then stored on the PreSubmit bill, the
        /// settlement is limited to that bill's payments, and the settle result is returned.
        /// </summary>
        public object GetConsumptionPaySettle(GetSnackSettleQueryModel query)
        {
            var orderDishes = GetDishesFromOrderDishQuery(query.Dishes);
            if (orderDishes.Exists(o => o.IsTemporary))
            {
                //检查临时菜权限
                CheckRole(Infrastructure.POSSystem.Operation.临时菜名, "");
            }

            // The request's waiter is written onto every submitted dish.
            orderDishes.ForEach(o => o.Waiter = query.WaiterId);

            // Free dishes are always checked for permission and get an authorization record,
            // whatever the request's user authorization flag says.
            // The count is turned into a string and back into a number. Only a result above
            // zero triggers the free-dish permission check.
            var dishCount = orderDishes.Where(o => o.IsFreeDish == 1).Count().ToString();
            if (Convert.ToInt32(dishCount) > 0)
            {
                CheckRole(Infrastructure.POSSystem.Operation.赠菜, "");
                orderDishes.ForEach(o =>
                {
                    if (o.IsFreeDish == 1)         //点免费菜
                    {
                        // Builds a single authorization record: operator from the current user,
                        // authorizer from the request, current time, and a new snowflake id. It
                        // replaces any list the dish already had.
                        OrderDishOperationAuthorizerInfo info = new OrderDishOperationAuthorizerInfo();
                        info.OperationType = 1;
                        info.Operator = (int)ServiceContext.Current.User.StaffId;
                        info.Authorizer = PadApiHelper.GetOperateAuthorizer(_request);
                        info.AuthorizeTime = DateTime.Now;
                        info.OrderDishId = o.OrderDishId;
                        info.StatusCode = 1;
                        info.OperationAuthorizerId = SnowFlakeUtil.GetId();
                        o.OperationAuthorizers = new List<OrderDishOperationAuthorizerInfo>();
                        o.OperationAuthorizers.Add(info);
                    }
                });
            }

            // The existing user order data is cleared before the settlement is loaded.
            // AddDishToOrderData later puts the dishes back.
            UserOrderDishDataBiz.Instance.ClearOrderData();
            ConsumptionSettle ds = null;
            ds = new ConsumptionSettle(query.OrderId, SettleMode.SnackDining, LoadROMDataType.FromROM);
            // Every order's dish list is emptied, so the settlement starts from no dishes. The
            // dishes come back through AddDishToOrderData before RefreshAllAmount.
            ds.Orders.ForEach(o => o.AllDishes = new List<OrderDishViewModel>());
            var preSubmitList = new PreConsumptionService(ds.Consumption.ConsumptionId, PreConsumptionStatus.PreSubmit, true);
            // Dishes in the request are saved to the PreSubmit bill. With none, the bill's stored
            // dishes are loaded and settled instead.
            if (orderDishes.Count > 0)
            {
                preSubmitList.SavePreSumbitDishes(orderDishes);
            }
            else
            {
                orderDishes = preSubmitList.GetOrderDishes(preSubmitList.PreSubmitInfo);
            }

            var paymapings = preSubmitList.PaymentMapping;
            //抹掉不是预结单的支付数据
            ds.PaymentItems.ForEach(pay =>
            {
                // A payment stays only when the bill's mapping holds its PaymentId. With mapped id
                // 5 and payments 5 and 7, payment 7 is removed.
                pay.Payments.RemoveAll(o =>
                    paymapings.Exists(p => p.PaymentId == o.PaymentId) == false);
            });

            if (ds.HasMemberError)
            {
                foreach (int key in ds.MemberCardError.Keys)
                {
                    // The loop throws on the first key, so only one card error reaches the caller.
                    throw new MessageException(ds.MemberCardError[key] + "，无法结账。");
                }
            }
            //ord加入order session中
            BusinessService.Instance.AddDishToOrderData(query.OrderId, orderDishes, false, true);

            // Amounts are recalculated only after the dishes are back in the order data and the
            // payments have been filtered.
            ds.RefreshAllAmount();
            return CreateSettleResult(true, ds, true);
        }
    }
}
