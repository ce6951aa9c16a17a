/*
 * Flat row linking a dish to one request within a request type through DishId, RequestTypeId and
 * RequestId. It also holds IsDefault and IsRecommend int flags, a SortIndex, and the shared audit,
 * status and TimeStamp fields.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;
public class SyncDishRequestMapVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public long DishId { get; set; }
    public long RequestTypeId { get; set; }
    public long RequestId { get; set; }
    public int IsDefault { get; set; }
    public int IsRecommend { get; set; }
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
