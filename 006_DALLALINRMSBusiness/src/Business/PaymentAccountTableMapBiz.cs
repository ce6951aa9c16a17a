/*
 * Finds the payment account mapped to a dining table for a given third-party payment type.
 * FindAccountTableMaps loads the shop's active mappings once and caches them.
 * FindAccountTableMapByTable resolves the payment type to a payment pattern id and then picks the
 * mapping for that pattern, the dine-in scene and the table.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business.Business
{
    public class PaymentAccountTableMapBiz : BaseBiz
    {
        /// <summary>
        /// Lazily created singleton; the repeat null check inside the lock keeps concurrent first
        /// calls from making two instances.
        /// </summary>
        private static PaymentAccountTableMapBiz _instance;
        private static readonly object obj = new Object();
        public static PaymentAccountTableMapBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new PaymentAccountTableMapBiz();
                        }
                    }
                }

                return _instance;
            }
        }

        private PaymentAccountTableMapBiz()
        {

        }

        public List<PaymentAccountTableMapInfo> FindAccountTableMaps()
        {
            // The query runs only when the cache gives null, and it keeps rows with status_code 1
            // that belong to the current shop's organization.
            List<PaymentAccountTableMapInfo> data = GetFromCache<List<PaymentAccountTableMapInfo>>("bi_payment_account_table_map");
            if (data == null)
            {
                ConditionCollection cdt = new ConditionCollection();
                cdt.Add(new Condition("status_code", 1));
                cdt.Add(new Condition("belonged_org", ShopConfig.Instance.ShopOrg));
                data = GetRepository<PaymentAccountTableMapInfo>().ListModel(cdt);
                SetCacheValue("bi_payment_account_table_map", data);
            }
            return data;
        }

        /// <summary>
        /// Returns null when there are no mappings, no pattern has this third payment type, or the
        /// found pattern id is not positive.
        /// </summary>
        public PaymentAccountTableMapInfo FindAccountTableMapByTable(ThirdPaymentType thirdPaymentType, Int32 tableId)
        {
            List<PaymentAccountTableMapInfo> data = FindAccountTableMaps();
            if (data == null || data.Count <= 0)
            {
                return null;
            }

            List<PaymentPatternInfo> allPaymentPattern = PaymentPatternBiz.Instance.FindAllPaymentPatternList();

            // Find returns the first pattern with this type, so if several share it, only the
            // first one's id is used.
            PaymentPatternInfo payment = allPaymentPattern.Find(x => x.ThirdPaymentType == (Int32)thirdPaymentType);

            if (payment == null || payment.PaymentPatternId <= 0)
            {
                return null;
            }

            // The first mapping that matches the pattern, the dine-in scene and the table is
            // returned, or null if none does.
            return data.Find(x => x.PaymentPatternId == payment.PaymentPatternId && x.ApplicableScene == (Int32)Scene.Dine && x.DiningTableId == tableId);
        }
    }
}
