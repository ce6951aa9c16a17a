/*
 * Extends the base payment parameters with a scanned barcode string and its online payment account
 * type.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class ScanPayParamVModel : BasePayParamVModel
    {
        public string BarCode { get; set; }
        public OnlinePaymentAccountType BarcodeType { get; set; }
    }
}
