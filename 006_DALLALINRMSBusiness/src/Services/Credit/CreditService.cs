/*
 * Records and runs credit (挂账) repayments and their reversals against the remote credit API,
 * checks their outcome later by trade number, and saves credit customers. Each pay or reverse call
 * first inserts a pay record row, then calls the API inside a Polly retry policy, then marks the
 * row successful with the response or failed with the error text and rethrows. Each search finds
 * the earlier row by trade number, inserts its own search row, polls the API until the status is
 * paid or refunded, and updates both rows. One static semaphore makes pay, reverse and the two
 * searches run one at a time within the process.
 */
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.BarcodePay;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Common;
using Polly;

namespace DALLALIN.RMS.Business.Services.Credit
{
    public class CreditService : BaseService
    {
        public CreditService() : base()
        {
        }

        /// <summary>
        /// Static, so every CreditService instance shares this single-slot async lock.
        /// SemaphoreSlim is not reentrant, so only one method per call chain may acquire it: the
        /// searches take it in the public method and their Polly helpers do not, while pay and
        /// reverse take it in the helper.
        /// </summary>
        private static readonly SemaphoreSlim lockLocalConfig = new SemaphoreSlim(1);

        /// <summary>
        /// 挂账收款
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<CreditRepaymentResponseModel> CreditRepaymentPayAsync(CreditRepaymentPayParamModel param)
        {
            // The row is inserted before the lock is taken and before the API is called, so even a
            // call that later fails leaves a row. If the insert itself fails, a MessageException
            // escapes here and the API is never called.
            PosBusinessPayRecordInfo recordInfo = await CreateInitialPayRecordAsync(param, "Credit.Repayment", PayOperationType.Pay);
            try
            {
                var result = await CreditRepaymentPayWithPollyAsync(param, recordInfo);
                await UpdateInitialRecordAsync(recordInfo, result);
                return result;
            }
            catch (Exception ex)
            {
                // 处理最终失败
                await UpdateFailedPayRecordAsync(recordInfo, ex.Message);
                // A bare throw keeps the original stack trace. UpdateFailedPayRecordAsync logs and
                // swallows its own errors, so the caller still gets the API exception and not a
                // database one.
                throw;
            }
        }

        /// <summary>
        /// 挂账收款，业务逻辑
        /// </summary>
        /// <param name="param"></param>
        /// <param name="recordInfo"></param>
        /// <returns></returns>
        private async Task<CreditRepaymentResponseModel> CreditRepaymentPayWithPollyAsync(CreditRepaymentPayParamModel param, PosBusinessPayRecordInfo recordInfo)
        {
            // 1. 等待锁，确保调用会挂起而不是立即返回
            await lockLocalConfig.WaitAsync();
            try
            {
                var policy = PolicyFactory.CreateRetryPolicy(3, 30);
                // Each attempt reassigns this value. Once ExecuteAsync returns, it holds the last
                // attempt's non-null response.
                CreditRepaymentResponseModel result = new();
                // The whole lambda runs again on every retry. The API call and the operation log
                // entry are therefore repeated per attempt.
                await policy.ExecuteAsync(async () =>
                {
                    var responseInfo = new CreditApi().CreditRepaymentAsync(param);
                    result = await responseInfo;
                    // This log entry is written before the null check, so an attempt that returns
                    // null still adds a 挂账收款 log line.
                    await AddSystemOperationLog(Models.ViewModels.LogOperationType.挂账收款, $"{param.CreditCustomerName}还款{param.OperationAmount}元");

                    if (result == null)
                    {
                        throw new RetryableException("API返回空结果"); // 升级为业务异常，触发重试
                    }
                });
                return result;
            }
            finally
            {
                // 3. 在方法退出前，必须释放锁
                lockLocalConfig.Release();
            }
        }

