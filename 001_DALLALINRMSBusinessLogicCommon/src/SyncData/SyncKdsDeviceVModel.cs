/*
 * Holds one device record: name, mode, strategy link, bill type, JSON configuration, floor
 * selection, bound MAC text, last online time and audit fields. It only stores values.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    public class SyncKdsDeviceVModel
    {
        public long DeviceId { get; set; }

        public string DeviceName { get; set; }

        public string DeviceMode { get; set; }

        public long DishStrategyId { get; set; }

        public string BillType { get; set; }

        /// <summary>
        /// ConfigJson and FloorIdsJson are raw strings; no parsing or validation happens here.
        /// </summary>
        public string ConfigJson { get; set; }

        public string FloorIdsJson { get; set; }

        /// <summary>
        /// IsAllFloor is stored apart from FloorIdsJson, so both can be set together and a reader
        /// must choose which applies.
        /// </summary>
        public int IsAllFloor { get; set; }

        public string BindMacCode { get; set; }

        /// <summary>
        /// LastOnlineTime is DateTime.MinValue until set.
        /// </summary>
        public DateTime LastOnlineTime { get; set; }

        public long OrgId { get; set; }

        public long CreatedOrg { get; set; }

        public long CreatedBy { get; set; }

        public DateTime CreatedOn { get; set; }

        public long ModifiedBy { get; set; }

        public DateTime ModifiedOn { get; set; }

        public int StatusCode { get; set; }

        public DateTime TimeStamp { get; set; }
    }
}
