/*
 * Runs order-level actions on a ConsumptionLogic: confirming an order after a cross-area check,
 * waiving the whole bill, and turning shopping-cart items into ordered dishes. Each public method
 * first checks the logic's state and throws MessageException with a user-facing text if an action
 * is not allowed. It then changes the logic in memory and stores it through SaveLogic or
 * OrderOperationAsync, using the SqlSugarClient passed by the caller. The cart-ordering paths all
 * end in the three-argument OrderDish overload, which places only the cart items listed in
 * GroupUniKeys.
 */
using MySqlConnector;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Common;
using System;
using System.Data;

 
using System.Linq;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using System.Collections.Concurrent;
 
using SqlSugar; 


namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    { 
        /// <summary>
        /// 确认订单
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task ConfirmOrder(ConsumptionLogic logic, ConfirmOrderParam param, SqlSugarClient db)
        {
            // A non-empty message from the cross-area check refuses confirmation, and the throw
            // happens before SaveLogic, so nothing is saved.
            var errMsg = await CheckCrossAreaAsync(param, logic, db);
            if (!string.IsNullOrEmpty(errMsg)) throw new Common.Exceptions.MessageException(errMsg);

            await this.SaveLogic(logic, _orderLogic, db);
        }

        #region 免单

        /// <summary>
        /// 免单
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="Common.Exceptions.MessageException"></exception>
        public async Task FreeOrder(ConsumptionLogic logic, FreeOrderParamVModel param, SqlSugarClient db)
        {
            // Waiving needs at least one item, no payment, no prepayment amount above zero, and no
            // stored deposit; deposits with Id 0 or less do not block it.
            if (logic.OrderItems.IsNullOrEmpty()) throw new Common.Exceptions.MessageException("未存在商品，不能操作！");
            if (logic.ExistsPay) throw new Common.Exceptions.MessageException("已有支付，请撤销后免单！");
            if (logic.PrepareAmount > 0) throw new Common.Exceptions.MessageException("存在押金，不能操作");
            if (logic.ConsumptionDeposits.Any(w => w.Id > 0)) throw new Common.Exceptions.MessageException("存在订金，请撤销后免单！");

            // The logic is changed here only in memory; OrderOperationAsync below stores it under
            // the operator's id and name.
            logic.FreeOrder(param);

            await this.OrderOperationAsync(logic, param.OperatorId, param.OperatorName, db);
            // The logged waived amount is the consumption's TotalOriginAmount, read after
            // FreeOrder has run.
            await SaveOrderOperationLogByConsumption(db, LogOperationType.Order, logic, $"免单金额：￥{logic.Consumption.TotalOriginAmount}", true);

            if (param.PrintSettleBill) await FreeOrderPrint(logic, db);
        }

        /// <summary>
        /// 预打结算清单后的免单，免单金额已经计算过，免单时不再计算免单
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="Common.Exceptions.MessageException"></exception>
        public async Task PreFreeOrder(ConsumptionLogic logic, FreeOrderParamVModel param, SqlSugarClient db)
        {
            // Same checks as FreeOrder except deposits, since the waived amount was already worked
            // out when the settlement list was pre-printed.
            if (logic.OrderItems.IsNullOrEmpty()) throw new Common.Exceptions.MessageException("未存在商品，不能操作！");
            if (logic.ExistsPay) throw new Common.Exceptions.MessageException("已有支付，请撤销后免单！");
            if (logic.PrepareAmount > 0) throw new Common.Exceptions.MessageException("存在押金，不能操作");

            await this.OrderOperationAsync(logic, db);

            logic.FreeOrder(param);

            var myOrderBusiness = new OrderBusiness(db);

            // Cart items are ordered without a sold-out check or kitchen ticket, and every current
            // cart item is included.
            var orderDishParam = new OrderDishParam() { CheckSaleout = false, PrintKitBill = false, IsCrossDish = false };
            orderDishParam.GroupUniKeys = logic.GetShopCartItems().Select(w => w.GroupUniKey).ToList();
            orderDishParam.IsOrderDish = true;
            await OrderDish(logic, orderDishParam, db);

            await this.OrderOperationAsync(logic, param.OperatorId, param.OperatorName, db);
            await SaveOrderOperationLogByConsumption(db, LogOperationType.Order, logic, $"免单金额：￥{logic.Consumption.TotalOriginAmount}", true);

            if (param.PrintSettleBill) await FreeOrderPrint(logic, db);
        }

        #endregion

        #region 菜品操作

        /// <summary>
        /// 购物车商品下单，并记录点菜员
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="param"></param>
        public async Task OrderShopCartDish(ConsumptionLogic logic, OrderDishParam param, SqlSugarClient db)
        {
            var shopCartItems = logic.GetShopCartItems();
            foreach (var w in shopCartItems)
            {
                // Every cart item takes the staff member picked for the cart; a null name becomes
                // an empty string.
                w.WaiterId = logic.ShopCartCommissStaffId;
                w.WaiterName = logic.ShopCartCommissStaffName ?? "";
            }

            // When the caller gives no keys, all cart items are ordered.
            if (param.GroupUniKeys.IsNullOrEmpty()) param.GroupUniKeys = shopCartItems.Select(w => w.GroupUniKey).ToList();

            await OrderDish(logic, param, db);

            //清空员工
            logic.ShopCartCommissStaffName = string.Empty;
            // The cart staff is cleared and saved after ordering, so later cart items do not
            // inherit this staff member.
            logic.ShopCartCommissStaffId = 0;
            await this.SaveLogic(logic, this._orderLogic, db);
        }

        /// <summary>
        /// 购物车商品下单，可生成新订单
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="param"></param>
        /// <param name="createNewOrder"></param>
        /// <exception cref="Common.Exceptions.MessageException"></exception>
        public async Task OrderDish(ConsumptionLogic logic, OrderDishParam param, bool createNewOrder, SqlSugarClient db)
        {
            // An empty cart stops the call before anything is stored.
            if (logic.GetShopCartItems().IsNullOrEmpty()) throw new Common.Exceptions.MessageException("未存在待下单商品");

            // Any GroupUniKeys the caller passed are replaced, so the whole cart is always
            // ordered.
            param.GroupUniKeys = logic.GetShopCartItems().Select(w => w.GroupUniKey).ToList();
            await this.OrderOperationAsync(logic, db);
            await OrderDish(logic, param, db);

            var myOrderBusiness = new OrderBusiness(db);
            if (createNewOrder)
            {
                // A new order puts both the consumption and its main order back to PendingOrder
                // before they are saved.
                logic.Consumption.ConsumptionStatus = DiningOrderStatus.PendingOrder;
                logic.MainOrder.Order.OrderStatus = DiningOrderStatus.PendingOrder;
            }

            await this.SaveLogic(logic, this._orderLogic, db);

            // For scan-code orders that start a new order, the shop cart record is deleted only
            // after SaveLogic has stored the order.
            if (logic.Consumption.OrderProperty == OrderPropertyType.ScanCode && createNewOrder)
            {
                await myOrderBusiness.DeleteAsync<PosShopCartInfo>(t => t.Id == this._shopCartInfo.Id);
            }
        }

        #endregion
    }
}
