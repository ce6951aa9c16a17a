/*
 * Loads a dining order, or a group of related orders, for checkout through ConsumptionBiz and
 * OrderBiz, and offers two checks on weighed dishes. The group loader first initialises the master
 * order with the single-order helper, which throws MessageException when no order is found. It
 * then loads every other related order the same way. For a booking it also attaches deposits,
 * keeps each deposit on only the first order that carries it, and loads timer rows for tables
 * billed by minimum time in advance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 结账操作切面类
    /// </summary>
    public abstract class ConsumptionBase
    {
        /// <summary>
        /// 初始化订单，包括特价菜定价方式、套餐菜和订单详情
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="order"></param>
        protected void InitOrder(long orderId, DiningOrder order, bool needFetchDishes, bool getBookAmount)
        {
            // The order is passed by ref, so the business layer can fill it or replace it; the
            // null check below runs on whatever it leaves.
            ConsumptionBiz.Instance.InitOrder(orderId, ref order, false, needFetchDishes, getBookAmount);

            if (order.Order == null)
            {
                throw new MessageException("无法找到对应的订单");
            }
        }

        /// <summary>
        /// 初始化订单组，包括特价菜定价方式、套餐菜和订单详情
        /// </summary>
        /// <param name="orderId"></param>
        protected virtual List<DiningOrder> InitOrder(long orderId, bool fetchDishes, bool getBookAmount)
        {
            DiningOrder orderMaster = new DiningOrder();
            // The master is loaded first because its Order is needed to find the related orders; a
            // missing master throws before any list is built.
            this.InitOrder(orderId, orderMaster, fetchDishes, getBookAmount);

            List<DiningOrder> list = new List<DiningOrder>();
            list.Add(orderMaster);

            var order = OrderBiz.Instance.FindRelationOrders(orderMaster.Order);

            // A count of one or less leaves the list holding only the master; inside the loop the
            // master is skipped so it is not added twice.
            if (order.Count > 1)
            {
                foreach (var item in order)
                {
                    if (item.OrderId == orderMaster.Order.OrderId)
                        continue;

                    var diningOrder = new DiningOrder();
                    diningOrder.Order = item;
                    
                    InitOrder(item.OrderId, diningOrder, fetchDishes, getBookAmount);
                    
                    list.Add(diningOrder);
                }
            }

            if (orderMaster.Order.OrderProperty == (int)OrderPropertyType.Book)
            {
                var orders = list.Select(o => o.Order.BookOrderId).ToList();
                List<BookDepositViewModel> listDeposits = ReservationBiz.Instance.GetOrderDeposit(orders);
                list.ForEach(o =>
                {
                    // BookOrderId is set again only when a deposit row matches the order's
                    // Order.BookOrderId, so an order without a deposit ends up with 0.
                    o.BookOrderId = 0;//默认级不关联
                    var deposits = listDeposits.Find(t => t.OlOrderId == o.Order.BookOrderId);
                    if (deposits != null)
                    {
                        o.BookAmount = deposits.Deposit;
                        o.BookOrderId = deposits.OlOrderId;
                    }

                });
                //混单子预订子单定金重置为0
                var bookOrder = new List<int>();
                // Orders that share a BookOrderId keep the deposit only on the first one in list
                // order, master first; e.g. a master and a sub-order both tied to booking 7 leave
                // the sub-order with BookAmount 0. Orders left at 0 are grouped the same way.
                foreach (var item in list)
                {
                    if (!bookOrder.Contains(item.BookOrderId))
                    {
                        bookOrder.Add(item.BookOrderId);
                    } else {
                        item.BookAmount = 0;
                    }
                }

                //如果是包厢预订且是半小时计费模式需要取计时表详细
                foreach (var item in list)
                {
                    // Timer rows are loaded only for booking orders whose table type uses
                    // MinTimeDrawInAdvance billing.
                    if (item.Table.TypeFeeCalculateType == DALLALIN.RMS.BusinessLogicCommon.Enums.TableTypeFeeCalculateType.MinTimeDrawInAdvance)
                        item.OrderTimers = DiningOrderTimerBiz.Instance.FindByOrderId(item.Order.OrderId);
                }
            }
            return list;
        }

        /// <summary>
        /// 是否需要配置称重菜
        /// </summary>
        /// <param name="dish"></param>
        /// <returns></returns>
        protected bool NeedConfigWeight(OrderDishViewModel dish)
        {
            // True only for a dish still waiting for weight confirmation, with a positive real
            // quantity and no return link; a RealDishNum of 0 or a set ReturnOrderDishId means no
            // weight is asked for.
            return dish.IsConfirmWeight == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishConfirmWeightType.WaitConfirmWeigh
                && dish.RealDishNum > 0 //0估清，可放心称
                //只要配置了称重，就必须重新配重量
                && dish.ReturnOrderDishId == 0;
        }

        /// <summary>
        /// 是否允许重置称重
        /// </summary>
        /// <param name="dish"></param>
        /// <returns></returns>
        protected bool CanConfigWeight(OrderDishViewModel dish)
        {
            // Unlike NeedConfigWeight, an already confirmed weight also qualifies, so the weight
            // can be set again; the same positive-quantity and no-return-link rules apply, and
            // every other case falls through to false.
            if (dish.IsConfirmWeight == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishConfirmWeightType.WaitConfirmWeigh || dish.IsConfirmWeight == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishConfirmWeightType.HasConfirmWeigh)
            {
                //退菜、实销数量不能小于0
                if (dish.RealDishNum > 0)
                {
                    //它的状态应该都会是退菜的
                    return dish.ReturnOrderDishId == 0;
                }                
            }
            return false;
        }
    }
}
