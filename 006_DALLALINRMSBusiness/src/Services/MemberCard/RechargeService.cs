/*
 * Runs member-card recharge, recharge query, recharge revoke and card-sale-with-recharge requests
 * against the member API, and keeps a pay record (business type 400) for each one. Each public
 * operation holds one static semaphore for its whole run. It writes a pay record through
 * CreateBusinessRecordAsync and calls MemberApi, through a retry policy in three of the four
 * operations. It then copies the response into the record, saves it, and prints a receipt where
 * one is needed. A failure adds an error message to the record and reaches the caller as a
 * MessageException. Any other exception is logged and replaced with a generic MessageException.
 */
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.BarcodePay;
using DALLALIN.RMS.Business.Services.Handover;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using System.Threading;

namespace DALLALIN.RMS.Business.Services.MemberCard;

/// <summary>
/// 会员充值服务类
/// </summary>
public class RechargeService : BaseService
{
    /// <summary>
    /// Static with a count of 1, so every instance shares it and only one of the four public
    /// operations runs at a time. It is not reentrant: a public method that called another one
    /// while holding it would wait forever.
    /// </summary>
    private static readonly SemaphoreSlim lockLocalConfig = new SemaphoreSlim(1);

    /// <summary>
    /// 充值单支付
    /// </summary>
    /// <param name="param">充值请求参数</param>
    /// <returns>充值支付结果</returns>
    /// <exception cref="MessageException">无法保存业务记录时抛出异常</exception>
    public async Task<MemberCardRechargeResponse> OrderPayAsync(MemberRechargeParamModel param)
    {
        // Acquired before the try, so the finally releases it only after it was actually taken.
        await lockLocalConfig.WaitAsync();
        try
        {
            var dal = new CommonBusiness();

            // Only account types 61, 62 and 63 take the merchant code from the barcode pay
            // configuration. Any other type keeps whatever JhfMerchantCode the caller supplied.
            if (param.PaymentAccountType is 61 or 62 or 63)
            {
                var payService = BarcodePayService.GetForRecharge(
                            (OnlinePaymentAccountType)param.PaymentAccountType);

                // No record exists yet at this point, so nothing is saved. The outer
                // MessageException handler passes this message to the caller unchanged.
                if (payService == null)
                    throw new MessageException("未配置支付信息");

                param.JhfMerchantCode = payService.JHFMerchantCode;
            }

            // The record is written before the API call. If saving fails,
            // CreateBusinessRecordAsync throws a MessageException, the API is never called and the
            // exception reaches the caller as it is.
            var recordInfo = await CreateBusinessRecordAsync(param, "Member.Recharge", PayOperationType.Pay)
               ;

            MemberCardRechargeResponse result = null;

            //执行支付请求
            try
            {
                // Retry behaviour comes entirely from PolicyFactory. Each attempt below assigns
                // result and the record fields again, so only the last attempt's values are kept.
                var policy = PolicyFactory.CreateRetryPolicy();
                result = new MemberCardRechargeResponse();
                // Only the API call is retried. Printing runs after the policy, so a print failure
                // does not call Recharge again.
                await policy.ExecuteAsync(async () =>
                {
                    // The record fields are set only after this call returns, so an attempt that
                    // throws leaves them as the previous attempt left them.
                    result = await new MemberApi().Recharge(param);

                    recordInfo.BusinessId = result.OrderId;
                    recordInfo.BusinessNumber = result.VoucherNo;
                    recordInfo.IsSuccess = 1;
                    recordInfo.Response = Newtonsoft.Json.JsonConvert.SerializeObject(result);
                });

                await dal.UpdateAsync(recordInfo);

                //打印
                await PrintMemberRechargeAsync(result, $"充值打印失败，记录ID: {recordInfo.Id}");

                return result;
            }
            catch (Exception ex)
            {
                //失败的状态更新
                try
                {
                    // IsSuccess is not reset here. If saving failed after the fields were set,
                    // the record keeps IsSuccess = 1 together with ErrMsg.
                    recordInfo.ErrMsg = $"支付失败: {ex.Message}"; ;
                    await dal.UpdateAsync(recordInfo);
                }
                catch (Exception updateEx)
                {
                    // The update error is only logged, so the exception thrown to the caller is
                    // always the payment error, not the save error.
                    LogUtil.Error($"更新失败状态时出错，记录ID: {recordInfo.Id}", updateEx);
                }

                // Because this is a MessageException, the outer handler rethrows it with this
                // message and does not replace it with the generic one.
                throw new MessageException($"支付失败: {ex.Message}", ex);
            }          
        }       
        catch (MessageException)
        {
            // Keeps caller-facing messages: errors from configuration, record creation and the
            // payment handlers arrive here already worded.
            throw;
        }
        catch (Exception ex)
        {
            // Reached only by exceptions that are not MessageException and escape the inner
            // handlers. The caller sees only the generic text, and the details go only to the log.
            LogUtil.Error("充值单支付错误", ex);
            throw new MessageException("支付处理异常，请稍后重试");
        }
        finally
        {
            // Runs on every exit after the wait succeeded, including the return path and every
            // throw.
            lockLocalConfig.Release();
        }
    }

