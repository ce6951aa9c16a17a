/*
 * Pad API operations on snack orders: clearing the snack order held for the calling device,
 * changing an order's table card and people count, toggling its snack type, and importing an
 * online order's dishes into a finished order. The methods share the UserOrderDishDataBiz
 * order-data buffer, which is cleared before dishes are staged in it and again after it is read.
 * Orders are loaded through OrderBiz, and the update methods write back only the named columns.
 * Rejected input raises MessageException or BusinessException with a user-facing message.
 */
using Garlavex.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Print;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Policy;
using System.Transactions;
using IsolationLevel = System.Data.IsolationLevel;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// 清除快餐订单
        /// </summary>
        public void ClearSnackOrder()
        {
            var clientDeviceId = PadApiHelper.GetInvalidFileNameClientDeviceId(this._request);
            // The device id from the request finds the snack order restored for that device. A
            // non-positive id means there is nothing to clear.
            var diningOrderId = ConsumptionSettle.RestoreSnackLocalOrder(clientDeviceId);
            if (diningOrderId <= 0) return;
            var diningOrder = OrderBiz.Instance.GetOrder(diningOrderId);
            // An order with status 99 is treated as already gone, so the method returns without
            // touching it.
            if (diningOrder == null || diningOrder.OrderStatus == 99) return;
            UserOrderDishDataBiz.Instance.ClearOrderData();
            ConsumptionSettle settle = null;
            if (diningOrderId > 0)
            {
                settle = new ConsumptionSettle(diningOrderId, SettleMode.ModifyPayment | SettleMode.SnackDining);
                settle.SettleClientId = clientDeviceId;
            }

            // Any payment with StatusCode 1 makes the method return, leaving the order and its
            // payments as they are.
            var paymentList = ConsumptionPaymentBiz.Instance.GetByConsumptionId(settle.Consumption.ConsumptionId, true);
            if (paymentList.Exists(o => o.StatusCode == 1)) return; //已付款
            // An order that has an online fan id counts as carrying online payment. The
            // third-party pattern check below can also set this flag.
            var haveOnlinePayment = diningOrder.OnlineFansId > 0; //线上订单
            if (!haveOnlinePayment)
            {
                //存在已支付的第三方付款方式
                if (paymentList.Exists(o => o.StatusCode == 0) && paymentList.Exists(o => settle.AllPatterns.Exists(t => t.PaymentPatternId == o.PaymentTypeId && ((PaymentPatternType)t.PaymentPatternType == PaymentPatternType.ThirdPlatFormPay || (PaymentPatternType)t.PaymentPatternType == PaymentPatternType.ThirdPlatFormPay)))) haveOnlinePayment = true;
            }
            // With online payment, the order is not discarded locally. Instead a clone of the
            // settle has its IsClone flag reset and its amounts refreshed. It is allowed to be
            // empty and is then submitted as a settlement.
            if (haveOnlinePayment)
            {
                var newSettle = (ConsumptionSettle)settle.Clone();
                UserOrderDishDataBiz.Instance.ClearOrderData();
                newSettle.IsClone = false;
                newSettle.RefreshAllAmount();
                newSettle.AllowEmptyConsumption = true;
                newSettle.SubmitSettle();
                return;
            }
            // With no paid or online payment, the snack order is cleared through the settle.
            settle.ClearSnackLocalOrder();
        }

        /// <summary>
        /// 更新PAD快餐订单的餐牌
        /// </summary>
        public void UpdateSnackTableBrandNo(UpdateSnackTableBrandNoQueryModel model)
        {
            var diningOrder = OrderBiz.Instance.GetOrder(model.OrderId);
            // Orders with OrderProperty 1 are rejected the same way as missing or status-99
            // orders.
            if (diningOrder == null || diningOrder.OrderStatus == 99 || diningOrder.OrderProperty == 1) throw new MessageException("订单不存在！");
            diningOrder.TableCardNo = model.TableSerial;
            diningOrder.PeopleNum = model.PeopleNum;
            // A people count outside 0 to 999 falls back to 1. For example, -3 or 1200 becomes 1,
            // while 0 is kept.
            if (diningOrder.PeopleNum < 0 || diningOrder.PeopleNum > 999)
            {
                diningOrder.PeopleNum = 1;
            }
            // A non-blank serial must match an existing, non-deleted table. A blank serial moves
            // the order to the default snack table instead.
            if (!string.IsNullOrWhiteSpace(model.TableSerial))
            {
                var destTable = TableBiz.Instance.GetDiningTableBySerial(model.TableSerial);
                if (destTable == null || destTable.TableStatus == (int)TableStatus.Deleted) throw new MessageException("输入的餐牌不存在！");
                diningOrder.DiningTableId = destTable.DiningTableId;
            }
            else
            {
                var destTable = TableBiz.Instance.GetDefaultSnackTable();
                if (destTable == null || destTable.TableStatus == (int)TableStatus.Deleted) throw new MessageException("定义的快餐餐台不存在或未启用!");
                diningOrder.DiningTableId = destTable.DiningTableId;
            }
            // Only the table id, table card number and people count are written back.
            OrderBiz.Instance.UpdateOrder(diningOrder, "DiningTableId,TableCardNo,PeopleNum");
        }

        /// <summary>
        /// 设置快餐订单为外带
        /// </summary>
        public void SetSnackOrderToTakeOut(long diningOrderId)
        {
            var diningOrder = OrderBiz.Instance.GetOrder(diningOrderId);
            if (diningOrder == null || diningOrder.OrderStatus == 99 || diningOrder.OrderProperty == 1) throw new MessageException("订单不存在！");
            // The snack type toggles: Send becomes Reserve, and any other value becomes Send. Two
            // calls on a Send order give Reserve and then Send again.
            if (diningOrder.SnackType == (int)SnackOrderType.Send)
            {
                diningOrder.SnackType = (int)SnackOrderType.Reserve;
            }
            else
            {
                diningOrder.SnackType = (int)SnackOrderType.Send;
            }
            OrderBiz.Instance.UpdateOrder(diningOrder, "SnackType");
        }

        /// <summary>
        /// 导入线上相同的订单到当前订单
        /// </summary>
        public object ImportOnlineOrder(ImportOnlineOrderQueryModel query)
        {
            var url = query.Url;
            // Leading and trailing '#' characters are removed, so "#abc##" becomes "abc".
            url = url.Trim('#');
            var orderInfo = OrderBiz.Instance.GetOrder(query.OrderId);
            // Only orders in the Over state can receive an import.
            if (orderInfo == null || orderInfo.OrderStatus != (int)DiningOrderStatus.Over) throw new MessageException("订单状态错误");
            var isNewOrder = orderInfo.OrderProperty == (int)OrdersProperty.NewChillBoxOrder;
            // A new-style order that already has an online fan id has already taken an online
            // order.
            if (isNewOrder && orderInfo.OnlineFansId > 0)
            {
                throw new MessageException("此订单已导入过线上订单！");
            }
            var onlineOrderInfo = ROMOnlineOrderProxy.Instance.GetOrderDetail(url);
            if (onlineOrderInfo == null) throw new MessageException("获取数据错误");
            if (onlineOrderInfo.Dishes == null || onlineOrderInfo.Dishes.Count == 0) throw new BusinessException("菜单内容不能为空！");
            if (onlineOrderInfo.Order.OrderStatus == (int)OnlineOrderState.Valid) throw new MessageException("已导入的订单不能再导了");
            //是否被导入过
            if (OnlineOrderMappingBiz.Instance.FindOnlineOrderByOnlineOrderId(onlineOrderInfo.Order.OlOrderId) != null) throw new BusinessException("已导入过，不能再导了！");

            MemberCardViewModel memberCard = null;
            // The member card is read from the database cache first, then from the member proxy by
            // card id.
            if (orderInfo.MemberCardId > 0)
            {
                memberCard = MemberBiz.Instance.GetMemberCardFormDbCache(orderInfo.MemberCardId);
                if (memberCard == null)
                {
                    memberCard = ROMMemberProxy.Instance.GetMemberInfoByCardId(orderInfo.MemberCardId);
                }
            }
            var diningTable = TableBiz.Instance.GetDiningTableById(orderInfo.DiningTableId);
            MenuOrderViewModel menuOrder = null;
            var queryDishes = GetDishesFromOrderDishQuery(query.Dishes);
            // The request's own dishes are staged in a freshly cleared buffer before the online
            // dishes are built.
            UserOrderDishDataBiz.Instance.ClearOrderData();//清除当前订单点单
            BusinessService.Instance.AddDishToOrderData(orderInfo.OrderId, queryDishes, false, true);

            // The member card is passed on only when member preferential pricing applies to this
            // consumption. Otherwise the online dishes are priced without it.
            var hasMemberDiscount = ConsumptionOrder.IsCanUseMemberPreferential(orderInfo.ConsumptionId, memberCard);
            var dishes = BusinessService.Instance.GetOnlineOrderDishes(onlineOrderInfo, orderInfo, diningTable, hasMemberDiscount ? memberCard : null, ref menuOrder, true);

            // For new-style orders, online payments become payment items marked OnlineManual. Each
            // dish's tea type is zeroed, and the dishes and payments are created directly on the
            // order.
            if (isNewOrder)
            {
                List<IPaymentItem> onlinePayList = new List<IPaymentItem>();
                if (onlineOrderInfo.Payments != null && onlineOrderInfo.Payments.Count > 0)
                {
                    onlinePayList = ConsumptionSettle.ConvertOnlinePayTOPaymentItem(onlineOrderInfo.Payments, orderInfo.ConsumptionId, PaymentFromOnlineType.OnlineManual);
                }
                dishes.ForEach(o => { o.TeaType = 0; });
                BusinessService.Instance.CreateDiningOrderDish(orderInfo.OrderId, dishes, false, false, onlineOrderInfo, onlinePayList); //和原有订单合并处理
            }
            else
            {
                // Otherwise, an online order already linked to a different dining order cannot be
                // imported here.
                if (onlineOrderInfo.Order.DiningOrderId > 0 && onlineOrderInfo.Order.DiningOrderId != orderInfo.OrderId) throw new MessageException("订单已与其他餐台关联，不能导入到当前餐台");
                //修正餐位费人数
                if (dishes != null && dishes.Count > 0)
                {
                    dishes.ForEach(o =>
                    {
                        if (o.TeaType == 1)//餐位费人数以原有订单为准
                        {
                            // The seat fee follows the original order's head count: with 4 people,
                            // DishNum becomes 4 and the amount is recalculated.
                            o.DishNum = orderInfo.PeopleNum;
                            OrderBiz.Instance.CalculateDishInfoAmount(o, new OrderDishConfigKeyValueCollect());
                        }
                    });
                    BusinessService.Instance.AddDishToOrderData(orderInfo.OrderId, dishes, false, true);
                }
            }
            List<object> result = new List<object>();
            // The result is read from the buffer before it is cleared, so the view models reflect
            // the staged dishes.
            result.AddRange(UserOrderDishDataBiz.Instance.OrderData.Dishes.Select(o => GetOrderDishViewModel(o)));
            UserOrderDishDataBiz.Instance.ClearOrderData();//清除当前订单点单
            // The online order id is narrowed to int and paired with the dish view models.
            return new Tuple<int, List<object>>((int)onlineOrderInfo.Order.OlOrderId, result);
        }
    }
}
