/*
 * Records and runs coupon package purchases, purchase status queries and revokes against the
 * remote member service, writing a local pay record before each remote call and updating it
 * afterwards. The three public methods share one static semaphore, so across all instances only
 * one of them runs at a time. Each one saves a record through SaveBusinessRecord, runs the remote
 * call inside a retry policy that fills the record's success fields, and then persists the record.
 * Failures write an error message to the record and reach the caller as MessageException. Purchase
 * and revoke print a slip only after the record is saved.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.BarcodePay;
using DALLALIN.RMS.Business.Services.Handover;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Common;
using Polly;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.MemberCard
{
  public class BuyCouponPackageService : BaseService
  {
    /// <summary>
    /// Static with a count of 1, so every instance shares it. Each public method waits before its
    /// try block, which means the Release in finally runs only after a completed wait.
    /// </summary>
    private static readonly SemaphoreSlim lockLocalConfig = new SemaphoreSlim(1);

    public BuyCouponPackageService()
    {
    }

    public async Task<MemberBuyCouponPackageResponse> OrderPayAsync(BuyCouponPackageParamModel param)
    {
      await BuyCouponPackageService.lockLocalConfig.WaitAsync();
      try
      {
        CommonBusiness dal = new CommonBusiness();

        // For these three OnlinePaymentAccountType values, the merchant code is copied from the
        // recharge pay config onto param before SaveBusinessRecord serializes it, so the saved
        // record carries it. Other account types keep whatever JhfMerchantCode the caller set.
        if (param.PaymentAccountType == (int)OnlinePaymentAccountType.抖音
        || param.PaymentAccountType == (int)OnlinePaymentAccountType.抖音扫码
        || param.PaymentAccountType == (int)OnlinePaymentAccountType.抖音预下单)
        {
          //查询支付配置
          var payConfig = BarcodePayService.GetForRecharge((OnlinePaymentAccountType)param.PaymentAccountType);
          if (payConfig == null)
          {
            throw new MessageException("未配置支付信息");
          }
          param.JhfMerchantCode = payConfig.JHFMerchantCode;
        }

        //1. 保存支付记录
        var recordInfo = await SaveBusinessRecord(
          param,
          "Member.BuyCouponPackage",
          PayOperationType.BuyCouponPackage);

        try
        {
          // 2. 调用支付API
          var result = new MemberBuyCouponPackageResponse();
          // If this policy runs the lambda more than once, each run overwrites result and the
          // record fields, so only the last completed attempt is kept.
          var retryPolicy = PolicyFactory.CreateRetryPolicy(3, 70, null);
          // Only the purchase call is retried. Printing runs after the policy, so a print failure
          // does not call the remote service again.
          await retryPolicy.ExecuteAsync(async () =>
          {
            MemberApi api = new MemberApi();
            result = await api.BuyCouponPackage(param);
            // 3. 更新支付记录成功信息
            recordInfo.BusinessId = result.OrderId;
            recordInfo.BusinessNumber = result.VoucherNo;
            // These fields are only in memory until UpdateAsync runs after the policy returns.
            recordInfo.IsSuccess = 1;
            recordInfo.Response = JsonConvert.SerializeObject(result);
          });

          // 4. 更新记录
          await dal.UpdateAsync(recordInfo);

          PrintService printService = new PrintService();
          // A print exception is handled by the catch below like any other failure. The record has
          // already been saved with IsSuccess = 1; it then also gets an ErrMsg, and the caller
          // receives a MessageException.
          await printService.PrintCouponPackageBuy(result);

          return result;
        }
        catch (Exception ex)
        {
          //更新失败状态
          try
          {
            // Only ErrMsg is set here and IsSuccess is left as it is. Errors from this update are
            // logged and swallowed so that the original failure still reaches the caller.
            recordInfo.ErrMsg = $"支付失败: {ex.Message}";
            await dal.UpdateAsync(recordInfo);
          }
          catch (Exception updateEx)
          {
            LogUtil.Error($"更新失败状态时出错，记录ID: {recordInfo.Id}", updateEx);
          }
          // Wrapping the failure in MessageException makes the outer catch rethrow it unchanged.
          // The generic handler below therefore only sees non-MessageException errors raised
          // before the inner try.
          throw new MessageException($"支付失败: {ex.Message}", ex);
        }
      }
      catch (MessageException)
      {
        throw;
      }
      catch (Exception ex)
      {
        // The replacement message does not carry the original exception, so the log entry is the
        // only place the details are kept.
        LogUtil.Error("权益卡购买单支付错误", ex);
        throw new MessageException("支付处理异常，请稍后重试");
      }
      finally
      {
        BuyCouponPackageService.lockLocalConfig.Release();
      }
    }

    public async Task<MemberBuyCouponPackageResponse> OrderPaySearchAsync(string tradeNo, CancellationTokenSource cancelToken)
    {
      await BuyCouponPackageService.lockLocalConfig.WaitAsync();
      try
      {
        CommonBusiness dal = new CommonBusiness();
        // Excluding query records means this finds the record written by the purchase (or a
        // revoke) with this TradeNo, even after earlier queries added records with the same
        // TradeNo.
        var recordInfo = dal.QueryFirstOrDefault<PosBusinessPayRecordInfo>(x => x.BusinessType == (int)BusinessType.BuyCouponPackageOrder && x.OperationType != (int)PayOperationType.QueryBuyCouponPackage && x.TradeNo == tradeNo);
        if (recordInfo == null)
        {
          throw new MessageException("未找到支付流水！");
        }

        //1. 保存支付记录
        await SaveBusinessRecord(
          new BasePaymentParamModel
          {
            BusinessId = recordInfo.BusinessId,
            BusinessType = (BusinessType)recordInfo.BusinessType,
            TradeNo = tradeNo
          },
          "Member.QueryBuyCouponPackage",
          PayOperationType.QueryBuyCouponPackage);

        // The query record saved above is discarded. The success fields below are written onto the
        // record found at the lookup.
        try
        {
          // 2. 调用支付API
          var result = new MemberBuyCouponPackageResponse();
          // Retries 3 times (4 attempts in total) with a fixed 1-second wait, and only for
          // exceptions other than MessageException and OperationCanceledException. For example, if
          // every attempt returns null, the call runs 4 times with about 3 seconds of waiting in
          // total, and then the last exception reaches the catch below.
          var retryPolicy = Policy
           .Handle<Exception>(ex=>!(ex is MessageException) && !(ex is OperationCanceledException))
           .WaitAndRetryAsync(
          retryCount: 3,
          sleepDurationProvider: retryAttempt =>TimeSpan.FromMilliseconds(1000),
          onRetry: (exception, timeSpan, retryCount, context) =>
          {
          // 重试前执行的操作
          LogUtil.Info($"TradeNo:{tradeNo} 支付查询重试第 {retryCount} 次");
          });


          // The policy receives CancellationToken.None, so cancellation comes from the caller's
          // cancelToken, which is checked at the start of each attempt.
          await retryPolicy.ExecuteAsync(async (cancellationToken) =>
          {
            // Because this check runs before every attempt, a cancel made during a retry wait
            // stops the next attempt. A null cancelToken means the call cannot be cancelled.
            if (cancelToken?.IsCancellationRequested == true)
            {
              throw new OperationCanceledException("用户取消操作", cancelToken.Token);
            }

            MemberApi api = new MemberApi();
            result = await api.QueryBuyCouponPackage(tradeNo);

            if (result == null)
            {
              // A plain Exception passes the policy's filter, so an empty result is retried rather
              // than failing at once.
              throw new Exception("无查询结果,再次重试");
            }

            // 3. 更新支付记录成功信息
            recordInfo.BusinessId = result.OrderId;
            recordInfo.BusinessNumber = result.VoucherNo;
            recordInfo.IsSuccess = 1;
            recordInfo.Response = JsonConvert.SerializeObject(result);

            cancellationToken.ThrowIfCancellationRequested();
          }, CancellationToken.None);

          // 4. 更新记录
          await dal.UpdateAsync(recordInfo);
          return result;
        }
        catch (OperationCanceledException cancelEx)
        {
          // UpdateRecordStatus also sets IsSuccess to 0 and never throws, so the cancel message
          // below always reaches the caller.
          await UpdateRecordStatus(dal, recordInfo, "用户取消操作");
          throw new MessageException("操作已取消");
        }
        catch (Exception ex)
        {
          //更新失败状态
          await UpdateRecordStatus(dal, recordInfo, $"支付失败: {ex.Message}");
          throw new MessageException($"支付失败: {ex.Message}", ex);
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
        BuyCouponPackageService.lockLocalConfig.Release();
      }
    }

    public async Task<MemberBuyCouponPackageResponse> OrderRefundAsync(RevokeCouponPackageParamModel param)
    {
      await BuyCouponPackageService.lockLocalConfig.WaitAsync();
      try
      {
        CommonBusiness dal = new CommonBusiness();
        // Replaces any TradeNo from the caller by joining the business type number, the shop code
        // and a new snowflake id with no separator, so each revoke gets its own trade number.
        param.TradeNo = $"{(int)BusinessType.BuyCouponPackageOrder}{ShopConfig.Instance.ShopCode}{SnowFlakeUtil.GetId()}";
        param.TerminalType = ServiceContext.Current.RequestTerminal.TerminalType;
        param.TerminalId = ServiceContext.Current.RequestTerminal.DeviceId;
        param.BusinessDate = DataCache.Instance.CurrentBusinessDate;
        // The current handover id is resolved before the record is saved, so the record is tied to
        // the current handover.
        param.HandoverId = await HandoverService.GetCurrentHandoverIdAsync();
        param.BusinessType = BusinessType.BuyCouponPackageOrder;
        param.OperationAmount = param.OperationAmount;

        //1. 保存支付记录
        var recordInfo = await SaveBusinessRecord(
          param,
          "Member.RevokeCouponPackage",
          PayOperationType.RevokeCouponPackage);

        try
        {
          // 2. 调用支付API
          var result = new MemberBuyCouponPackageResponse();
          var retryPolicy = PolicyFactory.CreateRetryPolicy(3, 70, null);
          await retryPolicy.ExecuteAsync(async () =>
          {
            MemberApi api = new MemberApi();
            // As with purchase, printing runs after the policy, so a print failure does not
            // repeat the revoke call.
            result = await api.RevokeCouponPackage(param);
            // 4. 更新支付记录成功信息
            recordInfo.BusinessId = result.OrderId;
            recordInfo.BusinessNumber = result.VoucherNo;
            recordInfo.IsSuccess = 1;
            recordInfo.Response = JsonConvert.SerializeObject(result);
          });

          // 7. 更新记录
          await dal.UpdateAsync(recordInfo);

          PrintService printService = new PrintService();
          // The revoke result is printed with the same method used for purchases.
          await printService.PrintCouponPackageBuy(result);
          return result;
        }
        catch (Exception ex)
        {
          //更新失败状态
          try
          {
            recordInfo.ErrMsg = $"支付失败: {ex.Message}";
            await dal.UpdateAsync(recordInfo);
          }
          catch (Exception updateEx)
          {
            LogUtil.Error($"更新失败状态时出错，记录ID: {recordInfo.Id}", updateEx);
          }
          throw new MessageException($"支付失败: {ex.Message}", ex);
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
        BuyCouponPackageService.lockLocalConfig.Release();
      }
    }

    /// <summary>
    /// Always stores BusinessType as BuyCouponPackageOrder, whatever param.BusinessType is. When
    /// PaymentPatternType is 999, the PaymentAccountType column takes PaymentPatternId instead. Any
    /// error is logged and rethrown as MessageException, which the callers pass on unchanged.
    /// </summary>
    private async Task<PosBusinessPayRecordInfo> SaveBusinessRecord(BasePaymentParamModel param, string method, PayOperationType operationType)
    {
      try
      {
        CommonBusiness dal = new CommonBusiness();
        dal.GetDb();
        var recordInfo = new PosBusinessPayRecordInfo
        {
          Id = SnowFlakeUtil.GetId(),
          TradeNo = param.TradeNo,
          BusinessType = (int)BusinessType.BuyCouponPackageOrder,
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
          Param = JsonConvert.SerializeObject(param),
          BusinessDate = param.BusinessDate,
          HandoverId = param.HandoverId,
          CreatedOrg = ShopConfig.Instance.OrgId,
          StatusCode = 1,
          CreatedOn = DateTime.Now.Date,
          CreatedBy = ServiceContext.Current.User.StaffId
        };

        // The record is created before any remote call, so an interrupted call still leaves a row
        // with this TradeNo for OrderPaySearchAsync to find.
        await dal.CreateAsync(recordInfo);
        return recordInfo;
      }
      catch (Exception ex)
      {
        LogUtil.Error("保存业务记录失败", ex);
        throw new MessageException("无法保存业务记录，请稍后重试");
      }
    }

    /// <summary>
    /// Sets ErrMsg and IsSuccess (0 unless given) and saves the record. A failed save is logged and
    /// swallowed, so callers can rely on this method not throwing.
    /// </summary>
    private async Task UpdateRecordStatus(CommonBusiness dal, PosBusinessPayRecordInfo record, string message, int isSuccess = 0)
    {
      try
      {
        record.ErrMsg = message;
        record.IsSuccess = isSuccess;
        await dal.UpdateAsync(record);
      }
      catch (Exception ex)
      {
        LogUtil.Error($"更新记录状态失败，记录ID: {record.Id}", ex);
      }
    }
  }

}
