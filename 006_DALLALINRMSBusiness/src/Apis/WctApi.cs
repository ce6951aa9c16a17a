
/*
 * Sends two named operations through the inherited PostData helper: one fetches a list of
 * wait-import order models, the other uploads an order import status and returns a string.
 */
namespace DALLALIN.RMS.Business.Apis
{
    public class WctApi : BaseApi
    {
        /// <summary>
        /// 获取待处理的订单
        /// </summary>
        /// <returns></returns>
        public async Task<List<WaitImportOrdersResponseModel>> GetWaitImportOrders()
        {
            // The request model is empty, so no filter is sent, and the result is returned
            // unchecked.
            var aa = await PostData<List<WaitImportOrdersResponseModel>>("Wct.GetWaitImportOrders", new WaitImportOrdersRequestModel() { });
            return aa;
        }

        /// <summary>
        /// 上传订单导入状态
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<string> UploadOrderImportStatus(UploadOrderImportStatusRequestModel param)
        {
            // The caller's model is forwarded as is.
            var aa = await PostData<string>("Wct.UploadOrderImportStatus", param);
            return aa;
        }
    }
}
