/*
 * Flat dining table row keyed by DiningTableId and linked by id to a table type, a floor and an
 * organization. It holds no logic and, unlike most sync rows here, has no TimeStamp property.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;
public class SyncDiningTableVModel
{
    public long DiningTableId { get; set; }
    public long DiningTableTypeId { get; set; }
    public long FloorId { get; set; }
    public long OrgId { get; set; }
    public string? TableSerial { get; set; }
    public string? TableNameSerial { get; set; }
    public string? TableName { get; set; }
    public string? MemoryCode { get; set; }
    public int TablePeopleNum { get; set; }
    public int SortIndex { get; set; }
    public int TableStatus { get; set; }
    /// <summary>
    /// These Is* flags are ints, not bools, so JSON true or false values will not bind to them; the
    /// values must arrive as numbers.
    /// </summary>
    public int IsBesideTheWindow { get; set; }
    public int IsAllowBook { get; set; }
    public int IsStatisticsTurnTable { get; set; }
    public int IsTest { get; set; }
    public int Category { get; set; }
    public long QrcodeId { get; set; }
    public string? QrcodeBase64 { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
}
