/*
 * Holds one holiday date of an organization. Any time part of HolidayDate has no meaning, so
 * compare it by its Date part.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

/// <summary>
/// 节假日；HolidayDate 只取日期部分
/// </summary>
public class SyncHolidaysVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public DateTime HolidayDate { get; set; }
    public string? Description { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
