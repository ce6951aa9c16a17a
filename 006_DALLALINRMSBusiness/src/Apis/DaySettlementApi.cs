
/*
 * Requests day-settlement online business data by posting the given parameters through the
 * inherited PostData helper.
 */
namespace DALLALIN.RMS.Business.Apis;

public class DaySettlementApi : BaseApi
{
    public async Task<DaySettlementOnlineRecord> GetOnlineBusinessData(DaySettlementParamModel param)
    {

        // The string names the remote operation, and its result is returned unchanged.
        var data = await PostData<DaySettlementOnlineRecord>("DaySettlement.OnlineBusinessData", param);

        return data;

    }
}