        /// <summary>
        /// 挂账收款搜索
        /// </summary>
        /// <param name="tradeNo"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        public async Task<CreditRepaymentResponseModel> CreditRepaymentPaySearchAsync(string tradeNo, CancellationTokenSource cancelToken)
        {
            // Rows of type PaySearch are excluded so that an earlier search row with the same
            // trade number is not matched instead of the payment row. This lookup runs before the
            // lock, so a missing trade fails at once without waiting.
            var recordInfo = await new CommonBusiness().QueryFirstOrDefaultAsync<PosBusinessPayRecordInfo>(x => x.BusinessType == (int)BusinessType.挂账收款 && x.OperationType != (int)PayOperationType.PaySearch && x.TradeNo == tradeNo);
            if (recordInfo == null)
            {
                throw new MessageException("未找到支付流水！");
            }

            // The wait sits outside the try. If the token cancels while the call is still waiting,
            // OperationCanceledException is thrown and Release is not reached, which is right
            // because the slot was never acquired.
            await lockLocalConfig.WaitAsync(cancelToken?.Token ?? CancellationToken.None);
            try
            {
                // The search gets its own PaySearch row, carrying the trade number and business
                // type copied from the found payment row. The payment row stays as it is until the
                // search succeeds.
                var searchRecodDetail = await CreateInitialPayRecordAsync(
                        new BasePaymentParamModel { BusinessId = recordInfo.BusinessId, BusinessType = (BusinessType)recordInfo.BusinessType, TradeNo = tradeNo },
                        "Credit.RepaymentSearch",
                        PayOperationType.PaySearch
                    );
                // If the search throws, neither record update below runs. The exception reaches
                // the caller after the finally block has released the lock.
                var result = await CreditRepaymentPaySearchWithPollyAsync(tradeNo, searchRecodDetail, cancelToken);
                // 4.3 更新初始支付记录
                await UpdateInitialRecordAsync(recordInfo, result);

                // 4.4 更新查询流水记录
                await UpdateInitialRecordAsync(searchRecodDetail, result);

                return result;
            }
            finally
            {
                // 5. 释放锁
                lockLocalConfig.Release();
            }
        }

        /// <summary>
        /// 挂账收款搜索，业务逻辑
        /// </summary>
        /// <param name="tradeNo"></param>
        /// <param name="recordInfo"></param>
        /// <param name="externalCancelToken"></param>
        /// <returns></returns>
        private async Task<CreditRepaymentResponseModel> CreditRepaymentPaySearchWithPollyAsync(string tradeNo, PosBusinessPayRecordInfo recordInfo, CancellationTokenSource externalCancelToken)
        {
            var timeoutPolicy = PolicyFactory.CreateRetryPolicy(10, 30);
            var result = new CreditRepaymentResponseModel();
            // The linked source is cancelled only when the external token is, and a null external
            // source links to CancellationToken.None, which never cancels. The using disposes the
            // link when the method exits.
            using var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(externalCancelToken?.Token ?? CancellationToken.None);
            try
            {
                // This overload hands the linked token to each attempt, and the check at its start
                // stops further attempts once the user cancels. Any status other than 已支付, or a
                // null response, becomes a RetryableException, so polling repeats until the
                // payment shows as paid.
                await timeoutPolicy.ExecuteAsync(async (token) =>
                {
                    token.ThrowIfCancellationRequested();

                    var response = new CreditApi().CreditRepaymentSearchAsync(tradeNo);
                    result = await response;

                    if (result == null || result.PayStatus != PayStatus.已支付)
                    {
                        throw new RetryableException($"查询结果未就绪或失败。状态: {result?.PayStatus}"); // 关键：抛出可重试异常
                    }
                }, timeoutCts.Token);
                return result;
            }
            catch (OperationCanceledException ex)
            {
                // A cancelled external token means the user stopped the search. Any other
                // OperationCanceledException, one raised while the external token is not
                // cancelled, is reported as a timeout instead.
                if (externalCancelToken?.IsCancellationRequested == true)
                {
                    recordInfo.ErrMsg = "用户取消操作";
                    throw new MessageException("操作已取消", ex);
                }
                else
                {
                    recordInfo.ErrMsg = $"查询超时或策略取消: {ex.Message}";
                    throw new MessageException("查询超时，请稍后重试", ex);
                }
            }
            catch (RetryableException ex)
            {
                // This is reached when the last attempt's RetryableException escapes the policy,
                // meaning the payment was never seen as 已支付. ErrMsg is set only on the in-memory
                // search row object passed in.
                recordInfo.ErrMsg = $"支付查询失败，重试后无结果: {ex.Message}";
                throw new MessageException("支付结果查询失败，请稍后确认", ex);
            }
            catch (MessageException ex)
            {
                recordInfo.ErrMsg = $"支付查询失败: {ex.Message}";
                throw new MessageException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                recordInfo.ErrMsg = $"支付查询发生未知错误: {ex.Message}";
                // Unknown exceptions are rethrown unchanged after the error text is recorded on
                // the row.
                throw;
            }
        }

