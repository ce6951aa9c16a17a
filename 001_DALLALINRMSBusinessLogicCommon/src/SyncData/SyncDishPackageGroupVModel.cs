/*
 * Flat row for one group within a dish package, tied to its package dish by MainDishId.
 * IsAllowMultipleDish and IsEnableReplaceDish are int flags rather than bools.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;
public class SyncDishPackageGroupVModel
{
    public long Id { get; set; }
    public long DishPackageGroupId { get; set; }
    public long OrgId { get; set; }
    public long MainDishId { get; set; }
    public string? GroupName { get; set; }
    public int GroupType { get; set; }
    /// <summary>
    /// DishMinSellCount and DishMaxSellCount are independent ints. Nothing here checks that the
    /// minimum does not exceed the maximum, so consumers must not assume it.
    /// </summary>
    public int DishMinSellCount { get; set; }
    public int DishMaxSellCount { get; set; }
    public int IsAllowMultipleDish { get; set; }
    public int IsEnableReplaceDish { get; set; }
    public int SortIndex { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
