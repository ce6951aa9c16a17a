using System;
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using Polly;
using SqlSugar;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Activity;

namespace DALLALIN.RMS.Business.Services.MemberCard
{
    public class CouponService : BaseService
    {
        public CouponService()
        {

        }

        public async Task<bool> CouponVerify(long recordId)
        {
            var record = DataCache.Instance.CouponTemplateRecord.FirstOrDefault(r => r.CouponTemplateRecordId == recordId);
            // Coupons without a scope configuration never apply, so they are rejected before any
            // JSON is parsed.
            if (record.ScopeConfig.IsNullOrWhiteSpace())
            {
                return false;
            }

            var scopeConfig = JsonConvert.DeserializeObject<CouponScopeRuleConfig>(record.ScopeConfig);
            var scopeInfo = new CouponScopeResponseModel
            {
                Channels = scopeConfig.CouponChannels,
                ExcludeOrgIds = scopeConfig.ExcludeOrgIds,
                IsAllShop = scopeConfig.IsAllShop,
                OrgIds = scopeConfig.OrgIds,
            };

            // For an all-shop coupon, the current shop is rejected only if it appears in the
            // exclusion list. A null list excludes nobody.
            if(scopeInfo.IsAllShop && scopeInfo.ExcludeOrgIds?.Exists(e => e == Infrastructure.ShopConfig.Instance.OrgId) == true)
            {
                return false;
            }

            // For a coupon limited to named shops, the current shop must be in OrgIds. A null
            // OrgIds makes the comparison false rather than true, so this check lets it through.
            if(scopeInfo.IsAllShop == false && scopeInfo.OrgIds?.Exists(e => e == Infrastructure.ShopConfig.Instance.OrgId)==false)
            {
                return false;
            }

            // 修改：当前时间
            var now = DateTime.Now;

            // 修改：解析有效期配置（JSON字符串）
            var timeConfig = JsonConvert.DeserializeObject<CouponTimeConfigVModel>(record.TimeConfig);

            // 修改：处理不同类型的有效期
            var startDate = DateTime.MinValue;
            var endDate = DateTime.MaxValue;

            // 修改：根据模型定义，只有两种类型：
            if (timeConfig.ValidityPeriodType == ValidityPeriodType.Fixed)
            {
                // 固定日期类型
                startDate = timeConfig.BeginDate?.Date ?? DateTime.MinValue;
                // Moves the end to the last second of the end day, so a coupon ending on the 10th
                // still counts as valid at 23:59:59 on the 10th.
                endDate = timeConfig.EndDate?.Date.AddDays(1).AddSeconds(-1) ?? DateTime.MaxValue; // 当天结束
            }
            else if (timeConfig.ValidityPeriodType == ValidityPeriodType.Relative)
            {
                // 相对日期类型
                startDate = DateTime.Now.Date.AddDays(timeConfig.DelayDay);
                // Example: DelayDay 1 and EffectiveDay 7 make the coupon start at 00:00 tomorrow
                // and end at 23:59:59 on the seventh day from then.
                endDate = startDate.Date.AddDays(timeConfig.EffectiveDay).AddSeconds(-1);
            }

            // For a fixed period the decision uses the computed start and end dates. A missing
            // bound falls back to the widest value, so it does not reject the coupon. A relative
            // period counts from the day each coupon is received, which the template does not
            // hold, so it rejects nothing here.
            if (timeConfig.ValidityPeriodType == ValidityPeriodType.Fixed && (startDate > now || endDate < now))
            {
                return false;
            }

            return true;
        }
    }
}
