/*
 * Handles buying, querying and refunding an equity card through the member API, and keeps a local
 * pay record for each operation. Each public method first writes a PosBusinessPayRecordInfo
 * through SaveBusinessRecord and then calls the member API inside a retry policy. It then updates
 * the record it works on with the answer, or with an error message before rethrowing. One static
 * semaphore makes all three public methods run one at a time, across every instance, and each
 * releases it in finally. Callers only ever see MessageException: ones already of that type pass
 * through, and anything else is logged and replaced by a generic retry message.
 */
using System;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Services;
using DALLALIN.RMS.Business.Services.BarcodePay;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.Handover;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using Newtonsoft.Json;
using Polly;
using DALLALIN.RMS.Business.Infrastructure;
using System.Threading;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Services
{
    public class BuyEquitiesCardService : BaseService
    {
        public BuyEquitiesCardService() : base() { }
        
        /// <summary>
        /// Static, so every instance shares this one permit. A purchase, query or refund waits
        /// until any other in progress has finished, including its retries and printing.
        /// </summary>
        private static readonly SemaphoreSlim lockLocalConfig = new SemaphoreSlim(1);
        
        public async Task<MemberBuyEquitiesCardResponse> OrderPayAsync(BuyEquitiesCardParamModel param)
        {
            // 使用信号量确保线程安全
            await lockLocalConfig.WaitAsync();
            // The finally below releases the permit on every exit path, including the early
            // configuration error.
            try
            {
                CommonBusiness dal = new CommonBusiness();
                
                // 如果是充值账户才需要配置支付配置（流程不一样）
                if (param.PaymentAccountType == (long)OnlinePaymentAccountType.WeChat || 
                    param.PaymentAccountType == (long)OnlinePaymentAccountType.Alipay || 
                    param.PaymentAccountType == (long)OnlinePaymentAccountType.UnionPay)
                {
                    // Only the three online account types look up recharge settings; any other
                    // type keeps whatever JhfMerchantCode the caller sent.
                    var localConfig = BarcodePayService.GetForRecharge((OnlinePaymentAccountType)param.PaymentAccountType);
                    if (localConfig == null)
                    {
                        throw new MessageException("未配置支付信息");
                    }
                    param.JhfMerchantCode = localConfig.JHFMerchantCode;//支付参数
                }

                // The Submit record is written before the member call, so a row exists even if the
                // call fails. If saving fails, SaveBusinessRecord throws MessageException and no
                // member call is made.
                var recordInfo = await SaveBusinessRecord(param, "Member.BuyEquitiesCard", PayOperationType.Submit);

                MemberBuyEquitiesCardResponse result = null;
                try
                {
                    // Only the member call is retried. Printing runs after the policy, so a print
                    // failure does not run the member call again.
                    var policy = PolicyFactory.CreateRetryPolicy(retryCount: 3, delayTime: 70);
                    result = new MemberBuyEquitiesCardResponse();
                    // Each attempt overwrites result and the record fields, so the record ends up
                    // holding the answer from the last attempt that ran.
                    await policy.ExecuteAsync(async () => 
                    {
                        result = await new MemberApi().BuyEquitiesCard(param);
                        recordInfo.BusinessId = result.OrderId;
                        recordInfo.BusinessNumber = result.VoucherNo;

                        recordInfo.IsSuccess = 1;
                        recordInfo.Response = JsonConvert.SerializeObject(result);
                    });

                    // This update runs only after the member call has completed inside the policy.
                    await dal.UpdateAsync(recordInfo);

                    //打印
                    // PrintEquityCardBuy logs and swallows its own errors, so a print failure does
                    // not fail the purchase.
                    var printService = new PrintService();
                    await printService.PrintEquityCardBuy(result);

                    return result;
                }
                catch (Exception ex)
                {
                    recordInfo.ErrMsg = "支付失败: " + ex.Message;
                    // A failure to store the error is only logged, so the caller gets the original
                    // failure rather than the update error.
                    try
                    {
                        await dal.UpdateAsync(recordInfo);
                    }
                    catch (Exception updateEx)
                    {
                        LogUtil.Error($"更新失败状态时出错，记录ID: {recordInfo.Id}", updateEx);
                    }
                    // Wrapping it in MessageException lets the outer catch pass it on unchanged.
                    throw new MessageException("支付失败: " + ex.Message, ex);
                }
            }
            catch (MessageException)
            {
                // User-facing messages keep their text: missing configuration, record-save failure
                // and the wrapped payment error.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is logged with its details, and the caller gets only a
                // generic retry message.
                LogUtil.Error("权益卡购买单支付错误", ex);
                throw new MessageException("支付处理异常，请稍后重试");
            }
            finally
            {
                lockLocalConfig.Release();
            }
        }
        
        /// <summary>
        /// Fetches the result of an earlier purchase by its trade number and writes that answer
        /// back onto the earlier record. cancelToken may be null, which means the operation is
        /// never cancelled.
        /// </summary>
        public async Task<MemberBuyEquitiesCardResponse> OrderPaySearchAsync(string tradeNo, CancellationTokenSource cancelToken)
        {
            await lockLocalConfig.WaitAsync();
            try
            {
                CommonBusiness dal = new CommonBusiness();
                // Query rows are excluded, so the rows this method writes itself are never picked
                // as the original; if several rows match, the first one is used.
                var recordInfo = dal.QueryFirstOrDefault<PosBusinessPayRecordInfo>(
                    x => x.BusinessType == (int)BusinessType.BuyEquitiesCard &&
                         x.OperationType != (int)PayOperationType.Query &&
                         x.TradeNo == tradeNo);
                if (recordInfo == null)
                {
                    throw new MessageException("未找到支付流水！");
                }

                // A separate Query record logs this lookup. Its return value is discarded and it
                // is never updated; the answer goes onto the original record found above.
                await SaveBusinessRecord(new BasePaymentParamModel
                {
                    BusinessId = recordInfo.BusinessId,
                    BusinessType = (BusinessType)recordInfo.BusinessType,
                    TradeNo = tradeNo
                }, "Member.QueryBuyEquitiesCard", PayOperationType.Query);

                MemberBuyEquitiesCardResponse result = null;
                try
                {
                    var policy = PolicyFactory.CreateRetryPolicy(retryCount: 3, delayTime: 30);
                    result = new MemberBuyEquitiesCardResponse();
                    await policy.ExecuteAsync(async (token) => 
                    {
                        // Cancellation is checked only at the start of each attempt, so a cancel
                        // takes effect before the next API call, not during one.
                        if (cancelToken?.IsCancellationRequested ?? false)
                        {
                            throw new OperationCanceledException("用户取消操作", cancelToken.Token);
                        }
                        result = await new MemberApi().QueryBuyEquitiesCard(tradeNo);
                        if (result == null)
                        {
                            // An empty answer is turned into an exception, so it counts as a
                            // failed attempt for the retry policy.
                            throw new Exception("无查询结果,再次重试");
                        }
                        recordInfo.BusinessId = result.OrderId;
                        recordInfo.BusinessNumber = result.VoucherNo;

                        recordInfo.IsSuccess = 1;
                        recordInfo.Response = JsonConvert.SerializeObject(result);
                        // This token is the CancellationToken.None passed to ExecuteAsync, so this
                        // never throws; user cancellation arrives only through the check above.
                        token.ThrowIfCancellationRequested();
                    }, CancellationToken.None);

                    await dal.UpdateAsync(recordInfo);
                    
                    return result;
                }
                catch (OperationCanceledException)
                {
                    // A cancelled query marks the original record as failed (IsSuccess 0) and
                    // stores the cancel reason.
                    await UpdateRecordStatusAsync(dal, recordInfo, "用户取消操作");
                    throw new MessageException("操作已取消");
                }
                catch (Exception ex)
                {
                    await UpdateRecordStatusAsync(dal, recordInfo, "支付失败: " + ex.Message);
                    throw new MessageException("支付失败: " + ex.Message, ex);
                }
            }
            catch (MessageException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogUtil.Error("权益卡购买单支付错误", ex);
                throw new MessageException("支付处理异常，请稍后重试");
            }
            finally
            {
                lockLocalConfig.Release();
            }
        }
        
        /// <summary>
        /// Marks a record with a message and a success flag, which defaults to 0 (failure). Update
        /// errors are logged and swallowed so that the caller's own exception is the one that
        /// surfaces.
        /// </summary>
        private async Task UpdateRecordStatusAsync(CommonBusiness dal, PosBusinessPayRecordInfo recordInfo, string message, int isSuccess = 0)
        {
            try
            {
                recordInfo.ErrMsg = message;
                recordInfo.IsSuccess = isSuccess;
                await dal.UpdateAsync(recordInfo);
            }
            catch (Exception ex)
            {
                LogUtil.Error($"更新记录状态失败，记录ID: {recordInfo.Id}", ex);
            }
        }

        /// <summary>
        /// Builds and inserts the pay record that each public method starts with, and returns it so
        /// the caller can fill in the member API answer later.
        /// </summary>
        private async Task<PosBusinessPayRecordInfo> SaveBusinessRecord(BasePaymentParamModel param, string method, PayOperationType operationType)
        {
            try
            {
                CommonBusiness dal = new CommonBusiness();
                dal.GetDb();
                // BusinessType is always BuyEquitiesCard, whatever the param says. BusinessId
                // starts at 0 until the member answer supplies the order id.
                var recordInfo = new PosBusinessPayRecordInfo()
                {
                    Id = SnowFlakeUtil.GetId(),
                    TradeNo = param.TradeNo,
                    BusinessType = (int)BusinessType.BuyEquitiesCard,
                    BusinessId = 0,
                    OperationType = (int)operationType,
                    OperationAmount = param.OperationAmount,
                    PaymentPatternId = param.PaymentPatternId,
                    PaymentPatternName = param.PaymentPatternName,
                    PaymentPatternType = param.PaymentPatternType
                };

                // For example, pattern type 999 with pattern id 12 stores 12 as the account type;
                // any other pattern type stores param.PaymentAccountType.
                recordInfo.PaymentAccountType = param.PaymentPatternType == 999 ? param.PaymentPatternId : param.PaymentAccountType;
                recordInfo.JhfMerchantCode = param.JhfMerchantCode;
                recordInfo.PayBarcode = param.BarCode;
                recordInfo.Method = method;
                // The whole request is kept as JSON, so the record shows exactly what was sent.
                recordInfo.Param = JsonConvert.SerializeObject(param);
                recordInfo.BusinessDate = param.BusinessDate;
                recordInfo.HandoverId = param.HandoverId;
                recordInfo.CreatedOrg = ShopConfig.Instance.OrgId;
                recordInfo.StatusCode = 1;
                // Only the date is kept; the time of day is set to midnight.
                recordInfo.CreatedOn = DateTime.Now.Date;
                recordInfo.CreatedBy = ServiceContext.Current.User.StaffId;

                await dal.CreateAsync(recordInfo);
                return recordInfo;
            }
            catch (Exception ex)
            {
                LogUtil.Error("保存业务记录失败", ex);
                // All save errors become this one user message, and the caller's outer catch
                // passes it through unchanged.
                throw new MessageException("无法保存业务记录，请稍后重试");
            }
        }
        
        /// <summary>
        /// 权益卡退款
        /// </summary>
        public async Task<MemberBuyEquitiesCardResponse> OrderRefundAsync(RevokeEquitiesCardParamModel param)
        {
            // 使用信号量确保线程安全
            await lockLocalConfig.WaitAsync();
            try
            {
                CommonBusiness dal = new CommonBusiness();
                
                // A new trade number is made for every refund and replaces any value the caller
                // set. For example, a type value of 3, shop code A01 and id 1001 give 3A011001.
                param.TradeNo = $"{(int)BusinessType.BuyEquitiesCard}{ShopConfig.Instance.ShopCode}{SnowFlakeUtil.GetId()}";
                param.TerminalType = ServiceContext.Current.RequestTerminal.TerminalType;
                param.TerminalId = ServiceContext.Current.RequestTerminal.DeviceId;
                param.BusinessDate = DataCache.Instance.CurrentBusinessDate;
                // This is awaited while the semaphore is held, so a slow handover lookup delays
                // every other operation.
                param.HandoverId = await HandoverService.GetCurrentHandoverIdAsync();
                
                param.BusinessType = BusinessType.BuyEquitiesCard;
                param.OperationAmount = param.OperationAmount;

                var operationType = PayOperationType.Refund;
                var method = "Member.RevokeEquitiesCard";

                // The Refund record is saved before the revoke call, just like the Submit record
                // for a purchase.
                PosBusinessPayRecordInfo recordInfo = await SaveBusinessRecord(param, method, operationType);

                MemberBuyEquitiesCardResponse result = null;
                try
                {
                    var policy = PolicyFactory.CreateRetryPolicy(retryCount: 3, delayTime: 70);
                    result = new MemberBuyEquitiesCardResponse();
                    // Each retry replaces result and the record fields with the latest revoke
                    // answer.
                    await policy.ExecuteAsync(async () => 
                    {
                        result = await new MemberApi().RevokeEquitiesCard(param);
                        recordInfo.BusinessId = result.OrderId;
                        recordInfo.BusinessNumber = result.VoucherNo;

                        recordInfo.IsSuccess = 1;
                        recordInfo.Response = JsonConvert.SerializeObject(result);
                    });

                    await dal.UpdateAsync(recordInfo);

                    // 打印退款凭证
                    var printService = new PrintService();
                    // The refund receipt is printed with the same print routine as a purchase,
                    // which logs and swallows its own errors, so a print failure does not retry
                    // the revoke call.
                    await printService.PrintEquityCardBuy(result);

                    return result;
                }
                catch (Exception ex)
                {
                    recordInfo.ErrMsg = "支付失败: " + ex.Message;
                    try
                    {
                        // As with purchase, a failure to store the error is logged and does not
                        // replace the original failure.
                        await dal.UpdateAsync(recordInfo);
                    }
                    catch (Exception updateEx)
                    {
                        LogUtil.Error($"更新失败状态时出错，记录ID: {recordInfo.Id}", updateEx);
                    }
                    // This is thrown as MessageException, so the outer catch rethrows it
                    // unchanged.
                    throw new MessageException("支付失败: " + ex.Message, ex);
                }
            }
            catch (MessageException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Unexpected errors, such as a failed handover lookup, are logged and replaced
                // with the generic retry message.
                LogUtil.Error("权益卡购买单支付错误", ex);
                throw new MessageException("支付处理异常，请稍后重试");
            }
            finally
            {
                lockLocalConfig.Release();
            }
        }
    }
}
