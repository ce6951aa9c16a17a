/*
 * Flat dish label row that carries both Id and LabelId, a LabelType and a SortIndex, plus the
 * shared audit, status and TimeStamp fields. It holds no logic.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;
public class SyncDishLabelVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public long LabelId { get; set; }
    public string? LabelName { get; set; }
    public int LabelType { get; set; }
    public int SortIndex { get; set; }
    public int CreatedSource { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
