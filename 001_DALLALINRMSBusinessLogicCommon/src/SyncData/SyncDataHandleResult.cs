/*
 * Reports whether more data remains and the time to resume syncing from.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

public class SyncDataHandleResult
{
    public bool HasMore { get; set; }
    public DateTime NextLastSyncTime { get; set; }
}
