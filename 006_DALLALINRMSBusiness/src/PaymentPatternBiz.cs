/*
 * Loads, caches and queries the payment patterns available to the current shop. A lazily created
 * singleton fetches the enabled, active patterns visible to the shop's organization with one SQL
 * query and caches that list. Most lookup methods then filter the cached list in memory. A second,
 * unfiltered list is cached under a separate key, and RemoveCache clears both so the next call
 * reloads them. The classification helpers check a pattern's type and third-party subtype against
 * fixed sets to decide whether it counts as a coupon or a takeout payment.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    public class PaymentPatternBiz : BaseBiz
    {
        /// <summary>
        /// Single shared instance, created on first access to Instance and never replaced
        /// afterwards.
        /// </summary>
        private static PaymentPatternBiz _instance;
        /// <summary>
        /// Cache key for the organization-filtered list; RemoveCache passes it back through
        /// CacheTableName to clear that entry.
        /// </summary>
        private string _cacheKey = "payment_pattern";
        public static PaymentPatternBiz Instance
        {
            get
            {
                // Double-checked locking. The outer check skips the lock once the instance exists.
                // The inner check stops two threads that both saw null from each creating an
                // instance.
                if (_instance == null)
                {
                    // obj is a static readonly field declared at the bottom of the class; static
                    // initializers run before this getter, so it is never null here.
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new PaymentPatternBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        /// <summary>
        /// Private so that instances can only be obtained through Instance.
        /// </summary>
        private PaymentPatternBiz()
        {
        }

        public override string CacheTableName
        {
            get
            {
                return _cacheKey;
            }
        }

        /// <summary>
        /// Returns the cached list if there is one. Otherwise it queries, drops the excluded
        /// subtype, caches the result and returns it, ordered by sort_index.
        /// </summary>
        public List<PaymentPatternInfo> FindPaymentPatternList()
        {
            List<PaymentPatternInfo> arrayList = base.GetFromCache<List<PaymentPatternInfo>>();
            if (arrayList == null)
            {
                // The LEFT JOIN only matches active organization mappings. The WHERE keeps a
                // pattern if it is mapped to the shop's organization or flagged for all
                // organizations. DISTINCT removes the identical rows produced when several
                // mappings match, but a pattern with two shortcut keys still yields two rows.
                string sql = string.Format(@"SELECT DISTINCT 
 p.`payment_pattern_id`,
 p.`payment_pattern_type`,
 p.`third_payment_type`,
 p.`payment_pattern_serial`,
 p.`payment_pattern_name`,
 p.`symbol`,
 p.`unit`,
 p.`payment_property`,
 k.`shortcut_key`,
 p.`sort_index`,
 p.`is_base_currency`,
 p.`is_change`,
 p.`max_amount`,
 p.`is_allow_negative`,
 p.`is_invoice`,
 p.`is_online_ticket`,
 p.`is_enable`,
 p.`is_system`,
 p.`is_allow_score`,
 p.`is_allow_cashbox`,
 p.`created_by`,
 p.`created_on`,
 p.`modified_by`,
 p.`modified_on`,
 p.`status_code`,
 p.`is_all_organization`,
 p.`real_amount`,
 p.`denomination_amount`,
 p.`is_fixed_ticket`,
 p.`fixed_ticket_number` 
FROM `payment_pattern` p 
LEFT JOIN `bi_payment_organization_map` map ON map.`payment_pattern_id`=p.`payment_pattern_id` AND map.status_code=1 	# 关联组织机构
LEFT JOIN `payment_pattern_shortcut_key` k ON p.`payment_pattern_id` = k.`payment_pattern_id`
WHERE (map.`organization_id` ={0} OR p.is_all_organization=1)
AND p.status_code=1 and p.is_enable=1
ORDER BY p.sort_index ASC
", ShopConfig.Instance.ShopOrg);
                DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
                arrayList = base.GetRepository<PaymentPatternInfo>(null).ListModel(dt);
                // Third-platform patterns with the JD takeout subtype are removed before caching,
                // so no lookup built on this list can return them.
                arrayList.RemoveAll(t => t.ThirdPaymentType == (int)ThirdPaymentType.JdTakeoutPay && t.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay); // 移除京东
                base.SetCacheValue(arrayList);
            }
            return arrayList;
        }

        /// <summary>
        /// 查询所有支付类型(作废不会显示)
        /// </summary>
        /// <returns></returns>
        public List<PaymentPatternInfo> FindAllPaymentPatternList()
        {
            // Uses its own cache key. It loads through the repository's ListModel rather than the
            // SQL above, so the organization filter and the JD removal do not apply here.
            List<PaymentPatternInfo> arrayList = base.GetFromCache<List<PaymentPatternInfo>>("all_payments");
            if (arrayList == null)
            {
                arrayList = base.GetRepository<PaymentPatternInfo>(null).ListModel();
                base.SetCacheValue("all_payments", arrayList);
            }
            return arrayList;
        }

        /// <summary>
        /// 获取默认现金
        /// </summary>
        /// <returns></returns>
        public PaymentPatternInfo GetCashPayment()
        {
            // Goes to the database on every call and ignores the enable, status and organization
            // filters. It returns the type-1 pattern with the lowest id, or null if there is none.
            string sql = "SELECT * FROM payment_pattern WHERE payment_pattern_type=1 ORDER BY payment_pattern_id ASC  LIMIT 1";
            return this.GetRepository<PaymentPatternInfo>(null).ListModelBySql(sql).FirstOrDefault();
        }

        /// <summary>
        /// 获取默认银联
        /// </summary>
        /// <returns></returns>
        public PaymentPatternInfo GetDefaultUnionPay()
        {
            // Searches the cached list and returns null when no matching system pattern exists.
            return FindPaymentPatternList().Find(o => o.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay && o.IsSystem == 1 && o.ThirdPaymentType == (int)ThirdPaymentType.UnionPay);
        }

        /// <summary>
        /// 获取默认会员卡支付
        /// </summary>
        /// <returns></returns>
        public PaymentPatternInfo GetDefaultMemberPay()
        {
            // Matches pattern type 2 as a literal value rather than through the enum.
            return FindPaymentPatternList().Find(o => o.PaymentPatternType == 2 && o.IsSystem == 1);
        }

        /// <summary>
        /// 获取默认现金券支付
        /// </summary>
        /// <returns></returns>
        public PaymentPatternInfo GetDefaultTicketPay()
        {
            return FindPaymentPatternList().Find(o => o.PaymentPatternType == (int)PaymentPatternType.Voucher && o.IsSystem == 1);
        }

        /// <summary>
        /// 获取当前挂账的支付类型有哪些
        /// </summary>
        /// <returns></returns>
        public List<PaymentPatternInfo> GetCreditPaymentType()
        {
            return this.FindPaymentPatternList().FindAll(t => t.StatusCode == 1 && t.PaymentPatternType == (int)PaymentPatternType.Credit);
        }

        /// <summary>
        /// 获取当前交叉会员的支付类型有哪些
        /// </summary>
        /// <returns></returns>
        public List<PaymentPatternInfo> GetCrossMemberPaymentType()
        {
            // Cross-member payments are third-platform patterns with the DYQPay subtype.
            return this.FindPaymentPatternList().FindAll(t => t.StatusCode == 1 && t.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay && t.ThirdPaymentType == (int)ThirdPaymentType.DYQPay);
        }

        /// <summary>
        /// 获取默认现金
        /// </summary>
        /// <returns></returns>
        public PaymentPatternInfo GetDefaultCashPayment()
        {
            // Example: if the type-1 patterns are serials "02" and "01", the "01" one wins. If
            // none has serial "01", the first type-1 pattern in sort_index order is used. If there
            // are no type-1 patterns at all, the method throws.
            var allPaymentList = FindPaymentPatternList();
            //默认支付方式优先查询 现金（0101）
            var cachModel = allPaymentList.Find(o => o.PaymentPatternType == 1 && o.PaymentPatternSerial == "01");
            if (cachModel == null)
            {
                cachModel = allPaymentList.Find(o => o.PaymentPatternType == 1);
            }
            if (cachModel == null)
            {
                throw new Evt.Framework.Common.BusinessException("未找到有效的现金付款方式！");
            }
            return cachModel;
        }

        /// <summary>
        /// 根据ID获取
        /// </summary>
        /// <param name="paymentTypeId"></param>
        /// <returns></returns>
        public PaymentPatternInfo GetById(int paymentTypeId)
        {
            // Returns null for ids that are missing or were filtered out of the cached list
            // (disabled, other organization, or JD takeout).
            return FindPaymentPatternList().Find(o => o.PaymentPatternId == paymentTypeId);
        }

        /// <summary>
        /// 获取默认支付宝支付
        /// </summary>
        /// <returns></returns>
        public PaymentPatternInfo GetDefaultAliPay()
        {
            return FindPaymentPatternList().Find(o => o.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay
            && o.IsSystem == 1 && o.ThirdPaymentType == (int)ThirdPaymentType.AliPay);
        }

        /// <summary>
        /// 获取默认微信支付
        /// </summary>
        /// <returns></returns>
        public PaymentPatternInfo GetDefaultWxPay()
        {
            return FindPaymentPatternList().Find(o => o.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay
            && o.IsSystem == 1 && o.ThirdPaymentType == (int)ThirdPaymentType.WXPay);
        }

        /// <summary>
        /// Clears both cached lists. The next Find call then reloads from the database.
        /// </summary>
        public void RemoveCache()
        {
            base.RemoveCache(this.CacheTableName);
            base.RemoveCache("all_payments");
        }

        /// <summary>
        /// 是否美团评价抵价等
        /// </summary>
        /// <param name="thirdPaymentType"></param>
        /// <returns></returns>
        public bool IsThirdCouponPay(ThirdPaymentType thirdPaymentType)
        {
            // CustomPay also appears in the takeout set, so a custom third-party pattern counts as
            // both a coupon and a takeout payment.
            var types = new List<ThirdPaymentType>
            {
                ThirdPaymentType.MTPay,
                ThirdPaymentType.DYQPay,
                ThirdPaymentType.Groupon,
                ThirdPaymentType.CustomPay
            };

            return types.Contains(thirdPaymentType);
        }

        public bool IsThirdCouponPay(int thirdPaymentType)
        {
            // The cast does not validate the value. An integer with no matching enum member simply
            // fails the Contains check and returns false.
            ThirdPaymentType thirdPayType = (ThirdPaymentType)thirdPaymentType;
            return IsThirdCouponPay(thirdPayType);
        }

        /// <summary>
        /// 支付方式是否第三方核销券（美团评价抵价，大众点评团购，评价有礼红包，卷皮优惠券，）
        /// </summary>
        /// <param name="paymentPatternInfo"></param>
        /// <returns></returns>
        public bool IsThirdCouponPay(PaymentPatternInfo paymentPatternInfo)
        {
            // A null pattern, or any pattern that is not third-platform pay, returns false before
            // its subtype is examined.
            if (paymentPatternInfo == null)
            {
                return false;
            }
            if (paymentPatternInfo.PaymentPatternType != (int)PaymentPatternType.ThirdPlatFormPay)
            {
                return false;
            }
            return IsThirdCouponPay(paymentPatternInfo.ThirdPaymentType);
        }

        /// <summary>
        /// 是否第三方外卖支付方式
        /// </summary>
        /// <param name="thirdPaymentType"></param>
        /// <returns></returns>
        public bool IsThirdTakeoutPay(ThirdPaymentType thirdPaymentType)
        {
            // Takeout subtypes; JdTakeoutPay is not in this set.
            var types = new List<ThirdPaymentType>
            {
                ThirdPaymentType.ElmTakeoutPay,
                ThirdPaymentType.MTTakeoutPay,
                ThirdPaymentType.DyTakeoutPay,
                ThirdPaymentType.CustomPay
            };

            return types.Contains(thirdPaymentType);
        }

        public bool IsThirdTakeoutPay(int thirdPaymentType)
        {
            // As with the coupon overload, an unmatched integer yields false.
            ThirdPaymentType thirdPayType = (ThirdPaymentType)thirdPaymentType;
            return IsThirdTakeoutPay(thirdPayType);
        }       

        /// <summary>
        /// 支付方式是否第三方外卖（美团外卖、饿了么，抖音外卖等...）
        /// </summary>
        /// <param name="paymentPatternInfo"></param>
        /// <returns></returns>
        public bool IsThirdTakeoutPay(PaymentPatternInfo paymentPatternInfo)
        {
            // Only third-platform patterns can qualify, so a non-null pattern of another type
            // returns false even if its subtype would match.
            if (paymentPatternInfo == null)
            {
                return false;
            }
            if (paymentPatternInfo.PaymentPatternType != (int)PaymentPatternType.ThirdPlatFormPay)
            {
                return false;
            }
            return IsThirdTakeoutPay(paymentPatternInfo.ThirdPaymentType);
        }
   

        /// <summary>
        /// Lock object guarding creation of the singleton in Instance.
        /// </summary>
        private static readonly object obj = new object();
    }
}
