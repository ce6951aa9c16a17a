/*
 * Builds dish and menu data for a pad client, reads one table's order in detail, maps table status
 * to text, and places orders. The dish helpers join dishes with their dish types, attach cooking
 * requests and put default portions first. GetOrderInfo checks the order id, finds the table that
 * holds the order and rejects tables that are not taken or paying. When the table carries an
 * order, it loads that order, its waiter and meal period, and computes the service fee; it then
 * maps every ordered dish into the result. DoOrder confirms the dish data, parses the target order
 * ids, can import one online order with its payments, and then creates the order dishes.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.Services.PadApi
{
    /// <summary>
    /// Pad服务
    /// </summary>
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// 获取菜品列表数据（带附属数据）
        /// </summary>
        /// <param name="dishType"></param>
        /// <param name="dish"></param>
        /// <returns></returns>
        private object GetDishListExtraData(List<DishTypeInfo> dishType, List<ApiDishViewModel> dish)
        {
            // Projects only the price, sell-out and portion fields of each dish. Sorting on the
            // bool IsDefault in descending order puts the default portion first, and the rest
            // follow by ascending SortIndex. For example, portions A(default false, sort 1) and
            // B(default true, sort 5) come out as B, A.
            return dish.Select(d => new
            {
                d.DishId,
                d.IsSpecialPrice,
                d.IsPadSpecialPrice,
                d.SalesOutType,
                d.SalesOutNum,
                Portions = d.Portions.OrderByDescending(p => p.IsDefault).ThenBy(p => p.SortIndex).ToList()
            }).ToList();
        }

        /// <summary>
        /// 获取菜品列表数据
        /// </summary>
        /// <param name="dishType"></param>
        /// <param name="dish"></param>
        /// <returns></returns>
        private IList<ApiAllDishInfoViewModel.Dish> GetDishListData(List<DishTypeInfo> dishType, List<ApiDishViewModel> dish)
        {
            // All dish-to-cooking mappings are loaded once. The per-dish lookups below then use
            // the dictionary and do not run one query per dish.
            List<DishCookieMappingInfo> mappings = DishPracticeBiz.Instance.FindDishCookieMappingInfo();
            // Maps each DishId to its cooking ids. For example, mappings (10,1), (10,3), (11,2)
            // become {10: [1,3], 11: [2]}.
            Dictionary<int, List<int>> cookieGroup = mappings.GroupBy(g => g.DishId).ToDictionary(k => k.Key, v => v.Select(t => t.DishCookieId).ToList());

            // This is an inner join. A dish whose DishTypeId matches no entry in dishType is
            // dropped, and a type id that appears twice would emit the dish twice. A dish without
            // cooking mappings gets an empty DishCookings string, and a null DishName2 becomes an
            // empty string.
            return (from d in dish
                    from dt in dishType
                    where d.DishTypeId == dt.DishTypeId
                    select new { d, dt })
               .Select(a => new ApiAllDishInfoViewModel.Dish
               {
                   DishId = a.d.DishId,
                   DishTypeId = a.d.DishTypeId,
                   ParentDishTypeId = a.dt.ParentId,//父类Id
                   DishName = a.d.DishName,
                   DishName2 = a.d.DishName2 ?? string.Empty,
                   BigImage = GetDishImagePath(a.d.DishId, ImageType.Big),
                   MidImage = GetDishImagePath(a.d.DishId, ImageType.Mid),
                   SmallImage = GetDishImagePath(a.d.DishId, ImageType.Small),
                   DishSerial = a.d.DishSerial,
                   DishSpell = a.d.DishSpell,
                   SalesOutType = a.d.SalesOutType,
                   SalesOutNum = a.d.SalesOutNum,
                   IsConfirmWeight = a.d.IsConfirmWeight,
                   IsSpecialPrice = a.d.IsSpecialPrice,
                   IsPadSpecialPrice = a.d.IsPadSpecialPrice,
                   IsSpecial = a.d.IsSpecial,
                   IsTemporary = a.d.IsTemporary,
                   IsRandomPrice = a.d.IsRandomPrice,
                   IsSingleOrder = a.d.IsSingleOrder,
                   IsPackage = a.d.IsPackage,
                   DishCookings = cookieGroup.ContainsKey(a.d.DishId) ? GetDishCookingList(cookieGroup[a.d.DishId]) : string.Empty,
                   DishSummary = a.d.DishSummary,
                   Portions = a.d.Portions.OrderByDescending(p => p.IsDefault).ThenBy(p => p.SortIndex).ToList()
               }).ToList();
        }

        /// <summary>
        /// Maps each temporary dish into a flat row with IsTemporary fixed to 1. DishPrice is the
        /// current price of the first unit marked default, or 0 when no unit is default. Ids and
        /// the parent type id are cast from the model's values to int.
        /// </summary>
        private IList<ApiAllDishInfoViewModel.TempDish> GetTempDishList(List<DishTypeInfo> dishType, List<DishPriceModel> temporaryDishs)
        {
            return (from d in temporaryDishs
                    select new { d, dt = GetDishTypeByID(dishType, (int)d.Dish.DishTypeId) })
           .Select(a => new ApiAllDishInfoViewModel.TempDish
           {
               DishId = (int)a.d.Dish.DishId,
               DishTypeId = (int)a.d.Dish.DishTypeId,
               ParentDishTypeId = (int)a.d.DishType.ParentId,//父类Id
               DishName = a.d.Dish.DishName,
               DishSerial = a.d.Dish.DishSerial,
               DishSpell = a.d.Dish.DishSpell,
               IsTemporary = 1,
               DishPrice = a.d.Units.Find(o => o.IsDefault)?.CurrentPrice.CurrentPrice ?? 0,
           }).ToList();
        }

        /// <summary>
        /// List.Find returns the first type with this id, or null when none matches.
        /// </summary>
        private DishTypeInfo GetDishTypeByID(List<DishTypeInfo> dishType, int dishTypeId)
        {
            return dishType.Find(dt => dt.DishTypeId == dishTypeId);
        }

        /// <summary>
        /// Swaps two specific request names for their longer serving-time texts. Any other name,
        /// null included, matches no case and is returned unchanged.
        /// </summary>
        private string GetNoteName(string requestName)
        {
            switch (requestName)
            {
                case "即起":
                    requestName = "立即上菜";
                    break;
                case "叫起":
                    requestName = "稍后上菜";
                    break;
            }
            return requestName;
        }


        /// <summary>
        /// 获取菜式做法分组数据
        /// </summary>
        /// <param name="dishCooking"></param>
        /// <param name="listCookingTypes"></param>
        /// <returns></returns>
        private IList<ApiAllDishInfoViewModel.DishCookingGroup> GetDishCookingGroupList(List<RequestInfo> dishCooking, List<RequestTypeInfo> listCookingTypes)
        {
            // Emits one group per request type, in the order of listCookingTypes. Each group holds
            // only the requests of that type, newest CreatedOn first. A type with no requests
            // still appears, with an empty list.
            return (from l in listCookingTypes
                        select new ApiAllDishInfoViewModel.DishCookingGroup
                        {
                            DishCookingGroupName = l.Name,
                            DishCookingGroupId = l.RequestTypeId,
                            AllowMultipleSelect = l.AllowMultipleSelect,
                            DishCookingList = dishCooking
                                .OrderByDescending(d => d.CreatedOn)
                                .Where(d => d.RequestTypeId == l.RequestTypeId)
                                .Select(d => new ApiBasicDishCookingViewModel
                                {
                                    CookingName = d.RequestName,
                                    DishCookingId = d.RequestId,
                                    Price = d.RequestPrice,
                                    IsRequestNum = d.IsRequestNum,
                                }).ToList()
                        }).ToList();
        }

        /// <summary>
        /// 根据订单号获取订单数据
        /// </summary>
        public ApiOrderInfoViewModel GetOrderInfo(long orderId)
        {
            // A zero or negative id is rejected before any lookup.
            if (orderId <= 0)
                throw new BusinessException("您还没有输入订单ID！");

            ApiOrderInfoViewModel result = new ApiOrderInfoViewModel();//订单信息

            //根据订单号获取餐台信息
            var diningTable = OrderBiz.Instance.FindDiningTable(0, orderId);
            if (diningTable == null)
                throw new BusinessException(string.Format("订单不存在"));
            // Only a Taken or Paying table may be viewed. The error message names the table and
            // its status text from GetDiningTableStatusDesc.
            if (diningTable.DiningTableStatus != DiningTableStatusType.Taken && diningTable.DiningTableStatus != DiningTableStatusType.Paying)
                throw new BusinessException(string.Format("{0}餐台的状态是{1}状态，不能查看订单，请确认餐台状态!",
                    diningTable.TableName, GetDiningTableStatusDesc(diningTable.DiningTableStatus)));

            // These defaults are returned as they are when the table has no order: an empty dish
            // list, zero amounts and empty names.
            List<OrderDishViewModel> listOrderDish = new List<OrderDishViewModel>();
            OrderDishRequestMappingBiz diningCookie = OrderDishRequestMappingBiz.Instance;

            string serialNumber = string.Empty;//订单号
            int peopleNum = 0;//人数
            decimal dishSaleAmount = 0;//菜式金额
            DateTime createDate = DateTime.MinValue;//开台时间
            decimal fee = 0;//台位费
            int waiter = 0;//服务员id
            string waiterName = string.Empty;//服务员名称
            int businessTimecate = 0;//餐别ID
            string businessTimecateName = string.Empty;//餐别
            int createdBy = 0;
            DiningOrderInfo orderInfo = null;
            if (diningTable.OrderId > 0)
            {
                //根据Id获取订单菜式集合
                listOrderDish = BusinessService.Instance.GetOrderDishes(diningTable.OrderId, false);
                orderInfo = OrderBiz.Instance.GetOrder(diningTable.OrderId);
                serialNumber = orderInfo.SerialNumber;
                peopleNum = orderInfo.PeopleNum;
                dishSaleAmount = orderInfo.DishSaleAmount;
                createDate = orderInfo.CreatedOn;
                createdBy = orderInfo.CreatedBy;
                // Reads the INPUT_WAITER_TYPE setting and falls back to 3 when the value does not
                // convert.
                int orderDishWaiterType = TryConvertUtil.ToInt(new OrderDishConfigKeyValueCollect()["INPUT_WAITER_TYPE"], 3);//获取菜式落单服务员的设置
                // In table-waiter mode the order's waiter is reported. Otherwise the order-level
                // waiter stays 0 and empty, and each dish below still carries its own waiter and
                // name.
                if (orderDishWaiterType == (int)DALLALIN.RMS.DTO.WaiterType.Table) //如果为台号服务员， 取台号的服务员ID与名称
                {
                    waiter = orderInfo.Waiter;
                    waiterName = UserBiz.Instance.GetLoginNameById(orderInfo.Waiter);
                }
                else //如果为点单人，则获取点单的服务员ID与名称
                {
                    waiter = 0;
                    waiterName = string.Empty;
                }
                businessTimecate = orderInfo.BusinessTimespanId;
                businessTimecateName = BusinessTimeSpanBiz.Instance.GetBusinessTimespanName(orderInfo.BusinessTimespanId);
                // The service fee is treated as disabled unless SERVICE_FEE_WAY is exactly "1".
                bool isDisableServiceFee = !new OrderDishConfigKeyValueCollect()["SERVICE_FEE_WAY"].Equals("1");
                // The fee is worked out from the order, its dishes, the table type and the order's
                // timer records.
                fee = ConsumptionSettle.CalculateServiceFee(orderInfo, listOrderDish, diningTable.DiningTableTypeId, isDisableServiceFee, null, DiningOrderTimerBiz.Instance.FindByOrderId(orderInfo.OrderId));//获取台位费
            }
            else
            {
                // MinValue marks "no open time", so DoOrderTime is set to an empty string further
                // down.
                createDate = DateTime.MinValue;
            }
            //更新菜式图片
            UpdateDishImagesCache();

            // For each ordered dish, the dish record is fetched. When no record is found, an empty
            // DishInfo stands in, so IsRandomPrice and IsTemporary take that object's defaults.
            // Weight-priced dishes report a DishPrice of 0, and IsDoneOrder is turned into 1 or 0.
            // Every row also looks up waiter and creator names and a return reason, so the number
            // of calls grows with the dish count.
            var dishData = (from l in listOrderDish
                            select new
                            {
                                Dish = DishBiz.Instance.GetDish(l.DishId) ?? new DishInfo(),
                                l = l
                            })
                                .Select(a => new ApiOrderInfoViewModel.Dish
                                {
                                    OrderDishId = a.l.OrderDishId.ToLong(),
                                    DishId = a.l.DishId,
                                    DishSerial = a.l.DishSerial,
                                    DishName = a.l.DishName,
                                    DishName2 = a.l.DishName2 ?? string.Empty,
                                    BigImage = GetDishImagePath(a.l.DishId, ImageType.Big),
                                    MidImage = GetDishImagePath(a.l.DishId, ImageType.Mid),
                                    SmallImage = GetDishImagePath(a.l.DishId, ImageType.Small),
                                    DiningOrderId = a.l.DiningOrderId.ToLong(),
                                    DishNum = a.l.DishNum,
                                    DishPortionsId = a.l.DishPortionsId,
                                    DishPortions = a.l.DishPortions,
                                    DishCookingList = GetDishCookingList(a.l.DishRequestList),
                                    CookingPrice = a.l.ActualCookingPrice,
                                    DishPrice = a.l.DishProperty == (int)DishPropertyType.Weight ? 0 : a.l.DishPrice,
                                    IsFreeDish = a.l.IsFreeDish,
                                    IsConfirmWeight = a.l.IsConfirmWeight,
                                    ReturnOrderDishId = a.l.ReturnOrderDishId.ToLong(),
                                    OrderDishStatus = a.l.OrderDishStatus,
                                    DishReturnCount = a.l.DishReturnCount,
                                    DishReminderDate = TryConvertUtil.LongTime(a.l.DishReminderDate),//催菜时间
                                    BelongOrderDishId = a.l.BelongOrderDishId.ToLong(),//所属编号
                                    PackageDishId = a.l.PackageDishId,//套餐菜式Id
                                    Discount = a.l.Discount,
                                    NormalDiscount = a.l.NormalDiscount,
                                    MemberDiscount = a.l.MemberDiscount,
                                    IsDoneOrder = a.l.IsDoneOrder ? 1 : 0,
                                    Amount = a.l.DishSaleAmount,
                                    DishPriceOrg = a.l.DishPriceOrg,//菜式原价
                                    Waiter = a.l.Waiter,
                                    WaiterName = UserBiz.Instance.GetLoginNameById(a.l.Waiter),
                                    CreatedBy = a.l.CreatedBy,
                                    CreatedByName = UserBiz.Instance.GetLoginNameById(a.l.CreatedBy),
                                    DishProperty = a.l.DishProperty,//菜式属性
                                    OrderDate = TryConvertUtil.LongTime(a.l.OrderDate),//点单时间
                                    DishReturnReason = ReasonBiz.Instance.GetFreeOrReturnReason(a.l.OrderDishId),//退菜理由
                                    IsRandomPrice = a.Dish.IsRandomPrice,//是否随机价格
                                    IsTemporary = a.Dish.IsTemporary,//是否临时菜式
                                    ReplacePackageDishId = a.l.ReplacePackageDishId,//是否换菜
                                    IsTakeOut = a.l.IsTakeOut,//是否外卖
                                    PriceType = a.l.PriceType,//价格类型
                                    TeaFeeType = a.l.TeaType,//茶位费类型
                                    KitchenRemark = OrderBiz.Instance.GetKitchenRemarkType((KitchenRemarkType)a.l.KitchenRemark)//后厨备注
                                })
                                .ToList();
            // Timings are read for the table's order id even when that id is 0, which means the
            // table has no order.
            var timming = GetOrderTimings(diningTable.OrderId);
            //封装调用结果
            result.DiningOrderId = diningTable.OrderId.ToLong();
            result.DoOrderTime = createDate != DateTime.MinValue ? TryConvertUtil.LongTime(createDate) : string.Empty;
            result.TableFee = fee;
            result.SerialNumber = serialNumber;
            result.PeopleNum = peopleNum;
            result.OrderAmount = dishSaleAmount;
            result.AllTimeAmount = timming.AllTimeAmount;
            result.Waiter = waiter;
            result.WaiterName = waiterName;
            result.BusinessTimespanId = businessTimecate;
            result.BusinessTimespanName = businessTimecateName;
            // CreatedBy in the result holds the creator's login name, not the id.
            result.CreatedBy = UserBiz.Instance.GetLoginNameById(createdBy);
            result.DishList = dishData;

            return result;
        }

        /// <summary>
        /// 餐台状态描述
        /// </summary>
        /// <returns></returns>
        public string GetDiningTableStatusDesc(DiningTableStatusType type)
        {
            // Any status not listed here gives an empty string.
            var result = string.Empty;
            switch (type)
            {
                // 占台
                case DiningTableStatusType.Taken:
                    result = "占用";
                    break;
                // 预结
                case DiningTableStatusType.Paying:
                    result = "预结";
                    break;
                // 脏台
                case DiningTableStatusType.CheckedOut:
                    result = "脏台";
                    break;
                // 空台
                case DiningTableStatusType.Empty:
                    result = "空台";
                    break;
                //停用
                case DiningTableStatusType.Stop:
                    result = "停用";
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// 落单
        /// </summary>
        /// <param name="diningOrderIds"></param>
        /// <param name="dishInfo"></param>
        public void DoOrder(string diningOrderIds, string dishInfo, int onlineOrderId)
        {
            // The dish info string is confirmed first, and the confirmed DishInfoList is what gets
            // created at the end.
            ApiOrderDishConfirmViewModel orderDish = DoOrderConfirm(diningOrderIds, dishInfo, 0);
            List<long> lstDiningOrderId = new List<long>();
            // Splits the ids on commas and skips empty pieces. Parsed values of zero or below are
            // then removed, so "12,,0,5" becomes [12, 5].
            foreach (var item in diningOrderIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                lstDiningOrderId.Add(TryConvertUtil.ToLong(item));
            }
            lstDiningOrderId.RemoveAll(o => o <= 0);
            PosOrderVModel onlineOrder = null;
            var lstPayItem = new List<IPaymentItem>();
            // An online order is imported only when an id is given. The lookup must return exactly
            // one order, and that order must not already be tied to a dining order.
            if (onlineOrderId > 0)
            {
                onlineOrder = ROMOnlineOrderProxy.Instance.GetOrders(string.Empty, int.MaxValue, 1, onlineOrderId, 0, 0);
                if (onlineOrder == null || onlineOrder.Orders == null || onlineOrder.Orders.Count != 1)
                    throw new BusinessException("未找到要导入的菜单！");
                if (onlineOrder.Orders[0].Order.DiningOrderId > 0)
                    throw new BusinessException("点单单已使用！");

                // Online payments are converted against the consumption of the first dining order
                // in the list.
                var order = OrderBiz.Instance.GetOrder(lstDiningOrderId[0]);
                if (onlineOrder.Orders[0].Payments != null && onlineOrder.Orders[0].Payments.Count > 0)
                {
                    lstPayItem = ConsumptionSettle.ConvertOnlinePayTOPaymentItem(onlineOrder.Orders[0].Payments, order.ConsumptionId, PaymentFromOnlineType.OnlineAuto, false);
                }
            }
            // Creates the confirmed dishes on every listed dining order. It passes along the
            // imported online order (null when there is none) and any converted payments.
            BusinessService.Instance.CreateDiningOrderDish(lstDiningOrderId, (List<OrderDishViewModel>)orderDish.DishInfoList, true, false, onlineOrder?.Orders[0], lstPayItem, true, null, 1, false, false, false, "", true);
            return;
        }
    }
}
