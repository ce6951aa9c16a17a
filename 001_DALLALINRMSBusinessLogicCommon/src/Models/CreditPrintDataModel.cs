/*
 * Pairs a credit order's printable details with its ConsumptionLogic amount data, so a print job
 * receives both together.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Credit;

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

public class CreditPrintDataModel
{
    public CreditPrintModel.CreditDetailPrintModel CreditOrderInfo { get; set; }

    public ConsumptionLogic ConsumptionLogicData { get; set; }
}
