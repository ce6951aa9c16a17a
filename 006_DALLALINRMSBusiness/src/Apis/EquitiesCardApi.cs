/*
 * Wraps the stored-value card lookups. Each method hands an operation name and its payload to the
 * inherited PostData and returns that call's result, typed as one or a list of
 * EquitiesCardListResponse.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Apis
{
    /// <summary>
    /// 储值卡（档案级API调用），
    /// </summary>
    public class EquitiesCardApi : BaseApi
    {

        /// <summary>
        /// 获取储值卡列表
        /// </summary>
        /// <returns></returns>
        public async Task<List<EquitiesCardListResponse>> GetEquitiesCards(QueryEquitiesCardListParamModel request)
        {
            // The caller's query model goes out unchanged as the payload, and the result comes
            // back as a plain list, not a PageData wrapper.
            var res = await PostData<List<EquitiesCardListResponse>>("EquitiesCard.QuertPageList", request);
            return res;
        }

        /// <summary>
        /// 通过Id查询
        /// </summary>
        /// <returns></returns>
        public async Task<EquitiesCardListResponse> QueryById(long equitiesCardId)
        {
            // The id is sent as a bare long payload, not wrapped in a parameter model.
            var res = await PostData<EquitiesCardListResponse>("EquitiesCard.QueryById", equitiesCardId);
            return res;
        }
    }
}
