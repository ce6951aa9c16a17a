/*
 * Flat row linking a dish to a request type, with MinChoiceNum and MaxChoiceNum bounds and a
 * ChoiceNumType selector. The bounds are plain ints, and nothing checks that min does not exceed
 * max.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;
public class SyncDishRequestTypeMapVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public long DishId { get; set; }
    public long RequestTypeId { get; set; }
    public int ChoiceNumType { get; set; }
    public int MinChoiceNum { get; set; }
    public int MaxChoiceNum { get; set; }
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