    /// <summary>
    /// 主扫支付查询
    /// </summary>
    /// <param name="tradeNo">交易流水号</param>
    /// <param name="cancelToken">用于取消操作的令牌源</param>
    /// <returns>预付款支付响应信息</returns>
    /// <exception cref="MessageException">未找到支付流水时抛出异常</exception>
    public async Task<MemberCardRechargeResponse> OrderPaySearchAsync(string tradeNo, CancellationTokenSource? cancelToken)
    {
        await lockLocalConfig.WaitAsync();
        try
        {
            //查询支付停止状态
            var dal = new CommonBusiness();

            // Finds the original record by trade number and leaves out Query records. Each search
            // below writes a Query record with the same TradeNo, and those earlier searches must
            // not match.
            var recordInfo = dal.QueryFirstOrDefault<PosBusinessPayRecordInfo>(x =>
                x.BusinessType == 400 &&
                    x.OperationType != (int)PayOperationType.Query &&
                    x.TradeNo == tradeNo);

            if (recordInfo == null)
            {
                throw new MessageException("未找到支付流水！");
            }


            // The stored 400 is cast back to BusinessType. Amount, payment pattern and handover
            // fields keep their defaults in the Query record.
            var paramInfo = new BasePaymentParamModel()
            {
                BusinessId = recordInfo.BusinessId,
                BusinessType = (BusinessType)recordInfo.BusinessType,
                TradeNo = tradeNo
            };
            // The returned Query record is not kept. All later updates go to the original
            // recordInfo, so the outcome of the search is stored on the original pay record.
            await CreateBusinessRecordAsync(paramInfo, "Deposit.PaySearch", PayOperationType.Query);

            MemberCardRechargeResponse result = null;

            try
            {
                var policy = PolicyFactory.CreateRetryPolicy();
                result = new MemberCardRechargeResponse();
                // Cancellation is checked through the caller's token source at the start of each
                // attempt. CancellationToken.None is the only token given to the policy.
                await policy.ExecuteAsync(async (cancellationToken) =>
                {
                    //有操作取消
                    if (cancelToken?.IsCancellationRequested ?? false)
                    {
                        // If this exception leaves the policy, the OperationCanceledException
                        // handler below marks the record with the cancel message.
                        throw new OperationCanceledException("用户取消操作", cancelToken.Token);
                    }

                    //执行支付请求
                    result = await new MemberApi().RechargeQuery(tradeNo);
                    // A null response becomes an exception so the policy counts it as a failed
                    // attempt. If the attempts run out, the general handler saves the message and
                    // rethrows it.
                    if (result is null)
                        throw new Exception("无查询结果,再次重试");

                    // Only a non-null response reaches here. The original pay record then takes
                    // the order id, voucher number and IsSuccess = 1.
                    recordInfo.BusinessId = result.OrderId;
                    recordInfo.BusinessNumber = result.VoucherNo;
                    recordInfo.IsSuccess = 1;
                    recordInfo.Response = Newtonsoft.Json.JsonConvert.SerializeObject(result);
                    cancellationToken.ThrowIfCancellationRequested();

                }, CancellationToken.None);

                await dal.UpdateAsync(recordInfo);

                return result;
            }
            catch (OperationCanceledException)
            {
                // UpdateRecordStatusAsync sets IsSuccess to 0 and swallows save errors. The caller
                // then always gets the cancel message.
                await UpdateRecordStatusAsync(dal, recordInfo, "用户取消操作");
                throw new MessageException($"操作已取消");
            }
            catch (Exception ex)
            {
                //失败的状态更新
                await UpdateRecordStatusAsync(dal, recordInfo, $"支付失败: {ex.Message}");
                throw new MessageException($"支付失败: {ex.Message}", ex);
            }
        }
        catch (MessageException)
        {
            throw;
        }
        catch (Exception ex)
        {
            LogUtil.Error("充值单支付错误", ex);
            throw new MessageException("支付处理异常，请稍后重试");
        }
        finally
        {
            lockLocalConfig.Release();
        }
    }

