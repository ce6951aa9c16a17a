/*
 * Four MQTT broadcast message kinds numbered 0 to 3; default(MqttMsgType) is RefreshTable.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models
{
    /// <summary>
    /// Mqtt广播消息类型
    /// </summary>
    public enum MqttMsgType
    {
        RefreshTable = 0,

        RefreshBasicData = 1,

        OrderSubmitted = 2,

        OrderCheckedOut = 3,
    }
}
