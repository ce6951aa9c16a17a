/*
 * Wraps two activity calls. Each call passes an interface name and an argument to the inherited
 * PostData, then returns the reply as the requested type with no further processing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Apis
{
    /// <summary>
    /// 活动相关API
    /// </summary>
    public class ActivityApi : BaseApi
    {
		/// <summary>
        /// 获取储值活动
        /// </summary>
		/// <param name="request"></param>
        /// <returns></returns>
        public async Task<List<StoredValueActivityResponse>> GetStoredValueActivityList(QueryActivityPageListParamModel request)
        {
            // The name string has to match the remote interface name exactly, and the paging query
            // model is sent as the payload.
            var res = await this.PostData<List<StoredValueActivityResponse>>("Activity.QuertPageList", request);
            return res;
        }

		/// <summary>
        /// 获取礼品卡模板
        /// </summary>
		/// <param name="id"></param>
        /// <returns></returns>
        public async Task<GiftCardTemplateResponse> GetGiftCardTemplateById(long id)
        {
            // The bare id is sent as the payload instead of being wrapped in a model.
            var res = await this.PostData<GiftCardTemplateResponse>("Activity.GetGiftCardTemplateById", id);
            return res;
        }
    }
}
