/*
 * Handles two order operations. Returning a dish checks the ordered line and prices the refund
 * from the original unit price plus any preparation-request charges. It then checks the
 * authorizer's amount limit and per-dish permission, performs the return through
 * InternalCreateDishReturn and can print a kitchen return slip. Importing an online order either
 * hands plain dish lists to the SaveOrderDishViewModel overload or does the whole import inside
 * one local or XA transaction: it takes a lock row, rejects repeat imports, finds or opens the
 * table order, records tickets, dishes, payment mappings and the member card, notifies the source
 * and commits. Any failure inside that transaction is rolled back and rethrown as a
 * MessageException.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 业务层通用服务类
    /// </summary>
    public partial class BusinessService : BaseService
    {
        #region 退菜

        /// <summary>
        /// 退菜
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="orderDishId"></param>
        /// <param name="returnNum"></param>
        /// <param name="reasonId"></param>
        /// <param name="isPrint"></param>
        /// <param name="authorizer"></param>
        /// <param name="returnRequest"></param>
        /// <returns></returns>
        public PrintGridDTO<CheckUserRightResultDTO> CreateDishReturn(long orderId, long orderDishId, decimal returnNum, int reasonId, bool isPrint, int authorizer, List<OrderDishRequestMappingInfo> returnRequest = null, bool kitPrintTableBill = true)
        {
            // Refund for returned preparation requests. Each entry adds its not-yet-returned count
            // times its price, e.g. RequestNum 3, ReturnRequestNum 1 and RequestPrice 2 add 4.
            // With no returnRequest it stays 0 unless the whole remaining quantity is returned
            // below.
            var cookieMoney = 0.0m;

            if (returnRequest != null)
            {
                returnRequest.ForEach(o =>
                {
                    cookieMoney += (o.RequestNum - o.ReturnRequestNum) * o.RequestPrice;
                });
            }

            //需求要求可以返回做法的钱
            OrderDishInfo dish = OrderBiz.Instance.FindOrderDishById(orderDishId);
            // The line must exist and belong to the given order. Free or exchanged lines
            // (IsFreeDish non-zero) and set-meal components (DishProperty 2) are refused.
            if (dish == null || dish.DiningOrderId != orderId)
            {
                throw new BusinessException("商品状态不正确");
            }
            if (dish.IsFreeDish != 0)
            {
                throw new BusinessException("赠送或兑换的商品不能退");
            }
            if (dish.DishProperty == 2)//过滤一下
            {
                throw new BusinessException("套餐中的菜不能退！");
            }
            // When IsConfirmWeight is not 1, returnNum must equal the remaining quantity, DishNum
            // minus DishReturnCount, and a smaller number throws. E.g. DishNum 3 with 1 already
            // returned accepts only returnNum 2.
            if (dish.IsConfirmWeight != 1 && returnNum < dish.DishNum - dish.DishReturnCount)//非称重菜不允许退部份
            {
                throw new BusinessException("称重菜不允许部分退！");
            }
            // Returning everything left with no explicit request list sets cookieMoney to the
            // line's CookingPrice. This check reads the remaining count before GetReturnDishMoney
            // below adds returnNum to dish.DishReturnCount, so it must stay ahead of that call.
            if (returnNum == (dish.DishNum - dish.DishReturnCount) && returnRequest == null)//最后一个菜退，需求要求加上加工费
            {
                cookieMoney = dish.CookingPrice;
            }

            // Starts as allowed. A failed role check or a missing dish permission turns flag off;
            // then nothing is returned or printed, and the caller gets the message with a null
            // print result.
            CheckUserRightResultDTO checkRight = new CheckUserRightResultDTO { flag = true, Message = string.Empty };

            List<LocalPrintReturnResult> printResult = null;

            var instance = Instance;

            instance.CheckReturnDishMinutesLimit(dish, authorizer);

            // Total refund value checked against the authorizer's limit: the dish amount for
            // returnNum plus cookieMoney.
            var dishReturnNum = GetReturnDishMoney(dish, returnNum) + cookieMoney; //计算所要退的菜的金额
            checkRight = CheckDishReturnRole(orderId, dishReturnNum, authorizer);

            if (checkRight.flag)
            {
                // A non-empty result from the permission query for this DishId (mode 1) means the
                // authorizer lacks the return right for it. The message then names the dish.
                if (DALLALIN.RMS.Business.RoleBiz.Instance.CheckReturnOrFreeDishPermission(authorizer, new List<int>() { dish.DishId }, 1).Count > 0)
                {
                    checkRight.flag = false;
                    checkRight.Message = $"没有【{dish.DishName}】的{ROMConfig.ReturnDishDescption}权限";
                }
            }

            if (checkRight.flag)
            {
                // Performs the return. The IDs of the affected order-dish rows go into Results
                // and, when isPrint is set, into a ReturnDish kitchen collection whose table-bill
                // flag comes from kitPrintTableBill.
                List<OrderDishInfo> orderDishs = InternalCreateDishReturn(orderId, orderDishId, returnNum, reasonId, authorizer, returnRequest, true, isPrint);
                checkRight.Results = new List<long>();

                foreach (var i in orderDishs)
                {
                    checkRight.Results.Add(i.OrderDishId);
                }

                if (isPrint)
                {
                    var kitOrderCollection = new KitOrderCollection(KitPrintType.ReturnDish);

                    kitOrderCollection.Add(orderId, orderDishs.Select(m => m.OrderDishId).ToList(), "", false);
                    kitOrderCollection.IsPrintTableBill = kitPrintTableBill;
                    printResult = PrintBiz.Instance.PrintKitDishBill(kitOrderCollection);
                }
            }



            return new PrintGridDTO<CheckUserRightResultDTO>(checkRight, printResult);
        }


        /// <summary>
        /// 获取要退菜的金额
        /// </summary>
        /// <param name="dish"></param>
        /// <param name="returnNum"></param>
        /// <returns></returns>
        public decimal GetReturnDishMoney(OrderDishInfo dish, decimal returnNum)
        {
            // Difference of the line amount at DishPriceOrg before and after the return. E.g.
            // price 10, DishNum 5, 1 already returned and returnNum 2 give 40 minus 20, so 20. The
            // passed dish object keeps the increased DishReturnCount afterwards.
            var oAmount = dish.DishPriceOrg * (dish.DishNum - dish.DishReturnCount);
            dish.DishReturnCount += returnNum;
            var nAmount = dish.DishPriceOrg * (dish.DishNum - dish.DishReturnCount);
            return oAmount - nAmount;

        }
        /// <summary>
        /// 构造需要更新已点做法
        /// </summary>
        /// <param name="orderDishId"></param>
        /// <param name="returnRequest"></param>
        /// <returns></returns>
        private void CreateNeedUpdatedAllCreatedDishReqeust(long orderDishId, List<OrderDishRequestMappingInfo> returnRequest, List<DALLALIN.RMS.DTO.DataModel.OrderDishRequestMappingInfo> listDishRequests, out List<DALLALIN.RMS.DTO.DataModel.OrderDishRequestMappingInfo> needUpdateRequest)
        {
            // Always yields a list, empty when returnRequest is null or empty. Each requested
            // mapping must exist among the stored requests for orderDishId and still have at least
            // as many unreturned units as requested; otherwise a BusinessException stops the whole
            // operation.
            needUpdateRequest = new List<DALLALIN.RMS.DTO.DataModel.OrderDishRequestMappingInfo>();
            if (returnRequest != null && returnRequest.Count > 0)
            {
                var requests = listDishRequests.FindAll(o => o.OrderDishId == orderDishId);
                foreach (var request in returnRequest)
                {
                    var find = requests.Find(t => t.MappingId == request.MappingId);
                    if (find == null || (find.RequestNum - find.ReturnRequestNum) < (request.RequestNum - request.ReturnRequestNum))
                    {
                        throw new BusinessException(string.Format("要退的做法有误{0}", ""));
                    }
                    else
                    {
                        // The stored entry's ReturnRequestNum grows by the requested unreturned
                        // count, e.g. stored 3/0 and request 2/0 give ReturnRequestNum 2. The
                        // modified stored object is then collected for update.
                        find.ReturnRequestNum += (request.RequestNum - request.ReturnRequestNum);
                        needUpdateRequest.Add(find);
                    }
                }
            }
        }
        #endregion


        #region 导入订单

        /// <summary>
        /// 点菜(导入指定订单)
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <param name="orderDishes">当前点的菜品</param>
        /// <param name="isPrintKit">是否打印厨打单</param>
        /// <param name="isAllowBill">是否允许结账，售完的时候判断用</param>
        /// <param name="onlineOrder">外卖订单信息</param>
        /// <param name="payments">支付信息</param>
        /// <returns></returns>
        public PrintGridDTO<PrtOrderCollection> CreateDiningOrderDish(long orderId,
            List<OrderDishViewModel> orderDishes,
            bool isPrintKit,
            bool isAllowBill, OnlineOrderVModel onlineOrder, List<IPaymentItem> payments)
        {
            // Wraps the single order ID in a list. The multi-order overload then uses its
            // defaults: table bill printed, import source On, no pre-order handling.
            return CreateDiningOrderDish(new List<long>() { orderId }, orderDishes, isPrintKit, isAllowBill, onlineOrder, payments);
        }

        /// <summary>
        /// 点菜(导入指定订单)
        /// </summary>
        /// <param name="orderIds">订单ID</param>
        /// <param name="orderDishes">当前点的菜品</param>
        /// <param name="isPrintKit">是否打印厨打单</param>
        /// <param name="isAllowBill">是否允许结账，售完的时候判断用</param>
        /// <param name="onlineOrder">外卖订单信息</param>
        /// <param name="payments">支付信息</param>
        /// <param name="isPrintTableBill">厨打是否打印餐台</param>
        /// <returns></returns>

        public PrintGridDTO<PrtOrderCollection> CreateDiningOrderDish(List<long> orderIds,
            List<OrderDishViewModel> orderDishes,
            bool isPrintKit,
            bool isAllowBill, OnlineOrderVModel onlineOrder, List<IPaymentItem> payments, bool isPrintTableBill = true, AddOrderDTO createDiningOrderInfo = null, int from = (int)ImportOrderFromType.On, bool saleOutContinue = false, bool saleOutCanOrder = false, bool isPreOrder = false, string remak = "", bool isCrossDish = true)
        {
            // For pre-orders the dish list is deep-cloned before saving. Later changes made to the
            // originals then don't reach the copy used to clear per-dish context data.
            var newOrderDishes = new List<OrderDishViewModel>();
            //如果是外卖单取餐码打印，则需要重新克隆原始数据再次使用
            if (isPreOrder)
            {
                newOrderDishes = ObjectCopyUtil.DeepCloneByEmit(orderDishes);
            }
            // Without an online order and without payments there is nothing to import. Dishes are
            // saved through the view-model overload with IsUseTran true, then the order context is
            // cleared (only for the cloned dishes when isPreOrder) and the result is returned.
            if (onlineOrder == null)
            {
                if (payments == null || payments.Count == 0)
                {
                    var printGridResult = CreateDiningOrderDish(new SaveOrderDishViewModel
                    {
                        OrderIds = orderIds,
                        OrderDishes = orderDishes,
                        IsPrintKit = isPrintKit,
                        IsAllowBill = isAllowBill,
                        IsSnack = false,
                        IsUseTran = true,
                        IsPrintTableBill = isPrintTableBill,
                        SaleOutCanOrder = saleOutCanOrder,
                        SaleOutContinue = saleOutContinue,
                        Remark = remak,
                        IsCrossDish = isCrossDish
                    });
                    if (isPreOrder)
                    {
                        UserOrderDishDataBiz.Instance.ClearOrderDataByDish(newOrderDishes);
                        return printGridResult;
                    }

                    //清空上下文
                    UserOrderDishDataBiz.Instance.ClearOrderData();
                    return printGridResult;
                }
            }

            // From here only the first order ID is used. An existing order must be found, must not
            // be Over and must have a findable table. An ID of 0 is allowed only when
            // createDiningOrderInfo is supplied to open an order.
            var orderId = orderIds[0];

            DiningOrderInfo order = null;
            if (orderId != 0)
            {
                order = OrderBiz.Instance.GetOrder(orderId);
                if (order == null || order.OrderStatus == (int)DALLALIN.RMS.DTO.DiningOrderStatus.Over)
                {
                    throw new BusinessException("订单已被结账，无法下单");
                }

                var table = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
                if (table == null)
                {
                    throw new BusinessException("未能找到订单的餐台");
                }
            }

            if (createDiningOrderInfo == null && orderId == 0)
            {
                throw new BusinessException("无法导入订单,请检查桌台状态");
            }

            // An XA transaction is chosen only when some payment carries a TicketId above 0;
            // otherwise a plain local transaction on DbUtil.DataManager is started. The same flag
            // decides which commit and rollback run below.
            var isDistributedTransaction = false;
            if (payments != null && payments.Count > 0)
            {
                if (payments.Exists(o => o.TicketId > 0))//券核销才需要分布式事务
                {
                    isDistributedTransaction = true;
                }
            }

            TransactionManager tranMan = null;
            var ticketSql = string.Empty;
            try
            {
                if (isDistributedTransaction)
                {
                    tranMan = DbUtil.GetTransactionManager();
                    tranMan.XAStart();
                }
                else
                {
                    DbUtil.DataManager.BeginTransaction();
                }

                // Flipping the status of lock row 4 takes that row's lock inside the transaction,
                // and the lock is held until commit or rollback. Concurrent imports running the
                // same update therefore wait for each other through the duplicate check and
                // mapping creation that follow.
                var lockSql = "UPDATE translock SET `status`=1-`status` WHERE id=4";
                DbUtil.DataManager.IData.ExecuteNonQuery(lockSql);

                // An existing mapping for the online order ID means it was already imported, which
                // throws.
                var onlineOrderMapping = OnlineOrderMappingBiz.Instance.FindOnlineOrderByOnlineOrderId(onlineOrder.Order.OlOrderId);
                if (onlineOrderMapping != null)
                {
                    throw new BusinessException("已导入过，不能再导了！");
                }
                if (createDiningOrderInfo != null)
                {
                    // With opening info, the first table in diningTableIds must exist.
                    var room = TableBiz.Instance.GetDiningTableById(createDiningOrderInfo.diningTableIds[0]);
                    if (room == null)
                    {
                        throw new BusinessException("未能找到订单的餐台");
                    }

                    //先检查有没有这个餐台的订单，没有就自动创建一个
                    var tables = OrderBiz.Instance.FindDiningTable(createDiningOrderInfo.diningTableIds[0]);

                    // If the first listed table entry is not Free and an entry with
                    // VirtualTableSerial 0 exists, the import joins that entry's order only when
                    // WechatOrderMode is 1 and the open-table-after-auto-import setting is on.
                    // Otherwise it throws. With no such entry, orderId is left unchanged.
                    if (tables != null && tables.Count > 0 && tables[0].DiningTableStatus != DiningTableStatusType.Free)
                    {
                        if (tables.Exists(o => o.VirtualTableSerial == 0))
                        {
                            //酒楼模式先开台后才允许接线上单
                            if (onlineOrder.Order.WechatOrderMode == 1 && new SystemKeyValueCollect().OpenTableAfterAutoImport())
                            {
                                LogUtil.WriteBizLog("酒楼模式线下先开台允许自动导入订单：" + CommonUtil.ToJSON(onlineOrder.Order));
                                orderId = tables.Find(o => o.VirtualTableSerial == 0)?.OrderId ?? 0;
                            }
                            else
                            {
                                throw new MessageException("餐台已为占用状态，开台失败");
                            }

                        }
                    }

                    // Still no order ID, so a new order is created from createDiningOrderInfo.
                    if (orderId == 0)
                    {
                        orderId = ConsumptionOrder.AddOrderBySingle(createDiningOrderInfo, false);

                    }
                    LogUtil.WriteBizLog("收到自动开台信息：" + CommonUtil.ToJSON(createDiningOrderInfo));
                    // Only the OrderSource column is written, marking the order as scan-ordered.
                    // The order is then reloaded and every dish is pointed at its ID.
                    OrderBiz.Instance.UpdateOrder(new DiningOrderInfo()
                    {
                        OrderId = orderId,
                        OrderSource = (int)OrderSourceType.ScanOrderDish
                    }, "OrderSource");
                    order = OrderBiz.Instance.GetOrder(orderId);

                    orderDishes.ForEach(o => { o.DiningOrderId = order.OrderId; });
                }

                // When any payment has a ticket, the SQL that marks tickets used is built now from
                // the payments and dishes with the current staff ID. It runs only near the end,
                // after dishes, payments and the member card are recorded.
                if (payments != null && payments.Count > 0)
                {
                    if (payments.FindAll(o => o.TicketId > 0).Select(o => o.TicketId).ToList().Count > 0
                    && string.IsNullOrWhiteSpace(ticketSql))
                    {
                        ticketSql = ROMTicketProxy.Instance.UpdateTicketStatusToUesd(ConsumptionSettle.GetTicketPayParams(payments, orderDishes), (uint)ServiceContext.Current.User.StaffId, order.ConsumptionId);
                    }
                }




                // Tea lines take the order's PeopleNum as quantity and have their amounts
                // recalculated before saving.
                orderDishes.ForEach(o =>
                {
                    //计茶人数
                    if (o.TeaType == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishTeaType.Tea)
                    {
                        o.DishNum = order.PeopleNum;
                        OrderBiz.Instance.CalculateDishInfoAmount(o);
                    }
                });

                // Payments are bound to the order's consumption.
                if (payments != null)
                {
                    payments.ForEach(o =>
                    {
                        o.ConsumptionId = order.ConsumptionId;
                    });
                }

                //导入订单的情况下，新插入数据时会更新微信订单申请的fansId到订单里
                if (order.OnlineFansId == 0)
                {
                    // Filled only when the order has no online fan yet: the online FansId is cast
                    // to int and only that column is updated.
                    order.OnlineFansId = (int)onlineOrder.Order.FansId;
                    OrderBiz.Instance.UpdateOrder(order, nameof(DiningOrderInfo.OnlineFansId));
                }

                // Links the online order to the local one, with the local ID as both order and
                // whole-bill ID and a snowflake ID as key. This mapping is what makes a later
                // import of the same online order throw.
                OnlineOrderMappingBiz.Instance.CreateOnlineOrderMapping(new OnlineOrderMappingInfo
                {
                    OnlineNickName = onlineOrder.Order.RealName,
                    OnlineOrderId = (int)onlineOrder.Order.OlOrderId,
                    OnlineOrderType = 1,
                    OrderId = orderId,
                    OrderWholeBillId = orderId,
                    WXFansId = (int)onlineOrder.Order.FansId,
                    CreatedOn = RMSDateTime.Now,
                    ConsumptionId = order.ConsumptionId,
                    StatusCode = 1,
                    OnlineOrderMappingId = SnowFlakeUtil.GetId()
                }, onlineOrder.Order.OrderNum);


                OnlineOrderMappingBiz.Instance.CreateOnlineOrderForMapping(onlineOrder.Order);
                PrintGridDTO<PrtOrderCollection> printResult = null;
                //如果是导入银联云POS单点要特殊处理
                var isSnack = order.OrderProperty == (int)DALLALIN.RMS.DTO.OrderPropertyType.Snack && order.SnackType == (int)SnackOrderType.Room;
                // Room-type snack orders (OrderProperty Snack with SnackType Room) skip the normal
                // save and only add dishes to order data. They leave printResult null and pass an
                // empty dish list to ImportPayment. Other orders are saved without a nested
                // transaction (IsUseTran false) and without price checking, then the context is
                // cleared and their stored dishes are reloaded.
                if (!isSnack)
                {
                    printResult = CreateDiningOrderDish(new SaveOrderDishViewModel()
                    {
                        OrderIds = new List<long>() { orderId },
                        OrderDishes = orderDishes,
                        IsPrintKit = isPrintKit,
                        IsAllowBill = isAllowBill,
                        IsSnack = false,
                        IsUseTran = false,
                        SaleOutCanOrder = saleOutCanOrder,
                        SaleOutContinue = saleOutContinue,
                        NeedCheckPrice = false,
                        Remark = remak,
                        IsCrossDish = isCrossDish
                    });
                    UserOrderDishDataBiz.Instance.ClearOrderData();
                }
                else
                {
                    BusinessService.Instance.AddDishToOrderData(order.OrderId, orderDishes, false, true);
                }

                var listWXOrderDishes = new List<OrderDishViewModel>();
                if (!isSnack)
                {
                    listWXOrderDishes = OrderBiz.Instance.GetOrderDishesByOrderId(order.OrderId);
                }


                #region 接支付信息

                // Each online payment must not already be mapped. A mapping row is created per
                // payment before ImportPayment receives both the local and the online payment
                // lists.
                if (onlineOrder.Payments != null && onlineOrder.Payments.Count > 0)
                {
                    foreach (var p in onlineOrder.Payments)
                    {
                        var mappingInfo = OnlineOrderMappingBiz.Instance.FinOnlinePaymentMappingInfoByOnlinePaymentId((int)p.OrderTradePaymentId, true);
                        if (mappingInfo != null)
                        {
                            throw new BusinessException("已导入的支付信息");
                        }
                        OnlineOrderMappingBiz.Instance.CreateOnlinePaymentMappingInfo(new OnlinePaymentMappingInfo
                        {
                            ConsumptionId = order.ConsumptionId,
                            CreatedOn = RMSDateTime.Now,
                            OnlinePaymentId = (int)p.OrderTradePaymentId,
                            OnlineNickName = onlineOrder.Order.RealName,
                            OnlinePaymentMappingId = 0,
                            StatusCode = 1,
                            WXFansId = (int)onlineOrder.Order.FansId
                        });
                    }
                }

                ConsumptionOrder.ImportPayment(payments, listWXOrderDishes, order.ConsumptionId, onlineOrder.Payments);

                #endregion


                #region 如果有会员

                //这里务必要克隆不然判断条件一直成立的
                if (onlineOrder.Card != null)
                {
                    // The card is applied through a ConsumptionSettle loaded from ROM data with
                    // the CancelCoupon option.
                    var card = ObjectCopyUtil.CopyFrom<MemberCardVModel, MemberCardViewModel>(onlineOrder.Card);
                    card.FansId = (int)onlineOrder.Order.FansId;
                    var c = new ConsumptionSettle(order.OrderId, LoadROMDataType.FromROM);
                    c.SetDiningOrderMemeber(card, UseMemberCouponType.CancelCoupon, false);
                }

                #endregion


                // The ticket SQL runs on the RZB data manager only if it was built above.
                if (!string.IsNullOrWhiteSpace(ticketSql))
                {
                    DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(ticketSql);
                }

                // Source On reports the import back through the online-order proxy with the shop
                // code, the local order ID and the table. Source Off with payments creates the
                // text and voice payment messages instead. Both happen before commit.
                if (from == (int)ImportOrderFromType.On)
                {
                    ROMOnlineOrderProxy.Instance.ImportOrder(ShopConfig.Instance.ShopCode, onlineOrder.Order.OlOrderId, order.OrderId, order.DiningTableId);
                }
                if (from == (int)ImportOrderFromType.Off && payments != null && payments.Count > 0)
                {
                    ConsumptionMessageBiz.Instance.CreatePaymentMessage($"收到付款消息！", order.OrderId);
                    VoiceMessageBiz.Instance.CreatePaymentMessage(order.OrderId);
                }


                // Commits the same kind of transaction that was started above.
                if (isDistributedTransaction)
                {
                    tranMan.XACommit();
                }
                else
                {
                    DbUtil.DataManager.CommitTransaction();
                }

                // Room snack imports have no save result. They return a placeholder holding the
                // order ID, an empty dish list and an empty print list.
                if (printResult == null)
                {
                    printResult = new PrintGridDTO<PrtOrderCollection>(new PrtOrderCollection()
                    {
                        ListPrtOrder = new List<PrtOrderDTO>()
                        {
                            new PrtOrderDTO()
                            {
                                OrderId =orderId,
                                ListOrderDishId = new List<long>()
                            }
                        }
                    }, new List<LocalPrintReturnResult>());
                }
                return printResult;
            }
            catch (Exception e1)
            {
                // Any exception, business checks included, is logged, pools are cleared and the
                // transaction is rolled back. It is then rethrown as a MessageException whose text
                // is 下单错误！ followed by the original message.
                LogUtil.Error("导入订单下单错误！", e1);
                DbUtil.ClearPools(e1);

                if (isDistributedTransaction)
                {
                    tranMan.XARollback();
                }
                else
                {
                    DbUtil.DataManager.RollbackTransaction();
                }

                throw new MessageException("下单错误！" + e1.Message);
            }
        }


        /// <summary>
        /// 点菜(导入指定订单)
        /// </summary>
        /// <param name="orderIds">订单ID</param>
        /// <param name="orderDishs">当前点的菜品</param>
        /// <returns></returns>
        public PrintGridDTO<PrtOrderCollection> CreateDiningOrderDish(List<long> orderIds,
            List<OrderDishViewModel> orderDishs)
        {
            // Shortest form: kitchen printing on, IsAllowBill off, and every other view-model
            // setting left at its default.
            return CreateDiningOrderDish(new SaveOrderDishViewModel()
            {
                OrderDishes = orderDishs,
                OrderIds = orderIds,
                IsPrintKit = true,
                IsAllowBill = false
            });
        }
        #endregion
    }
}
