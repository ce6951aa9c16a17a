/*
 * Defines the sync shapes for card levels, card consume rules and coupon templates. Two wrappers
 * each pair a Masters list with a DishDetails list, and the row types they hold are defined
 * alongside them. The mapping rows share one layout of Id, parent keys, DataType, DataId and
 * SpecId, and none of the classes contain logic.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

/// <summary>
/// Masters and DishDetails start null, not empty. A payload may carry either list, both or neither,
/// so check each before iterating.
/// </summary>
public class SyncCardLevelVModel
{
    public List<SyncCardLevelDataModel>? Masters { get; set; }
    public List<SyncCardLevelScoreDishMapDataModel>? DishDetails { get; set; }
}

public class SyncCardLevelDataModel
{
    public long CardLevelId { get; set; }
    public long BrandId { get; set; }
    public long CardTypeId { get; set; }
    public string? CardLevelName { get; set; }
    public int CardLevelSort { get; set; }
    public string? CardCoverImage { get; set; }
    public string? UpgradeDemoteRule { get; set; }
    /// <summary>
    /// UpgradeDemoteRule and ScoreConfig are raw strings rather than typed members, so nothing here
    /// checks their contents.
    /// </summary>
    public string? ScoreConfig { get; set; }
    public string? Description { get; set; }
    public int CardNum { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}

/// <summary>
/// Carries the same CardTypeId and CardLevelId fields as SyncCardLevelDataModel, so a row can be
/// matched to its master by CardLevelId.
/// </summary>
public class SyncCardLevelScoreDishMapDataModel
{
    public long Id { get; set; }
    public long CardTypeId { get; set; }
    public long CardLevelId { get; set; }
    public int DataType { get; set; }
    public long DataId { get; set; }
    public long SpecId { get; set; }
}

/// <summary>
/// Uses the same nullable Masters and DishDetails pairing as SyncCardLevelVModel, here for consume
/// rules.
/// </summary>
public class SyncCardTypeConsumeRuleVModel
{
    public List<SyncCardTypeConsumeRuleDataModel>? Masters { get; set; }
    public List<SyncCardTypeConsumeRuleDishMapDataModel>? DishDetails { get; set; }
}

public class SyncCardTypeConsumeRuleDishMapDataModel
{
    public long Id { get; set; }
    public long ConsumeRuleId { get; set; }
    public long CardTypeId { get; set; }
    public int DataType { get; set; }
    public long DataId { get; set; }
    public long SpecId { get; set; }
}

/// <summary>
/// Settings are split into five config strings, TimeConfig through OtherConfig, which are kept as
/// text rather than typed objects.
/// </summary>
public class SyncCouponTemplateRecordDataModel
{
    public long CouponTemplateRecordId { get; set; }
    public long BrandId { get; set; }
    public long GroupId { get; set; }
    public long CouponTemplateId { get; set; }
    public string? CouponTemplateName { get; set; }
    public string? CouponTemplateSerial { get; set; }
    public int CouponType { get; set; }
    public string? TimeConfig { get; set; }
    public string? ScopeConfig { get; set; }
    public string? PreferentialConfig { get; set; }
    public string? AdvancedConfig { get; set; }
    public string? OtherConfig { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}

public class SyncCouponTemplateDetailDataModel
{
    public long Id { get; set; }
    public long CouponTemplateId { get; set; }
    /// <summary>
    /// CouponTemplateRecordId matches the key field of SyncCouponTemplateRecordDataModel.
    /// </summary>
    public long CouponTemplateRecordId { get; set; }
    public int DataType { get; set; }
    public long DataId { get; set; }
    public long SpecId { get; set; }
}
