/*
 * Bundles three lists, settings plus their floor and device maps; each list is null until
 * assigned.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    public class SyncPaymentAccountSettingVModel
    {
        public List<SyncPaymentAccountSettingDataModel> Masters { get; set; }
        public List<SyncPaymentAccountSettingFloorDataModel> FloorMap { get; set; }
        public List<SyncPaymentAccountSettingDeviceDataModel> DeviceMap { get; set; }
    }
}
