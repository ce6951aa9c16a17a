/*
 * Pairs a main dish spec with a sub dish spec within an organization. One main spec can have
 * several rows, and SortIndex orders the sub specs among them.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

/// <summary>
/// 一品多吃：主菜规格与子菜规格的对应关系
/// </summary>
public class SyncDishMultiVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public long MainDishId { get; set; }
    public long MainSpecId { get; set; }
    public long SubDishId { get; set; }
    public long SubSpecId { get; set; }
    public int SortIndex { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
