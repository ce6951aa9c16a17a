/*
 * Polls an online payment until it settles or is cancelled. Each pass of HandleOnlinePay raises an
 * attempt counter and passes the last query result to HandleOnlinePayResult; that result is null
 * on the first pass. While the payment is Paying it queries again, and it stops at PaySuccess or
 * PayFail, waiting 500 ms between passes. Errors are logged and retried after the same delay. On
 * cancellation, HandleOnlinePayCancel builds a PayFail result and processes it the same way.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using Newtonsoft.Json;
using SqlSugar;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Polly;
using DALLALIN.RMS.Common;
using System.IO.Compression;
using Microsoft.IdentityModel.Tokens;
using System.Transactions;
using Azure.Core;
using System.Collections.Concurrent;
using EnumExtension = DALLALIN.RMS.Common.Extends.EnumExtend.EnumExtension;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Business.Services;

/// <summary>
/// 订单结算
/// </summary>
public partial class ConsumptionService
{
    #region 在线支付结果处理

    /// <summary>
    /// 处理委托的结果
    /// </summary>
    public async Task HandleOnlinePay(PosConsumptionPayInfo payment, CancellationSourceWithReason cancelToken)
    {
        var cision = 0;
        OnlinePayResult payResult = null;
        // A null token source ends the method at once, without processing anything.
        while (cancelToken != null && !cancelToken.Token.IsCancellationRequested)
        {
            try
            {
                cision++;
                // The result queried in the previous pass is handled here, so each query is acted
                // on one iteration later; the status checks below read payment.PayStatus after
                // this call.
                await HandleOnlinePayResult(payment, payResult, cision);

                if (payment.PayStatus == (int)PayStatus.Paying)
                    payResult = await QueryOnlinePayResult(payment);
                else if (payment.PayStatus == (int)PayStatus.PaySuccess || payment.PayStatus == (int)PayStatus.PayFail)
                    break;

                await Task.Delay(500, cancelToken.Token); //间隔500ms，防止数据库请求过多
            }
            catch (TaskCanceledException)
            {
                // Reached when the delay is cancelled or any awaited call throws
                // TaskCanceledException; a failed result is recorded and polling ends.
                await HandleOnlinePayCancel(payment, cancelToken, cision);
                break;
            }
            catch (Exception e)
            {
                LogUtil.Error("处理支付结果错误！", e);
                try
                {
                    await Task.Delay(500, cancelToken.Token); //间隔500ms，防止数据库请求过多
                }
                catch (TaskCanceledException)
                {
                    await HandleOnlinePayCancel(payment, cancelToken, cision);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 记录取消支付
    /// </summary>
    private async Task HandleOnlinePayCancel(PosConsumptionPayInfo payment, CancellationSourceWithReason cancelToken, int cision)
    {
        OnlinePayResult cancelPayResult = null;
        // Reason "M" gives the operator-cancel message; any other reason, including an empty one,
        // is reported as the one-minute timeout.
        if (!cancelToken.CancellationReason.IsNullOrWhiteSpace() && cancelToken.CancellationReason.Equals("M"))
        {
            cancelPayResult = OnlinePayResult.Get(OnlinePayResultStatus.PayFail, string.Empty, "线下操作员取消支付", "", 0);
        }
        else
        {
            cancelPayResult = OnlinePayResult.Get(OnlinePayResultStatus.PayFail, string.Empty, "1分钟超时自动取消", "", 0);
        }
        await HandleOnlinePayResult(payment, cancelPayResult, cision);
    }

    #endregion
}
