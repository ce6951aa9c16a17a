/*
 * Groups member events into categories and back. GetCategory maps one event type to its category
 * through a switch. GetEventTypes returns the event types listed under one category.
 * GetAllMappings builds an event-to-category dictionary by running every category value through
 * GetEventTypes. The two switches hold the same grouping written twice, so an event type added to
 * one must also be added to the other, or GetCategory and GetAllMappings will disagree. Both
 * switches throw ArgumentOutOfRangeException for any value they do not list, rather than returning
 * a default.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member.Track;

/// <summary>
/// 会员事件大类到事件类型的映射器
/// </summary>
public static class MemberEventEnumHelper
{
    /// <summary>
    /// 根据事件类型获取其所属的事件大类
    /// </summary>
    /// <param name="eventType">事件类型</param>
    /// <returns>事件大类</returns>
    /// <exception cref="ArgumentOutOfRangeException">当事件类型在枚举定义中缺失时抛出</exception>
    public static MemberEventCategory GetCategory(MemberEventType eventType)
    {
        // Several event types share one arm through or-patterns. Each refund type sits in the same
        // category as the event it reverses: for example, MemberRechargeRefund is under Recharge
        // and ScoreOffsetRefund is under Score. The exception message carries both the name and
        // the integer value, so it still identifies a number that has no named member.
        return eventType switch
        {
            // 页面点位行为
            MemberEventType.CustomerVisit => MemberEventCategory.PageBehavior,

            // 会员充值
            MemberEventType.MemberRecharge or
            MemberEventType.MemberActivityRecharge or
            MemberEventType.MemberRechargeRefund or
            MemberEventType.GiftMemberSales or
            MemberEventType.MemberCardSales or
            MemberEventType.BatchRecharge or
            MemberEventType.MemberCardSaleAndRecharge or
            MemberEventType.TopPositionRecharge or
            MemberEventType.ManageBalanceStored or
            MemberEventType.ManageBalanceDeduct or
            MemberEventType.ManageBalanceImportStored or
            MemberEventType.ManageBalanceImportDeduct or
            MemberEventType.GiftCard or
            MemberEventType.GiftCardRefund or
            MemberEventType.GiftCardRecharge or
            MemberEventType.GiftCardSaleAndRecharge => MemberEventCategory.Recharge,

            // 会员积分
            MemberEventType.ManageScoreStored or
            MemberEventType.ManageScoreDeduct or
            MemberEventType.ScoreOffset or
            MemberEventType.ScoreOffsetRefund or
            MemberEventType.ConsumeScoreGive or
            MemberEventType.ConsumeScoreGiveRefund => MemberEventCategory.Score,
            
            // 会员余额消费
            MemberEventType.BalanceConsume or
            MemberEventType.BalanceConsumeRefund => MemberEventCategory.BalanceConsume,
            
            // 会员订单消费销账
            MemberEventType.MemberConsume or
            MemberEventType.MemberConsumeRefund => MemberEventCategory.Consume,

            // 会员卡与权益
            MemberEventType.EquitiesCard or
            MemberEventType.EquitiesCardRefund or
            MemberEventType.CouponPackage or
            MemberEventType.CouponPackageRefund or
            MemberEventType.CouponPush or
            MemberEventType.CouponVerification or
            MemberEventType.OpenCard or
            MemberEventType.RefundCard or
            MemberEventType.ChangeCard => MemberEventCategory.Coupon,

            // 会员等级变更
            MemberEventType.MemberLevelUpgrade or
            MemberEventType.MemberLevelDowngrade => MemberEventCategory.LevelChange,

            // 会员分群
            MemberEventType.CrowdEnter or
            MemberEventType.CrowdExit => MemberEventCategory.Crowd,

            // 防止枚举未来扩展导致未定义映射
            _ => throw new ArgumentOutOfRangeException(
                nameof(eventType),
                eventType,
                $"事件类型 {eventType}({(int)eventType}) 未映射到任何大类")
        };
    }

    /// <summary>
    /// 根据事件大类获取其下属的所有事件类型列表
    /// </summary>
    /// <param name="category">事件大类</param>
    /// <returns>事件类型列表</returns>
    /// <exception cref="ArgumentOutOfRangeException">当事件大类不存在时抛出</exception>
    public static IReadOnlyList<MemberEventType> GetEventTypes(MemberEventCategory category)
    {
        // Each call allocates a new array, so one caller's result is never shared with another.
        // The order inside each array is the order in which GetAllMappings inserts the entries. A
        // category with no arm here throws, and that also makes GetAllMappings throw, because
        // GetAllMappings visits every category value.
        return category switch
        {
            MemberEventCategory.PageBehavior => new[]
            {
                MemberEventType.CustomerVisit
            },

            MemberEventCategory.Recharge => new[]
            {
                MemberEventType.MemberRecharge,
                MemberEventType.MemberActivityRecharge,
                MemberEventType.MemberRechargeRefund,
                MemberEventType.GiftMemberSales,
                MemberEventType.MemberCardSales,
                MemberEventType.BatchRecharge,
                MemberEventType.MemberCardSaleAndRecharge,
                MemberEventType.TopPositionRecharge,
                MemberEventType.ManageBalanceStored,
                MemberEventType.ManageBalanceDeduct,
                MemberEventType.ManageBalanceImportStored,
                MemberEventType.ManageBalanceImportDeduct,
                MemberEventType.GiftCard,
                MemberEventType.GiftCardRefund,
                MemberEventType.GiftCardRecharge,
                MemberEventType.GiftCardSaleAndRecharge
            },

            MemberEventCategory.Score => new[]
            {
                MemberEventType.ManageScoreStored,
                MemberEventType.ManageScoreDeduct,
                MemberEventType.ScoreOffset,
                MemberEventType.ScoreOffsetRefund,
                MemberEventType.ConsumeScoreGive,
                MemberEventType.ConsumeScoreGiveRefund,
            },
            
            MemberEventCategory.Consume => new[]
            {
                MemberEventType.MemberConsume,
                MemberEventType.MemberConsumeRefund,
            },
            
            MemberEventCategory.BalanceConsume => new[]
            {
                MemberEventType.BalanceConsume,
                MemberEventType.BalanceConsumeRefund,
            },

            MemberEventCategory.Coupon => new[]
            {
                MemberEventType.EquitiesCard,
                MemberEventType.EquitiesCardRefund,
                MemberEventType.CouponPackage,
                MemberEventType.CouponPackageRefund,
                MemberEventType.CouponPush,
                MemberEventType.CouponVerification,
                MemberEventType.OpenCard,
                MemberEventType.RefundCard,
                MemberEventType.ChangeCard
            },

            MemberEventCategory.LevelChange => new[]
            {
                MemberEventType.MemberLevelUpgrade,
                MemberEventType.MemberLevelDowngrade
            },

            MemberEventCategory.Crowd => new[]
            {
                MemberEventType.CrowdEnter,
                MemberEventType.CrowdExit
            },

            _ => throw new ArgumentOutOfRangeException(
                nameof(category),
                category,
                $"未知的事件大类 {category}({(int)category})")
        };
    }

    /// <summary>
    /// 获取所有映射关系的字典表示
    /// 可用于日志分析、运营平台配置等场景
    /// </summary>
    /// <returns>事件类型到事件大类的映射字典</returns>
    public static IReadOnlyDictionary<MemberEventType, MemberEventCategory> GetAllMappings()
    {
        // A new dictionary is built on every call; nothing is cached.
        Dictionary<MemberEventType, MemberEventCategory> mappings = new();

        // Enum.GetValues yields every defined category, including any that has no arm in
        // GetEventTypes, so adding a category without listing its event types there makes this
        // method throw.
        foreach (var category in Enum.GetValues<MemberEventCategory>())
        {
            var eventTypes = GetEventTypes(category);
            foreach (var eventType in eventTypes)
            {
                // The indexer is used instead of Add, so an event type listed under two categories
                // does not throw; the category visited later silently wins. Event types listed
                // under no category are absent from the result.
                mappings[eventType] = category;
            }
        }

        // An event type with no mapping makes GetCategory throw, while a lookup in this dictionary
        // simply finds no key.
        return mappings;
    }
}
