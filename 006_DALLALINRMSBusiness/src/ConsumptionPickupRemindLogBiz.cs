/*
 * Records and checks whether the pickup reminder for a consumption has been sent, using rows in
 * consumption_pickup_remind_log. Save inserts a row marked as reminded. IsReminded reads the first
 * row for the consumption and treats a missing row as not reminded.
 */
using Evt.Framework.DataAccess;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    public class ConsumptionPickupRemindLogBiz : BaseBiz
    {
        private static readonly object obj = new object();
        private static ConsumptionPickupRemindLogBiz _instance;
        /// <summary>
        /// Double-checked locking creates the shared instance on first use.
        /// </summary>
        public static ConsumptionPickupRemindLogBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new ConsumptionPickupRemindLogBiz();
                        }
                    }
                }

                return _instance;
            }
        }

        public ConsumptionPickupRemindLogInfo GetByConsumptionId(long consumptionId)
        {
            string sql = $"SELECT * FROM consumption_pickup_remind_log WHERE consumption_id={consumptionId}";

            return GetRepository<ConsumptionPickupRemindLogInfo>().ListModelBySql(sql).FirstOrDefault();
        }

        public bool IsReminded(long consumptionId)
        {
            var model = GetByConsumptionId(consumptionId);
            if (model == null)
            {
                return false;
            }

            return model.IsReminded == 1;
        }

        /// <summary>
        /// No existing row is looked for, so calling this twice for one consumption inserts two
        /// rows. GetByConsumptionId then returns whichever the repository lists first.
        /// </summary>
        public void Save(long consumptionId, DateTime businessDate)
        {
            var model = new ConsumptionPickupRemindLogInfo();
            model.ConsumptionId = consumptionId;
            model.BusinessDate = businessDate;
            model.CreatedOn = RMSDateTime.Now;
            model.IsReminded = 1;
            model.Id = SnowFlakeUtil.GetId();
            GetRepository<ConsumptionPickupRemindLogInfo>().Create(model);
        }

    }
}
