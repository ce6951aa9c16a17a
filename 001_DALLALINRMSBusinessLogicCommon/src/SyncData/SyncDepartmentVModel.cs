/*
 * Flat department row that carries both Id and DepartmentId as separate keys. It also holds
 * ParentId, LevelId and LevelCode, along with the audit, status and TimeStamp fields shared by the
 * other sync rows, and contains no logic.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;
public class SyncDepartmentVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public long DepartmentId { get; set; }
    public string? DepartmentSerial { get; set; }
    public string? DepartmentName { get; set; }
    public string? MnemonicCode { get; set; }
    public long ParentId { get; set; }
    public int LevelId { get; set; }
    public string? LevelCode { get; set; }
    public int CreatedSource { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
