/*
 * Holds one kitchen-display auto-allocation rule. It is bound to a single DeviceId, and SortIndex
 * orders the rules. Its dishes live in separate map rows keyed by this Id.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

/// <summary>
/// 厨显自动分单规则：按规则把菜品分配给厨显设备
/// </summary>
public class SyncKdsAutoAllocationRuleVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public string? RuleName { get; set; }
    public long DeviceId { get; set; }
    public int SortIndex { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
