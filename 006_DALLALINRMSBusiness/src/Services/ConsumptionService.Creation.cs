/*
 * Builds ConsumptionService instances for one consumption in one of two ways: by loading the
 * consumption (directly, or from an order id through its order) into a fresh ConsumptionLogic, or
 * by deserializing the logic from a stored shop cart. Each factory sets _orderLogic first, then
 * _shopCartInfo, and finally runs ExecuteAmountLogic with GetCalculateAmount so the returned
 * service already holds calculated amounts.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Caching;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// Resolves the order's ConsumptionId to its consumption record and throws a
        /// MessageException when none exists. The old logic is passed through unchanged to
        /// CreateConsumptionLogicByConsumption.
        /// </summary>
        private static async Task<ConsumptionLogic> CreateConsumptionLogicByOrder(PosOrderInfo order, SqlSugarClient db, ConsumptionLogic? oldLogic)
        {
            var dal = new OrderBusiness(db);
            var payDal = new OrderPayBusiness(db);
            var consumption = dal.GetConsumptionById(order.ConsumptionId);
            if (consumption == null)
            {
                throw new MessageException("找不到订单！");
            }
            var newLogic = await CreateConsumptionLogicByConsumption(consumption, db, oldLogic);
            return newLogic;
        }
        /// <summary>
        /// Goes from order id to order, then from order to consumption, so each lookup can fail
        /// with the same exception.
        /// </summary>
        private static async Task<ConsumptionLogic> CreateConsumptionLogicByOrderId(long orderId, SqlSugarClient db, ConsumptionLogic? oldLogic = null)
        {
            var dal = new OrderBusiness(db);
            var order = await dal.GetOrderByOrderId(orderId);
            if (order == null)
            {
                throw new MessageException("找不到订单！");
            }
            var newLogic = await CreateConsumptionLogicByOrder(order, db, oldLogic);
            return newLogic;
        }

        public static async Task<ConsumptionService> CreateFromOrderId(long orderId, SqlSugarClient db)
        {
            var service = new ConsumptionService();
            var dal = new OrderBusiness(db);

            // Every later step in this factory uses the client returned by GetDb, not the db
            // argument.
            var conn = dal.GetDb();

            service._orderLogic = await ConsumptionService.CreateConsumptionLogicByOrderId(orderId, conn, null);
            // The cart is derived from the logic, so the logic must be assigned before this call.
            service._shopCartInfo = await CreateOrUpdateShopCartIfNotExists(service._orderLogic, conn);

            await service.ExecuteAmountLogic((x, _) => x.GetCalculateAmount(), false, conn, null);
            return service;
        }

        public static async Task<ConsumptionService> Create(long consumptionId, SqlSugarClient db)
        {
            var service = new ConsumptionService();
            var dal = new OrderBusiness(db);

            var conn = dal.GetDb();

            var logic = await ConsumptionService.CreateConsumptionLogicByConsumptionId(consumptionId, conn, null);

            service._orderLogic = logic;
            service._shopCartInfo = await CreateOrUpdateShopCartIfNotExists(service._orderLogic, conn);

            await service.ExecuteAmountLogic((x, _) => x.GetCalculateAmount(), false, conn, null);

            return service;
        }

        /// <summary>
        /// No consumption is read from the database here. The logic comes only from the cart's
        /// serialized Content, so amounts reflect whatever state the cart stored.
        /// </summary>
        private static async Task<ConsumptionService> CreateByShopCart(PosShopCartInfo cartInfo, SqlSugarClient db)
        {
            var service = new ConsumptionService();
            service._shopCartInfo = cartInfo;
            service._orderLogic = ConsumptionLogic.DeserializeAmountLogic(service._shopCartInfo.Content);

            await service.ExecuteAmountLogic((x, _) => x.GetCalculateAmount(), false, db, null);
            return service;
        }
        public static async Task<ConsumptionService> CreateByConsumptionId(long consumptionId, SqlSugarClient db)
        {
            var dal = new OrderBusiness(db);
            var conn = dal.GetDb();
            // If a cart already exists for the consumption, it takes precedence over rebuilding
            // the logic from order data.
            var cartInfo = await dal.QueryFirstOrDefaultAsync<PosShopCartInfo>(t => t.ConsumptionId == consumptionId);
            if (cartInfo == null)
            {
                var service = new ConsumptionService();
                service._orderLogic = await ConsumptionService.CreateConsumptionLogicByConsumptionId(consumptionId, conn, null);
                // A new cart is refused only when both of these hold: the status is PendingPayout
                // or later, and the first order's IsClearTable is 0. For example, a PendingPayout
                // consumption whose first order has IsClearTable 1 still gets a cart.
                if (service._orderLogic.Consumption.ConsumptionStatus >= PosConsumptionStatusEnum.PendingPayout
                    && service._orderLogic.Orders.FirstOrDefault().Order.IsClearTable == 0)
                {
                    throw new Common.Exceptions.MessageException("订单已结账，无法创建购物车");
                }
                service._shopCartInfo = await CreateOrUpdateShopCartIfNotExists(service._orderLogic, conn);
                await service.ExecuteAmountLogic((x, _) => x.GetCalculateAmount(), false, conn, null);
                return service;
            }
            else
            {
                // The original db is passed on here, not the client from GetDb.
                return await ConsumptionService.CreateByShopCart(cartInfo, db);
            }
        }
    }
}
