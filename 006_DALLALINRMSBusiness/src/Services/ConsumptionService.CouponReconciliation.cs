/*
 * Reconciles recent unreconciled consumption payments against a third-party coupon service. It
 * loads payments from the last three days that are not yet reconciled, keeps those with a trade
 * number, and queries verification details in batches of those numbers. Each returned record is
 * passed to ReconciledAmount together with its matching payments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        public static async Task ThirdCouponReconciliation()
        {
            OrderBusiness orderBusiness = new OrderBusiness();
            List<PosConsumptionPayInfo> payInfos = await orderBusiness.QueryAsync<PosConsumptionPayInfo>(t => t.IsReconciliation == 0 && t.SuccessTime > DateTime.Now.AddDays(-3.0), 0);
            // Payments without a trade number cannot be matched to a verify record, so they are
            // dropped before batching.
            payInfos = payInfos.Where(x => !string.IsNullOrEmpty(x.TradeNo)).ToList();
            if (payInfos.IsNullOrEmpty())
            {
                return;
            }

            // Distinct means each trade number is queried once, even when several payments share
            // it.
            List<List<string>> blocks = payInfos.Select(x => x.TradeNo).Distinct().ToList().GetBlockList(100);
            ThirdCouponApi thirdCouponApi = new ThirdCouponApi();
            foreach (List<string> tradeNos in blocks)
            {
                try
                {
                    ThirdCouponReconciledResponseModel result = await thirdCouponApi.QueryReconciledVerifyDetails(new ThirdCouponReconciledQueryRequestModel { TradeNos = tradeNos });
                    if (result == null || result.VerifyRecords.IsNullOrEmpty())
                    {
                        continue;
                    }

                    foreach (ThirdCouponReconciledResponseModel.VerifyRecord record in result.VerifyRecords)
                    {
                        if (record == null)
                        {
                            continue;
                        }
                        // Every payment sharing the record's trade number is passed, so one verify
                        // record can cover several payment rows.
                        await ReconciledAmount(record, payInfos.Where((PosConsumptionPayInfo x) => x.TradeNo == record.TradeNo));
                    }
                }
                catch (Exception ex)
                {
                    // Catching per batch means a failed API call or amount update does not stop
                    // the remaining batches.
                    LogUtil.Error("团购券对账错误", ex);
                }
            }
        }
    }
}