    /// <summary>
    /// 退单支付
    /// </summary>
    /// <param name="param">退单参数</param>
    /// <returns>退货支付结果</returns>
    /// <exception cref="MessageException">无法保存业务记录时抛出异常</exception>
    public async Task<MemberCardRechargeResponse> OrderRefundAsync(RevokeCardRechargeParam param)
    {
        await lockLocalConfig.WaitAsync();
        try
        {
            var dal = new CommonBusiness();

            #region 退单

            //退单支付
            {
                // A new trade number is built as "400", then the shop code, then a snowflake id.
                // For example, shop code S01 and id 123 give "400S01123".
                param.TradeNo = $"{400}{ShopConfig.Instance.ShopCode}{SnowFlakeUtil.GetId()}";
                // Terminal, business date and handover come from the current context and overwrite
                // any values the caller set.
                param.TerminalType = ServiceContext.Current.RequestTerminal.TerminalType;
                param.TerminalId = ServiceContext.Current.RequestTerminal.DeviceId;
                param.BusinessDate = DataCache.Instance.CurrentBusinessDate;
                param.HandoverId = await HandoverService.GetCurrentHandoverIdAsync();

                param.BusinessType = BusinessType.MemberRecharge;
                // The record's OperationAmount comes from this assignment, so the revoke is
                // recorded with the refund amount.
                param.OperationAmount = param.RefundAmount;
                string method = "Member.RevokeRecharge";
                // Saved as a Rollback record. A later OrderPaySearchAsync lookup by this trade
                // number can therefore match it, because it excludes only Query records.
                var recordInfo = await CreateBusinessRecordAsync(param, method, PayOperationType.Rollback)
                   ;

                MemberCardRechargeResponse result = null;

                //执行支付请求
                try
                {
                    var policy = PolicyFactory.CreateRetryPolicy();
                    result = new MemberCardRechargeResponse();
                    // As in OrderPayAsync, printing runs after the policy, so a print failure
                    // does not call the revoke API again.
                    await policy.ExecuteAsync(async () =>
                    {
                        result = await new MemberApi().RevokeRecharge(param);

                        recordInfo.BusinessId = result.OrderId;
                        // For a revoke, the business number comes from RefundVoucherNo and not
                        // from VoucherNo.
                        recordInfo.BusinessNumber = result.RefundVoucherNo;
                        recordInfo.IsSuccess = 1;
                        recordInfo.Response = Newtonsoft.Json.JsonConvert.SerializeObject(result);
                    });

                    await dal.UpdateAsync(recordInfo);

                    //打印
                    await PrintMemberRechargeAsync(result, $"退单打印失败，记录ID: {recordInfo.Id}");

                    return result;
                }
                catch (Exception ex)
                {
                    //失败的状态更新
                    try
                    {
                        // As in OrderPayAsync, IsSuccess is not reset here, and a failed save is
                        // logged and not rethrown.
                        recordInfo.ErrMsg = $"支付失败: {ex.Message}"; ;
                        await dal.UpdateAsync(recordInfo);
                    }
                    catch (Exception updateEx)
                    {
                        LogUtil.Error($"更新失败状态时出错，记录ID: {recordInfo.Id}", updateEx);
                    }

                    throw new MessageException($"支付失败: {ex.Message}", ex);
                }
            }

            #endregion
        }
        catch (MessageException)
        {
            throw;
        }
        catch (Exception ex)
        {
            LogUtil.Error("充值单支付错误", ex);
            throw new MessageException("支付处理异常，请稍后重试");
        }
        finally
        {
            lockLocalConfig.Release();
        }
    }

