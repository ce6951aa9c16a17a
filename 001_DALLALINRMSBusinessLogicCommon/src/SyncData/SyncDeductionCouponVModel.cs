/*
 * Carries deduction coupon sync data: a wrapper that pairs coupon master rows with per-item
 * mapping rows, plus the two row types. Both row types carry DeductionCouponId, which is how a
 * mapping row is matched to its coupon.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;
public class SyncDeductionCouponVModel
{
    /// <summary>
    /// Both lists are nullable and uninitialized, so check each one before iterating.
    /// </summary>
    public List<SyncDeductionCouponDataModel>? Masters { get; set; }
    public List<SyncDeductionCouponDishDataModel>? Dishes { get; set; }
}

public class SyncDeductionCouponDataModel
{
    public long Id { get; set; }
    public long DeductionCouponId { get; set; }
    public long BrandId { get; set; }
    public string? CouponName { get; set; }
    public int CouponType { get; set; }
    /// <summary>
    /// BeginDate and EndDate are non-nullable, so a row deserialized without them gets
    /// DateTime.MinValue rather than null.
    /// </summary>
    public DateTime BeginDate { get; set; }
    public DateTime EndDate { get; set; }
    public string? BasicConfig { get; set; }
    public string? TimeConfig { get; set; }
    public string? ScopeConfig { get; set; }
    public string? PreferentialConfig { get; set; }
    public int CouponStatus { get; set; }
    public int SortIndex { get; set; }
    public long OrgId { get; set; } //门店组织机构id
    public int CreatedSourceType { get; set; }
    public int CreatedSource { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}

public class SyncDeductionCouponDishDataModel
{
    /// <summary>
    /// This row is keyed by MapId rather than Id as in the other mapping rows. ConfigJson is kept
    /// as an unparsed string.
    /// </summary>
    public long MapId { get; set; }
    public long DeductionCouponId { get; set; }
    public int DataType { get; set; }
    public long DataId { get; set; }
    public long SpecId { get; set; }
    public long OrgId { get; set; }
    public string? ConfigJson { get; set; }
}
