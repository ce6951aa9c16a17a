/*
 * Reads and writes order payment rows in pos_consumption_pay and refund rows in
 * pos_consumption_pay_refund, using the generic helpers inherited from BaseBusiness and, for the
 * more specific lookups, raw SQL built from enum values. Every query keeps only rows with
 * status_code 1, and deleting by payment id sets that column to 0, so removed payments drop out of
 * the later reads. The lookups narrow rows by order (consumption) id, pay status, payment pattern
 * and online account type. A caller can pass its own SqlSugarClient through the second constructor
 * so these calls run on that client.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.Business.Dals
{
    public class OrderPayBusiness : BaseBusiness
    {
        public OrderPayBusiness() : base() { }
        public OrderPayBusiness(SqlSugarClient db)
        {
            // Binds this instance to the supplied client through SetDbClient, so every later
            // helper call runs on it.
            SetDbClient(db);
        }

        public async Task<PosConsumptionPayInfo> GetById(long paymentId)
        {
            return await GetByIdAsync<PosConsumptionPayInfo>(paymentId);
        }

        public async Task UpdateConsumptionPayment(PosConsumptionPayInfo info)
        {
            // Passes null for the field list, so the update runs with no field list from the
            // caller.
            await UpdateConsumptionPayment(info,null);
        }

        public async Task UpdateConsumptionPayment(PosConsumptionPayInfo info, string? fileds)
        {
            // A null record is ignored silently rather than raising an error.
            if (info != null)
            {
                await UpdateAsync<PosConsumptionPayInfo>(info,fileds);
            }
        }

        /// <summary>
        /// 根据支付Id逻辑删除支付信息
        /// </summary>
        /// <param name="paymentId"></param>
        /// <returns></returns>
        public async Task DeleteByPaymentId(long paymentId)
        {
            // The update changes only status_code and leaves the row in the table, which hides it
            // from every status_code = 1 query here.
            string sql = string.Format(@"UPDATE `pos_consumption_pay` cp SET cp.`status_code` = 0 WHERE cp.`id` = {0};", paymentId);
            await AdoExecuteNoneAsync(sql);
        }

        /// <summary>
        /// 根据订单Id逻辑删除支付信息
        /// </summary>
        /// <param name="consumptionId"></param>
        public async Task DeleteByConsumptionId(long consumptionId)
        {
            // Collects the ids of all of the order's payment rows, with no status filter, and then
            // removes them in one call by id.
            var list = await GetDb().Queryable<PosConsumptionPayInfo>().Where(t => t.ConsumptionId == consumptionId).Select(t => t.Id).ToListAsync();
            await DeleteByIdsAsync<PosConsumptionPayInfo, long>(list);
        }


        public async Task Add(List<PosConsumptionPayInfo> infos)
        {

            // Null or empty lists are skipped, so CreateAsync is only called with at least one
            // record.
            if (infos != null && infos.Count > 0)
            {
                await CreateAsync<PosConsumptionPayInfo>(infos);
            }
        }

        public async Task Add(PosConsumptionPayInfo info)
        {

            if (info != null)
            {
                await CreateAsync<PosConsumptionPayInfo>(info);
            }
        }

        /// <summary>
        /// 根据枚举查询支付方式
        /// </summary>
        /// <param name="payStatus"></param>
        /// <returns></returns>
        public async Task<List<PosConsumptionPayInfo>> FindScanPayByConsumptionId(long consumptionId, List<PayStatus> payStatus)
        {

            // Matches only live payments of the order whose PayBarcode is neither null nor empty.
            Expression<Func<PosConsumptionPayInfo, bool>> where02 = o => o.ConsumptionId == consumptionId && o.StatusCode == 1 && !SqlFunc.IsNullOrEmpty(o.PayBarcode);
            //筛选支付状态
            if (payStatus != null && payStatus.Count() > 0)
            {
                // A null or empty status list adds no status filter. Otherwise the enums are cast
                // to int so they compare with the integer PayStatus column.
                var statusArray = payStatus.Select(x => (int)x);
                where02 = where02.And(t => statusArray.Contains(t.PayStatus));
            }

            // Results are ordered by CreatedOn.
            return await QueryAsync<PosConsumptionPayInfo>(where02, t => (object)t.CreatedOn);
        }

        /// <summary>
        /// 根据订单Id
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="type"></param>
        public async Task<List<PosConsumptionPayInfo>> FindConsumptionPaymentList(long consumptionId, PaymentPatternType? type = null)
        {

            // Unlike the scan-pay lookup, this fixes PayStatus to 3. The optional type adds a
            // match on PaymentPatternType.
            Expression<Func<PosConsumptionPayInfo, bool>> where = t => t.ConsumptionId == consumptionId && t.StatusCode == 1 && t.PayStatus == 3;
            if (type != null)
            {
                where = where.And(t => t.PaymentPatternType == (int)type);
            }

            var list = await QueryAsync<PosConsumptionPayInfo>(where, 0);

            return list;
        }

        public async Task<List<PosConsumptionPayRefundInfo>> GetRefundList(long paymentId)
        {
            // Returns every live refund row linked to this one payment.
            return await QueryAsync<PosConsumptionPayRefundInfo>((t) => t.PaymentId == paymentId && t.StatusCode == 1);
        }

        public async Task<List<PosConsumptionPayRefundInfo>> GetRefundListByConsumptionId(long consumptionId)
        {
            return await QueryAsync<PosConsumptionPayRefundInfo>((t) => t.ConsumptionId == consumptionId && t.StatusCode == 1);
        }

        /// <summary>
        /// 根据OrderId，查询当前线上支付
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="payType"></param>
        /// <returns></returns>
        public async Task<PosConsumptionPayInfo> GetCurrentOrderOnLinePayInfo(long consumptionId, OnlinePaymentAccountType payType)
        {
            int payAccountType = 0;
            // Only the APP, WeChat and UnionPay account types are copied into payAccountType. Any
            // other type leaves it at 0, and the method then returns null without querying.
            if (payType == OnlinePaymentAccountType.APP)
                payAccountType = (int)OnlinePaymentAccountType.APP;
            else if (payType == OnlinePaymentAccountType.WeChat)
                payAccountType = (int)OnlinePaymentAccountType.WeChat;
            else if (payType == OnlinePaymentAccountType.UnionPay)
                payAccountType = (int)OnlinePaymentAccountType.UnionPay;

            if (payAccountType == 0)
                return null;

            // Looks for a live online payment of the order that is in Success or RefundApplying
            // for that account type. LIMIT 1 together with FirstOrDefault gives at most one
            // record, or null when nothing matches.
            string sql = $"SELECT * FROM pos_consumption_pay WHERE pay_status IN({(int)PayStatus.Success},{(int)PayStatus.RefundApplying}) \r\n" +
                $"AND consumption_id ={consumptionId} AND status_code=1 AND payment_pattern_type={(int)PaymentPatternType.OnlinePay} AND  payment_account_type={payAccountType} LIMIT 1";
            var model = await AdoSqlQueryAsync<PosConsumptionPayInfo>(sql);

            return model.FirstOrDefault();

        }

        public async Task<PosConsumptionPayRefundInfo?> GetScanBarPayNeedRefundInfo(long consumptionId)
        {

            // Looks for a live online refund row of the order with refund_status 1 for any of the
            // three scan account types. Returns null when there is none.
            string sql = $"SELECT * FROM pos_consumption_pay_refund WHERE refund_status IN(1)\r\n" +
                         $"AND consumption_id ='{consumptionId}' AND status_code=1 AND payment_pattern_type={(int)PaymentPatternType.OnlinePay} AND  payment_account_type IN ({(int)OnlinePaymentAccountType.APP},{(int)OnlinePaymentAccountType.WeChat},{(int)OnlinePaymentAccountType.UnionPay}) LIMIT 1";
            var model = await AdoSqlQueryAsync<PosConsumptionPayRefundInfo>(sql);

            return model.FirstOrDefault();
        }

        /// <summary>
        /// 获取时间段内支付成功、退款中和退款失败的线上支付
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public async Task<List<PosConsumptionPayInfo>> GetExceptionOnlinePays(DateTime startDate,DateTime endDate)
        {
            // Selects live online payments of the three account types that are in Success,
            // RefundApplying or RefundError.
            string sql = $"SELECT * FROM pos_consumption_pay WHERE pay_status IN({(int)PayStatus.Success},{(int)PayStatus.RefundApplying},{(int)PayStatus.RefundError}) \r\n" +
                        $"AND status_code=1 AND payment_pattern_type={(int)PaymentPatternType.OnlinePay} AND  payment_account_type IN ({(int)OnlinePaymentAccountType.APP},{(int)OnlinePaymentAccountType.WeChat},{(int)OnlinePaymentAccountType.UnionPay}) " +
                        $"AND created_on>='{startDate.ToDateString()}' AND created_on<='{endDate.ToString("yyyy-MM-dd 23:59:59")}'";
            var models = await AdoSqlQueryAsync<PosConsumptionPayInfo>(sql);

            return models;
        }

    }


}
