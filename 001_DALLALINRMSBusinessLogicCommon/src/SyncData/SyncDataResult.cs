/*
 * Sync response that holds a HasMore flag, a last-sync time for each int-keyed data type, and the
 * payload as a string.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

public class SyncDataResult
{
    public bool HasMore { get; set; }
    public Dictionary<int, DateTime> DataTypeLastSyncTimeMap { get; set; } = new Dictionary<int, DateTime>();
    public string? Data { get; set; }
}
