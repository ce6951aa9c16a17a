/*
 * Wraps remote coupon operations, each sent through the inherited PostData call with an operation
 * name and a payload. QueryCouponList and QueryByNo receive coupon records together with template
 * rules, pair each coupon with its rule by TemplateRecordId, and pass the pair to GetCoupon.
 * GetCoupon looks up the matching template in DataCache, merges fields from all three sources, and
 * copies them into a view model class chosen by the coupon type. A coupon with no rule, no cached
 * template or an unhandled type comes back as null, and the list query drops it. The other methods
 * pass their arguments straight through and return the response unchanged.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.Enums.Coupon;

namespace DALLALIN.RMS.Business.Apis
{
    public class CouponApi : BaseApi
    {
        /// <summary>
        /// 获取票券模板
        /// </summary>
        /// <returns></returns>
        public async Task<List<CouponTemplateResponse>> GetCouponTemplate(string couponTemplateName, int couponType)
        {
            return await PostData<List<CouponTemplateResponse>>("Coupon.GetCouponTemplate", new { couponTemplateName, couponType });
        }

        /// <summary>
        /// 获取所有卡券礼包
        /// </summary>
        /// <returns></returns>
        public async Task<List<CouponPackageResponse>> GetAllCouponPackage()
        {
            return await PostData<List<CouponPackageResponse>>("Coupon.GetAllCouponPackage", new { });
        }

        /// <summary>
        /// 查询可用票券
        /// </summary>
        /// <param name="memberId"></param>
        /// <param name="usedCouponIds">已使用票券Ids</param>
        /// <param name="excludedExpired">排除已过期票券，true不查询已过期票券，false查询已过期票券</param>
        /// <returns></returns>
        public async Task<List<BaseCouponVModel>> QueryCouponList(long memberId, List<long> usedCouponIds, bool excludedExpired = true)
        {       
            // A null response gives an empty list rather than null, so callers can enumerate the
            // result without checking.
            var resp = await PostData<CouponResponse>("Coupon.QueryCouponList", new { memberId, usedCouponIds, excludedExpired });
            if (resp != null)
            {
                var templates = resp.CouponRules;
                var coupons = resp.Coupons
                    .Select(g =>
                    {
                        // A coupon whose rule is missing is skipped. For example, if the rules
                        // have TemplateRecordId 5 and 7, a coupon with 9 maps to null here.
                        var template = templates.FirstOrDefault(t => t.TemplateRecordId == g.TemplateRecordId);
                        if (template == null) return null;                       
                        // GetCoupon can also return null, on a cache miss or an unhandled coupon
                        // type, so the Where below removes both kinds of null.
                        return GetCoupon(g, template);
                    })
                    .Where(g => g != null)
                    .ToList();
                return coupons;
            }
            else
            {
                return new List<BaseCouponVModel>();
            }
        }

        /// <summary>
        /// 获取卡券礼包对应的票券模板
        /// </summary>
        /// <param name="packageId"></param>
        /// <returns></returns>
        public async Task<List<CouponTemplateResponse>> GetCouponTemplateByPackageId(long packageId)
        {
            // The package id is posted as a bare value rather than wrapped in an anonymous object.
            return await PostData<List<CouponTemplateResponse>>("Coupon.GetCouponTemplateByPackageId", packageId);
        }
        
        /// <summary>
        /// 根据票券号查询票券信息
        /// </summary>
        /// <param name="couponNo"></param>
        /// <returns></returns>
        public async Task<BaseCouponVModel?> QueryByNo(string couponNo)
        {
            var result = await PostData<CouponResponse?>("Coupon.QueryByNo", new { couponNo });
            if (result != null)
            {
                // Pairs the first rule with the first coupon without comparing their
                // TemplateRecordId. If either list is empty, FirstOrDefault yields null and
                // GetCoupon returns null.
                var template = result.CouponRules.FirstOrDefault();
                var couponResp = result.Coupons.FirstOrDefault();
                var coupon = GetCoupon(couponResp, template);
                return coupon;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取券对象
        /// </summary>
        /// <param name="coupon"></param>
        /// <param name="template"></param>
        /// <returns></returns>
        private BaseCouponVModel? GetCoupon(CouponResponseDetail? coupon, TemplateRuleDetail template)
        {
            // This check also covers the empty-list case coming from QueryByNo.
            if (template == null || coupon == null)
            {
                return null;
            }
            // The preferential, scope, time and group settings come from this cached record, not
            // from the response rule.
            var memTemplate = DataCache.Instance.CouponTemplateRecord.FirstOrDefault(g => g.CouponTemplateRecordId == template.TemplateRecordId);
            if (memTemplate == null)
            {
                // A cache miss is logged and the coupon is dropped rather than built with missing
                // configuration.
                LogUtil.Error($"无法找到票券模板[{template.TemplateRecordId}]数据");
                return null;
            }
            // Counts, number and end time come from the coupon. Name, daily use count and record
            // id come from the rule. The configuration comes from the cached template.
            dynamic couponModel = new {
                coupon.CouponId,
                coupon.CouponName,
                coupon.CouponNo,
                coupon.CouponType,
                memTemplate.PreferentialConfig,
                memTemplate.ScopeConfig,
                memTemplate.TimeConfig,
                template.TemplateName,
                template.DayUseCount,
                template.TemplateRecordId,
                memTemplate.GroupId,
                coupon.TotalNum,
                coupon.UsedNum,
                coupon.UnusedNum,
                coupon.EndTime,
                coupon.MemberId
            };
            // Both sides are cast to int, so the response's type only has to match the numeric
            // value of the CouponType member.
            if ((int)coupon.CouponType == (int)CouponType.DiscountCoupon)
            {
                return ObjectCopyUtil.CopyFrom<object, DiscountCouponVModel>(couponModel);
            }
            else if ((int)coupon.CouponType == (int)CouponType.Voucher)
            {
                return ObjectCopyUtil.CopyFrom<object, VoucherCouponVModel>(couponModel);
            }
            else if ((int)coupon.CouponType == (int)CouponType.WhichNumDiscountCoupon)
            {
                return ObjectCopyUtil.CopyFrom<object, WhichNumDiscountCouponVModel>(couponModel);
            }
            else if ((int)coupon.CouponType == (int)CouponType.ExchangeCoupon)
            {
                return ObjectCopyUtil.CopyFrom<object, GoodsCouponVModel>(couponModel);
            }
            // Any other coupon type yields null. QueryCouponList filters it out, while QueryByNo
            // hands it to its caller.
            return null;
        }

        /// <summary>
        /// 票券冻结
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<MemberCouponOccupyResponse> CouponOccupy(CouponOccupyParamModel request)
        {
            return await PostData<MemberCouponOccupyResponse>("Coupon.CouponOccupy", request);
        }

        /// <summary>
        /// 票券冻结查询接口
        /// </summary>
        /// <param name="tradeNo"></param>
        /// <returns></returns>
        public async Task<MemberCouponOccupyResponse> QueryCouponOccupy(string tradeNo)
        {
            // The trade number is posted as a bare string, like the package id above.
            return await PostData<MemberCouponOccupyResponse>("Coupon.QueryCouponOccupy", tradeNo);
        }
    }
}
