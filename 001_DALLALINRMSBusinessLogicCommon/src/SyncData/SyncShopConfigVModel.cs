/*
 * Holds one shop setting as a key and value pair. KeyValue is unparsed JSON text, so each user
 * deserializes it into its own type and must cope with null.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

/// <summary>
/// 门店配置：一行一个配置项，KeyName 为配置名，KeyValue 为其 JSON 内容
/// </summary>
public class SyncShopConfigVModel
{
    public long Id { get; set; }
    public long OrgId { get; set; }
    public string? KeyName { get; set; }
    public string? KeyValue { get; set; }
    public string? Description { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
