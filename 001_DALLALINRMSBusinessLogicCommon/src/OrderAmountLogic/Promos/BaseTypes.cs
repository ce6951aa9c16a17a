/*
 * Defines the group and relation settings for promos and a static resolver that decides how one
 * promo relates to another. Register methods fill three static tables that every caller shares,
 * and ClearRegisteredRelations empties them. ResolveRelation checks, in order, a registered pair
 * of promo codes, then group membership, then the promo's PromoRelationConfig, then the promo's
 * own relation properties. The first step that gives an answer wins. IsMutex and IsNotShareable
 * ask the question in both directions, so a restriction from either promo applies.
 */
using MessagePack;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.Enums.Coupon;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using TinyPinyin;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    /// <summary>
    /// 优惠组配置（对应 PromoGroup 实体）
    /// </summary>
    public class PromoGroupConfig
    {
        /// <summary>组Id</summary>
        public long GroupId { get; set; }
        /// <summary>组名称</summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 组内策略
        /// </summary>
        public GroupIntraPolicy IntraPolicy { get; set; }
    }

    /// <summary>
    /// 优惠关系配置
    /// 只配置与【其他类型】的关系
    /// </summary>
    public class PromoRelationConfig
    {
        /// <summary>与会员优惠的关系（null = 继承基类）</summary>
        public PromoRelationType? MemberPromoRelationType { get; set; }
        /// <summary>
        /// As with the member field, null lets ResolveRelation fall through to the promo's own
        /// property.
        /// </summary>
        public PromoRelationType? CouponPromoRelationType { get; set; }
        public PromoRelationType? ActivityPromoRelationType { get; set; }
        public PromoRelationType? SystemPromoRelationType { get; set; }
        /// <summary>
        /// This one field covers both PayGroupCoupon and PayCashCoupon.
        /// </summary>
        public PromoRelationType? PayCouponPromoRelationType { get; set; }
    }

    /// <summary>
    /// 优惠关系解析器
    /// </summary>
    public static class PromoRelationResolver
    {
        /// <summary>
        /// 组间关系映射表
        /// Key: (groupA, groupB) → PromoRelationType
        /// </summary>
        private static readonly Dictionary<(long, long), PromoRelationType> _interGroupRelations = [];

        /// <summary>
        /// 组内策略映射表
        /// </summary>
        private static readonly Dictionary<long, GroupIntraPolicy> _groupPolicies = [];

        /// <summary>
        /// 类型间关系映射表
        /// </summary>
        private static readonly Dictionary<(PromotionCode, PromotionCode), PromoRelationType> _typeRelations = [];

        /// <summary>
        /// 清除所有已注册的关系（用于测试隔离）
        /// </summary>
        public static void ClearRegisteredRelations()
        {
            _interGroupRelations.Clear();
            _groupPolicies.Clear();
            _typeRelations.Clear();
        }

        /// <summary>注册组间关系（双向）</summary>
        public static void RegisterInterGroupRelation(long groupA, long groupB, PromoRelationType relation)
        {
            // Both orders are stored, so a lookup gives the same answer whichever promo is self.
            // Registering the same pair again overwrites the earlier value.
            _interGroupRelations[(groupA, groupB)] = relation;
            _interGroupRelations[(groupB, groupA)] = relation;
        }

        /// <summary>注册组内策略</summary>
        public static void RegisterGroupPolicy(long groupId, GroupIntraPolicy policy)
        {
            // A later registration for the same group replaces the earlier policy.
            _groupPolicies[groupId] = policy;
        }

        /// <summary>注册类型间关系（双向）</summary>
        public static void RegisterTypeRelation(PromotionCode codeA, PromotionCode codeB, PromoRelationType relation)
        {
            // Stored in both orders, like the group relations. A code paired with itself produces
            // a single entry.
            _typeRelations[(codeA, codeB)] = relation;
            _typeRelations[(codeB, codeA)] = relation;
        }

        /// <summary>
        /// 【核心方法】关系解析：A对B的关系
        /// 优先级：类型规则 → 组规则 → PromoRelationConfig → 基类属性
        /// </summary>
        public static PromoRelationType ResolveRelation(PromoBaseVModel self, PromoBaseVModel other)
        {
            // ① 类型间关系
            if (_typeRelations.Count > 0 && _typeRelations.TryGetValue((self.PromoCode, other.PromoCode), out var typeRel))
                return typeRel;

            // ② 组路由
            if (self.PromoGroupId > 0 && other.PromoGroupId > 0)
            {
                // Once both promos have a positive group id, the answer always comes from this
                // branch, and steps ③ and ④ are never reached. Two promos in the same group with
                // no registered policy default to Shared.
                if (self.PromoGroupId == other.PromoGroupId)
                {
                    if (_groupPolicies.TryGetValue(self.PromoGroupId, out var policy))
                    {
                        return MapPolicyToRelation(policy);
                    }
                    return PromoRelationType.Shared;
                }
                else
                {
                    // Different groups with no registered pair also default to Shared.
                    if (_interGroupRelations.TryGetValue((self.PromoGroupId, other.PromoGroupId), out var relation))
                    {
                        return relation;
                    }
                    return PromoRelationType.Shared;
                }
            }

            // ③ 关系配置
            var relationConfig = self.RelationConfig;
            // A null config, or a null entry for the other promo's type, falls through to the base
            // properties.
            if (relationConfig != null)
            {
                var configType = other.CurrentPromoType switch
                {
                    OrderPromoType.System => relationConfig.SystemPromoRelationType,
                    OrderPromoType.MemberActivity => relationConfig.MemberPromoRelationType,
                    OrderPromoType.PromoActivity => relationConfig.ActivityPromoRelationType,
                    OrderPromoType.PayGroupCoupon or OrderPromoType.PayCashCoupon => relationConfig.PayCouponPromoRelationType,
                    OrderPromoType.Coupon => relationConfig.CouponPromoRelationType,
                    _ => null,
                };
                if (configType.HasValue)
                {
                    return configType.Value;
                }
            }

            // ④ 基类属性方法兜底
            return other.CurrentPromoType switch
            {
                OrderPromoType.System => self.SystemPromoRelationType,
                OrderPromoType.MemberActivity => self.MemberPromoRelationType,
                OrderPromoType.PromoActivity => self.ActivityPromoRelationType,
                OrderPromoType.PayGroupCoupon or OrderPromoType.PayCashCoupon => self.PayCouponPromoRelationType,
                OrderPromoType.Coupon => ResolveCouponRelation(self, other),// 兜底
                _ => PromoRelationType.Shared,
            };
        }

        /// <summary>
        /// A coupon relation other than Shared or Mutex is returned as it is. For two
        /// BaseCouponVModel instances with the same GroupId, the configured value is kept only for
        /// Discount and WhichNumDiscount coupons, and any other type gives Shared. For example, a
        /// Mutex cash coupon in the same group resolves to Shared.
        /// </summary>
        private static PromoRelationType ResolveCouponRelation(PromoBaseVModel b, PromoBaseVModel c)
        {
            var prama = b.CouponPromoRelationType;
            if (prama != PromoRelationType.Shared && prama != PromoRelationType.Mutex)
            {
                return prama;
            }
            if (b is BaseCouponVModel couponB && c is BaseCouponVModel couponC)
            {
                if (couponB.GroupId == couponC.GroupId)
                {
                    if (couponB.CouponType == CouponType.Discount || couponB.CouponType == CouponType.WhichNumDiscount)
                    {
                        return prama;
                    }
                    return PromoRelationType.Shared;
                }
            }
            return prama;
        }

        /// <summary>
        /// 便捷方法：判断两个优惠是否互斥
        /// </summary>
        public static bool IsMutex(PromoBaseVModel self, PromoBaseVModel other)
        {
            // A single Mutex in either direction is enough to count.
            return ResolveRelation(self, other) == PromoRelationType.Mutex || ResolveRelation(other, self) == PromoRelationType.Mutex;
        }

        /// <summary>
        /// 便捷方法：判断两个优惠是否不可叠加
        /// </summary>
        public static bool IsNotShareable(PromoBaseVModel self, PromoBaseVModel other)
        {
            // Returns false only when neither direction resolves to Mutex or Shared, for example
            // when both are Stackable.
            var selfRelation = ResolveRelation(self, other);
            var otherRelation = ResolveRelation(other, self);
            return selfRelation == PromoRelationType.Mutex || selfRelation == PromoRelationType.Shared
                || otherRelation == PromoRelationType.Mutex || otherRelation == PromoRelationType.Shared;
        }

        /// <summary>
        /// Mutex and BestOnly both become Mutex, and every other policy becomes Stackable.
        /// </summary>
        private static PromoRelationType MapPolicyToRelation(GroupIntraPolicy policy) => policy switch
        {
            GroupIntraPolicy.Mutex or GroupIntraPolicy.BestOnly => PromoRelationType.Mutex,
            _ => PromoRelationType.Stackable,
        };
    }
}
