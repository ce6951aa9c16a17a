/*
 * Saves payment pattern settings through the remote API and then writes the returned list into
 * local storage, retrying the pair of calls when either fails. Failures are logged rather than
 * rethrown, and the cached payment pattern data is always cleared afterwards.
 */
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using System;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.Config
{
    public class PaymentPatternService : BaseService
    {
        /// <summary>
        /// 保存支付模式
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task SavePaymentPatternAsync(PaymentPatternParamModel request)
        {
            try
            {
                // A MessageException stops the loop at once; any other error is retried until the
                // tenth attempt rethrows, giving at most ten tries and nine 2-second waits (18 s).
                for (var times = 1; ; times++)
                {
                    try
                    {
                        var list = await new PaymentPatternApi().SavePaymentPattern(request);
                        await new CommonBusiness().UpdateAsync(list);
                        LogUtil.Info("支付方式排序保存成功");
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
                LogUtil.Error($"保存失败！", ex);
            }
            // This runs after both a success and a logged failure.
            DataCache.Instance.RemoveCache<BiPaymentPatternInfo>();
        }
    }
}
