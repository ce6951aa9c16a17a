/*
 * Links one staff member to one role. A staff member with several roles has one row per role.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

/// <summary>
/// 角色员工关系：一个员工可有多个角色
/// </summary>
public class SyncStaffRoleMapVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public long StaffId { get; set; }
    public long RoleId { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
