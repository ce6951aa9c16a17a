/*
 * Links one printer to one ticket output within an organization. A printer with several outputs
 * has one row per pair.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

/// <summary>
/// 设备终端票据分配：打印机与出品票据的对应
/// </summary>
public class SyncPrinterTicketOutMapVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public long PrinterId { get; set; }
    public long TicketOutId { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
