/*
 * Wraps an MQTT message as a typed kind plus a string payload.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;

public class MqttMsgVModel
{
    public string Data { get; set; }

    public MqttMsgType MsgType { get; set; }
}
