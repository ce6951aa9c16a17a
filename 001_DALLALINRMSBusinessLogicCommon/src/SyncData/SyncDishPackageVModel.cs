/*
 * Flat row placing one sub-dish, identified by SubDishId and SubDishSpecId, inside a package group
 * under MainDishId. It holds quantities, an added price, an apportionment rate and int flags for
 * IsMust, IsDefault and IsReplace.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;
public class SyncDishPackageVModel
{
    public long Id { get; set; }
    public long DishPackageId { get; set; }
    public long OrgId { get; set; }
    public long MainDishId { get; set; }
    public long PackageGroupId { get; set; }
    public long SubDishId { get; set; }
    public decimal SubDishFixNum { get; set; }
    public decimal SubDishMaxChoiceNum { get; set; }
    public long SubDishSpecId { get; set; }
    public decimal SubDishAddPrice { get; set; }
    /// <summary>
    /// SubDishRequestList, SubDishAlias and ExtraConfigJson are declared as non-nullable string but
    /// have no initializer. They are null on a new instance and after deserializing JSON that omits
    /// them.
    /// </summary>
    public string SubDishRequestList { get; set; }
    public string SubDishAlias { get; set; }
    public decimal SubDishAmountApportionmentRate { get; set; }
    public int IsMust { get; set; }
    public int IsDefault { get; set; }
    public int IsReplace { get; set; }
    public string ExtraConfigJson { get; set; }
    public int SortIndex { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
