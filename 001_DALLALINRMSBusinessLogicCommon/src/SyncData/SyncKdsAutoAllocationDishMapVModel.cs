/*
 * Names one dish or dish category that belongs to a kitchen-display auto-allocation rule. RuleId
 * links the row to its rule, and a rule has one row per item.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

/// <summary>
/// 厨显自动分单规则包含的菜品或菜品分类；DataType 说明 DataId 指向菜品还是分类
/// </summary>
public class SyncKdsAutoAllocationDishMapVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public long RuleId { get; set; }
    public int DataType { get; set; }
    public long DataId { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
