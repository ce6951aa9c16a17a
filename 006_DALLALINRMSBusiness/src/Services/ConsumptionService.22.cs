using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        
    }
}
