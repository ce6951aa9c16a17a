/*
 * Holds the hang-order entry point and the app payment entry points. SnackHangOrder gets the logic
 * through GetConsumptionLogic and awaits its SnackHangOrder. CashPay settles through
 * FinalizePayment, then passes the result to ConsumptionUtil.HandleBusinessRes. The bank, custom
 * and member methods get the logic and then either pick a payment code or check that a pay pattern
 * was supplied.
 */
using DALLALIN.RMS.Business.Common;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Common;
using SqlSugar;
using System.Collections.Concurrent;
using System.Net.Http.Headers;
using Polly;
using Newtonsoft.Json;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 其他，烟规、通知、历史通知、预约信息、挂单、功能键
    /// </summary>
    public partial class ConsumptionService
    {
        #region 挂单订单

        /// <summary>
        /// 挂单
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task SnackHangOrder(string deviceSn, long terminalId)
        {
            var logic = await GetConsumptionLogic();
            await logic.SnackHangOrder();
        }
        #endregion

        #region 支付收款

        /// <summary>
        /// app现金支付
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task CashPay(CashPayParamVModel param, BiPaymentPatternInfo? pay)
        {
            var logic = await GetConsumptionLogicWithoutSelectLog();
            // Cash is finalized with the fixed CashPayParamVModel.PaymentCode and with
            // param.TotalAmount as received.
            var tranit = logic.FinalizePayment(CashPayParamVModel.PaymentCode, param.TotalAmount);
            await ConsumptionUtil.HandleBusinessRes(logic, tranit);
        }
        #endregion
        #region 银行卡app支付
        /// <summary>
        /// 银行卡app支付
        /// </summary>
        /// <param name="param"></param>
        /// <param name="pay"></param>
        /// <returns></returns>
        public async Task BankPay(BankPayParamVModel param, BiPaymentPatternInfo? pay)
        {
            var logic = await GetConsumptionLogicWithoutSelectLog();
            // The configured pattern code takes priority when pay is given. When pay is null, the
            // default BankPayParamVModel.PaymentCode is used.
            var paymentModeId = pay?.PatternCode ?? BankPayParamVModel.PaymentCode;
        }

        #endregion

        #region 自定义支付
        /// <summary>
        /// 自定义总账支付（杯子）
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task CustomPay(CustomPayParamVModel param, BiPaymentPatternInfo? pay)
        {
            var logic = await GetConsumptionLogicWithoutSelectLog();
            // Custom pay has no default code, so a null pay pattern stops with a MyException
            // instead of falling back.
            if (pay == null)
            {
                throw new MyException($"当前付款方式不存在或未启用，请先设置付款方式");
            }
        }
        #endregion
        #region 会员卡支付
        /// <summary>
        /// 会员支付
        /// </summary>
        /// <returns></returns>
        public async Task MemberPay(MemberCardPayParamVModel param, BiPaymentPatternInfo? pay)
        {
            var logic = await GetConsumptionLogicWithoutSelectLog();
            // Same fallback rule as bank pay: pay?.PatternCode first, otherwise
            // MemberCardPayParamVModel.PaymentCode.
            var patternId = pay?.PatternCode ?? MemberCardPayParamVModel.PaymentCode;
        }
        #endregion
    }
}
