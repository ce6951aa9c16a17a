/*
 * Wraps the server's wine-storage operations. Each method forwards one action name and its
 * argument to PostData, inherited from BaseApi, and awaits the result as the declared type. The
 * methods share no state here and need no call order. Paging, serialization and transport all sit
 * in PostData, so each method only fixes its pair of action name and result type.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Apis
{
    /// <summary>
    /// 洋酒相关API
    /// </summary>
    public class WineApi : BaseApi
    {
        /// <summary>
        /// 洋酒菜品列表查询
        /// </summary>
        /// <param name="param">查询参数模型</param>
        /// <returns>分页的洋酒菜品列表</returns>
        public async Task<PagedList<WineSaveDishItemViewModel>> GetDishListAsync(WineDishListParamModel param)
        {
            // The result is a PagedList, so the paging values carried in param decide which slice
            // of dishes comes back.
            return await PostData<PagedList<WineSaveDishItemViewModel>>("Wine.DishList", param);
        }

        /// <summary>
        /// 获取洋酒实验室列表
        /// </summary>
        /// <param name="param">查询参数模型</param>
        /// <returns>洋酒实验室列表响应模型</returns>
        public async Task<WineLabResponseModel> GetWinLabAsync(WineLabParamModel param)
        {
            // The action string "Wine.WineLab", not the method name, selects the endpoint, so
            // renaming the method does not change the call.
            return await PostData<WineLabResponseModel>("Wine.WineLab", param);
        }

        /// <summary>
        /// 查询洋酒预约订单列表
        /// </summary>
        /// <param name="param">订单列表查询参数</param>
        /// <returns>分页的订单列表</returns>
        public async Task<PagedList<WineOrderListResponseModel>> GetOrderListAsync(WineOrderListParamModel param)
        {
            // The action string is what tells this request apart from the dish list above, since
            // both go through the same PostData path.
            return await PostData<PagedList<WineOrderListResponseModel>>("Wine.OrderList", param);
        }

        /// <summary>
        /// 获取洋酒订单详情
        /// </summary>
        /// <param name="id">订单ID</param>
        /// <returns>订单详情响应模型</returns>
        public async Task<WineOrderDetailResponseModel> GetOrderDetailAsync(long id)
        {
            // Only this method posts a bare long instead of a parameter model, so the id itself is
            // the request payload.
            return await PostData<WineOrderDetailResponseModel>("Wine.OrderDetail",id);
        }

        /// <summary>
        /// 查询洋酒订单存取记录列表
        /// </summary>
        /// <param name="param">查询参数</param>
        /// <returns>订单存取记录的分页列表</returns>
        public async Task<WineOrderRecordListSummaryResponseModel> GetOrderRecordsAsync(WineOrderRecordListParamModel param)
        {
            // Returns a summary model rather than a PagedList, unlike the two list queries above.
            return await PostData<WineOrderRecordListSummaryResponseModel>("Wine.OrderRecords",param);
        }

        /// <summary>
        /// 保存洋酒过期取出记录与照片
        /// </summary>
        /// <param name="param">过期取出参数</param>
        /// <returns>保存结果</returns>
        public async Task<WineExpiredLabParamModel> SaveExpiredLabAsync(WineExpiredLabParamModel param)
        {
            // The result is typed as the same model that was sent, so the caller reads the saved
            // values back in the input shape.
            return await PostData<WineExpiredLabParamModel>("Wine.SaveExpiredLab", param);
        }

        /// <summary>
        /// 保存洋酒订单位置信息
        /// </summary>
        /// <param name="param">位置信息参数</param>
        /// <returns>保存结果</returns>
        public async Task<WineLocationParamModel> SaveLocationAsync(WineLocationParamModel param)
        {
            // As with SaveExpiredLabAsync, the request and the result share one type,
            // WineLocationParamModel.
            return await PostData<WineLocationParamModel>("Wine.SaveLocation", param);
        }

        /// <summary>
        /// 保存洋酒订单信息
        /// </summary>
        /// <param name="param">保存参数</param>
        /// <returns>保存结果</returns>
        public async Task<WinSaveResponseModel> WineSaveAsync(WineSaveParamModel param)
        {
            // Save and take-out both return WinSaveResponseModel, so code that handles one result
            // can handle the other.
            return await PostData<WinSaveResponseModel>("Wine.Save", param);
        }

        /// <summary>
        /// 领取洋酒
        /// </summary>
        /// <param name="param">领取参数</param>
        /// <returns>领取结果</returns>
        public async Task<WinSaveResponseModel> WineTakeOutAsync(WineTakeOutParamModel param)
        {
            // Uses the "Wine.TakeOut" action with the same result type as WineSaveAsync above.
            return await PostData<WinSaveResponseModel>("Wine.TakeOut", param);
        }
    }
}
