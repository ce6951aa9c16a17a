/*
 * Extends the base payment parameters with the three keys that locate a deposit: its serial
 * string, its linked order id and its consumption deposit record id.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class DepositPayParamVModel : BasePayParamVModel
    {
        /// <summary>        
        /// 押金流水号
        /// </summary>
        public string DepositSerial { get; set; }
        /// <summary>
        /// 押金关联预订订单号
        /// </summary>
        public long DepositOrderId { get; set; }
        /// <summary>
        /// 押金消费信息主键
        /// </summary>
        public long ConsumptionDepositId { get; set; }
    }
}
