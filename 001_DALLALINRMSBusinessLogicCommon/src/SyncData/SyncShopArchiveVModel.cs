/*
 * Holds the profile of one shop as synced: its name, serial, address, phone, contact, logo link
 * and description. Every text field may be null, and nothing here validates it.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

/// <summary>
/// 门店档案：门店的名称、地址、联系方式等资料
/// </summary>
public class SyncShopArchiveVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public string? ShopName { get; set; }
    public string? ShopSerial { get; set; }
    public string? Address { get; set; }
    public string? Telephone { get; set; }
    public string? Contact { get; set; }
    public string? LogoUrl { get; set; }
    public string? Description { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
