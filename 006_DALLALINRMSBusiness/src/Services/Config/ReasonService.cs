/*
 * Saves or soft-deletes a reason record through the shop config API and mirrors the result into
 * local storage. Both paths clear the cached reasons, but only after the local write step. Saving
 * retries the API call and the local write together and swallows final errors, while deleting
 * makes a single attempt.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using System;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.Config
{
    public class ReasonService : BaseService
    {
        /// <summary>
        /// 保存备注
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<BiReasonInfo> SaveReasonAsync(BiReasonInfo request, bool isCreate = false)
        {
            // Declared outside the loop so the last API result survives; it stays null only if no
            // SaveReason call returned.
            BiReasonInfo info = null;

            try
            {
                for (var times = 1; ; times++)
                {
                    try
                    {
                        info = await new ShopConfigApi().SaveReason(request);
                        var business = new CommonBusiness();
                        // isCreate chooses between inserting and updating the local copy; the API
                        // call is the same either way.
                        if (isCreate)
                            await business.CreateAsync(info);
                        else
                            await business.UpdateAsync(info);
                        LogUtil.Info("备注保存成功");
                        break;
                    }
                    catch (Exception ex)
                    {
                        // This follows the same rule as the other saves: MessageException is
                        // rethrown at once, other errors are retried up to ten attempts, two
                        // seconds apart.
                        if (ex is MessageException || times == 10)
                            throw;
                        await Task.Delay(2000);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error($"保存失败失败！", ex);
            }

            DataCache.Instance.RemoveCache<BiReasonInfo>();
            // Because errors are swallowed above, callers must check for null rather than catch
            // exceptions.
            return info;
        }

        /// <summary>
        /// 修改状态为删除
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task DeleteReasonAsync(BiReasonInfo request)
        {
            // This path has no retry, and an exception from the API call propagates to the caller
            // without clearing the cache.
            var result = await new ShopConfigApi().DeleteReason(request);
            // Only the exact string "OK" counts as success; any other reply is logged and leaves
            // local data and cache untouched.
            if (result == "OK")
            {
                // Only the StatusCode column is written, using the value on the caller's request
                // object rather than anything returned by the API.
                await new CommonBusiness().UpdateAsync(request, new[] { "StatusCode" });
                LogUtil.Info("备注删除成功");
                DataCache.Instance.RemoveCache<BiReasonInfo>();
            }
            else
               LogUtil.Error("删除失败："+result);
        }
    }
}
