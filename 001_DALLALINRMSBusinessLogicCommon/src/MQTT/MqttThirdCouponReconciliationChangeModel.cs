/*
 * Links a consumption id and trade number to a verify record's numeric id and its string number.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.MQTT
{
    public class MqttThirdCouponReconciliationChangeModel
    {
        public long ConsumptionId { get; set; }
        public string TradeNo { get; set; }
        public long VerifyRecordId { get; set; }
        public string VerifyREcordNo { get; set; }
    }
}
