/*
 * Links one kitchen-display job to a dish or dish category. A job covering several items has one
 * row per item, and DataType decides how DataId is read.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

/// <summary>
/// 厨显岗位与菜品或菜品分类的对应；DataType 说明 DataId 指向菜品还是分类
/// </summary>
public class SyncKdsJobMapVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public long JobId { get; set; }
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
