/*
 * Reads and writes the deposit recorded for one consumption and the payments made against it, all
 * through one shared instance. GetConsumptionDeposit gathers the active deposit and its active
 * payments in a single database round trip. The other methods hand single records to the generic
 * repository, and only Save chooses between an insert and an update.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System.Data;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
   public class ConsumptionDepositBiz:BaseBiz
    {
        private ConsumptionDepositBiz() { }
        private static object _instanceLock = new object();
        private static ConsumptionDepositBiz _instance = null;
        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both saw null from each building an instance.
        /// </summary>
        public static ConsumptionDepositBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ConsumptionDepositBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 获取按金
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public ConsumptionDeposit GetConsumptionDeposit(long consumptionId)
        {
            // Both statements run as one batch. Table 0 holds the active deposit rows for the
            // consumption, and table 1 holds the active payments whose deposit is also active. The
            // id fills both {0} and {1}.
            var sql = string.Format(@"
SELECT * FROM consumption_deposit WHERE consumption_id = {0} AND status_code=1;
SELECT p.* FROM consumption_deposit_payment p
INNER JOIN consumption_deposit d ON p.consumption_deposit_id = d.consumption_deposit_id
WHERE d.consumption_id = {1} AND p.status_code=1 AND d.status_code=1 ;", consumptionId, consumptionId);

            DataSet ds = DataManager.IData.ExecuteDataSet(sql,false);
            var info = new ConsumptionDeposit();
            // With no active deposit, an empty ConsumptionDeposit comes back with Deposit and
            // DepositPayment unset, and table 1 is not read. With several deposit rows, only the
            // first is used.
            if (ds.Tables[0].Rows.Count >0)
            {
                info.Deposit = GetRepository<ConsumptionDepositInfo>().GetModel(ds.Tables[0].Rows[0]);
                info.DepositPayment = GetRepository<ConsumptionDepositPaymentInfo>().ListModel(ds.Tables[1]);
            }

            return info;
        }

        public void Save(ConsumptionDepositInfo model)
        {
            // An id of 0 marks a new record. A Snowflake id is written onto the caller's model
            // before the insert, so the model carries its key afterwards.
            if (model.ConsumptionDepositId == 0)
            {
                model.ConsumptionDepositId = SnowFlakeUtil.GetId();
                GetRepository<ConsumptionDepositInfo>().Create(model);
            }
            else
            {
                GetRepository<ConsumptionDepositInfo>().Update(model);
            }
        }

        public void Create(ConsumptionDepositPaymentInfo depositPay)
        {
            GetRepository<ConsumptionDepositPaymentInfo>().Create(depositPay);
        }

        public void UpdatePayment(ConsumptionDepositPaymentInfo info, string columns)
        {
            GetRepository<ConsumptionDepositPaymentInfo>().Update(info,columns);
        }

        public void Update(ConsumptionDepositInfo info, string columns)
        {
            GetRepository<ConsumptionDepositInfo>().Update(info, columns);
        }
    }
}
