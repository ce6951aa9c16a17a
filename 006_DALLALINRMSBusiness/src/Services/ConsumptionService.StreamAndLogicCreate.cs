/*
 * Runs bill-level amount operations by handing lambdas to ExecuteAmountLogic, which supplies a
 * ConsumptionLogic and a database handle. These operations are apportioning order amounts,
 * clearing marketing-activity promotions, copying dishes and creating deposits. It also rebuilds a
 * consumption's logic from stored rows. One batched query loads the bill's active payments,
 * refunds, orders, promotions and deposits, and a second loads the dishes and fees of those
 * orders. The rows then go to the nine-argument CreateConsumptionLogicByConsumption overload, with
 * dishes ordered by PrecinctId. The two static builders do this loading outside
 * ExecuteAmountLogic, through an OrderBusiness built on the SqlSugarClient they are given.
 */
using Azure.Core;
using Flurl.Http;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Print;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 消费账单流相关
    /// </summary>
    public partial class ConsumptionService
    {
        #region call计费接口

        /// <summary>
        /// 批量分摊订单金额
        /// </summary>
        /// <returns></returns>
        public async Task BatchApportionOrderAmounts()
        {
            // Each wrapper passes its work as a lambda that receives the bill's ConsumptionLogic;
            // every wrapper here passes true except CreateConsumptionStream, which passes false.
            await this.ExecuteAmountLogic(async (logic, db) =>
            {
                await logic.BatchApportionOrderAmounts();
            }, true);
        }

        /// <summary>
        /// Single-activity form of the cleanup below: the id is wrapped in a one-element list, so
        /// only that activity's grade-999 promotions are removed.
        /// </summary>
        public async Task UpdateConsumptionService(long activityId)
        {
            await this.ClearPromoByActivityId(new List<long> { activityId });//清除优惠相关信息;
        }

        public async Task ClearPromoByActivityId(List<long> activityIds)
        {
            await this.ExecuteAmountLogic(async (logic, db) =>
            {
                // The guard sits inside the lambda, so ExecuteAmountLogic still runs for null or
                // empty input; returning here also keeps an empty IN() out of the SQL below.
                if (activityIds == null || !activityIds.Any())
                    return;
                //删除grade为999的优惠
                string sql = $@"SELECT logic_id FROM pos_consumption_promo WHERE grade=999 AND status_code=1  AND promo_type<={(int)PromoTypes.充值活动}  AND promo_scheme_category={(int)PromoSchemeCategory.营销活动方案} AND consumption_id={logic.CurrentDb.Id} AND activity_id IN({string.Join(",", activityIds)})";
                // Only active grade-999 promotions of the marketing-activity scheme category on
                // this bill, with promo_type at most 充值活动 and an activity in the list, are
                // selected; the first result column is read as longs. For example, activities 5
                // and 8 put IN(5,8) into the query.
                var _promoLogicIds = logic.DbContext.AdoGetDataTable(sql, null).Columns[0].ToArray<long>();
                // The promo rules for those logic ids are loaded and each one is deleted by its
                // LogicId.
                var _promoLogics = await logic.MarketingService.ListPromos(_promoLogicIds);
                foreach (var _logic in _promoLogics)
                    await logic.MarketingService.DeletePromoRule(_logic.LogicId);
                // Execute on CurrentDb runs after the loop has issued every delete, and only then
                // is the marketing-activity scheme binding set to null.
                await logic.CurrentDb.Execute();
                //清除优惠活动
                await logic.ModifySchemeBinding(PromoSchemeCategory.营销活动方案, null);
            }, true);
        }

        public async Task CreateConsumptionStream(SqlSugarClient db = null)
        {
            // Forwards the optional db, which defaults to null, together with false.
            await ExecuteAmountLogic(async (logic, dbTran) =>
            {
                // The bill row is read by the id of the logic's CurrentDb; a missing row stops the
                // rebuild with a MessageException.
                var consumption = logic.DbContext.DbClient.CreateExtendX().Queryable<PosConsumptionInfo>().FirstOrDefault(c => c.Id == logic.CurrentDb.Id);
                if (consumption == null)
                    throw new MessageException("找不到订单！");
                // Five statements run in one batch, and the Tables indexes below follow this
                // statement order, so adding or moving a SELECT means renumbering every
                // conversion. Promotions are bounded by promo_type at most 充值活动, as in the
                // promotion cleanup above.
                string sql = $@"SELECT * FROM pos_consumption_pay WHERE consumption_id={consumption.Id} AND status_code=1;
                                     SELECT * FROM pos_consumption_pay_refund WHERE consumption_id={consumption.Id} AND status_code=1;
                                     SELECT * FROM pos_order WHERE consumption_id ={consumption.Id} AND status_code=1;
                                     SELECT * FROM pos_consumption_promo  WHERE consumption_id={consumption.Id} AND status_code=1 AND promo_type<={(int)PromoTypes.充值活动};
                                     SELECT * FROM pos_consumption_deposit  WHERE consumption_id={consumption.Id} AND status_code=1;
";
                var ds = await logic.DbContext.AdoGetDataSetAsync(sql);
                var consumptionPays = ds.Tables[0].ConvertFromDataTable<PosConsumptionPayInfo>(logic.DbContext.GetDb());
                var consumptionPayRefunds = ds.Tables[1].ConvertFromDataTable<PosConsumptionPayRefundInfo>(logic.DbContext.GetDb());
                var orders = ds.Tables[2].ConvertFromDataTable<PosOrderInfo>(logic.DbContext.GetDb());
                var promos = ds.Tables[3].ConvertFromDataTable<PosConsumptionPromoInfo>(logic.DbContext.GetDb());
                var consumptionDeposits = ds.Tables[4].ConvertFromDataTable<PosConsumptionDepositInfo>(logic.DbContext.GetDb());
                // Dishes and fees are loaded only for the active orders collected here, since
                // their query keys on these ids.
                var orderIds = orders.Select(c => c.Id).ToList();
                // The dish and fee queries key on these ids; when the bill has no active orders
                // the IN list holds NULL, so this second batch returns empty tables.
                var orderIdList = orderIds.Any() ? string.Join(",", orderIds) : "NULL";
                sql = $@"SELECT * FROM pos_order_dish WHERE order_id IN({orderIdList}) AND status_code=1;
                         SELECT * FROM pos_order_fee WHERE order_id IN({orderIdList}) AND status_code=1;
";
                var ds1 = await logic.DbContext.AdoGetDataSetAsync(sql);
                var orderDishs = ds1.Tables[0].ConvertFromDataTable<PosOrderDishInfo>(logic.DbContext.GetDb());
                var orderFees = ds1.Tables[1].ConvertFromDataTable<PosOrderFeeInfo>(logic.DbContext.GetDb());
                #region 构建流水
                // Dishes are ordered by PrecinctId before the synchronous nine-argument overload
                // builds the logic from all loaded rows.
                logic = ConsumptionService.CreateConsumptionLogicByConsumption(consumption, consumptionPays, consumptionPayRefunds, consumptionDeposits, orders, orderFees, orderDishs.OrderBy(od => od.PrecinctId).ToList(), promos, logic);
                #endregion
            }, false, db);

        }
        /// <summary>
        /// 复制菜品
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CopyOrderItem(BusinessParams.CopyOrderItemParamVModel param)
        {
            // Both checks run before ExecuteAmountLogic, so an empty dish or table selection is
            // rejected without opening the bill's logic.
            if (param.ItemIds.IsNullOrEmpty())
                throw new MessageException("请选择要复制的菜品");

            if (param.TableOrderIdMaps.IsNullOrEmpty())
                throw new MessageException("请选择桌台");

            // The bool from CopyOrderDish is returned unchanged to the caller.
            var result = await this.ExecuteAmountLogic(async (logic, db) =>
            {
                return await logic.CopyOrderDish(param);
            }, true);
            return result;
        }

        public async Task CreateConsumptionDeposit(CreateConsumptionDepositParamVModel param, SqlSugarClient dbTran)
        {
            // The caller's dbTran is forwarded with true, and the deposit itself is created by
            // ConsumptionLogic.
            await this.ExecuteAmountLogic(async (logic, db) =>
             {
                 await logic.CreateConsumptionDeposit(param);
             }, true, dbTran);
        }

        /// <summary>
        /// 根据账单创建消费账单逻辑
        /// </summary>
        /// <param name="consumption"></param>
        /// <param name="db"></param>
        /// <param name="logic"></param>
        /// <returns></returns>
        public static async Task<ConsumptionLogic> CreateConsumptionLogicByConsumption(PosConsumptionInfo consumption, SqlSugarClient db, ConsumptionLogic logic)
        {
            // The OrderBusiness is built before the null check, and every query below runs through
            // it on the given db.
            var orderBusiness = new OrderBusiness(db);
            if (consumption == null)
                throw new MessageException("找不到订单！");
            // This is the same five-statement batch as in CreateConsumptionStream, built by
            // concatenation; the Tables indexes below depend on this order.
            string sql = $"SELECT * FROM pos_consumption_pay WHERE consumption_id={consumption.Id} AND status_code=1;\r\n"
                + $"SELECT * FROM pos_consumption_pay_refund WHERE consumption_id={consumption.Id} AND status_code=1;\r\n"
                + $"SELECT * FROM pos_order WHERE consumption_id ={consumption.Id} AND status_code=1;\r\n"
                + $"SELECT * FROM pos_consumption_promo  WHERE consumption_id={consumption.Id} AND status_code=1 AND promo_type<={(int)PromoTypes.充值活动};\r\n"
                + $"SELECT * FROM pos_consumption_deposit  WHERE consumption_id={consumption.Id} AND status_code=1;\r\n";
            var ds = await orderBusiness.AdoGetDataSetAsync(sql);
            var consumptionPays = ds.Tables[0].ConvertFromDataTable<PosConsumptionPayInfo>(orderBusiness.GetDb());
            var consumptionPayRefunds = ds.Tables[1].ConvertFromDataTable<PosConsumptionPayRefundInfo>(orderBusiness.GetDb());
            var orders = ds.Tables[2].ConvertFromDataTable<PosOrderInfo>(orderBusiness.GetDb());
            var promos = ds.Tables[3].ConvertFromDataTable<PosConsumptionPromoInfo>(orderBusiness.GetDb());
            var consumptionDeposits = ds.Tables[4].ConvertFromDataTable<PosConsumptionDepositInfo>(orderBusiness.GetDb());
            var orderIds = orders.Select(c => c.Id).ToList();
            // An empty orderIds list puts NULL in this IN list, so no dishes or fees are loaded
            // when the bill has no active order.
            var orderIdList = orderIds.Any() ? string.Join(",", orderIds) : "NULL";
            // Dishes and fees are again fetched in one two-statement batch, read back as Tables 0
            // and 1.
            sql = $"SELECT * FROM pos_order_dish WHERE order_id IN({orderIdList}) AND status_code=1;\r\n"
                + $"SELECT * FROM pos_order_fee WHERE order_id IN({orderIdList}) AND status_code=1;\r\n";
            var ds1 = await orderBusiness.AdoGetDataSetAsync(sql);
            var orderDishs = ds1.Tables[0].ConvertFromDataTable<PosOrderDishInfo>(orderBusiness.GetDb());
            var orderFees = ds1.Tables[1].ConvertFromDataTable<PosOrderFeeInfo>(orderBusiness.GetDb());
            #region 构建流水
            // The supplied logic is passed through to the nine-argument overload, and whatever it
            // returns is the result.
            return CreateConsumptionLogicByConsumption(consumption, consumptionPays, consumptionPayRefunds, consumptionDeposits, orders, orderFees, orderDishs.OrderBy(od => od.PrecinctId).ToList(), promos, logic);
            #endregion
        }

        /// <summary>
        /// 根据账单Id创建消费账单逻辑
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="db"></param>
        /// <param name="oldLogic"></param>
        /// <returns></returns>
        public static async Task<ConsumptionLogic> CreateConsumptionLogicByConsumptionId(long consumptionId, SqlSugarClient db, ConsumptionLogic oldLogic)
        {
            var orderBusiness = new OrderBusiness(db);
            // The bill is looked up by id and the call is delegated; if GetConsumptionById yields
            // null, the overload throws MessageException before any query runs.
            return await CreateConsumptionLogicByConsumption(orderBusiness.GetConsumptionById(consumptionId), db, oldLogic);
        }

        #endregion

    }
}
