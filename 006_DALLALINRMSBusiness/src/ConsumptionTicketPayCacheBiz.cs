/*
 * Passes consumption_ticket_pay_cache records to the generic repository through a lazily created
 * singleton. Records can be created, read as one consumption's active rows, or updated either on
 * chosen fields or as a whole record.
 */
using DALLALIN.RMS.DTO.DataModel;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business
{
    public class ConsumptionTicketPayCacheBiz : BaseBiz
    {
        /// <summary>
        /// Lock object used only while Instance first creates the singleton.
        /// </summary>
        private static readonly object obj = new object();
        private static ConsumptionTicketPayCacheBiz _instance;

        public static ConsumptionTicketPayCacheBiz Instance
        {
            get
            {
                // Double-checked creation: the lock is taken only while no instance exists, and
                // the second check inside it keeps creation to one.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new ConsumptionTicketPayCacheBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private ConsumptionTicketPayCacheBiz()
        {
        }

        /// <summary>
        /// 创建支付缓存记录
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int Create(ConsumptionTicketPayCacheInfo info)
        {
            // Returns the repository's Create result unchanged.
            return GetRepository<ConsumptionTicketPayCacheInfo>().Create(info);
        }

        /// <summary>
        /// 获取消费单的缓存记录
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public List<ConsumptionTicketPayCacheInfo> GetByConsumption(long consumptionId)
        {
            // Only active rows (status_code=1) for this consumption; consumptionId is a long, so
            // it is interpolated as digits.
            var sql = $"SELECT * FROM consumption_ticket_pay_cache WHERE consumption_id={consumptionId} AND status_code=1";
            return GetRepository<ConsumptionTicketPayCacheInfo>().ListModelBySql(sql);
        }

        /// <summary>
        /// 更新支付缓存
        /// </summary>
        /// <param name="info"></param>
        /// <param name="fileds"></param>
        /// <returns></returns>
        public int Update(ConsumptionTicketPayCacheInfo info, string fileds)
        {
            // This overload writes only the fields named in fileds.
            return GetRepository<ConsumptionTicketPayCacheInfo>().Update(info, fileds);
        }

        /// <summary>
        /// 更新支付缓存
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int Update(ConsumptionTicketPayCacheInfo info)
        {
            // This overload hands the whole record to the repository, without a field list.
            return GetRepository<ConsumptionTicketPayCacheInfo>().Update(info);
        }
    }
}
