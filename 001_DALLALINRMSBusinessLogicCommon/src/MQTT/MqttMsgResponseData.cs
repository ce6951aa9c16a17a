/*
 * Holds a status code, a request id, a data string, and whether and how that string is compressed.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.MQTT
{
    public class MqttMsgResponseData
    {
        public bool compressed { get; set; }
        public int compressType { get; set; }
        public string data { get; set; }
        public int status { get; set; }
        public string requestId { get; set; }
    }
}
