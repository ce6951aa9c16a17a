/*
 * Names a changed consumption by its id, together with a device id.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;

public class MqttOrderChangedData
{
    public long ConsumptionId { get; set; }
    public string DeviceId { get; set; }
}
