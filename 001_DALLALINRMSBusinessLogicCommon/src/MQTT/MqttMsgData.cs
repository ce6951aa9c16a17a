/*
 * Holds an MQTT message's host, body, id and time; the body, id and time start as empty strings,
 * never null.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.MQTT
{
    public class MqttMsgData
    {
        public MqttMsgActionType At { get; set; }
        public string Host { get; set; }
        public string Msg { get; set; } = string.Empty;
        public string MsgId { get; set; } = string.Empty;
        public string MsgTime { get; set; } = string.Empty;
    }
}
