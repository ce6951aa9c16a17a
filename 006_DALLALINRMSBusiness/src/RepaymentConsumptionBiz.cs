/*
 * Reads and updates the repayment (on-account) record tied to a bill. When a bill has several
 * records, both methods pick the newest by Operation_time. The singleton is created under a lock
 * that is taken on every access.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;

namespace DALLALIN.RMS.Business
{
    public class RepaymentConsumptionBiz : BaseBiz
    {
        private static object _lockCurrentObj = new object();

        private static RepaymentConsumptionBiz _instance;

        /// <summary>
        /// 获取单例
        /// </summary>
        public static RepaymentConsumptionBiz Instance
        {
            get
            {
                // Unlike the other business singletons, every read of Instance takes the lock, not
                // just the first one.
                lock (_lockCurrentObj)
                {
                    _instance = _instance ?? new RepaymentConsumptionBiz();
                    return _instance;
                }
            }
        }

        private RepaymentConsumptionBiz()
        {
        }

        /// <summary>
        /// 根据账单号获取订单
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public RepaymentConsumptionInfo GetByConsumptionId(long consumptionId)
        {
            ConditionCollection query = new ConditionCollection();
            query.Add(new Condition("consumption_id", consumptionId));
            // Filters by bill id and orders by Operation_time descending, so the most recent
            // repayment record is returned when there are several.
            return GetRepository<RepaymentConsumptionInfo>(null).GetModel(query, null, new OrderBy() { FieldName = "Operation_time", SortType = SortTypeEnum.DESC });
        }

        /// <summary>
        /// 根据账单号更新挂账信息
        /// </summary>
        /// <param name="consumptionId">账单号</param>
        /// <param name="needPayAmount">当前应还款金额</param>
        public void UpdateRepaymentConsumption(long consumptionId, decimal needPayAmount)
        {
            ConditionCollection query = new ConditionCollection();
            query.Add(new Condition("consumption_id", consumptionId));
            // Uses the same newest-record lookup as GetByConsumptionId, so the update always
            // targets the latest record for the bill.
            RepaymentConsumptionInfo repaymentConsumption = GetRepository<RepaymentConsumptionInfo>(null).GetModel(query, null, new OrderBy() { FieldName = "Operation_time", SortType = SortTypeEnum.DESC });
            // A bill with no repayment record is left unchanged, and no error is raised.
            if (repaymentConsumption != null)
            {
                repaymentConsumption.CurrentNeedPayAmount = needPayAmount;
                // Only the CurrentNeedPayAmount column is written. The record's other fields stay
                // as they are in the database.
                GetRepository<RepaymentConsumptionInfo>(null).Update(repaymentConsumption, "CurrentNeedPayAmount");
            }
        }

    }
}
