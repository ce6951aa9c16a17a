/*
 * Carries one synchronized record as plain settable properties with no validation. Name is the
 * only nullable reference field, and flag-like values such as IsEnable are stored as int rather
 * than bool.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;
public class SyncBookingBanquetTypeVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public int Type { get; set; }
    public string? Name { get; set; }
    public long ParentId { get; set; }
    public int IsEnable { get; set; }
    public int Sort { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public int SyncStatus { get; set; }
    public DateTime TimeStamp { get; set; }
}
