/*
 * Flat row that links a package's MainDishId and DishPackageId to a ReplaceDishId and
 * ReplaceDishSpecId, with a quantity, an added price and a sort order.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;
public class SyncDishPackageReplaceVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public long DishPackageReplaceId { get; set; }
    public long DishPackageId { get; set; }
    public long MainDishId { get; set; }
    public long ReplaceDishId { get; set; }
    public long ReplaceDishSpecId { get; set; }
    /// <summary>
    /// ReplaceDishNum and ReplaceDishAddPrice are decimal, so fractional quantities and exact money
    /// amounts survive a round trip without floating-point rounding.
    /// </summary>
    public decimal ReplaceDishNum { get; set; }
    public decimal ReplaceDishAddPrice { get; set; }
    public int SortIndex { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
