/*
 * Wraps two shift-handover queries as calls to the inherited PostData, each naming a remote
 * operation by string and returning its typed result without further processing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Distributed;

namespace DALLALIN.RMS.Business.Apis
{
    /// <summary>
    /// 交接班
    /// </summary>
    public class HandoverApi:BaseApi
    {
        /// <summary>
        /// 交接班-在线业务
        /// </summary>
        /// <returns></returns>
        public async Task<HandoverOnlineDataViewModel> GetOnlineBusinessData(HandoverDataParamModel param)
        {
            // The operation name selects the remote action, and the reply is requested as a single
            // online-business view model.
            return await PostData<HandoverOnlineDataViewModel>("Handover.OnlineBusinessData", param);
        }
        
        /// <summary>
        /// 交接班-班次概览
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<List<HandoverOverviewViewModel>> GetHandoverOverviewData(List<HandoverOverviewParamModel> param)
        {
            // Sends the whole parameter list in one call and asks for a list of overview results
            // in return.
            return await PostData<List<HandoverOverviewViewModel>>("Handover.GetHandoverOverview", param);
        }
    }
}
