/*
 * Holds one floor area of an organization. FloorId, not Id, is the value that tables point to, and
 * SortIndex orders the floors. FloorPeopleNum is a plain integer with no checks.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

/// <summary>
/// 楼层分区；餐台通过 FloorId 归属楼层
/// </summary>
public class SyncFloorVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public long FloorId { get; set; }
    public string? SerialNumber { get; set; }
    public string? FloorName { get; set; }
    public int FloorPeopleNum { get; set; }
    public int SortIndex { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