        /// <summary>
        /// 挂账退款
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<CreditRepaymentResponseModel> CreditRepaymentReserveAsync(RepaymentReverseParamModel param)
        {
            // This follows the same insert, call, then mark success or failure flow as
            // CreditRepaymentPayAsync, but records the operation as Reverse.
            PosBusinessPayRecordInfo recordInfo = await CreateInitialPayRecordAsync(param, "Credit.RepaymentReverse", PayOperationType.Reverse);
            try
            {
                var result = await CreditRepaymentReserveWithPollyAsync(param, recordInfo);
                await UpdateInitialRecordAsync(recordInfo, result);
                return result;
            }
            catch (Exception ex)
            {
                // 处理最终失败
                await UpdateFailedPayRecordAsync(recordInfo, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// 挂账退款，业务逻辑
        /// </summary>
        /// <param name="param"></param>
        /// <param name="recordInfo"></param>
        /// <returns></returns>
        private async Task<CreditRepaymentResponseModel> CreditRepaymentReserveWithPollyAsync(RepaymentReverseParamModel param, PosBusinessPayRecordInfo recordInfo)
        {
            // 1. 等待锁，确保调用会挂起而不是立即返回
            await lockLocalConfig.WaitAsync();
            try
            {
                var policy = PolicyFactory.CreateRetryPolicy(3, 30);
                CreditRepaymentResponseModel result = new();
                // A null response is turned into a RetryableException, so it triggers retries like
                // exceptions from the API do.
                await policy.ExecuteAsync(async () =>
                {
                    var responseInfo = new CreditApi().CreditRepaymentReverseAsync(param);
                    result = await responseInfo;
                    if (result == null)
                    {
                        throw new RetryableException("API返回空结果"); // 升级为业务异常，触发重试
                    }
                });
                return result;
            }
            finally
            {
                // 3. 在方法退出前，必须释放锁
                lockLocalConfig.Release();
            }
        }

        /// <summary>
        /// 挂账退款搜索
        /// </summary>
        /// <param name="refundTradeNo"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        public async Task<CreditRepaymentResponseModel> CreditRepaymentReserveSearchAsync(string refundTradeNo, CancellationTokenSource cancelToken)
        {
            // The filter keeps the business type 挂账收款 and excludes only ReverseSearch rows. Any
            // other row type with this refund trade number, whether pay, reverse or pay search,
            // can therefore be the one returned.
            var recordInfo = await new CommonBusiness().QueryFirstOrDefaultAsync<PosBusinessPayRecordInfo>(x => x.BusinessType == (int)BusinessType.挂账收款 && x.OperationType != (int)PayOperationType.ReverseSearch && x.TradeNo == refundTradeNo);
            if (recordInfo == null)
            {
                throw new MessageException("未找到退款流水！");
            }

            await lockLocalConfig.WaitAsync(cancelToken?.Token ?? CancellationToken.None);
            try
            {
                var searchRecodDetail = await CreateInitialPayRecordAsync(
                        new BasePaymentParamModel { BusinessId = recordInfo.BusinessId, BusinessType = (BusinessType)recordInfo.BusinessType, TradeNo = refundTradeNo },
                        "Credit.RefundSearch",
                        PayOperationType.ReverseSearch
                    );
                var result = await CreditRepaymentRefundSearchWithPollyAsync(refundTradeNo, searchRecodDetail, cancelToken);
                // 4.3 更新初始支付记录
                await UpdateInitialRecordAsync(recordInfo, result);

                // 4.4 更新查询流水记录
                await UpdateInitialRecordAsync(searchRecodDetail, result);

                return result;
            }
            finally
            {
                // 5. 释放锁
                lockLocalConfig.Release();
            }
        }

        /// <summary>
        /// 挂账退款搜索，业务逻辑
        /// </summary>
        /// <param name="refundTradeNo"></param>
        /// <param name="recordInfo"></param>
        /// <param name="externalCancelToken"></param>
        /// <returns></returns>
        private async Task<CreditRepaymentResponseModel> CreditRepaymentRefundSearchWithPollyAsync(string refundTradeNo, PosBusinessPayRecordInfo recordInfo, CancellationTokenSource externalCancelToken)
        {
            // The refund search differs from the payment search only in the policy arguments and
            // in waiting for 已退款 rather than 已支付.
            var timeoutPolicy = PolicyFactory.CreateRetryPolicy(3, 30);
            var result = new CreditRepaymentResponseModel();
            using var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(externalCancelToken?.Token ?? CancellationToken.None);
            try
            {
                await timeoutPolicy.ExecuteAsync(async (token) =>
                {
                    token.ThrowIfCancellationRequested();

                    var response = new CreditApi().CreditRepaymentReverseSearchAsync(refundTradeNo);
                    result = await response;

                    if (result == null || result.PayStatus != PayStatus.已退款)
                    {
                        throw new RetryableException($"查询结果未就绪或失败。状态: {result?.PayStatus}"); // 关键：抛出可重试异常
                    }
                }, timeoutCts.Token);
                return result;
            }
            catch (OperationCanceledException ex)
            {
                if (externalCancelToken?.IsCancellationRequested == true)
                {
                    recordInfo.ErrMsg = "用户取消操作";
                    throw new MessageException("操作已取消", ex);
                }
                else
                {
                    recordInfo.ErrMsg = $"查询超时或策略取消: {ex.Message}";
                    throw new MessageException("查询超时，请稍后重试", ex);
                }
            }
            catch (RetryableException ex)
            {
                recordInfo.ErrMsg = $"退款查询失败，重试后无结果: {ex.Message}";
                throw new MessageException("退款结果查询失败，请稍后确认", ex);
            }
            catch (MessageException ex)
            {
                recordInfo.ErrMsg = $"退款查询失败: {ex.Message}";
                throw new MessageException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                recordInfo.ErrMsg = $"退款查询发生未知错误: {ex.Message}";
                throw;
            }
        }

        /// <summary>
        /// 挂账客户，编辑
        /// </summary>
        /// <param name="saveModel"></param>
        /// <returns></returns>
        public async Task<long> CreditCustomerSaveAsync(CreditCustomerSaveModel saveModel)
        {
            // Saving a customer takes no lock and writes no pay record. The operation log is added
            // only after the API returns an id, so a failed save leaves no log entry.
            var id = await new CreditApi().CreditCustomerSaveAsync(saveModel);
            await AddSystemOperationLog(Models.ViewModels.LogOperationType.新增挂账客户, "新增挂账客户：" + saveModel.Name);
            return id;
        }

        #region 查询相关方法

        /// <summary>
        /// 创建初始支付记录
        /// </summary>
        private async Task<PosBusinessPayRecordInfo> CreateInitialPayRecordAsync(BasePaymentParamModel param, string method, PayOperationType operationType)
        {
            try
            {
                var commonBusiness = new CommonBusiness();
                // The record is built from the parameters plus the shop and user context.
                // BusinessId starts at 0 and is filled from the API response later by
                // UpdateInitialRecordAsync, and IsSuccess is also left for the update methods to
                // set.
                commonBusiness.GetDb();

                // PaymentAccountType takes PaymentPatternId when PaymentPatternType is 999 and
                // otherwise copies PaymentAccountType. For example, pattern type 999 with pattern
                // id 5 stores 5. CreatedOn keeps only the date, with the time at midnight. Param
                // is serialized from the runtime object, so properties of derived parameter models
                // are included.
                var recordInfo = new PosBusinessPayRecordInfo
                {
                    Id = SnowFlakeUtil.GetId(),
                    TradeNo = param.TradeNo,
                    BusinessType = (int)param.BusinessType,
                    BusinessId = 0,
                    OperationType = (int)operationType,
                    OperationAmount = param.OperationAmount,
                    PaymentPatternId = param.PaymentPatternId,
                    PaymentPatternName = param.PaymentPatternName,
                    PaymentPatternType = param.PaymentPatternType,
                    PaymentAccountType = param.PaymentPatternType == 999 ? param.PaymentPatternId : param.PaymentAccountType,
                    JhfMerchantCode = param.JhfMerchantCode,
                    PayBarcode = param.BarCode,
                    Method = method,
                    Param = Newtonsoft.Json.JsonConvert.SerializeObject(param),
                    BusinessDate = param.BusinessDate,
                    HandoverId = param.HandoverId,
                    CreatedOrg = ShopConfig.Instance.OrgId,
                    StatusCode = 1,
                    CreatedOn = DateTime.Now.Date,
                    CreatedBy = ServiceContext.Current.User.StaffId
                };

                await commonBusiness.CreateAsync(recordInfo);
                return recordInfo;
            }
            catch (Exception ex)
            {
                // The cause goes only to the log. The thrown MessageException carries no inner
                // exception, and because callers invoke this outside their try blocks, no failure
                // update is attempted for a row that was never written.
                LogUtil.Error("保存业务记录失败", ex);
                throw new MessageException("无法保存业务记录，请稍后重试");
            }
        }

        /// <summary>
        /// 设置支付商户号
        /// </summary>
        private void SetJhfMerchantCode(BasePaymentParamModel param)
        {
            // The account type is cast through int to OnlinePaymentAccountType and looked up
            // together with the requesting terminal's device id. A null service aborts with a
            // message; otherwise the merchant code is written back into the caller's parameter
            // object.
            IPayService payService = BarcodePayService.GetForRestaurant((OnlinePaymentAccountType)(int)param.PaymentAccountType, ServiceContext.Current.RequestTerminal.DeviceId, 0L);
            if (payService == null)
            {
                throw new MessageException("未配置支付信息");
            }
            param.JhfMerchantCode = payService.JHFMerchantCode;
        }

        /// <summary>
        /// 更新支付记录（结果成功时调用）
        /// </summary>
        private async Task UpdateInitialRecordAsync(PosBusinessPayRecordInfo recordInfo, CreditRepaymentResponseModel result)
        {
            // result must not be null. The pay and reverse helpers guarantee this through their
            // null check, and the searches guarantee it by returning only a paid or refunded
            // response. The same row object is updated in place, so the caller sees the new
            // BusinessId and BusinessNumber.
            recordInfo.BusinessId = result.BusinessId;
            recordInfo.BusinessNumber = result.BusinessNumber;
            recordInfo.IsSuccess = 1;
            recordInfo.Response = Newtonsoft.Json.JsonConvert.SerializeObject(result);
            await new CommonBusiness().UpdateAsync(recordInfo);
        }

        /// <summary>
        /// 更新支付记录（失败时调用）
        /// </summary>
        private async Task UpdateFailedPayRecordAsync(PosBusinessPayRecordInfo recordInfo, string errorMessage)
        {
            // Errors here are logged rather than thrown so that the caller's original exception is
            // not replaced. The null-conditional Id keeps the log call itself from throwing.
            try
            {
                recordInfo.ErrMsg = errorMessage;
                recordInfo.IsSuccess = 0;
                await new CommonBusiness().UpdateAsync(recordInfo);
            }
            catch (Exception ex)
            {
                LogUtil.Error($"更新失败状态时出错，记录ID: {recordInfo?.Id}", ex);
            }
        }

        #endregion
    }
}
