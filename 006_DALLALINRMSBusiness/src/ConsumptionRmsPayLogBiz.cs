/*
 * Reads and writes consumption_rms_pay_log rows through one lazily created singleton. Create and
 * both Update calls pass straight to the generic repository and return its integer result. The two
 * readers build SQL that selects one consumption's active rows (status_code=1);
 * GetNeedHandleByConsumptionId further limits them to business_status 1 or 4.
 */
using DALLALIN.RMS.DTO.DataModel;
using System.Collections.Generic;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Business.Infrastructure;


namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Rms支付记录业务访问类
    /// </summary>
    public class ConsumptionRmsPayLogBiz : BaseBiz
    {
        /// <summary>
        /// Lock object for the double-checked creation in Instance.
        /// </summary>
        private static readonly object obj = new object();

        private static ConsumptionRmsPayLogBiz _instance;

        public static ConsumptionRmsPayLogBiz Instance
        {
            get
            {
                // The outer null check skips the lock after creation. The inner one, under the
                // lock, keeps concurrent first callers down to a single instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new ConsumptionRmsPayLogBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private ConsumptionRmsPayLogBiz()
        {
        }

        /// <summary>
        /// 新增支付记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int Create(ConsumptionRmsPayLogInfo model)
        {
             // Returns the repository's Create result unchanged.
             return GetRepository<ConsumptionRmsPayLogInfo>().Create(model);
        }

        /// <summary>
        /// 更新支付记录
        /// </summary>
        /// <param name="model"></param>
        /// <param name="fileds"></param>
        /// <returns></returns>
        public int Update(ConsumptionRmsPayLogInfo model, string fileds)
        {
            // fileds limits the update to the listed columns; its format is the one the
            // repository's Update accepts.
            return GetRepository<ConsumptionRmsPayLogInfo>().Update(model, fileds);
        }

        /// <summary>
        /// 获取支付记录
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public List<ConsumptionRmsPayLogInfo> GetByConsumptionId(long consumptionId)
        {
            // consumptionId is a long, so it is written into the SQL as plain digits. Rows with a
            // status_code other than 1 are left out.
            var sql = $"SELECT * FROM consumption_rms_pay_log WHERE consumption_id={consumptionId} AND status_code=1";
            return GetRepository<ConsumptionRmsPayLogInfo>().ListModelBySql(sql);
        }

        /// <summary>
        /// 获取未处理的支付记录
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public List<ConsumptionRmsPayLogInfo> GetNeedHandleByConsumptionId(long consumptionId)
        {
            // Same filter as GetByConsumptionId, narrowed to rows whose business_status is 1 or 4.
            var sql = $"SELECT * FROM consumption_rms_pay_log WHERE consumption_id={consumptionId} AND status_code=1 AND business_status IN (1,4)";
            return GetRepository<ConsumptionRmsPayLogInfo>().ListModelBySql(sql);
        }
    }
}
