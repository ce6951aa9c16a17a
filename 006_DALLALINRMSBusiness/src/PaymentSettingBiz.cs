/*
 * Provides a process-wide singleton that reads payment settings. It serves the list of
 * normal-status BiPaymentSettingInfo rows from the bi_payment_setting cache entry, and loads that
 * list from the repository into the entry when the cache returns null. GetPaymentSettingInfo picks
 * one pattern's setting from the list.
 */
using System.Collections.Generic;

using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure.ORM;

namespace DALLALIN.RMS.Business
{
    public class PaymentSettingBiz : BaseBiz
    {
        private static object obj = new object();

        private static PaymentSettingBiz _instance = null;

        public const string RequestBiPaymentSettingCacheTableName = "bi_payment_setting";

        private PaymentSettingBiz()
        { }
        //单一实例
        public static PaymentSettingBiz Instance
        {
            get
            {
                // Uses double-checked locking on obj. The outer check skips the lock once the
                // instance exists, and the inner check stops two threads that both saw null from
                // each building an instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new PaymentSettingBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        /// <summary>
        /// 查找总部设置付款方式列表
        /// </summary>
        /// <returns></returns>
        public List<BiPaymentSettingInfo> FindPaymentSettingList()
        {
            var list = GetFromCache<List<BiPaymentSettingInfo>>(RequestBiPaymentSettingCacheTableName);
            // Only a null from the cache triggers the repository load; an empty cached list is
            // returned as it is.
            if (list == null)
            {
                ConditionCollection conditions = new ConditionCollection();
                conditions.Add(new Condition("StatusCode", (int)StatusCodeEnum.Normal));
                list = GetRepository<BiPaymentSettingInfo>().ListModel(conditions);
                SetCacheValue(RequestBiPaymentSettingCacheTableName, list);
            }

            return list;
        }

        public BiPaymentSettingInfo GetPaymentSettingInfo(int paymentPatternId)
         {
            // Find returns the first setting with a matching PaymentPatternId, or null when none
            // matches, so duplicate rows resolve to the earliest in the list.
            var conf=FindPaymentSettingList()
                .Find(t => t.PaymentPatternId == paymentPatternId);

            if (conf != null)
            {
                return conf;
            }
            return null;
        }
    }
}
