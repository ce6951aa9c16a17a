/*
 * Links one label to one dish within an organization. A dish with several labels has one row per
 * label, and rows are matched through LabelId and DishId.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

/// <summary>
/// 菜品标签与菜品的关联
/// </summary>
public class SyncDishLabelMapVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public long LabelId { get; set; }
    public long DishId { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
