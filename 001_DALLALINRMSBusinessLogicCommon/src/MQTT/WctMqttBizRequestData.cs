/*
 * WctMqttBizRequestData pairs a business type with a Data string, plus flags saying whether and
 * how that string is compressed. The three smaller classes hold the fields for an order import
 * check, a waiter call and an up-dish call.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.MQTT
{
    public class WctMqttBizRequestData
    {
        public WctMqttBusinessType BizType { get; set; }
        public string Data { get; set; }
        public bool IsCompressed { get; set; }
        public int CompressType { get; set; }
        /// <summary>
        /// Starts true, so a request built without setting it asks for a reply.
        /// </summary>
        public bool NeedReply { get; set; } = true;
    }

    public class WctOrderImportCheckRequestData
    {
        public long WctOrderId { get; set; }
    }

    public class WctCallWaiterRequestData
    {
        public string Content { get; set; }
        public string TableName { get; set; }
    }

    public class WctCallUpDishRequestData
    {
        public List<string> GroupUniKeys { get; set; }
        public long ConsumptionId { get; set; }
    }
}
