/*
 * Reserves the chosen member coupons with the remote coupon API for the current consumption, then
 * adds each one to the order as a manual promo at the front of the promo list. One occupy request
 * is built under a fresh request number and sent once. If that call fails with anything other than
 * a MessageException, the same request number is used to query whether the reservation actually
 * took effect. Any unconfirmed outcome ends in a MessageException, so promos are only changed
 * after a confirmed reservation.
 */
using Microsoft.Extensions.Options;
using Org.BouncyCastle.Ocsp;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Print;
using Polly;
using Flurl.Http;
using Org.BouncyCastle.Asn1.X509;
using Azure.Core;
using System.Collections.Concurrent;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 使用票券
        /// </summary>
        /// <param name="coupons">选择的票券+使用张数</param>
        /// <param name="logic">订单参数</param>
        /// <returns></returns>
        public async Task<CouponOccupyParamModel> UseCoupon(List<UseCouponParamVModel> coupons, ConsumptionLogic logic)
        {
            // The status query looks up the reservation by this number, so it must match the one
            // sent in the occupy call.
            string requestNo = SnowFlakeUtil.GetIdStr();
            LogUtil.Info("用券请求流水号:" + requestNo);
            #region 使用接口
            // TradeNo is the first earlier coupon trade number, or null if there is none; the
            // whole list is passed on as ReleaseTradeNos.
            var couponOccupyParam = new CouponOccupyParamModel()
            {
                BusinessDate = DataCache.Instance.CurrentBusinessDate,
                MemberId = logic.CardInfo.MemberId,
                TradeNo = logic.Consumption.BizExtraVm.CouponTradeNos.FirstOrDefault(),
                ReleaseTradeNos = logic.Consumption.BizExtraVm.CouponTradeNos,
                Coupons = new List<ConsumeCoupon>(),
                RequestNo = requestNo,
                ConsumeNo = logic.Consumption.SerialNumber,
                ConsumeId = logic.Consumption.Id,
            };
            if (!coupons.IsNullOrEmpty())
            {
                foreach (var coupon in coupons)
                {
                    // A code missing from the member's coupons stops the method before any remote
                    // call is made.
                    var couponVModel = logic.MemberCoupons.FirstOrDefault(p => p.PromoBasic.CodeNo == coupon.Code);
                    if (couponVModel == null)
                    {
                        throw new MessageException("是使用的票券不存在");
                    }
                    couponOccupyParam.Coupons.Add(new ConsumeCoupon()
                    {
                        CouponId = coupon.CouponId,
                        VerifyNum = coupon.UsedNum,
                    });
                }
            }
            var bizApi = new CouponApi();
            bool isSuccess = false;
            try
            {
                #region 开始使用票券核销  
                //发送请求允许使用的票券  
                await bizApi.CouponOccupy(couponOccupyParam);
                isSuccess = true;

                #endregion
            }
            catch (Exception ex)
            {
                // A MessageException is rethrown without a status query; any other error is logged
                // and left to the query loop below.
                if (ex is MessageException)
                {
                    throw;
                }
                LogUtil.Error("使用票券错误！", ex);
            }

            int errorCount = 0;
            // The loop only runs when the occupy call did not complete normally.
            while (!isSuccess)
            {
                //请求使用票券状态 
                try
                {
                    var result = await bizApi.QueryCouponOccupy(requestNo);
                    var hasSuccessIds = result?.Coupons?.Select(p=>p.CouponId)?.ToList() ?? new List<long>();
                    // Success needs both set differences to be empty. Requested {1,2} with
                    // returned {2,1} succeeds, while returned {1} leaves {2} in the second Except
                    // and fails. An empty result matches an empty request.
                    if (hasSuccessIds.Except(couponOccupyParam.Coupons.Select(p => p.CouponId)).IsNullOrEmpty()) {
                        if (couponOccupyParam.Coupons.Select(p => p.CouponId).Except(hasSuccessIds).IsNullOrEmpty())
                        {
                            isSuccess = true;
                        }
                    }
                    // Any query that gets an answer ends the loop, whether or not the ids matched.
                    break;
                }
                catch (Exception ex)
                {
                    LogUtil.Error("查询票券状态错错误", ex);
                    // The eleventh failed query stops retrying, so there are at most ten pauses of
                    // 300 ms.
                    if (++errorCount > 10)
                    {
                        break;
                    }
                    await Task.Delay(300);
                }
            }
            if (!isSuccess)
            {
                throw new MessageException("使用票券错误");
            }
            #endregion
            //如果已经获取到优惠作为结账项
            logic.ConsumptionPromos.RemoveAll(p => p.Promo.PromoBasic.ActivityType == ActivityType.use_coupon);
            foreach (var coupon in coupons ?? new List<UseCouponParamVModel>())
            {
                var promoCoupon = (BaseCouponVModel)logic.MemberCoupons.FirstOrDefault(p => p.PromoBasic.CodeNo == coupon.Code);
                promoCoupon.CurrentUsedNum = coupon.UsedNum;
                var couponPromo = logic.CreateCouponPromo(promoCoupon, coupon.UsedNum);
                couponPromo.SortIndex = 0;
                couponPromo.IsManual = (int)TrueOrFalse.True;
                // Existing promos shift down one before the new one is added at index 0, so the
                // last coupon in the list ends up first.
                foreach (var data in logic.ConsumptionPromos)
                {
                    data.SortIndex += 1;
                }
                logic.ConsumptionPromos.Add(couponPromo);
                logic.MainOrder.Order.BusinessExtraVm.HasRevokeActivityPromo = true;
                logic.MainOrder.Order.RefreshExtra(logic.MainOrder.Order.BusinessExtraVm);
            }
            return couponOccupyParam;
        }
    }
}