    /// <summary>
    /// 保存业务记录
    /// </summary>
    /// <param name="param">支付参数</param>
    /// <param name="method">接口方法名</param>
    /// <param name="operationType">操作类型</param>
    /// <returns>业务记录</returns>
    /// <exception cref="MessageException">无法保存业务记录时抛出异常</exception>
    private async Task<PosBusinessPayRecordInfo> CreateBusinessRecordAsync(BasePaymentParamModel param, string method, PayOperationType operationType)
    {
        try
        {
            // Uses its own CommonBusiness instance, separate from the one the caller later uses to
            // update the record.
            var dal = new CommonBusiness();
            dal.GetDb();

            // BusinessType is always 400, whatever param.BusinessType holds. When
            // PaymentPatternType is 999, PaymentAccountType takes PaymentPatternId: type 999 with
            // id 5 stores 5. CreatedOn keeps only the date. Param stores the whole request as
            // JSON.
            var record = new PosBusinessPayRecordInfo()
            {
                Id = SnowFlakeUtil.GetId(),
                TradeNo = param.TradeNo,
                BusinessType = 400,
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

            await dal.CreateAsync(record);

            return record;
        }
        catch (Exception ex)
        {
            // Any failure here becomes one generic MessageException, including a failed
            // serialisation, a missing user context or a failed insert. Callers then stop before
            // calling the API.
            LogUtil.Error("保存业务记录失败", ex);
            throw new MessageException("无法保存业务记录，请稍后重试");
        }
    }

    /// <summary>
    /// 更新业务记录状态
    /// </summary>
    /// <param name="dal">数据访问对象</param>
    /// <param name="record">业务记录</param>
    /// <param name="message">错误信息</param>
    /// <param name="isSuccess">是否成功</param>
    private async Task UpdateRecordStatusAsync(CommonBusiness dal, PosBusinessPayRecordInfo record, string message, int isSuccess = 0)
    {
        try
        {
            // isSuccess defaults to 0, and both callers leave it at that, so the record is always
            // marked failed.
            record.ErrMsg = message;
            record.IsSuccess = isSuccess;
            await dal.UpdateAsync(record);
        }
        catch (Exception ex)
        {
            // Errors are swallowed so that the caller's own exception, thrown right after, is the
            // one that reaches the user.
            LogUtil.Error($"更新记录状态失败，记录ID: {record.Id}", ex);
        }
    }

    /// <summary>
    /// 打印充值小票
    /// </summary>
    /// <param name="result">充值结果</param>
    /// <param name="failureLog">打印失败时记录的日志文本</param>
    private static async Task PrintMemberRechargeAsync(MemberCardRechargeResponse result, string failureLog)
    {
        // Print failures are logged and swallowed, so the saved record and the result stand.
        try
        {
            // A new PrintService is created for each receipt.
            var printService = new PrintService();
            await printService.PrintMemberRecharge(result);
        }
        catch (Exception printEx)
        {
            LogUtil.Error(failureLog, printEx);
        }
    }

    #region 卡销售全场满送并充值
    /// <summary>
    /// 卡销售全场满送并充值
    /// </summary>
    /// <param name="param">充值请求参数</param>
    /// <returns>充值支付结果</returns>
    /// <exception cref="MessageException">无法保存业务记录时抛出异常</exception>
    public async Task<MemberCardRechargeResponse> PhysicalCardSaleAndRecahrgeAsync(MemberRechargeParamModel param)
    {
        await lockLocalConfig.WaitAsync();
        try
        {
            var dal = new CommonBusiness();

            // Uses the same merchant-code rule as OrderPayAsync for account types 61 to 63.
            if (param.PaymentAccountType is 61 or 62 or 63)
            {
                var payService = BarcodePayService.GetForRecharge(
                            (OnlinePaymentAccountType)param.PaymentAccountType);

                if (payService == null)
                    throw new MessageException("未配置支付信息");

                param.JhfMerchantCode = payService.JHFMerchantCode;
            }

            // Logged under its own method name but saved as a Pay record of business type 400, the
            // same as an ordinary recharge.
            var recordInfo = await CreateBusinessRecordAsync(param, "Member.PhysicalCardSaleAndRecahrge", PayOperationType.Pay)
               ;

            MemberCardRechargeResponse result = null;

            //执行支付请求
            try
            {
                //执行卡销售全场满送充值接口
                result=await new MemberApi().PhysicalCardSaleAndRecahrgeAsync(param);
                  
                // Unlike recharge and revoke, the API call above runs once, without the retry
                // policy. These fields are set only if it returns.
                recordInfo.BusinessId = result.OrderId;
                recordInfo.BusinessNumber = result.VoucherNo;
                recordInfo.IsSuccess = 1;
                recordInfo.Response = Newtonsoft.Json.JsonConvert.SerializeObject(result);

                // The record is saved before printing, so a print failure still leaves the sale
                // recorded as successful. A print failure is logged and the result is returned.
                await dal.UpdateAsync(recordInfo);

                await PrintMemberRechargeAsync(result, $"卡销售打印失败，记录ID: {recordInfo.Id}");

                return result;
            }
            catch (Exception ex)
            {
                //失败的状态更新
                try
                {
                    // Records the error text but leaves IsSuccess as it was. If the API call had
                    // already succeeded and only the save failed, the record keeps IsSuccess = 1.
                    recordInfo.ErrMsg = $"支付失败: {ex.Message}"; ;
                    await dal.UpdateAsync(recordInfo);
                }
                catch (Exception updateEx)
                {
                    LogUtil.Error($"更新失败状态时出错，记录ID: {recordInfo.Id}", updateEx);
                }

                // Wrapped as a MessageException, so the outer handler rethrows it unchanged
                // instead of the generic message.
                throw new MessageException($"支付失败: {ex.Message}", ex);
            }
        }
        catch (MessageException)
        {
            throw;
        }
        catch (Exception ex)
        {
            LogUtil.Error("充值单支付错误", ex);
            throw new MessageException("支付处理异常，请稍后重试");
        }
        finally
        {
            lockLocalConfig.Release();
        }
    }
    #endregion
}
