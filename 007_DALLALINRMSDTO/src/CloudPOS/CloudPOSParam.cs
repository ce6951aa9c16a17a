/*
 * Envelope for a cloud POS request: the payload travels as one Param string, tagged by a GUID
 * string, staff serial, device ID and timestamp.
 */
using System;

namespace DALLALIN.RMS.DTO.CloudPOS {
    public class CloudPOSParam {
        //请求类型
        public int RequestType { get; set; }
        //请求唯一GUID码
        public string RequestGuid { get; set; }
        //请求参数
        public string Param { get; set; }
        //员工号
        public string StaffSerial { get; set; }
        //时间戳
        public DateTime TimeStamp { get; set; }
        //请求设备唯一码
        public string DeviceId { get; set; }
    }
}
