/*
 * Runs deposit-order payment, refund, transfer and bind-consumption calls against DepositApi, plus
 * follow-up status queries for payments and refunds. Pay and refund first save a local pay record
 * through SaveBusinessPayRecord and then call the remote API under a retry policy. On success they
 * adjust the booking order's remaining deposit; on failure they mark the record failed through
 * UpdateFailedRecordAsync. The two search methods find the earlier record by trade number, save a
 * separate query record, and poll until the API reports success or the policy gives up, then mark
 * both records successful. One static semaphore, shared by every instance, serializes the sections
 * that call the API, and since SemaphoreSlim is not reentrant, nothing that holds it may wait on
 * it again.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.BarcodePay;
using DALLALIN.RMS.Common;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.Booking
{
    /// <summary>
    /// 订金单支付服务实现
    /// </summary>
    public class DepositService : BaseService
    {
        // 静态信号量确保同一时间只允许一个业务操作（绑定、支付、退款）修改本地配置或调用Apis
        private static readonly SemaphoreSlim lockLocalConfig = new SemaphoreSlim(1);

        ///  <summary>
        ///  订金单支付
        ///  </summary>
        ///  <param name="param"></param>
        /// <returns></returns>
        public async Task<DepositOrderResponseModel> DepositOrderPayAsync(DepositOrderCreateModel param)
        {
            // 创建receipt数据
            PosBusinessPayRecordInfo recordInfo = await this.SaveBusinessPayRecord(param, "DepositOrder.Pay", PayOperationType.消费);
            // 检查支付是否配置失效
            this.CheckMerchantCodeAndUpdate(param);

            // The try begins only after the record is saved and the merchant code is checked, so a
            // failure in either of those steps reaches the caller without UpdateFailedRecordAsync
            // touching the record.
            try
            {
                // The booking's remaining deposit is adjusted only after the remote payment call
                // returns a non-null result. An exception from UpdateBookingOrderAsync is logged
                // on its own and does not mark the pay record failed.
                DepositOrderResponseModel result = await DepositOrderPayAsync(param, recordInfo);
                await this.UpdateBookingOrderAsync(param.DepositOrderId, param.OperationAmount, PayOperationType.消费);
                return result;
            }
            catch (MessageException)
            {
                // 更新失败状态
                await UpdateFailedRecordAsync(recordInfo, "业务异常");
                // Business errors keep their own message for the caller, while the record only
                // gets the generic text 业务异常.
                throw;
            }
            catch (Exception ex)
            {
                LogUtil.Error("订金单支付错误", ex);
                await UpdateFailedRecordAsync(recordInfo, "系统异常");
                // Any other exception is logged in full, then replaced by a MessageException with
                // a fixed retry hint, so the caller never sees the original error type.
                throw new MessageException("支付处理异常，请稍后重试");
            }
        }


        /// <summary>
        /// 订金单订单支付
        /// </summary>
        /// <returns></returns>
        private async Task<DepositOrderResponseModel> DepositOrderPayAsync(DepositOrderCreateModel param, PosBusinessPayRecordInfo recordInfo)
        {
            // 下单
            await lockLocalConfig.WaitAsync();
            DepositOrderResponseModel result = new DepositOrderResponseModel();
            // WaitAsync sits before the try, so the Release in finally only runs once the
            // semaphore is actually held.
            try
            {
                // 只对 API 调用部分进行重试，带超时
                var policy = PolicyFactory.CreateRetryPolicy(maxRetry: 3, timeoutSeconds: 30,
                    shouldRetryOnException: null);

                // Only the API call, its null check and the log run under the policy, so a retry
                // sends the payment request again.
                await policy.ExecuteAsync(async () =>
                {
                    result = await new DepositApi().DepositOrderPaymentAsync(param);
                    if (result == null)
                    {
                        // A null reply counts as a transient failure, and throwing
                        // RetryableException hands it to the policy to run the block again.
                        throw new RetryableException($"API返回空结果");
                    }

                    // The log sits after the null check, so it only records the amount once the
                    // API returned a result; because it is inside the retried block, an exception
                    // from it is also seen by the policy.
                    await BaseService.AddSystemOperationLog(LogOperationType.订金消费单支付, $"￥{param.OperationAmount}");
                });
            }
            finally
            {
                // The lock is released here, before the public overload calls
                // UpdateBookingOrderAsync, so the booking write happens outside the lock.
                lockLocalConfig.Release();
            }
            return result;
        }


        /// <summary>
        /// 订金消费单订单支付查询（带重试机制）
        /// </summary>
        /// <param name="tradeNo"></param>
        /// <returns></returns>
        public async Task<DepositOrderResponseModel> DepositOrderPaySearchAsync(string tradeNo, CancellationTokenSource? cancelToken)
        {
            // Finds the earlier record for this trade number while skipping query records (消费查询)
            // written by this same method; the read happens before the lock is taken.
            var payRecord = new CommonBusiness().QueryFirstOrDefault<PosBusinessPayRecordInfo>(x => x.BusinessType == (int)BusinessType.订金支付单
                                    && x.OperationType != (int)PayOperationType.消费查询
                                    && x.TradeNo == tradeNo);

            if (payRecord == null)
                throw new MessageException("未找到支付流水！");

            // The wait honours the caller's token. A cancelled wait throws here, before the try,
            // so the finally does not release a semaphore that was never taken.
            await lockLocalConfig.WaitAsync(cancelToken?.Token ?? CancellationToken.None);
            try
            {
                // 2、创建查询请求对象
                var queryParam = await SaveBusinessPayRecord(new BasePaymentParamModel
                {
                    BusinessId = payRecord.BusinessId,
                    BusinessType = (BusinessType)payRecord.BusinessType,
                    TradeNo = tradeNo
                }, "Deposit.PaySearch", PayOperationType.消费查询);




                // 3、执行支付查询
                var result = await ExecuteDepositPayQuery(tradeNo, queryParam, cancelToken);
                // Both the new query record and the earlier record get the response's BusinessId
                // and BusinessNumber and are marked successful; the earlier record only changes
                // here, on a confirmed success.
                await UpdateSuccessfulRecordAsync(queryParam, result);

                await UpdateSuccessfulRecordAsync(payRecord, result);
                return result;
            }
            catch (MessageException)
            {
                // A MessageException passes through unchanged. This includes one from
                // SaveBusinessPayRecord and one built from a timeout, cancel or exhausted retry in
                // ExecuteDepositPayQuery.
                throw;
            }
            catch (Exception ex)
            {
                LogUtil.Error("订金单支付错误", ex);
                // Other errors are logged and replaced with a fixed message. These include a
                // failed write in UpdateSuccessfulRecordAsync and the unknown errors rethrown by
                // ExecuteDepositPayQuery.
                throw new MessageException("支付处理异常，请稍后重试");
            }
            finally
            {
                lockLocalConfig.Release();
            }
        }

        /// <summary>
        /// 订金消费单支付重试方法
        /// </summary>
        /// <param name="tradeNo"></param>
        /// <returns></returns>
        private async Task<DepositOrderResponseModel> ExecuteDepositPayQuery(string tradeNo, PosBusinessPayRecordInfo recordInfo, CancellationTokenSource? externalCancelToken = null)
        {
            // 提前创建，以便在最后访问
            DepositOrderResponseModel result = new DepositOrderResponseModel();

            // This allows up to 10 retries, against 3 for the refund query, so a payment that has
            // not yet reached 成功 gets more polling attempts than a refund does.
            var policy = PolicyFactory.CreateRetryPolicy(maxRetry: 10, timeoutSeconds: 30,
               shouldRetryOnException: null);

            // The source is linked only to the caller's token, so cancelling that token cancels
            // linkedCts.Token, which is what the policy receives. Any time limit comes from the
            // policy itself.
            var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(externalCancelToken?.Token ?? CancellationToken.None);
            try
            {
                await policy.ExecuteAsync(async token =>
                {
                    // 检查传入的带超时的CancellationToken
                    token.ThrowIfCancellationRequested();

                    result = await new DepositApi().DepositPaySearchAsync(tradeNo);
                    // Any status other than PayStatus.成功, or a null reply, counts as not ready.
                    // The block throws RetryableException so that the policy queries again.
                    if (result == null || result.PayStatus != PayStatus.成功)
                    {
                        throw new RetryableException($"查询结果未就绪或失败。状态: {result?.PayStatus}");
                    }
                }, linkedCts.Token); // 将超时控制交给 Polly
            }
            catch (OperationCanceledException ex) when (externalCancelToken?.IsCancellationRequested == true)
            {
                // This filtered catch must stay above the plain one. A cancellation is reported as
                // the user's only when the caller's own token was set, and any other cancellation
                // falls through and is reported as a timeout.
                recordInfo.ErrMsg = "用户取消操作";
                throw new MessageException("操作已取消", ex);
            }
            catch (OperationCanceledException ex)
            {
                recordInfo.ErrMsg = "查询超时或策略取消: " + ex.Message;
                throw new MessageException("查询超时，请稍后重试", ex);
            }
            catch (RetryableException ex)
            {
                // A RetryableException that escapes the policy means the last query still returned
                // nothing or a status other than 成功.
                recordInfo.ErrMsg = "支付查询失败，重试后无结果: " + ex.Message;
                // 表示重试后仍然没有返回结果（支付单未支成功）
                throw new MessageException($"支付结果查询失败，请稍后确认", ex);
            }
            catch (MessageException ex)
            {
                // A MessageException from the API is rewrapped with the same message, and the
                // original is kept as the inner exception.
                recordInfo.ErrMsg = "支付查询失败: " + ex.Message;
                throw new MessageException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                recordInfo.ErrMsg = "支付查询发生未知错误: " + ex.Message;
                // Unknown errors are rethrown as they are, after ErrMsg is set on the in-memory
                // query record.
                throw;
            }
            finally
            {
                // Disposing the linked source detaches it from the caller's token; the caller's
                // own source is left for the caller to dispose.
                linkedCts?.Dispose();
            }
            return result;
        }


        ///  <summary>
        ///  订金单退款
        ///  </summary>
        ///  <param name="param">订金单退款参数</param>
        /// <returns></returns>
        public async Task<DepositRefundResponseModel> DepositOrderRefundAsync(DepositOrderRefundParamModel param)
        {
            // 创建receipt数据
            PosBusinessPayRecordInfo recordInfo = await this.SaveBusinessPayRecord(param, param.IsOnlyRefund ? "DepositOrder.Refund" : "DepositOrder.RefundAndTransfer", PayOperationType.退款);
            // 检查支付是否配置失效
            this.CheckMerchantCodeAndUpdate(param);
            try
            {
                DepositRefundResponseModel result = await DepositOrderRefundAsync(param, recordInfo);
                // A refund reduces DepositRemainAmount by OperationAmount once the refund call has
                // returned without an exception.
                await this.UpdateBookingOrderAsync(param.DepositOrderId, param.OperationAmount, PayOperationType.退款);
                return result;
            }
            catch (MessageException)
            {
                // 更新失败状态
                await UpdateFailedRecordAsync(recordInfo, "业务异常");
                throw;
            }
            catch (Exception ex)
            {
                LogUtil.Error("订金单退款错误", ex);
                await UpdateFailedRecordAsync(recordInfo, "系统异常");
                throw new MessageException("支付处理异常，请稍后重试");
            }
        }

        ///  <summary>
        ///  订金转结
        ///  </summary>
        ///  <param name="param">订金转结参数</param>
        /// <returns></returns>
        public async Task<DepositOrderResponseModel> DepositOrderTransferAsync(DepositOrderTransferParamModel param)
        {
            // The shared semaphore is held for the transfer call and, on failure, for the
            // follow-up query too, so no other deposit operation in this process runs until the
            // outcome is read.
            await lockLocalConfig.WaitAsync();
            var result = new DepositOrderResponseModel();
            // 只对 API 调用部分进行重试，带超时
            var policy = PolicyFactory.CreateRetryPolicy(maxRetry: 3, timeoutSeconds: 30,
                shouldRetryOnException: null);
            try
            {
                await policy.ExecuteAsync(async () =>
                {
                    // Any reply, null included, is accepted here; only an exception makes the
                    // policy run the call again.
                    result = await new DepositApi().DepositOrderTransferAsync(param);
                });
                // The operation log is written only on this direct path, so a transfer confirmed
                // through the fallback query below returns without one.
                await BaseService.AddSystemOperationLog(LogOperationType.订金转结, $"￥{param.TransferAmount}");
                return result;
            }
            catch (Exception ex)
            {
                LogUtil.Error("订金转结失败", ex);
                // 业务异常直接抛出
                if (ex is MessageException) throw new MessageException(ex.Message, ex);

                // The counter starts at 1 and gains one per query attempt, so a single failed
                // query logs 2 and three failed attempts log 4.
                int retryCount = 1;
                //查询转结是否成功（重试机制）
                try
                {
                    // The same policy instance is reused, so the query gets the same retry count
                    // and timeout as the transfer call.
                    await policy.ExecuteAsync(async () =>
                    {
                        retryCount++;
                        // The deposit order state from QueryDeposit becomes the result handed back
                        // to the caller.
                        result = await new DepositApi().QueryDeposit(param.DepositOrderId);
                    });
                }
                catch (Exception exRetry)
                {
                    LogUtil.Error($"订金转结 查询第{retryCount} 失败", exRetry);
                    // This is rethrown as a plain Exception rather than a MessageException, so a
                    // caller that catches only MessageException does not handle it.
                    throw new Exception(exRetry.Message, exRetry);
                }

                return result!;
            }
            finally
            {
                lockLocalConfig.Release();
            }
        }

        /// <summary>
        /// 订金单订单退款
        /// </summary>
        private async Task<DepositRefundResponseModel> DepositOrderRefundAsync(DepositOrderRefundParamModel param, PosBusinessPayRecordInfo recordInfo)
        {
            // The lock is taken here rather than in the public overload, so that overload's
            // booking update runs after Release.
            await lockLocalConfig.WaitAsync();
            DepositRefundResponseModel result = new DepositRefundResponseModel();
            try
            {
                // 只对 API 调用部分进行重试，带超时
                var policy = PolicyFactory.CreateRetryPolicy(maxRetry: 3, timeoutSeconds: 30,
                    shouldRetryOnException: null);

                await policy.ExecuteAsync(async () =>
                {
                    // IsOnlyRefund chooses between a plain refund and refund-and-transfer; the
                    // same flag chose the Method name when the record was saved.
                    result = param.IsOnlyRefund ? await new DepositApi().DepositOrderRefundAsync(param) :
                         await new DepositApi().DepositOrderRefundAndTransferAsync(param);
                });
                // The log type follows the same flag: 订金退款仅退款 for a plain refund, otherwise 订金转结.
                await BaseService.AddSystemOperationLog(param.IsOnlyRefund ? LogOperationType.订金退款仅退款 : LogOperationType.订金转结, $"￥{param.OperationAmount}");
            }
            finally
            {
                lockLocalConfig.Release();
            }

            return result;

        }


        ///  <summary>
        ///  订金绑定消费
        ///  </summary>
        ///  <param name="param"></param>
        /// <returns></returns>
        public async Task<DepositOrderResponseModel> DepositBindConsumption(DepositBindConsumptionParamModel param)
        {
            // This uses the same lock and fallback-query shape as DepositOrderTransferAsync, but
            // writes no operation log on either path.
            await lockLocalConfig.WaitAsync();
            var result = new DepositOrderResponseModel();
            // 只对 API 调用部分进行重试，带超时
            var policy = PolicyFactory.CreateRetryPolicy(maxRetry: 3, timeoutSeconds: 30,
                shouldRetryOnException: null);
            try
            {
                await policy.ExecuteAsync(async () =>
                {
                    // Any reply, null included, is accepted as the bind result.
                    result = await new DepositApi().DepositBindConsumption(param);
                });
            }
            catch (Exception ex)
            {
                LogUtil.Error("订金绑定消费单失败", ex);
                // 业务异常直接抛出
                if (ex is MessageException) throw new MessageException(ex.Message, ex);

                int retryCount = 1;
                //查询消费单是否成功（重试机制）
                try
                {
                    await policy.ExecuteAsync(async () =>
                    {
                        retryCount++;
                        // When the outcome is uncertain, the deposit order is re-read by
                        // DepositOrderId and its state is returned as the result.
                        result = await new DepositApi().QueryDeposit(param.DepositOrderId);
                    });
                }
                catch (Exception exRetry)
                {
                    LogUtil.Error($"订金绑定消费单 查询第{retryCount} 失败", exRetry);
                    throw new Exception(exRetry.Message, exRetry);
                }

                return result!;
            }
            finally
            {
                lockLocalConfig.Release();
            }
            // Reached only when the first bind call finished without an exception.
            return result!;
        }
        #region 更新流水表数据
        /// <summary>
        /// 保存付款记录到数据库
        /// </summary>
        /// <param name="method">Api方法名 </param>
        private async Task<PosBusinessPayRecordInfo> SaveBusinessPayRecord(BasePaymentParamModel param, string method, PayOperationType operationType)
        {
            try
            {
                var dbConnection = new CommonBusiness();
                dbConnection.GetDb();
                // BusinessId starts at 0 and is later replaced by UpdateSuccessfulRecordAsync with
                // the value from the API response.
                var recordInfo = new PosBusinessPayRecordInfo()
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
                };
                // When PaymentPatternType is 999, PaymentPatternId is stored as the account type;
                // otherwise the param's own PaymentAccountType is kept.
                recordInfo.PaymentAccountType = param.PaymentPatternType == 999 ? param.PaymentPatternId : param.PaymentAccountType;
                // In the pay and refund paths this runs before CheckMerchantCodeAndUpdate, so the
                // stored merchant code and the JSON Param hold the values from before that lookup
                // overwrote JhfMerchantCode.
                recordInfo.JhfMerchantCode = param.JhfMerchantCode;
                recordInfo.PayBarcode = param.BarCode;
                recordInfo.Method = method;
                recordInfo.Param = Newtonsoft.Json.JsonConvert.SerializeObject(param);
                recordInfo.BusinessDate = param.BusinessDate;
                recordInfo.HandoverId = param.HandoverId;
                recordInfo.CreatedOrg = ShopConfig.Instance.OrgId;
                recordInfo.StatusCode = 1;
                // Only the date part of local time is kept, so every record saved on one day
                // shares the same CreatedOn.
                recordInfo.CreatedOn = DateTime.Now.Date;
                // A null User throws here, and the catch below turns it into the same
                // MessageException as any other save failure.
                recordInfo.CreatedBy = ServiceContext.Current.User!.StaffId;

                await dbConnection.CreateAsync(recordInfo);

                return recordInfo;
            }
            catch (Exception ex)
            {
                LogUtil.Error("保存业务记录失败", ex);
                // Every save failure becomes a MessageException, so callers treat it as a business
                // error and show this message.
                throw new MessageException("无法保存业务记录，请稍后重试");
            }
        }
        /// <summary>
        /// 更新失败状态
        /// </summary>
        /// <param name="recordInfo"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private async Task UpdateFailedRecordAsync(PosBusinessPayRecordInfo recordInfo, string errorMessage)
        {
            try
            {
                recordInfo.ErrMsg = errorMessage;
                // IsSuccess 0 marks the failure, and the whole record is written back with this
                // ErrMsg.
                recordInfo.IsSuccess = 0;
                await new CommonBusiness().UpdateAsync(recordInfo);

            }
            catch (Exception ex)
            {
                // recordInfo?.Id keeps the log call itself from throwing when the record is null.
                LogUtil.Error($"更新失败状态时出错，记录ID: {recordInfo?.Id}", ex);
                // 不重新抛出异常，避免影响主流程
            }
        }

        /// <summary>
        /// 更新成功状态
        /// </summary>
        /// <param name="recordInfo"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private async Task UpdateSuccessfulRecordAsync(PosBusinessPayRecordInfo recordInfo, BasePaymentResponseModel result)
        {
            // Copies the server's BusinessId and BusinessNumber onto the local record and stores
            // the full response as JSON.
            recordInfo.BusinessId = result.BusinessId;
            recordInfo.BusinessNumber = result.BusinessNumber;
            recordInfo.IsSuccess = 1;
            recordInfo.Response = Newtonsoft.Json.JsonConvert.SerializeObject(result);
            // Unlike UpdateFailedRecordAsync, this method lets write errors reach the caller.
            await new CommonBusiness().UpdateAsync(recordInfo);
        }




        /// <summary>
        /// 订金单退款查询（带重试机制）
        /// </summary>
        /// <param name="refundTradeNo"></param>
        /// <returns></returns>
        public async Task<DepositRefundResponseModel> DepositOrderRefundSearchAsync(string refundTradeNo, CancellationTokenSource? cancelToken)
        {
            // Takes the first 订金支付单 record with this refund trade number that is not itself a 退款查询
            // record.
            var recordInfo = new CommonBusiness().QueryFirstOrDefault<PosBusinessPayRecordInfo>(x => x.BusinessType == (int)BusinessType.订金支付单
                                    && x.OperationType != (int)PayOperationType.退款查询
                                    && x.TradeNo == refundTradeNo);

            if (recordInfo == null)
                throw new MessageException("未找到支付流水！");

            // As in the payment search, a cancelled wait throws before the try, so the finally
            // never releases an unheld semaphore.
            await lockLocalConfig.WaitAsync(cancelToken?.Token ?? CancellationToken.None);
            try
            {
                // 2、创建查询请求对象
                var queryParam = await SaveBusinessPayRecord(new BasePaymentParamModel
                {
                    BusinessId = recordInfo.BusinessId,
                    BusinessType = (BusinessType)recordInfo.BusinessType,
                    TradeNo = refundTradeNo
                }, "Deposit.RefundSearch", PayOperationType.退款查询);

                // 3、执行查询
                var result = await ExecuteDepositRefundQuery(refundTradeNo, queryParam, cancelToken);
                await UpdateSuccessfulRecordAsync(queryParam, result);

                // On a confirmed refund both records are marked successful, the same as in the
                // payment search.
                await UpdateSuccessfulRecordAsync(recordInfo, result);
                return result;
            }
            catch (MessageException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogUtil.Error("订金单支付错误", ex);
                throw new MessageException("支付处理异常，请稍后重试");
            }
            finally
            {
                lockLocalConfig.Release();
            }
        }

        /// <summary>
        /// 订金退款查询方法逻辑
        /// </summary>
        /// <param name="refundTradeNo"></param>
        /// <returns></returns>
        private async Task<DepositRefundResponseModel> ExecuteDepositRefundQuery(string refundTradeNo, PosBusinessPayRecordInfo recordInfo, CancellationTokenSource? externalCancelToken = null)
        {
            // 提前创建，以便在最后访问
            DepositRefundResponseModel result = new DepositRefundResponseModel();

            // This allows 3 retries, fewer than the 10 the payment query uses.
            var policy = PolicyFactory.CreateRetryPolicy(maxRetry: 3, timeoutSeconds: 30,
               shouldRetryOnException: null);

            var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(externalCancelToken?.Token ?? CancellationToken.None);
            try
            {
                await policy.ExecuteAsync(async token =>
                {
                    // 检查传入的带超时的CancellationToken
                    token.ThrowIfCancellationRequested();

                    result = await new DepositApi().DepositRefundSearchAsync(refundTradeNo);
                    // Only PayStatus.退款成功 ends the polling; a null reply or any other status is
                    // retried.
                    if (result == null || result.PayStatus != PayStatus.退款成功)
                    {
                        throw new RetryableException($"查询结果未就绪或失败。状态: {result?.PayStatus}");
                    }
                }, linkedCts.Token); // 将超时控制交给 Polly
            }
            catch (OperationCanceledException ex) when (externalCancelToken?.IsCancellationRequested == true)
            {
                // This filtered catch must stay above the plain OperationCanceledException catch,
                // so that only a cancel from the caller's token is reported as a user cancel.
                recordInfo.ErrMsg = "用户取消操作";
                throw new MessageException("操作已取消", ex);
            }
            catch (OperationCanceledException ex)
            {
                recordInfo.ErrMsg = "查询超时或策略取消: " + ex.Message;
                throw new MessageException("查询超时，请稍后重试", ex);
            }
            catch (RetryableException ex)
            {
                recordInfo.ErrMsg = "退款查询失败，重试后无结果: " + ex.Message;
                // 表示重试后仍然没有返回结果（支付单未支成功）
                throw new MessageException($"退款结果查询失败，请稍后确认", ex);
            }
            catch (MessageException ex)
            {
                recordInfo.ErrMsg = "退款查询失败: " + ex.Message;
                throw new MessageException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                recordInfo.ErrMsg = "退款查询发生未知错误: " + ex.Message;
                // This rethrows the error unchanged, and DepositOrderRefundSearchAsync then logs
                // it and replaces it with its fixed message.
                throw;
            }
            finally
            {
                linkedCts?.Dispose();
            }
            return result!;
        }
        #endregion

        /// <summary>
        /// 支付前置检查
        /// </summary>
        /// <param name="param"></param>
        private void CheckMerchantCodeAndUpdate(BasePaymentParamModel param)
        {
            // Looks up the barcode-pay configuration for this account type and the requesting
            // terminal's device.
            var payService = BarcodePayService.GetForRestaurant((OnlinePaymentAccountType)param.PaymentAccountType, ServiceContext.Current.RequestTerminal.DeviceId);
            if (payService == null) throw new MessageException($"未配置支付信息");
            // Overwrites the caller's JhfMerchantCode, so the API call that follows uses the
            // currently configured merchant code.
            param.JhfMerchantCode = payService.JHFMerchantCode;
        }


        /// <summary>
        /// 更新订金单剩余金额
        /// </summary>
        /// <param name="bookingOrderId">预订单Id</param>
        public async Task UpdateBookingOrderAsync(long bookingOrderId, decimal operationAmount, PayOperationType type)
        {
            try
            {
                var dbParam = new CommonBusiness();
                dbParam.GetDb();
                var byIdAsync = await dbParam.GetByIdAsync<PosBookingOrderInfo>(bookingOrderId);
                // A missing booking order is only logged, and the payment or refund still counts
                // as done.
                if (byIdAsync == null)
                {
                    LogUtil.Error($"订金单支付回写预订单：{bookingOrderId}失败");
                    return;
                }

                // 消费 adds the amount and every other type subtracts it. For example, with 100
                // remaining, paying 30 gives 130 and refunding 30 gives 70.
                if (type == PayOperationType.消费)
                {
                    byIdAsync.DepositRemainAmount += operationAmount;
                }
                else
                {
                    byIdAsync.DepositRemainAmount -= operationAmount;
                }
                // Only the deposit_remain_amount column is written, so the other fields of the
                // loaded order stay as stored.
                await dbParam.UpdateAsync(byIdAsync, new[] { "deposit_remain_amount" });
            }
            catch (Exception exUpdate)
            {
                // Any failure is only logged, so the caller still reports the payment or refund
                // as done.
                LogUtil.Error(type == PayOperationType.消费
                    ? $"订金单支付回写预订单：{bookingOrderId}失败"
                    : $"订金单退款回写预订单：{bookingOrderId}失败", exUpdate);
            }
        }
    }
}
