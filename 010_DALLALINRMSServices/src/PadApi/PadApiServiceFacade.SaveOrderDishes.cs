/*
 * These methods serve pad-client cart and ordering requests. They reshape a combo package's chosen
 * sub-dishes, change quantities, toggle hang-up kitchen state, add tea or snack fee dishes, submit
 * the cart as an order with print grids, list business time spans, change a dish price and open a
 * snack order. Several of them share the in-memory cart at
 * UserOrderDishDataBiz.Instance.OrderData. The cart methods read and mutate its Dishes list in
 * place. SaveOrderDishes clears that cart, refills it through AddDishToOrderData, reads it back
 * and clears it again. Order lookups go through OrderBiz, permission checks through CheckRole, and
 * persistence and printing through BusinessService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.Utils;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Services.PadApi;
using static DALLALIN.RMS.Infrastructure.POSSystem;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// 获取购物车中随心配商品
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public object ChangePackageDishesForShoppingCar(ChangePackageDishesForShoppingCarQueryModel query)
        {
            // OldUnDishs collects the ids of removed sub-dishes, and NewDishs collects the package
            // followed by its rebuilt children. If there is no cart, both come back empty and
            // nothing changes.
            var shoppingCarOldDishs=new List<long>();
            var shoppingCarNewDishes=new List<OrderDishViewModel>();

            var orderData = UserOrderDishDataBiz.Instance.OrderData;
            if (orderData != null && orderData.Dishes != null)
            {
                // The target must be a main package line that belongs to query.OrderId; any other
                // line is rejected with the same message as a missing one.
                var orginPackage = orderData.Dishes.Find(o => o.OrderDishId == query.OrderDishId);
                if (orginPackage == null || orginPackage.DiningOrderId != query.OrderId || !orginPackage.IsMainPackage)
                {
                    throw new MessageException("未找到要修改的商品");
                }
                var dish = DishBiz.Instance.GetDish(orginPackage.DishId);
                if (dish == null)
                    throw new MessageException("未找到要修改的商品");

                var allSubDishList = OrderDishExtend.GetPackageChildDishes(orderData.Dishes, orginPackage.OrderDishId);
                // The current children's surcharges are taken out of all four package prices, so
                // the package is back at its base price before the new selection's surcharges are
                // added at the end. Example: a base of 30 with children adding 5 and 3 shows 38;
                // subtracting 8 gives 30, and a new child adding 4 gives 34.
                var allSubPackageDishPrice = allSubDishList.Sum(o => o.DishPriceAdd);
                orginPackage.SalePrice -= allSubPackageDishPrice;
                orginPackage.DishPriceOrg -= allSubPackageDishPrice;
                orginPackage.MemberPrice -= allSubPackageDishPrice;
                orginPackage.SpecialPrice -= allSubPackageDishPrice;
                
                //移除
                foreach (var subDish in allSubDishList)
                {
                    // The old children leave the cart, and their ids are reported so the caller
                    // can drop them as well.
                    orderData.Dishes.Remove(subDish);
                    shoppingCarOldDishs.Add(subDish.OrderDishId);
                }

                // The total is reset here so it can accumulate only the new selection's surcharges
                // inside the loop.
                allSubPackageDishPrice = 0;

                // The package itself heads the returned list, and each new child is appended after
                // it.
                shoppingCarNewDishes = new List<OrderDishViewModel>{orginPackage};
                var cookings = new List<OrderDishCookingQueryModel>();

                // The package is still in the cart, so Max has a non-empty list to read. New
                // children take consecutive ids above the current maximum: a maximum of 12 gives
                // 13, then 14.
                var maxOrderId = orderData.Dishes.Max(o => o.OrderDishId);
                foreach (var sub in query.ToArgmentSubDishes())
                {
                    DishPriceModel subDishInfo = OrderBiz.Instance.FindPackageSubDishViewList(sub.UnitId,sub.DishId);
                    // Child quantity is the per-package count times the package count, so 2 per
                    // package with 3 packages orders 6.
                    var orderInfo = BusinessLogicBiz.OrderOneDish(subDishInfo,
                        subDishInfo.Units.Find(t => t.PortionsId == sub.UnitId), sub.DishNum*orginPackage.DishNum);
                    // Each child copies the package's discount scheme, discount rates, free flag,
                    // price type and discount type, so it is priced under the same terms as its
                    // package.
                    orderInfo.DiscountSchemeId = orginPackage.DiscountSchemeId;
                    orderInfo.DishPriceAdd = sub.AddPrice;
                    orderInfo.BelongOrderDishId = orginPackage.OrderDishId;
                    // The request list starts empty so that SetOrderDishCooking fills it only from
                    // this sub-dish's cookings.
                    orderInfo.DishRequestList = new List<OrderDishRequestMappingInfo>();
                    // Per the inline name, property 2 marks the line as a package child.
                    orderInfo.DishProperty = 2;// OrderDishPropertyType.PackageDish;
                    orderInfo.PackageDishId = sub.PackageDishId;
                    orderInfo.ReplacePackageDishId = sub.ReplacePackageDishId;
                    orderInfo.OrderDishId = ++maxOrderId;
                    orderInfo.Discount = orginPackage.Discount;
                    orderInfo.NormalDiscount = orginPackage.NormalDiscount;
                    orderInfo.MemberDiscount = orginPackage.MemberDiscount;
                    orderInfo.IsFreeDish = orginPackage.IsFreeDish;
                    orderInfo.PriceType = orginPackage.PriceType;
                    orderInfo.DiscountType = orginPackage.DiscountType;

                    cookings = sub.Cookings;
                    SetOrderDishCooking(orderInfo, cookings);
                    shoppingCarNewDishes.Add(orderInfo);
                    allSubPackageDishPrice += sub.AddPrice ;
                    // Cooking price is the sum of RequestPrice × RequestNum over the applied
                    // requests. Two requests at 1.5 × 2 and 3 × 1 give 6, and the amount is then
                    // recalculated.
                    orderInfo.CookingPrice = orderInfo.ActualCookingPrice = orderInfo.DishRequestList.Sum(t => t.RequestPrice * t.RequestNum);
                    OrderBiz.Instance.CalculateDishInfoAmount(orderInfo);
                }
                // The children go in directly after the package's position in the cart. The
                // package entry is filtered out because it is already in the cart and would
                // otherwise appear twice.
                orderData.Dishes.InsertRange(orderData.Dishes.FindIndex(o => o.OrderDishId == query.OrderDishId) + 1,
                    shoppingCarNewDishes.FindAll(o => o.IsPackageDishChild));

                // Property 5, per the inline name, restores the main-package mark once the
                // children exist.
                orginPackage.DishProperty = 5;// OrderDishPropertyType.MainPackageDish;
                orginPackage.SalePrice += allSubPackageDishPrice;
                orginPackage.DishPriceOrg += allSubPackageDishPrice;
                orginPackage.MemberPrice += allSubPackageDishPrice;
                orginPackage.SpecialPrice += allSubPackageDishPrice;
                // The package's cooking price becomes the sum of its new children's cooking
                // prices.
                orginPackage.CookingPrice = orginPackage.ActualCookingPrice =
                    shoppingCarNewDishes.Where(o => o.IsPackageDishChild).Sum(o => o.CookingPrice);

                // The sub-dish price split is worked out first, and only then is the package's own
                // amount recalculated.
                OrderBiz.Instance.CalculatePackageSubDishPrice(orginPackage,
                    shoppingCarNewDishes.FindAll(o => o.IsPackageDishChild));
                //更新
                OrderBiz.Instance.CalculateDishInfoAmount(orginPackage);
            }
            return new
            {
                OldUnDishs = shoppingCarOldDishs,
                NewDishs = shoppingCarNewDishes
            };
        }

        /// <summary>
        /// 购物车里面修改商品数量
        /// </summary>
        /// <param name="query"></param>
        public List<OrderDishViewModel> ChangeOrderDishNumShoppingCar(ChangeOrderDishNumShoppingCarQueryModel query)
        {
            // The quantity change is handed off entirely; the method returns the dish list that
            // the handoff returns.
            return BusinessService.Instance.AddTempOrderDishCount(query.OrderId, query.OrderDishId, query.DishNum);
        }
        /// <summary>
        /// 点单挂菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public List<OrderDishViewModel> SetOrderDishHangUpDish(SetOrderDishHangUpDishQueryModel query)
        {
            var orderData = UserOrderDishDataBiz.Instance.OrderData;
            var orderDishList = new List<OrderDishViewModel>();
            // Nothing is hung up unless the cart belongs to query.OrderId; otherwise an empty list
            // is returned and no update is made.
            var orderDishIds = query.ToArgmentOrderDishIds();
            if (orderData != null && orderData.Dishes != null &&
                orderData.OrderId == query.OrderId)
            {
                var orderDishs = orderData.Dishes.FindAll(o => orderDishIds.Contains(o.OrderDishId));
                foreach (var orderDish in orderDishs)
                {
                    orderDishList.Add(orderDish);
                    // A main package brings its child lines along, so the whole set changes state
                    // together.
                    if (orderDish.IsMainPackage)
                    {
                        var subDishList = OrderDishExtend.GetPackageChildDishes(orderData.Dishes, orderDish.OrderDishId);
                        orderDishList.AddRange(subDishList);
                    }
                }
            }
            // The first dish's remark decides the action for every dish. If its HangNamePrinted
            // bit is set, all dishes get the first dish's remark minus that bit. Otherwise all
            // dishes get HangNamePrinted alone. A second call therefore undoes the first.
            if (orderDishList.Count > 0)
            {
                // 该状态是有厨打挂菜打印，所以当前挂菜状态时取消，否则挂菜
                if ((orderDishList[0].KitchenRemark & (int)KitchenRemarkType.HangNamePrinted) == (int)KitchenRemarkType.HangNamePrinted)
                    OrderBiz.Instance.UpdateOrderDishKitchenRemark(orderDishList, (DALLALIN.RMS.DTO.KitchenRemarkType)(orderDishList[0].KitchenRemark - (int)KitchenRemarkType.HangNamePrinted));
                else
                    OrderBiz.Instance.UpdateOrderDishKitchenRemark(orderDishList, DALLALIN.RMS.DTO.KitchenRemarkType.HangNamePrinted);
            }
            return orderDishList;
        }

        /// <summary>
        /// 将茶位费或者小吃费添加到订单中
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public object AddTeaAndSnackToShoppingCar(AddTeaAndSnackToShoppingCarQueryModel query)
        {
            
            // TeaType 1 maps to Tea, and every other value maps to Snack.
            var addTea = new List<TeaFeeInfo>();
            query.ToArgmentTeasAndSnaks().ForEach(o =>
            {
                addTea.Add(new TeaFeeInfo
                {
                    DishId = o.DishId,
                    DishPortionsId = o.UnitId,
                    TeaFeeType = o.TeaType == 1 ? (int)OrderDishTeaType.Tea : (int)OrderDishTeaType.Snack
                });
            });

             var order = OrderBiz.Instance.GetOrder(query.OrderId);
            // Only an order in Take status can receive new dishes; a missing order fails the same
            // way.
            if(order==null || order.OrderStatus!=(int)DiningOrderStatus.Take)
            {
                throw new BusinessException("当前订单状态不能点单");
            }

            var table = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
            if (table == null)
            {
                throw new BusinessException("定义的餐台不存在");
            }
             
            // Member data is loaded only when a card is attached. It is passed on only when
            // IsCanUseMemberPreferential allows member pricing for this consumption; otherwise
            // null goes in its place.
            MemberCardViewModel memberInfo = null;
            if (order.MemberCardId > 0)
                memberInfo = MemberBiz.Instance.GetMemberCardFormDbCache(order.MemberCardId, "");

            bool isMember = ConsumptionOrder.IsCanUseMemberPreferential(order.ConsumptionId,memberInfo);
            // The table's type and floor, plus the order's people count, go into building the fee
            // dishes.
            var dishs = BusinessService.Instance.CreateTeeDish(addTea, isMember?memberInfo:null, table.DiningTableTypeId, table.FloorId, order.PeopleNum);

            // Only a non-empty result is added to the cart. The returned list is whatever
            // AddDishToOrderData returns, or the empty list.
            if (dishs.Count>0)
            {
                dishs = BusinessService.Instance.AddDishToOrderData(order.OrderId, dishs, false, true);
            }
            return dishs;
        }

        #region 点单
        
        /// <summary>
        /// 保存已点主单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public object SaveOrderDishes(SaveOrderDishesQueryModel query)
        {
            // These three lists carry converted print grids back to the pad for local printing:
            // total kitchen bills, single kitchen bills and table bills.
            var totalBills = new List<List<ApiPrintGridViewModel>>();
            var sigleBills = new List<List<ApiPrintGridViewModel>>();
            var tableBills = new List<List<ApiPrintGridViewModel>>();
            // Every order needs OrderDishIndex, and an order placed without printing also needs
            // OrderDishNotPrint.
            CheckRole(Operation.OrderDishIndex,"");
            if (!query.IsPrint)
                CheckRole(Operation.OrderDishNotPrint,"");
           
            // A session id that is already stored means this submission was processed before. The
            // method returns success with empty lists and places no second order. The session is
            // saved only near the end, so a request that throws can be retried.
            var orderDishSession = new OrderDishSession(query.SessionId);
            if (orderDishSession.CheckExists())
            {
                return new
                {
                    Status = 1,
                    Message = string.Empty,
                    TotalBills = totalBills,
                    SigleBills = sigleBills,
                    TableBills = tableBills,
                    Dishes = new List<OrderDishViewModel>(),
                };
            }
            // The raw strings are checked before parsing. The parsed lists are checked again after
            // the gift handling.
            if (string.IsNullOrWhiteSpace(query.Dishes) ||
                string.IsNullOrWhiteSpace(query.OrderIds))
            {
                throw new MessageException("下单参数错误！");
            }
            var dishes = GetDishesFromOrderDishQuery(query.Dishes);
            if (dishes.Exists(o => o.IsTemporary))
            {
               // Temporary dishes require the TempDish permission.
               CheckRole(Operation.TempDish,"");
            }
            if (dishes.Exists(t => t.IsFreeDish == (int)FreeDishType.Present))
            {
                // One FreeDiscount check covers all gift dishes. Each gift is reset to a 100
                // discount with no scheme, price type or discount type, and its sale price goes
                // back to the original price.
                CheckRole(Operation.FreeDiscount, "");
                foreach (var dishInfo in dishes)
                {
                    if (dishInfo.IsFreeDish == (int)FreeDishType.Present)
                    {
                        dishInfo.Discount = 100;
                        dishInfo.NormalDiscount = 100;
                        dishInfo.MemberDiscount = 100;
                        dishInfo.DiscountSchemeId = 0;
                        dishInfo.SalePrice = dishInfo.DishPriceOrg;
                        dishInfo.PriceType = 0;
                        dishInfo.DiscountType = 0;
                        var loginInfo = PadApiHelper.ApiSession(_request)["login_info"] as LoginInfo;
                        
                        var authorizer = new OrderDishOperationAuthorizerInfo();
                        authorizer.OperationType = (int)DALLALIN.RMS.DTO.OperationAuthoredType.Discount;
                        // The operator is the logged-in staff id, or 0 when no login info is in
                        // the session.
                        authorizer.Operator = loginInfo == null ? 0 : (int)loginInfo.StaffId;
                        authorizer.Authorizer = PadApiHelper.GetOperateAuthorizer(_request);
                        authorizer.AuthorizeTime = DateTime.Now;
                        authorizer.OrderDishId = dishInfo.OrderDishId;
                        authorizer.StatusCode = 1;
                        // The authorizer record ties the gift to this dish line with status 1.
                        dishInfo.OperationAuthorizers.Add(authorizer);
                    }
                }
            }
            var orderIds = query.ToArgmentOrderIds();
            if (dishes == null || dishes.Count == 0 || 
                orderIds == null || orderIds.Count ==0 )
            {
                throw new MessageException("下单参数错误！");
            }
            // The cart is cleared and then loaded with the submitted dishes under the first order
            // id only.
            UserOrderDishDataBiz.Instance.ClearOrderData();
            BusinessService.Instance.AddDishToOrderData(orderIds[0], dishes, false, true);

            //设置点单人
            if (query.WaiterId > 0)
            {
                var staff = StaffBiz.Instance.GetStaffById(query.WaiterId);
                if (staff != null)
                {
                    // When the waiter id resolves to a staff record, every submitted dish gets
                    // that staff id and serial. An unknown id leaves the dishes unchanged.
                    dishes.ForEach(o =>
                    {
                        o.Waiter = staff.StaffId;
                        o.WaiterName = staff.StaffSerial;
                    });
                }
            }

            if (query.IsAllHangUp)
            {
                dishes.ForEach(o =>
                {
                    // Hang-all overwrites every dish's remark with HangNamePrinted alone.
                    o.KitchenRemark = (int) KitchenRemarkType.HangNamePrinted;
                });
            }

            var order = OrderBiz.Instance.GetOrder(orderIds[0]);

            List<IPaymentItem> paymentList = new List<IPaymentItem>();

            OnlineOrderVModel onlineDishOrderViewModel = null;
            if (query.OnlineOrderId > 0)
            {
                // The online order is fetched by id and must come back as exactly one order.
                var data = ROMOnlineOrderProxy.Instance.GetOrders(string.Empty, int.MaxValue, 1, query.OnlineOrderId, 0, 0);
                if (data == null || data.Orders == null || data.Orders.Count != 1)
                {
                    throw new BusinessException("未找到要导入的菜单！");
                }
                onlineDishOrderViewModel = data.Orders[0];
                // An online order already linked to a different dining order cannot be imported
                // again.
                if (onlineDishOrderViewModel.Order.DiningOrderId > 0 &&
                    onlineDishOrderViewModel.Order.DiningOrderId != order.OrderId)
                {
                    throw new BusinessException("点单单已使用！");
                }
                if (onlineDishOrderViewModel.Payments != null && onlineDishOrderViewModel.Payments.Count > 0)
                {
                    // Online payments are converted into payment items of type OnlineAuto for this
                    // order's consumption.
                    paymentList = ConsumptionSettle.ConvertOnlinePayTOPaymentItem(onlineDishOrderViewModel.Payments,
                        order.ConsumptionId, PaymentFromOnlineType.OnlineAuto, false);
                }
            }
            //创建点单
            var createParams = query.IsPrint; 
            // These two values record the one recoverable failure: a price or discount change
            // reported during order creation.
            var isPriceChanged = false;
            var priceChangedMessage = string.Empty;
            PrintGridDTO<PrtOrderCollection> result = null;
            try
            {
                // Table-bill handling is requested only when printing is on and a table bill id is
                // given.
                result = BusinessService.Instance.CreateDiningOrderDish(orderIds, dishes, createParams, true,
                    onlineDishOrderViewModel, paymentList, query.IsPrint && (query.TableBillId > 0),
                    null, 1, false, false, false, "", true);
            }
            catch (Exception ex)
            {
                // Only a MessageException that is not a BusinessException and whose text contains
                // the price-change phrase is absorbed. Every other failure propagates. On the
                // absorbed path result stays null, so no bills are built.
                if (ex is BusinessException || !(ex is MessageException) ||
                    !ex.Message.Contains("的价格或折扣已发生变化"))
                {
                    throw;
                }
                isPriceChanged = true;
                priceChangedMessage = ex.Message;
            }
            if (result != null)
            {
                // Each grid is deserialized and converted only for the total and single kitchen
                // types. Grids with no rows are skipped. A failure is logged for that grid alone,
                // and the rest are still processed.
                if (result.ListPrtGridText != null && result.ListPrtGridText.Count > 0)
                {
                    result.ListPrtGridText.ForEach(gridContent =>
                    {
                        try
                        {
                            if (gridContent.Type == KitPrintWayType.KitTotalBill)
                            {
                                var pgrideap = SerializerUtil.DeserializeWithJSON<Print.PrintEngine.PGrid>(gridContent.PrintContent);
                                if (pgrideap != null && pgrideap.Rl.Count > 0)
                                {
                                    totalBills.Add(ConvertToMPOSPrintFormat(pgrideap));
                                }
                            }
                            if (gridContent.Type == KitPrintWayType.KitSigleBill)
                            {
                                var pgrideap = SerializerUtil.DeserializeWithJSON<Print.PrintEngine.PGrid>(gridContent.PrintContent);
                                if (pgrideap != null && pgrideap.Rl.Count > 0)
                                {
                                    sigleBills.Add(ConvertToMPOSPrintFormat(pgrideap));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error(string.Format("厨单本地打印异常：{0},{1}", ex, gridContent));
                        }
                    });
                }
                //餐表作为是厨打使用
                if (PrintBiz.Instance.GetPrintParamConfig().KIT_TABLE_PRINT_MONENT == (int)TablePrintMoment.Immediate && query.IsPrint && query.TableBillId > 0)
                {
                    var data = result.Data;
                    var grids = PrintBiz.Instance.GetTableBillLocalGrid(
                          data.ListPrtOrder.ToDictionary(k => k.OrderId, v => v.ListOrderDishId),
                          query.TableBillId, default(KitPrintType), false);
                    if (grids != null)
                    {
                        grids.ForEach(g => { 
                            var gs=ConvertToMPOSPrintFormat(g);
                            tableBills.Add(gs);
                        });
                    }
                }
            }
            // The session is stored on both the success and the price-changed path, so later
            // duplicates of this request short-circuit.
            orderDishSession.SaveSession();

            var dishData = UserOrderDishDataBiz.Instance.OrderData;
            // The cart is read before being cleared. Its dishes are returned only when a
            // price-change message exists, so the client sees the cart's current lines in that
            // case. Otherwise Dishes is null.
            var orderDish = dishData != null ? dishData.Dishes.Select(o => GetOrderDishViewModel(o)).ToList() : null;
            UserOrderDishDataBiz.Instance.ClearOrderData();
            return new
            {
                Status = isPriceChanged ? 0 : 1,
                Message = priceChangedMessage,
                TotalBills = totalBills,
                SigleBills = sigleBills,
                TableBills = tableBills,
                Dishes = !string.IsNullOrWhiteSpace(priceChangedMessage) ? orderDish : null,
            };
        }
        #endregion


        /// <summary>
        /// 获取所有时段
        /// </summary>
        /// <returns></returns>
        public object GetAllBusinessTimeSpan()
        {
           // Every time span is listed by id and name. The span covering the current time is the
           // default, and 0 with an empty name is used when none matches.
           var list= BusinessTimeSpanBiz.Instance.FindBusinessTimespanList();
           var nowTime = BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(RMSDateTime.Now);
            var newData = new List<dynamic>();
            list.ForEach(o=>newData.Add(new
            {
                Id= o.BusinessTimespanId,
                Name = o.Name
            }));
            return new
            {
                TimeSpans = newData,
                DefaultId = nowTime == null ? 0 : nowTime.BusinessTimespanId,
                DefaultName = nowTime == null ? "" : nowTime.Name,
            };
        }

        /// <summary>
        /// 修改订单商品价格
        /// </summary>
        /// <param name="query"></param>
        public void ChangeOrderDishPrice(ChangeOrderDishPriceQueryModel query)
        {
            // The dish id must be positive and the price non-negative; a price of 0 is accepted.
            if (query.OrderDishId <= 0)
            {
                throw new BusinessException("提交的订单商品ID不能为空");
            }
            if (query.Price < 0)
            {
                throw new BusinessException("非法的价格数据");
            }
            var authorizer = PadApiHelper.GetOperateAuthorizer(_request);
            var orderDish = OrderBiz.Instance.FindOrderDishById(query.OrderDishId);
            // The order is found through the dish's own order id. It must exist, have a non-zero
            // StatusCode and still be in Take status.
            var order = OrderBiz.Instance.GetOrder(orderDish.DiningOrderId);
            if (order == null || order.StatusCode == 0 || order.OrderStatus != (int)DiningOrderStatus.Take)
            {
                throw new BusinessException("订单不存在或者订单已结账");
            }
            var dish = DishBiz.Instance.GetDish(orderDish.DishId);
            // The ChangeDishPrice permission is skipped only for a dish flagged IsRandomPrice. A
            // dish that cannot be found still requires the permission.
            if (dish == null || dish.IsRandomPrice == 0)
            {
                CheckRole(Operation.ChangeDishPrice, "");
            }
            // The whole bill's table lock is checked before the new price is stored with the
            // Special price type.
            CheckTableLocked(order.WholeBillId);
            BusinessService.Instance.ChangeOrderDishPrice(orderDish.DiningOrderId, orderDish.OrderDishId, query.Price,
                query.ReasonId, string.Empty, authorizer, OrderDishPriceType.Special);
        }

        /// <summary>
        /// 创建小吃单
        /// </summary>
        /// <returns></returns>
        public object CreateSnackOrder()
        {
            // The settle is built with id 0 from ROM data for this device. Its entered order's id
            // is returned, with IsOnlineFans set to 1 when the order has an online fan id.
            var deviceId = PadApiHelper.GetInvalidFileNameClientDeviceId(_request);
            var settle = new ConsumptionSettle(0, LoadROMDataType.FromROM, deviceId);
            return new
            {
                OrderId = settle.EnterOrder.Order.OrderId,
                IsOnlineFans = settle.EnterOrder.Order.OnlineFansId > 0 ? 1 : 0
            };
        }
    }
}
