/*
 * Wraps one online takeout order and moves it through its lifecycle: loading it, accepting or
 * refusing it, building the local dining (checkout) order from its dishes, printing, assigning a
 * deliveryman, shipping and settling. Most status changes check OrderStatus first, send the change
 * through ROMTakeoutProxy and write the returned data back with TakeoutBiz.SaveTakeout. Accept and
 * PrintOrder call CreateDiningOrder inside a transaction they open themselves.
 * SetOrderDeliveryman, the parameterless Shipped and CheckCanSettle then require DiningOrder to be
 * set. Static batch methods load pending orders by id and run Accept or Settle on each, logging
 * per-order failures so the loop continues.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.PrintEngine;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using DALLALIN.RMS.DTO.WX;
using static DALLALIN.RMS.Business.SystemBusinessStateBiz;
using DALLALIN.RMS.DTO.DataDTO;

namespace DALLALIN.RMS.Services
{
    public class TakeOutOrder : OnlineOrderBase
    {
        /// <summary>
        /// Takeout row loaded with the order; its OrderStatus, SelfTaken, PayWay and DeliverymanId
        /// fields gate most operations below.
        /// </summary>
        public OlTakeoutInfo TakeoutInfo { get; set; }

        /// <summary>
        /// 结账信息，第一次创建完订单时包含结账信息
        /// </summary>
        public DiningOrderInfo DiningOrder { get; set; }

        public TakeoutOrderStatus OrderStatus
        {
            get
            {
                // Casts the stored int to the enum, so reading this throws if TakeoutInfo is null.
                return (TakeoutOrderStatus)this.TakeoutInfo.OrderStatus;
            }
        }

        /// <summary>
        /// With needFetchDish false only the order and takeout rows are read, so Dishes is built
        /// from the two empty lists created below.
        /// </summary>
        public TakeOutOrder(int onlineOrderId, bool needFetchDish)
        {
            OlOnlineOrderInfo order = null;
            OlTakeoutInfo takeoutFood = null;
            List<OlOnlineOrderDishInfo> orderDishes = new List<OlOnlineOrderDishInfo>();
            List<OlOnlineOrderDishRequestMappingInfo> orderDishAttachedFees = new List<OlOnlineOrderDishRequestMappingInfo>();
            if (needFetchDish)
                TakeoutBiz.Instance.GetOnlineOrderInfo(onlineOrderId, ref order, ref takeoutFood, ref orderDishes, ref orderDishAttachedFees);
            else
                TakeoutBiz.Instance.GetOnlineOrderInfo(onlineOrderId, ref order, ref takeoutFood);
            if (order == null)
                throw new BusinessException("找不到预订信息");
            // Only orders whose ContentType equals 3 are accepted; any other value fails
            // construction before any field is set.
            if (order.ContentType != 3)
            {
                throw new BusinessException("外卖单类型不正确！");
            }

            this.Order = order;
            this.Dishes = ConvertToOrderDishViewModel(orderDishes, orderDishAttachedFees);
            this.TakeoutInfo = takeoutFood;

            // A Created order has no checkout order yet, so the lookup is skipped; for every other
            // status the active dining order is looked up by booking id.
            if (this.OrderStatus != TakeoutOrderStatus.Created)
            {
                this.DiningOrder = OrderBiz.Instance.GetOrderByBookId(OnlineOrderId);

                if (this.DiningOrder == null)
                {
                    // If there is no active dining order but a history one exists, the order has
                    // already gone through day-end closing and construction is refused. If neither
                    // exists, DiningOrder stays null and CheckHasDiningOrder reports the missing
                    // bill later.
                    this.DiningOrder = OrderBiz.Instance.GetHistoryOrderByBookId(OnlineOrderId);
                    if (this.DiningOrder != null)
                        throw new MessageException("当前订单已日结，不允许操作！");
                }
            }

        }

        /// <summary>
        /// Blank instance for CreateSaveObject: no dishes, platform 3, and status already set to
        /// MerchantAccepted.
        /// </summary>
        private TakeOutOrder()
        {
            this.Dishes = new List<OrderDishViewModel>();
            this.Order = new OlOnlineOrderInfo() { OrderPlatform = 3 };
            this.TakeoutInfo = new OlTakeoutInfo();
            this.TakeoutInfo.OrderStatus = (int)(TakeoutOrderStatus.MerchantAccepted);

        }

        public static CreateTakeoutOrder CreateSaveObject(ConsumptionSettle settle)
        {
            TakeOutOrder takeOutOrder = new TakeOutOrder();

            return new CreateTakeoutOrder(settle, takeOutOrder);
        }

        /// <summary>
        /// Guard used by every step that needs the checkout order to exist.
        /// </summary>
        private void CheckHasDiningOrder()
        {
            if (this.DiningOrder == null)
                throw new BusinessException("该账单异常未出单，需补打账单。");
        }

        /// <summary>
        /// Checks run in this order: the dining order must exist, the order must not be self-pickup
        /// (SelfTaken 1), and it must be MerchantAccepted. Only then is the remote call made and
        /// its response saved.
        /// </summary>
        public void SetOrderDeliveryman(int deliverymanId)
        {
            CheckHasDiningOrder();
            if (TakeoutInfo.SelfTaken == 1)
            {
                throw new BusinessException("自提单不需要配送人");
            }
            if (this.OrderStatus != TakeoutOrderStatus.MerchantAccepted)
            {
                throw new BusinessException("只有已审核的订单才能选择配送人");
            }
            ResponseTakeoutOrderData responseTakeoutOrderData = ROMTakeoutProxy.Instance.SetOrderDeliveryman(OnlineOrderId, deliverymanId);
            TakeoutBiz.Instance.SaveTakeout(responseTakeoutOrderData, true);
        }

        /// <summary>
        /// Builds the local dining order from this takeout. It creates an empty order, tags its
        /// snack type and source, loads it into a ConsumptionSettle, appends the flattened dish
        /// list, applies the online fees through InitSettle and saves with SaveTakeoutOrder. With
        /// useTran false the caller must own the transaction, which is how Accept and PrintOrder
        /// call it. Data holds the new order id, together with any local print results.
        /// </summary>
        private PrintGridDTO<long> CreateDiningOrder(MemberCardViewModel memberCard, bool useTran)
        {
            if (this.DiningOrder != null)
            {
                throw new BusinessException("结账单已创建，操作失败！");
            }

            // A null card is looked up here; GetMemberCard itself may still return null, which is
            // passed on as is.
            if (memberCard == null)
                memberCard = this.GetMemberCard();

            // Checked before any write, so an order without dishes leaves nothing behind.
            if (this.Dishes == null || this.Dishes.Count == 0)
            {
                throw new BusinessException(string.Format("订单{0}没有包含商品！", Order.OrderNum));
            }

            try
            {
                if (useTran)
                    DbUtil.DataManager.BeginTransaction();

                // Creates an empty order; its id is the key for every later step here.
                long orderId = ConsumptionSettle.CreateSanckOrder(0, false);

                // Self-pickup (SelfTaken 1) becomes CustomerTake; any other value becomes Send.
                SnackOrderType showType = this.TakeoutInfo.SelfTaken == 1 ? SnackOrderType.CustomerTake : SnackOrderType.Send;
                // The field-name list limits the update to SnackType and OrderSource; other
                // columns of the new order are left as created.
                OrderBiz.Instance.UpdateOrder(new DiningOrderInfo()
                {
                    OrderId = orderId,
                    SnackType = (int)showType,
                    OrderSource = (int)OrderSourceType.WxTakeout
                }, nameof(DiningOrderInfo.SnackType) + "," + nameof(DiningOrderInfo.OrderSource));


                var settle = new ConsumptionSettle(orderId);
                settle.NeedSmall = false;
                settle.NeedFullCutAmount = false;
                settle.Mode = SettleMode.Restaurant;

                // The short order number is copied as the take number only when the platform is
                // not 3.
                if (this.Order.OrderPlatform != 3)
                {
                    settle.MainOrder.Order.SnackTakeNumber = this.TakeoutInfo.ShortOrderNo;
                }

                // For self-pickup with SelfTakenMethod 1, every dish is flagged IsTakeOut before
                // the dishes are added to the settlement.
                if (this.TakeoutInfo.SelfTaken == 1 && this.TakeoutInfo.SelfTakenMethod == 1)
                {
                    this.Dishes.ForEach(m =>
                    {
                        m.IsTakeOut = 1;
                    });
                }
                settle.MainOrder.AllDishes.AddRange(FixedDishes());

                // InitSettle sets NeedSmall back to true, so the false set above does not survive.
                // It must run after the dishes are added because it recalculates all amounts.
                InitSettle(ref settle);

                PrtOrderCollection notPublicOrders = null;  //不出公厨单的菜
                // notPublicOrders receives the dishes that are not sent to the public kitchen.
                // They are printed here, and those print results replace the ones returned by the
                // save.
                var data = settle.SaveTakeoutOrder(this.Order.OlOrderId, memberCard, false, false, out notPublicOrders);
                if (notPublicOrders != null)
                {
                    var results = BusinessService.Instance.PrintKitBill(notPublicOrders, true, false);
                    data = new PrintGridDTO<long>(data.Data, results);
                }
                if (useTran)
                    DbUtil.DataManager.CommitTransaction();
                return data;
            }
            catch (Exception e)
            {
                // Only a transaction this method opened is rolled back here; otherwise the
                // exception is rethrown for the caller to roll back.
                if (useTran)
                    DbUtil.DataManager.RollbackTransaction();

                LogUtil.Error("创建外卖订单错误，订单数据：" + JsonConvert.SerializeObject(Order), e);
                throw e;
            }
        }

        /// <summary>
        /// Flattens Dishes into the list to save. Top-level dishes keep their order, and each
        /// package parent is followed by its priced children. For example, a package with two
        /// children yields three rows. A child row is reached only through a parent flagged
        /// IsMainPackage, so a child without one is not added.
        /// </summary>
        private List<OrderDishViewModel> FixedDishes()
        {
            List<OrderDishViewModel> orderDishes = new List<OrderDishViewModel>();
            foreach (var item in this.Dishes)
            {
                if (!item.IsPackageDishChild)
                {
                    orderDishes.Add(item);
                    if (item.IsMainPackage)
                    {
                        List<OrderDishViewModel> subDishes = this.Dishes.GetPackageChildDishes(item.OrderDishId);
                        foreach (var subDish in subDishes)
                        {
                            // When the dish or its default portion is not found, DishPriceOrg
                            // keeps its loaded value.
                            var dishVM = DishBiz.Instance.FindDishViewList().Find(t => t.Dish.DishId == subDish.DishId);
                            if (dishVM != null)
                            {
                                var portion = dishVM.Portions.Find(t => t.IsDefault);
                                if (portion != null)
                                {
                                    subDish.DishPriceOrg = portion.Price;
                                }

                            }
                        }

                        // CalculatePackageSubDishPrice receives the reset original prices, so the
                        // children are priced from current default portions.
                        orderDishes.AddRange(OrderBiz.Instance.CalculatePackageSubDishPrice(item, subDishes));
                    }
                }
            }

            return orderDishes;
        }

        /// <summary>
        /// UserType 1 looks the card up remotely by UserId. UserType 3 with a positive CardId reads
        /// it from the local cache first. Every other case returns null.
        /// </summary>
        private MemberCardViewModel GetMemberCard()
        {
            MemberCardViewModel memberCard = null;
            if (Order.UserType == 1)
            {
                memberCard = ROMMemberProxy.Instance.GetMemberCardInfoByFansId(Order.UserId);
            }
            else if (Order.UserType == 3 && Order.CardId > 0)
            {
                memberCard = MemberBiz.Instance.TryGetFormCacheFirst(Order.CardId, string.Empty, false);
            }

            return memberCard;
        }

        /// <summary>
        /// With no dining order yet, this creates one (the reprint path) in its own transaction,
        /// after checking the delivery record and history. When a dining order exists, it only
        /// resends the send bill to the print center if asked. Exceptions in the create path are
        /// logged and rolled back, not rethrown.
        /// </summary>
        public PrintGridDTO<long> PrintOrder(bool printForPrtCenter)
        {
            if (this.DiningOrder == null)
            {
                MemberCardViewModel memberCard = this.GetMemberCard();
                try
                {
                    TakeoutDeliveryInfo info = null;
                    // The first argument of GetByThirdId is 0 for platform 3 and 1 otherwise. The
                    // delivery record is looked up by the online order id as text.
                    if (this.Order != null && this.Order.OrderPlatform == 3)
                    {
                        info = TakeoutDeliveryBiz.Instance.GetByThirdId(0, Order.OlOrderId.ToString());
                    }
                    else
                    {
                        info = TakeoutDeliveryBiz.Instance.GetByThirdId(1, Order.OlOrderId.ToString());
                    }
                    // A delivery record already tied to a local order stops the reprint before any
                    // write.
                    if (info != null && info.RmsOrderId > 0)
                    {
                        throw new MessageException("订单已日结，不能打印！");
                    }
                    LogUtil.Info($"{this.OnlineOrderId}-{this.Order.OrderPlatform}获取到配置信息：" + JsonConvert.SerializeObject(info));
                    DbUtil.DataManager.BeginTransaction();

                    // useTran is false because this method already opened the transaction.
                    var data = CreateDiningOrder(memberCard, false);

                    // Checked after creation, so throwing here rolls back the order just created.
                    DiningOrderInfo historyOrder = OrderBiz.Instance.GetHistoryOrderByBookId(OnlineOrderId);

                    if (historyOrder != null)
                    {
                        throw new MessageException("订单已日结，不能打印！");
                    }
                    LogUtil.Info($"{this.OnlineOrderId}-获取历史外卖订单信息：" + (historyOrder == null ? "null" : JsonConvert.SerializeObject(info)));

                    if (printForPrtCenter)
                    {
                        // Data is the new order id; the order is reread to get its SerialNumber
                        // for the print center.
                        DiningOrderInfo dining = OrderBiz.Instance.GetOrder(data.Data);

                        var send = PrintBiz.Instance.GetSnackSendDataSource(dining, this.Order, this.TakeoutInfo, memberCard);
                        PrtEngine.Instance.SaveSendBillToPrtCenter(send, dining.SerialNumber);
                        // DiningOrder is set only in this branch. Without printForPrtCenter the
                        // created order is committed, but this instance still holds null.
                        this.DiningOrder = dining;
                    }
                    DbUtil.DataManager.CommitTransaction();
                }
                catch (Exception e)
                {
                    DbUtil.DataManager.RollbackTransaction();
                    LogUtil.Error("创建补打单错误！", e);
                }
            }
            else if (printForPrtCenter)
            {
                MemberCardViewModel memberCard = this.GetMemberCard();
                var dining = this.DiningOrder;
                //发送单
                var send = PrintBiz.Instance.GetSnackSendDataSource(dining, this.Order, this.TakeoutInfo, memberCard);
                PrtEngine.Instance.SaveSendBillToPrtCenter(send, dining.SerialNumber);
            }
            // Returns the dining order id with an empty print result list.
            return new PrintGridDTO<long>(this.DiningOrder.OrderId, new List<LocalPrintReturnResult>());
        }

        /// <summary>
        /// Records the deliveryman on the in-memory TakeoutInfo and on the delivery row (status
        /// Send), then reports the shipment remotely and saves the response, all in one local
        /// transaction. Unlike the parameterless overload, it checks neither the status nor the
        /// dining order. Any failure rolls back and is rethrown as a MessageException carrying the
        /// original message.
        /// </summary>
        public void Shipped(long takeoutDeliveryId, int deliverymanId)
        {
            try
            {
                DbUtil.DataManager.BeginTransaction();
                TakeoutInfo.DeliverymanId = deliverymanId;
                TakeoutDeliveryBiz.Instance.SetDeliveryManId(takeoutDeliveryId, deliverymanId, (int)SnackSendStatus.Send);
                ResponseTakeoutOrderData responseTakeoutOrderData = ROMTakeoutProxy.Instance.Shipped(OnlineOrderId);
                TakeoutBiz.Instance.SaveTakeout(responseTakeoutOrderData, false);
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception e)
            {
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("发货错误", e);
                throw new MessageException(e.Message);
            }
        }

        /// <summary>
        /// The deliveryman check runs first, so even an Over order without a deliveryman throws
        /// unless it is self-pickup. An Over order with a deliveryman returns quietly, which makes
        /// repeated calls harmless. Otherwise only MerchantAccepted orders that have a dining order
        /// proceed.
        /// </summary>
        public void Shipped()
        {
            if (this.TakeoutInfo.DeliverymanId == 0 && this.TakeoutInfo.SelfTaken == 0)    //自提是不需要配送单
            {
                throw new BusinessException($"订单{this.TakeoutInfo.ShortOrderNo}没有选择配送人");
            }
            if (this.OrderStatus == TakeoutOrderStatus.Over)
                return;
            if (this.OrderStatus != TakeoutOrderStatus.MerchantAccepted)
            {
                throw new BusinessException($"订单{this.TakeoutInfo.ShortOrderNo}的当前状态不能操作");
            }
            CheckHasDiningOrder();
            ResponseTakeoutOrderData responseTakeoutOrderData = ROMTakeoutProxy.Instance.Shipped(OnlineOrderId);
            TakeoutBiz.Instance.SaveTakeout(responseTakeoutOrderData, true);
        }

        /// <summary>
        /// Refusing twice is harmless because MerchantRejected returns early; only Created orders
        /// can be refused. Accept uses the same remote call with 1 and the local order id.
        /// </summary>
        public void RefusalTakeout()
        {
            if (this.OrderStatus == TakeoutOrderStatus.MerchantRejected)
                return;
            if (OrderStatus != TakeoutOrderStatus.Created)
            {
                throw new BusinessException($"订单{this.TakeoutInfo.ShortOrderNo}的当前状态不能操作");
            }
            ResponseTakeoutOrderData responseTakeoutOrderData = ROMTakeoutProxy.Instance.AcceptRefusalTakeout(OnlineOrderId, 0, 0);
            TakeoutBiz.Instance.SaveTakeout(responseTakeoutOrderData, true);
        }

        /// <summary>
        /// Accepts a Created order, or re-runs acceptance for a MerchantAccepted one. It creates
        /// the dining order, imports online payments, optionally settles, creates the delivery
        /// record, prints, records the mapping and finally reports acceptance remotely. All of this
        /// runs in one transaction, and any failure is rethrown as MessageException.
        /// </summary>
        public PrintGridDTO<long> Accept(bool printForPrtCenter)
        {
            if (this.OrderStatus != TakeoutOrderStatus.Created && this.OrderStatus != TakeoutOrderStatus.MerchantAccepted)
            {
                throw new BusinessException($"订单{this.TakeoutInfo.ShortOrderNo}的当前状态不能操作");
            }
            List<OnlinePayVModel> payments = new List<OnlinePayVModel>();

            bool existsTicket = false;
            // Online payments are fetched only when PayWay is 1; otherwise the list stays empty
            // and existsTicket stays false.
            if (this.HasPay()) //调本地直接返回空payments
            {
                payments = ROMOnlineOrderProxy.Instance.GetPosOrderPayments(OnlineOrderId);
            }
            if (payments.Count > 0)
                existsTicket = payments.Exists(o => o.TicketId != 0);

            // An existing mapping means a previous attempt already created the local order. Then
            // only the remote acceptance is retried if the status is still Created, errors are
            // logged rather than thrown, and the returned id is 0.
            OnlineOrderMappingInfo existsInfo = OnlineOrderMappingBiz.Instance.FindOnlineOrderByOnlineOrderId((uint)Order.OlOrderId);
            if (existsInfo != null)
            {
                try
                {
                    if (this.TakeoutInfo.OrderStatus == (int)TakeoutOrderStatus.Created)
                    {
                        ResponseTakeoutOrderData responseTakeoutOrderData = ROMTakeoutProxy.Instance.AcceptRefusalTakeout(OnlineOrderId, 1, existsInfo.OrderId);
                        TakeoutBiz.Instance.SaveTakeout(responseTakeoutOrderData, false);    //接单
                    }

                }//重试导致的逻辑异常
                catch (Exception e)
                {
                    LogUtil.Error("接单失败", e);
                }
                return new PrintGridDTO<long>(0, new List<LocalPrintReturnResult>());
            }


            TransactionManager tm = null;
            var memberCard = this.GetMemberCard();
            string ticketPayResultInfo = string.Empty;
            try
            {
                // When any payment carries a ticket, an XA transaction manager is used instead of
                // the plain data manager transaction. The commit and rollback below branch on the
                // same flag.
                if (existsTicket)
                {
                    tm = DbUtil.GetTransactionManager();
                    tm.XAStart();
                }
                else
                    DbUtil.DataManager.BeginTransaction();

                var data = CreateDiningOrder(memberCard, false);
                long orderId = data.Data;



                var stlPayments = ConsumptionSettle.ConvertOnlinePayTOPaymentItem(payments, orderId, PaymentFromOnlineType.OnlineAuto);
                if (existsTicket)
                {
                    List<uint> ticketIds = payments.FindAll(o => o.TicketId != 0).Select(o => o.TicketId).ToList();
                    if (ticketIds != null && ticketIds.Count > 0)
                    {
                        // Marks the tickets used for the current staff member and the new order;
                        // the returned text is kept in ticketPayResultInfo.
                        ticketPayResultInfo = ROMTicketProxy.Instance.UpdateTicketStatusToUesd(ConsumptionSettle.GetTicketPayParams(stlPayments, this.Dishes),
                            (uint)ServiceContext.Current.User.StaffId, orderId);
                    }

                }

                // Dishes are reread from the saved order, so the payments are imported against the
                // saved dish rows rather than Dishes.
                List<OrderDishViewModel> dishes = OrderBiz.Instance.GetOrderDishViewsByOrderId(data.Data);
                ConsumptionOrder.ImportPayment(stlPayments, dishes, orderId, payments);

                DiningOrderInfo dining = OrderBiz.Instance.GetOrder(data.Data);
                this.DiningOrder = dining;

                // Unless the system is set to settle takeout on sending, the order is settled
                // right away without its own transaction or status check.
                if (!new SystemKeyValueCollect().IsTakeoutSettleForSent())
                {
                    Settle(false, false);
                }
                // Must follow the DiningOrder assignment above; CreateDelivery returns silently
                // when DiningOrder is null.
                CreateDelivery();

                if (printForPrtCenter)
                {
                    var send = PrintBiz.Instance.GetSnackSendDataSource(dining, this.Order, this.TakeoutInfo, memberCard);
                    PrtEngine.Instance.SaveSendBillToPrtCenter(send, dining.SerialNumber);
                }
                // This mapping is what the existsInfo check above finds when Accept runs again for
                // the same order.
                OnlineOrderMappingBiz.Instance.CreateOnlineOrderMapping(new OnlineOrderMappingInfo()
                {
                    OnlineNickName = Order.RealName,
                    OnlineOrderId = Order.OlOrderId,
                    OnlineOrderType = (int)OnlineOrderSourceType.OnLine,
                    OrderId = dining.OrderId,
                    OrderWholeBillId = dining.OrderId,
                    WXFansId = Order.FansId,
                    CreatedOn = RMSDateTime.Now,
                    ConsumptionId = dining.OrderId,
                    StatusCode = (int)DALLALIN.RMS.Business.StatusCodeEnum.Normal,
                    OnlineOrderMappingId = SnowFlakeUtil.GetId()
                }, Order.OrderNum);

                // The remote acceptance runs last, so a failure there rolls back all of the local
                // writes above.
                if (TakeoutInfo.OrderStatus == (int)TakeoutOrderStatus.Created)
                {
                    ResponseTakeoutOrderData responseTakeoutOrderData = ROMTakeoutProxy.Instance.AcceptRefusalTakeout(OnlineOrderId, 1, dining.OrderId);
                    TakeoutBiz.Instance.SaveTakeout(responseTakeoutOrderData, false);
                }


                if (existsTicket)
                    tm.XACommit();
                else
                    DbUtil.DataManager.CommitTransaction();
                return data;
            }
            catch (Exception e)
            {
                if (existsTicket)
                    tm.XARollback();
                else
                    DbUtil.DataManager.RollbackTransaction();

                LogUtil.Error("接单错误！", e);
                throw new Evt.Framework.Common.MessageException(e.Message);
            }
        }

        /// <summary>
        /// 出单
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="deliveryId"></param>
        public void SetOver(long orderId, long deliveryId)
        {
            // orderId is used only to load the order for UpdateSendDishBySettle; Settle works on
            // this.DiningOrder and runs without a status check or its own transaction.
            try
            {
                DbUtil.DataManager.BeginTransaction();
                TakeoutDeliveryBiz.Instance.SetDeliveryStatus(deliveryId, (int)SnackSendStatus.Settle);
                DiningOrderInfo order = OrderBiz.Instance.GetOrder(orderId);
                TakeoutBiz.Instance.UpdateSendDishBySettle(order);

                Settle(false, false);
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception e)
            {
                LogUtil.Error("设置订单完成错误！", e);
                DbUtil.DataManager.RollbackTransaction();
                throw new MessageException(e.Message);
            }
        }

        /// <summary>
        /// 创建外卖配送单
        /// </summary>
        public void CreateDelivery()
        {
            // No dining order means no delivery record is created, and no error is raised.
            DiningOrderInfo dining = this.DiningOrder;
            if (dining == null)
                return;
            var info = new TakeoutDeliveryInfo();
            info.CreatedBy = dining.CreatedBy;
            info.CreatedOn = RMSDateTime.Now;
            info.DeliveryEndTime = Consts.NullDateTime;
            // The delivery fee is taken from the dining order's ServiceFee; start and end times
            // are left at the null date until delivery happens.
            info.DeliveryFee = dining.ServiceFee;
            info.DeliveryManId = 0;
            info.DeliveryStartTime = Consts.NullDateTime;
            info.DeliveryStatus = (this.TakeoutInfo.SelfTaken == 1 ? (int)SnackSendStatus.NoneSend : (int)SnackSendStatus.NoneSend);
            info.DeliveryTime = TakeoutInfo.ExpectedArrival;
            info.RecipientAddress = TakeoutInfo.Address;
            info.RecipientName = Order.RealName;
            info.RecipientPhone = Order.Mobile;
            info.RmsOrderId = dining.OrderId;
            info.StatusCode = 1;
            info.ThirdOrderId = Order.OlOrderId.ToString();
            // Platform 3 maps to the Tel type and every other platform to Wx; only Tel orders also
            // save the address.
            info.ThirdTakeoutType = (Order.OrderPlatform == 3 ? (int)DALLALIN.RMS.DTO.DevliveryThirdTakeoutType.Tel : (int)DALLALIN.RMS.DTO.DevliveryThirdTakeoutType.Wx);
            info.TakeoutDeliveryId = SnowFlakeUtil.GetId();
            if (info.ThirdTakeoutType == (int)DALLALIN.RMS.DTO.DevliveryThirdTakeoutType.Tel)
            {
                try
                {
                    TelTakeoutAddressBiz.Instance.Add(TakeoutInfo.Address);
                }
                catch
                {
                    //不影响主流程,日志已经在BIZ记录
                }
            }
            TakeoutDeliveryBiz.Instance.Create(info);
        }

        /// <summary>
        /// Returns null without settling when the dining order is already Over, so repeated calls
        /// are harmless. With checkStatus false, CheckCanSettle is skipped, but DiningOrder must
        /// still be set because its status is read directly. userTran is passed to SubmitSettle.
        /// </summary>
        public SettleResult Settle(bool userTran = true, bool checkStatus = true)
        {
            if (checkStatus)
                CheckCanSettle();
            if (this.DiningOrder.OrderStatus == (int)DALLALIN.RMS.DTO.DiningOrderStatus.Over) return null;
            ConsumptionSettle settle = this.CreateSettle();

            if (this.Source == OnlineOrderSourceType.OnLine || (this.Source == OnlineOrderSourceType.OnLine && this.TakeoutInfo.PayWay == 2))
            {
                // Only a positive outstanding amount is paid, in full, with the default payment
                // before submit.
                if (settle.TotalObligationAmount > 0)
                {
                    SettlePayment settlePayment = settle.GetDefaultSettlePayment();
                    settle.SelectPaymentItem(settlePayment);
                    settle.PaymentAmount(settle.TotalObligationAmount, string.Empty, null, false);
                }
            }

            return settle.SubmitSettle(userTran);
        }

        /// <summary>
        /// Online-source orders must be Over. Other orders pass when in Payment, or when Over once
        /// MerchantCompletableTime has passed. For example, an Over order whose completable time is
        /// ten minutes ahead is rejected; any other status is rejected.
        /// </summary>
        public void CheckCanSettle()
        {
            this.CheckHasDiningOrder();
            if (this.Source == OnlineOrderSourceType.OnLine)
            {
                if (this.OrderStatus != TakeoutOrderStatus.Over)
                {
                    throw new BusinessException($"订单{this.TakeoutInfo.ShortOrderNo}的当前状态不能操作");
                }
            }
            else
            {
                if (this.OrderStatus != TakeoutOrderStatus.Payment)
                {
                    if (this.OrderStatus == TakeoutOrderStatus.Over)
                    {
                        if (this.TakeoutInfo.MerchantCompletableTime > RMSDateTime.Now)
                        {
                            throw new BusinessException($"订单{this.TakeoutInfo.ShortOrderNo}的当前状态不能操作");
                        }
                    }
                    else
                    {
                        throw new BusinessException($"订单{this.TakeoutInfo.ShortOrderNo}的当前状态不能操作");
                    }
                }
            }
        }

        public ConsumptionSettle CreateSettle()
        {
            // Loads the existing dining order with FromROM data and applies the same fee setup
            // used at creation.
            ConsumptionSettle settle = new ConsumptionSettle(this.DiningOrder.OrderId, SettleMode.Restaurant, LoadROMDataType.FromROM);
            InitSettle(ref settle);
            return settle;
        }

        /// <summary>
        /// Copies the online amounts into the settlement. SourceServiceFee becomes ServiceFee and
        /// ServiceFee becomes LastServiceFee; the full-cut amount goes to both the consumption and
        /// the order, along with the small amount. It then recalculates all totals.
        /// </summary>
        private void InitSettle(ref ConsumptionSettle settle)
        {
            settle.NeedSmall = true;
            settle.NeedFullCutAmount = false;//快餐不需要处理满减
            settle.MainOrder.ServiceFee = Order.SourceServiceFee;
            settle.MainOrder.LastServiceFee = Order.ServiceFee;
            settle.Consumption.FullCutAmount = Order.FullCutAmount;
            settle.MainOrder.Order.FullCutAmount = Order.FullCutAmount;

            settle.SmallAmount = Order.SmallAmount;
            // Fees are zeroed only when dishes exist but their quantities sum to 0. For example,
            // two dishes with DishNum 0 give a sum of 0, while an empty list keeps the online
            // amounts.
            if (this.Dishes.Count > 0)
            {
                //没有菜品时显示的是订单上的价格
                if (this.Dishes.Sum(o => o.DishNum) == 0)
                {
                    settle.MainOrder.ServiceFee = 0;
                    settle.MainOrder.LastServiceFee = 0;
                    settle.Consumption.FullCutAmount = 0;
                    settle.MainOrder.Order.FullCutAmount = 0;

                    settle.SmallAmount = 0;
                }
            }
            // Runs after the fee fields are set so the recalculated totals include them.
            settle.CalculateOrderProperty();
            settle.RefreshAllAmount();
        }

        private bool HasPay()
        {
            // Only PayWay 1 makes Accept fetch online payments.
            return TakeoutInfo.PayWay == 1;
        }

        /// <summary>
        /// 判断是否可以退款时的状态
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static bool CheckAllowReturnOrderStatus(TakeoutOrderStatus status)
        {
            // Over, UserRejected and MerchantAccepted are the only statuses that return true.
            return (status == TakeoutOrderStatus.Over || status == TakeoutOrderStatus.UserRejected || status == TakeoutOrderStatus.MerchantAccepted);
        }

        #region 定时器处理
        /// <summary>
        /// Any Created orders set the currentTask state to "5" even when auto-confirm is off. With
        /// auto-confirm on, previously failed acceptances are added and duplicates are removed, so
        /// no id is accepted twice in one run. Each order is then accepted with printing.
        /// </summary>
        public static void AutoAccept()
        {
            List<int> orderIds = TakeoutBiz.Instance.GetCreatedTakeoutOrder();
            if (orderIds != null && orderIds.Count > 0)
                SystemBusinessStateBiz.Instance.UpdateValue(BusinessStateKey.currentTask, "5");
            if (!TakeoutBiz.Instance.TakeoutAutoConfirm())
            {
                return;
            }
            orderIds.AddRange(TakeoutBiz.Instance.GetAcceptedFailTakeoutOrder());
            orderIds = orderIds.Distinct().ToList();
            foreach (var item in orderIds)
            {
                try
                {
                    // Dishes are fetched because CreateDiningOrder rejects an order without
                    // dishes.
                    TakeOutOrder takeout = new TakeOutOrder(item, true);
                    takeout.Accept(true);

                }
                catch (Exception e)
                {

                    LogUtil.Error("自动审核外卖单错误", e);
                }
            }
        }

        /// <summary>
        /// Settles every order whose receipt the user confirmed, with full status checks and its
        /// own transaction. A failure is logged and the loop continues.
        /// </summary>
        public static void AutoSettle()
        {
            List<int> orderIds = new List<int>();
            orderIds = TakeoutBiz.Instance.GetUserConfirmedReceiptTakeoutOrder();
            foreach (var item in orderIds)
            {
                try
                {
                    TakeOutOrder takeout = new TakeOutOrder(item, true);
                    takeout.Settle(true, true);
                }
                catch (Exception e)
                {
                    LogUtil.Error("自动结算外卖单错误", e);
                }
            }
        }

        /// <summary>
        /// 获取用户取消的外卖订单总数
        /// </summary>
        /// <returns></returns>
        public static int GetUserCancelOrderCount()
        {
            return TakeoutBiz.Instance.GetUserCancelOrderCount();
        }
        #endregion

        #region 微信物流查询
        /// <summary>
        /// 生成物流信息
        /// </summary>
        /// <returns></returns>
        public TakeoutOrderLogisticVModel QueryLogisticDetail()
        {
            // Delegates to the remote proxy using this order's OnlineOrderId; nothing is stored
            // locally.
            return ROMTakeoutProxy.Instance.QueryLogisticDetail(OnlineOrderId);
        }

        public void CancelLogisticOrder()
        {
            // Remote call only; no local takeout or delivery state is updated here.
            ROMTakeoutProxy.Instance.CancelLogisticOrder(OnlineOrderId);
        }
        #endregion
    }

}
