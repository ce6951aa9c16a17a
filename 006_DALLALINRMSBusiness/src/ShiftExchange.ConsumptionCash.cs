/*
 * Builds per-payment-type totals for a shift settlement from the cached consumption and payment
 * records. Consumptions are first narrowed by operator or computer and, unless configured
 * otherwise, stripped of empty ones. Their payment rows are then joined with the payment types,
 * and types named in the print-filter setting are dropped. The remaining rows are grouped into one
 * ShiftPattern per type. Each total goes into the returned list, and also into FactList or
 * VirtualList (or both) depending on its amounts.
 */
namespace DALLALIN.RMS.Business
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DALLALIN.RMS.Infrastructure;
    using DALLALIN.RMS.DTO;
    using DALLALIN.RMS.DTO.Business;
    using DALLALIN.RMS.DTO.DataModel;
    using Evt.Framework.DataAccess;
    using Evt.Framework.Common;
    using System.Transactions;
    using DALLALIN.RMS.Business;


    public partial class ShiftExchange:BaseBiz
    {
        /// <summary>
        /// 贷方和借方
        /// </summary>
        /// <returns></returns>
        private List<ShiftPattern> GetConsumptionCashList(int code, FiterType ft,out List<ShiftPattern>FactList,out List<ShiftPattern>VirtualList)
        {

            

            // The out lists are created up front so that callers always receive non-null lists,
            // even when no payment survives the filters.
            FactList = new List<ShiftPattern>();
            VirtualList = new List<ShiftPattern>();

            var consumptions = _listConsumption;
            if (ft == FiterType.None)
            {
                // A code of zero or below means no operator filter, so every consumption is kept.
                if (code > 0)
                {
                    consumptions = consumptions.FindAll(o => o.OperatorId == code);
                }

            }
            else if (ft == FiterType.ComputerCode)
            {
                if (code > 0)
                {
                    // Any other FiterType value applies no filter on operator or computer.
                    consumptions = consumptions.FindAll(o => o.ComputerId == code);
                }


            }
            // Empty consumptions count toward the totals only when the device setting allows them.
            if (!DeviceConfig.Default.DailySummaryContainEmpty)
            {
                consumptions = consumptions.FindAll(o => o.IsEmptyConsumption == 0);
            }

            List<ShiftPattern> allPayment = new List<ShiftPattern>();


         
            //步骤2：对付款方式进行排序。
            var allPaymentTypeIds = _listConsumptionPayment.Join(consumptions, o => o.ConsumptionId, c => c.ConsumptionId, (p, c) => p).ToList().
                 Join(this.PaymentTypes, cp => cp.PaymentTypeId, p => p.PaymentPatternId, (cp, p) => new { cp.PaymentMoney, p.PaymentPatternId, p.PaymentPatternSerial, p.SortIndex,cp.ActualIncome,cp.FixedTicketNumber })
                .ToList();//付款方式IDList.



            // The setting is a comma-separated list of payment type IDs matched as exact strings;
            // for example "3,5" removes types 3 and 5.
            string beFilterPaySortRule = ConfigUtil.DaySettlementPrintFilterPayment;
            if (beFilterPaySortRule != null && beFilterPaySortRule.Length > 0)
            {
                var filterList = beFilterPaySortRule.Split(',');
                allPaymentTypeIds = allPaymentTypeIds.Where(x => !filterList.Contains(x.PaymentPatternId.ToString())).ToList();
            }

            // Grouping by type ID gathers every joined payment row of that type, so the sums and
            // counts below cover all matching consumptions.
            var ptypeids = allPaymentTypeIds.OrderBy(o => o.SortIndex).GroupBy(o => o.PaymentPatternId).ToDictionary(k => k.Key, k => k);  //去掉重复后的（可能乱）ID List

            foreach (var key in ptypeids)
            {
                // The payment type is looked up again to supply its display name.
                var result = PaymentTypes.Find(new Predicate<PaymentPatternInfo>(t => t.PaymentPatternId.Equals(key.Key)));
                if (result != null)
                {
                    ShiftPattern PTC = new ShiftPattern()
                    {
                        SltPatternId = result.PaymentPatternId,
                        SltPatternAmount = key.Value.Sum(o => o.PaymentMoney),
                        SltActualIncome = key.Value.Sum(o => o.ActualIncome),
                        SltPatternName = result.PaymentPatternName,
                        SltPatternCount = key.Value.Count(),
                        SltPatternFixedTicketNumber = key.Value.Sum(o => o.FixedTicketNumber)


                    };



                    // Worked example: 100 paid with 80 actual income gives a fact amount of 80 and
                    // a virtual amount of 20.
                    PTC.SltPatternFactAmount = PTC.SltActualIncome;
                    PTC.SltPatternVritualAmount = PTC.SltPatternAmount - PTC.SltPatternFactAmount;


                    allPayment.Add(PTC);
                    // With those numbers the entry is added to both FactList and VirtualList.
                    if (PTC.SltPatternFactAmount != 0)
                    {
                       
                        FactList.Add(PTC);
                    }
                    if (PTC.SltPatternVritualAmount != 0)
                    {
                        VirtualList.Add(PTC);
                    }
                    
                }
            }

            // The full list includes types whose fact and virtual amounts are both zero.
            return allPayment;
        }
    }
}
