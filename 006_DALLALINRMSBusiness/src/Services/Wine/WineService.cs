/*
 * Sends wine-storage write requests (storage locations, deposits, take-outs and expiry labels) to
 * the remote API and records a system operation log for each. Every method follows the same
 * sequence: take the shared semaphore, run the API call under a retry policy, write the log entry,
 * then release the semaphore in a finally block. Because the log is written only after the call
 * returns, a call that still fails after retries propagates its exception without a log entry.
 */
using DALLALIN.RMS.Business.Apis;
using Polly;

namespace DALLALIN.RMS.Business.Services.Wine;

public class WineService : BaseService
{
    /// <summary>
    /// Static with a count of 1, so it serializes all four save methods together across every
    /// WineService instance in the process, not each method separately.
    /// </summary>
    private static readonly SemaphoreSlim lockLocalConfig = new SemaphoreSlim(1);


    #region 寄存位置

    /// <summary>
    /// 寄存位置-新增/编辑
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task<WineLocationParamModel> SaveLocationAsync(WineLocationParamModel param)
    {
        //防止高并发下快速点击出现重复单号
        await lockLocalConfig.WaitAsync();
        // Placeholder only; each attempt run by the policy overwrites it with the API's response.
        WineLocationParamModel result = new WineLocationParamModel();
        try
        {
            await PolicyFactory.CreateRetryPolicy().ExecuteAsync(async () =>
            {
                result = await new WineApi().SaveLocationAsync(param);
            });
            string operationTitle = "新增寄存位置：" + param.Name;
            await AddSystemOperationLog(LogOperationType.AddWineLocation, operationTitle);
        }
        finally
        {
            // Releasing in finally means a failing API call or log write cannot leave the
            // semaphore held, which would block every later call.
            lockLocalConfig.Release();
        }
        return result;
    }

    #endregion

    #region 寄存

    /// <summary>
    /// 寄存-新增
    /// </summary>
    /// <param name="param">寄存参数</param>
    public async Task<WinSaveResponseModel> WineSaveAsync(WineSaveParamModel param)
    {
        //防止高并发下快速点击出现重复单号
        await lockLocalConfig.WaitAsync();
        WinSaveResponseModel result = new WinSaveResponseModel();
        try
        {
            await PolicyFactory.CreateRetryPolicy().ExecuteAsync(async () =>
            {
                result = await new WineApi().WineSaveAsync(param);
            });
            // The order number comes from the response, so this title can only be built after the
            // API call; the location and label titles use the request's Name instead.
            string operationTitle = "新增寄存，寄存单号：" + result.WineSaveOrderNumber;
            await AddSystemOperationLog(LogOperationType.AddWine, operationTitle);
        }
        finally
        {
            lockLocalConfig.Release();
        }
        return result;
    }

    /// <summary>
    /// 寄存-取出
    /// </summary>
    /// <param name="param">寄存参数</param>
    public async Task<WinSaveResponseModel> WineTakeOutAsync(WineTakeOutParamModel param)
    {
        //防止高并发下快速点击出现重复单号
        await lockLocalConfig.WaitAsync();
        WinSaveResponseModel result = new WinSaveResponseModel();
        try
        {
            await PolicyFactory.CreateRetryPolicy().ExecuteAsync(async () =>
            {
                result = await new WineApi().WineTakeOutAsync(param);
            });
            string operationTitle = "寄存取出，寄存单号：" + result.WineSaveOrderNumber;
            // Logged while the lock is still held, so the entry is written before any waiting save
            // method can start.
            await AddSystemOperationLog(LogOperationType.WineTakeOut, operationTitle);
        }
        finally
        {
            lockLocalConfig.Release();
        }
        return result;
    }

    #endregion

    #region 效期标签
    /// <summary>
    /// 保存
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task<WineExpiredLabParamModel> SaveExpiredLabAsync(WineExpiredLabParamModel param)
    {
        await lockLocalConfig.WaitAsync();
        WineExpiredLabParamModel result = new WineExpiredLabParamModel();
        try
        {
            await PolicyFactory.CreateRetryPolicy().ExecuteAsync(async () =>
            {
                result = await new WineApi().SaveExpiredLabAsync(param);
            });
            string operationTitle = "新增寄存效期标签：" + param.Name;
            await AddSystemOperationLog(LogOperationType.AddWineExpireLabel, operationTitle);
        }
        finally
        {
            lockLocalConfig.Release();
        }
        return result;
    }

    #endregion
}
