/*
 * Issues a member coupon through the member API and keeps a local record of each attempt.
 * PushAsync holds a process-wide one-slot semaphore for the whole call, so pushes run one at a
 * time. It first inserts a record through SaveRecordAsync, then calls the API under a retry
 * policy, fills the record from the response and updates it. On failure the error text is written
 * to the record before a MessageException reaches the caller, and the semaphore is released in
 * finally on every path.
 */
using System;
using System.Threading.Tasks;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using Newtonsoft.Json;
using System.Threading;

namespace DALLALIN.RMS.Business.Services.MemberCard
{
    public class PosPushCouponService : BaseService
    {
        /// <summary>
        /// Static, so this single slot is shared by every instance in the process, not only by one
        /// service object.
        /// </summary>
        private static readonly SemaphoreSlim lockLocalConfig = new(1);

        /// <summary>
        /// 会员发放 - 核心发券接口（优惠券大库发放）
        /// </summary>
        public async Task<PushMemberCouponResponse> PushAsync(PushMemberCouponParamModel param)
        {
            await lockLocalConfig.WaitAsync();
            try
            {
                var commonBusiness = new CommonBusiness();

                // 1. 保存请求记录
                var recordInfo = await SaveRecordAsync(param, "Member.PushMemberCoupon", PayOperationType.Normal);

                // 2. 调用优惠券发放接口到会员中心，记录失败状态
                try
                {
                    // The whole lambda below runs under this policy, so each retried attempt
                    // reassigns result and the record fields, and the values from the latest
                    // attempt win.
                    var policy = PolicyFactory.CreateRetryPolicy(3, 30);
                    var result = new PushMemberCouponResponse();

                    await policy.ExecuteAsync(async () =>
                    {
                        result = await new MemberApi().PushMemberCoupon(param);
                        recordInfo.BusinessId = result.RecordId;
                        recordInfo.BusinessNumber = result.VoucherNo;
                        recordInfo.IsSuccess = 1; // 明确设置为成功
                        recordInfo.Response = JsonConvert.SerializeObject(result);
                    });

                    // 保存记录
                    await commonBusiness.UpdateAsync(recordInfo);
                    // The result is returned only after the update; an exception from UpdateAsync
                    // here also lands in the catch below.
                    return result;
                }
                catch (Exception exResult)
                {
                    // 记录失败原因
                    recordInfo.ErrMsg = $"发放失败: {exResult.Message}";

                    // 保存记录
                    try
                    {
                        // Wrapped on its own so a second error is only logged and the original
                        // failure message still reaches the caller.
                        await commonBusiness.UpdateAsync(recordInfo);
                    }
                    catch (Exception saveEx)
                    {
                        LogUtil.Error($"更新失败状态时出错，记录ID: {recordInfo.Id}", saveEx);
                    }

                    // 直接抛出异常，让上层统一处理 MessageBox 显示
                    throw new MessageException($"发放失败: {exResult.Message}", exResult);
                }
            }
            catch (MessageException)
            {
                // MessageExceptions from the inner catch or from SaveRecordAsync pass through
                // unchanged; only other exceptions are logged and replaced with a generic message.
                throw;
            }
            catch (Exception ex)
            {
                LogUtil.Error("发放单发放错误", ex);
                throw new MessageException("发放处理异常，请稍后重试");
            }
            finally
            {
                lockLocalConfig.Release();
            }
        }

        /// <summary>
        /// 保存POS支付记录
        /// </summary>
        private async Task<PosBusinessPayRecordInfo> SaveRecordAsync(
            BasePaymentParamModel param,
            string method,
            PayOperationType operationType)
        {
            try
            {
                var commonBusiness = new CommonBusiness();
                commonBusiness.GetDb();

                // BusinessId starts at 0 and IsSuccess is not set here; PushAsync fills them on
                // this same instance after a successful call.
                var recordInfo = new PosBusinessPayRecordInfo()
                {
                    Id = SnowFlakeUtil.GetId(),
                    TradeNo = param.TradeNo,
                    BusinessType = 400,
                    BusinessId = 0,
                    OperationType = (int)operationType,
                    OperationAmount = param.OperationAmount,
                    PaymentPatternId = param.PaymentPatternId,
                    PaymentPatternName = param.PaymentPatternName,
                    PaymentPatternType = param.PaymentPatternType
                };

                // A PaymentPatternType of 999 stores the pattern id as the account type, so
                // pattern id 12 gives account type 12; any other type keeps the parameter's own
                // account type.
                recordInfo.PaymentAccountType = param.PaymentPatternType == 999
                   ? param.PaymentPatternId : param.PaymentAccountType;
                recordInfo.JhfMerchantCode = param.JhfMerchantCode;
                recordInfo.PayBarcode = param.BarCode;
                recordInfo.Method = method;
                recordInfo.Param = JsonConvert.SerializeObject(param);
                recordInfo.BusinessDate = param.BusinessDate;
                recordInfo.HandoverId = param.HandoverId;
                recordInfo.CreatedOrg = ShopConfig.Instance.OrgId;
                recordInfo.StatusCode = 1;
                // The full local date and time is kept as CreatedOn.
                recordInfo.CreatedOn = DateTime.Now;
                recordInfo.CreatedBy = ServiceContext.Current.User.StaffId;

                await commonBusiness.CreateAsync(recordInfo);
                return recordInfo;
            }
            catch (Exception ex)
            {
                // Any failure here, including the insert, is logged and turned into a
                // MessageException, which PushAsync rethrows as it is, with the semaphore still
                // released.
                LogUtil.Error("保存业务记录失败", ex);
                throw new MessageException("无法保存业务记录，请稍后重试");
            }
        }
    }
}
