/*
 * Holds one business time period as synced. BeginTime and EndTime stay strings, so users must
 * parse them and treat an end that is earlier than the begin as crossing midnight, as from 22:00
 * to 02:00.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

/// <summary>
/// 营业时段；BeginTime/EndTime 为一天内的时刻（HH:mm），结束早于开始时跨零点
/// </summary>
public class SyncBusinessTimespanVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public long BusinessTimespanId { get; set; }
    public string? BusinessTimespanSerial { get; set; }
    public string? Name { get; set; }
    public string? MnemonicCode { get; set; }
    public int IsEnabled { get; set; }
    public string? BeginTime { get; set; }
    public string? EndTime { get; set; }
    public int SortIndex { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
