/*
 * Saves the shop's general settings through the remote API and stores the returned record locally,
 * retrying both steps together on failure. Unlike the sibling save services, the final error
 * reaches the caller. Cached shop config data is cleared whether the save succeeds or fails.
 */
using System;
using System.Threading.Tasks;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;

namespace DALLALIN.RMS.Business.Services.Config
{
    public class ShopConfigService : BaseService
    {
        /// <summary>
        /// 保存商家常规设置
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task SaveShopConfigAsync(ShopConfigViewModel request)
        {
            try
            {
                // MessageException exits at once; other errors are retried until the tenth
                // attempt, with two-second waits between attempts.
                for (var times = 1; ; times++)
                {
                    try
                    {
                        var info= await new ShopConfigApi().SaveShopConfig(request);
                        // If this local update fails after the API call succeeded, the next
                        // attempt calls SaveShopConfig again.
                        await new CommonBusiness().UpdateAsync(info);
                        LogUtil.Info("设置保存成功");
                        break;
                    }
                    catch (Exception ex)
                    {
                        if (ex is MessageException || times == 10)
                            throw;
                        await Task.Delay(2000);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, the cache is cleared, and the error is rethrown to the caller.
                LogUtil.Error($"保存失败失败！", ex);
                throw;
            }
            finally
            {
                // This is in finally, so the cache is dropped on success and also before the
                // rethrown error leaves the method.
                DataCache.Instance.RemoveCache<BiShopConfigInfo>();
            }
        }
    }
}
