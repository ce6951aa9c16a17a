/*
 * Records and performs member card balance and score changes. Each public method takes a
 * process-wide semaphore, writes a pending pay record through SaveRecordAsync, calls the member
 * API inside a retry policy, and then updates the same record with the outcome. Failures from the
 * API call are written into the record's error message and rethrown as MessageException. Any other
 * exception that is not a MessageException is logged and replaced with a generic retry message.
 * The record is created before the API call, so every attempt, successful or not, leaves a stored
 * row.
 */
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using Polly.Wrap;
using Newtonsoft.Json;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// Holds no instance state, and all coordination goes through the static semaphore, so separate
    /// instances still run one at a time.
    /// </summary>
    public class BalanceChangeService : BaseService
    {
        /// <summary>
        /// The semaphore is static with an initial count of 1, so at most one balance or score
        /// change runs at a time across all instances in the process. Both public methods share it.
        /// </summary>
        private static readonly SemaphoreSlim lockLocalConfig = new(1);
        public BalanceChangeService()
        {

        }

        /// <summary>
        /// 储值余额变更
        /// </summary>
        /// <param name="isStored">操作类型 ture-储值操作 false-消值操作</param>
        /// <param name="param">储值请求参数</param>
        /// <returns></returns>
        public async Task<MemberBalanceChangeResponse> BalanceChangeAsync(bool isStored, MemberCardBalanceChangeParamModel param)
        {
            // Acquired outside the try, so the finally below releases only a semaphore that was
            // actually taken.
            await lockLocalConfig.WaitAsync(); // 获取信号量，等待其他并发请求完成
            try
            {
                var dBusiness = new CommonBusiness();

                var method = isStored ? "Member.CardBalanceStored" : "Member.CardBalanceDeduct";
                // Saves the record with status Created and BusinessId 0 before any remote call. If
                // saving fails, SaveRecordAsync already throws a MessageException, which the outer
                // handler passes through unchanged.
                PosBusinessPayRecordInfo recordInfo = await this.SaveRecordAsync(param, method, PayOperationType.BalanceChange);
                try
                {
                    var policy = PolicyFactory.CreateRetryPolicy(3, 70);
                    var result = new MemberBalanceChangeResponse();
                    // Each retry attempt overwrites result. The record fields below are set only
                    // after a call returns without throwing, so if every attempt fails the record
                    // keeps BusinessId 0 and no Response.
                    await policy.ExecuteAsync(async () =>
                    {
                        if (isStored)
                        {
                            result = await new MemberApi().CardBalanceStored(param);
                        }
                        else
                        {
                            result = await new MemberApi().CardBalanceDeduct(param);
                        }

                        recordInfo.BusinessId = result.RecordId;
                        recordInfo.BusinessNumber = result.VoucherNo;
                        recordInfo.IsSuccess = 1;
                        recordInfo.Response = JsonConvert.SerializeObject(result);
                    });

                    // Writes the success fields. An exception here is caught by the handler below
                    // in the same way as an API failure.
                    await dBusiness.UpdateAsync(recordInfo);
                    return result;
                }
                catch (Exception ex)
                {
                    // 更新记录为失败
                    try
                    {
                        // The original message is kept both in the record and in the rethrown
                        // exception, whose inner exception is the original one.
                        recordInfo.ErrMsg = "变更失败: " + ex.Message;
                        await dBusiness.UpdateAsync(recordInfo);
                    }
                    catch (Exception updateEx)
                    {
                        // A failure to update the record is only logged, so the original error
                        // reaches the caller instead of the update error.
                        LogUtil.Error($"更新失败状态时出错，记录ID: {recordInfo.Id}", updateEx);
                    }

                    throw new MessageException($"变更失败: {ex.Message}", ex);
                }
                finally
                {
                    dBusiness = null; // 显式释放资源
                }
            }
            catch (MessageException)
            {
                // 重新抛出已知异常
                throw;
            }
            catch (Exception ex)
            {
                // Reached for exceptions that are not MessageException, such as one thrown while
                // constructing CommonBusiness. The cause is logged, and the caller gets a generic
                // message without the inner exception.
                LogUtil.Error("变更记录变更错误", ex);
                throw new MessageException("变更处理异常，请稍后重试");
            }
            finally
            {
                // Runs on every path after WaitAsync returns, including rethrows, so a failed
                // change never leaves the next caller blocked.
                lockLocalConfig.Release(); // 释放信号量
            }
        }

        /// <summary>
        /// 保存记录
        /// </summary>
        /// <param name="e"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        private async Task<PosBusinessPayRecordInfo> SaveRecordAsync(BasePaymentParamModel e, string method, PayOperationType operationType)
        {
            // Any failure while building or inserting the record is logged and turned into a
            // MessageException, which both public methods rethrow unchanged.
            try
            {
                var d = new CommonBusiness();
                d.GetDb();

                var recordInfo = new PosBusinessPayRecordInfo()
                {
                    Id = SnowFlakeUtil.GetId(),
                    TradeNo = e.TradeNo,
                    BusinessType = (int)ApiBusinessType.Read,
                    BusinessId = 0,
                    OperationType = (int)operationType,
                    OperationAmount = e.OperationAmount,

                    PaymentPatternId = e.PaymentPatternId,
                    PaymentPatternName = e.PaymentPatternName,
                    PaymentPatternType = e.PaymentPatternType,
                };

                // For the OtherPay pattern type, the pattern id is stored as the account type. For
                // example, a parameter with type OtherPay and PaymentPatternId 7 gets
                // PaymentAccountType 7, while any other type copies e.PaymentAccountType.
                recordInfo.PaymentAccountType = e.PaymentPatternType == (int)PaymentOptions.OtherPay ? e.PaymentPatternId : e.PaymentAccountType;
                recordInfo.JhfMerchantCode = e.JhfMerchantCode;
                recordInfo.PayBarcode = e.BarCode;

                recordInfo.Method = method;
                // The whole request is serialized, so the record holds the exact parameter object
                // that is later passed to the member API.
                recordInfo.Param = JsonConvert.SerializeObject(e);

                recordInfo.BusinessDate = e.BusinessDate;
                recordInfo.HandoverId = e.HandoverId;

                recordInfo.CreatedOrg  = ShopConfig.Instance.OrgId;
                recordInfo.StatusCode = (int)TradeStatus.Created;
                // Date keeps only the calendar day, so the stored time part is midnight.
                recordInfo.CreatedOn = DateTime.Now.Date;
                recordInfo.CreatedBy = ServiceContext.Current.User.StaffId;

                // The returned instance is the one that callers fill in and pass to UpdateAsync
                // afterwards.
                await d.CreateAsync(recordInfo);
                return recordInfo;
            }
            catch (Exception x)
            {
                LogUtil.Error("保存业务记录失败", x);
                throw new MessageException($"无法保存业务记录，请稍后重试");
            }
        }

        /// <summary>
        /// 储值积分变更
        /// </summary>
        /// <param name="isStored">操作类型 ture-储值操作 false-消值操作</param>
        /// <param name="param">储值请求参数</param>
        /// <returns></returns>
        public async Task<MemberBalanceChangeResponse> ScoreChangeAsync(bool isStored, MemberCardScoreChangeParamModel param)
        {
            // Uses the same semaphore as BalanceChangeAsync, so score and balance changes also
            // wait for each other.
            await lockLocalConfig.WaitAsync(); // 获取信号量，等待其他并发请求完成
            try
            {
                var dBusiness = new CommonBusiness();

                // Apart from these method names and the score API calls, the flow matches
                // BalanceChangeAsync, including the operation type passed to SaveRecordAsync.
                var method = isStored ? "Member.CardScoreStored" : "Member.CardScoreDeduct";
                PosBusinessPayRecordInfo recordInfo = await this.SaveRecordAsync(param, method, PayOperationType.BalanceChange);
                try
                {
                    var policy = PolicyFactory.CreateRetryPolicy(3, 70);
                    var result = new MemberBalanceChangeResponse();
                    await policy.ExecuteAsync(async () =>
                    {
                        if (isStored)
                        {
                            result = await new MemberApi().CardScoreStored(param);
                        }
                        else
                        {
                            result = await new MemberApi().CardScoreDeduct(param);
                        }

                        recordInfo.BusinessId = result.RecordId;
                        recordInfo.BusinessNumber = result.VoucherNo;
                        recordInfo.IsSuccess = 1;
                        recordInfo.Response = JsonConvert.SerializeObject(result);
                    });

                    await dBusiness.UpdateAsync(recordInfo);

                    return result;
                }
                catch (Exception ex)
                {
                    // 更新记录为失败
                    try
                    {
                        recordInfo.ErrMsg = "变更失败: " + ex.Message;
                        await dBusiness.UpdateAsync(recordInfo);
                    }
                    catch (Exception updateEx)
                    {
                        LogUtil.Error($"更新失败状态时出错，记录ID: {recordInfo.Id}", updateEx);
                    }

                    throw new MessageException($"变更失败: {ex.Message}", ex);
                }
                finally
                {
                    dBusiness = null; // 显式释放资源
                }
            }
            catch (MessageException)
            {
                // 重新抛出已知异常
                throw;
            }
            catch (Exception ex)
            {
                LogUtil.Error("变更记录变更错误", ex);
                throw new MessageException("变更处理异常，请稍后重试");
            }
            finally
            {
                lockLocalConfig.Release(); // 释放信号量
            }
        }
    }
}
