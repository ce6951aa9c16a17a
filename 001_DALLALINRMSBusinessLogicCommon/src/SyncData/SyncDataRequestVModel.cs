/*
 * Requests one SyncDataType along with the LastSyncTime to sync from.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

public class SyncDataRequestVModel
{
    public SyncDataType DataType { get; set; }
    public DateTime LastSyncTime { get; set; }
}
