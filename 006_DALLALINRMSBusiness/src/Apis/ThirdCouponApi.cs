/*
 * Wraps the third-party coupon operations (prepare, consume, revoke, their status queries and a
 * reconciliation lookup) as thin async calls. Each one forwards its payload with a fixed operation
 * name to the inherited PostData. No state is kept between calls, and each method's result type
 * tells PostData what to return.
 */
using System;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Apis
{
    /// <summary>
    /// 第三方优惠券模块api接口
    /// </summary>
    public class ThirdCouponApi : BaseApi
    {
        /// <summary>
        /// 优惠券预售接口
        /// </summary>
        public async Task<ThirdCouponPrepareResponseModel> CouponPrepare(ThirdCouponPrepareRequestModel model)
        {
            // Each method differs only in the operation name string and the type argument, and the
            // string is passed to PostData unchanged.
            return await this.PostData<ThirdCouponPrepareResponseModel>("ThirdCoupon.CouponPrepare", model);
        }

        /// <summary>
        /// 优惠券核销接口
        /// </summary>
        public async Task<ThirdCouponConsumeResponseModel> CouponConsume(ThirdCouponConsumeRequestModel request)
        {
            return await this.PostData<ThirdCouponConsumeResponseModel>("ThirdCoupon.CouponConsume", request);
        }

 
        /// <summary>
        /// 核销状态查询
        /// </summary>
        /// <param name="tradeNo">第三方订单ID</param>
        /// <returns>核销结果</returns>
        public async Task<ThirdCouponConsumeResponseModel> CouponConsumeQuery(string tradeNo)
        {
            // Unlike consume, this sends the bare trade number string rather than a request model,
            // and the reply reuses the consume response type.
            return await this.PostData<ThirdCouponConsumeResponseModel>("ThirdCoupon.CouponConsumeQuery", tradeNo);
        }

 
        /// <summary>
        /// 优惠券取消核销接口
        /// </summary>
        public async Task<ThirdCouponRevokeResponseModel> CouponRevoke(ThirdCouponRevokeRequestModel request)
        {
            return await this.PostData<ThirdCouponRevokeResponseModel>("ThirdCoupon.CouponRevoke", request);
        }

        /// <summary>
        /// 优惠券取消核销查询结果
        /// </summary>
        /// <param name="revokeTradeNo">撤销核销⽣成的新TradeNo</param>
        /// <returns>撤销核销结果</returns>
        public async Task<ThirdCouponRevokeResponseModel> CouponRevokeQuery(string revokeTradeNo)
        {
            // Sends the bare string and reuses the revoke response type, so query results are read
            // the same way as CouponRevoke's.
            return await this.PostData<ThirdCouponRevokeResponseModel>("ThirdCoupon.CouponRevokeQuery", revokeTradeNo);
        }

        /// <summary>
        /// 查询券未核销的核销成功记录
        /// </summary>
        /// <param name="param">请求参数</param>
        /// <returns></returns>
        public async Task<ThirdCouponReconciledResponseModel> QueryReconciledVerifyDetails(ThirdCouponReconciledQueryRequestModel param)
        {
            // Like the other methods, this adds no validation: the model goes to PostData as
            // given, null included.
            return await this.PostData<ThirdCouponReconciledResponseModel>("ThirdCoupon.QueryReconciledVerifyDetails",param);
        }
    }
}
