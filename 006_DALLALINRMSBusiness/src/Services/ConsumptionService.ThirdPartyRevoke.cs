/*
 * Reverses third-party payments on a consumption in three ways: it revokes verified group-buy
 * coupons, revokes a coin payment, and refunds a coin payment in whole or in part. Each method
 * finds the successful pay record, builds a refund record, and calls the external API with that
 * record's trade number. It then updates the matching pay object held in logic.Pays, inserts the
 * refund record with its final status, writes an operation log where one is written, and
 * recalculates order amounts through RefreshOrderAmountData. Pay changes are made on the logic's
 * in-memory objects; this code itself writes only the refund record and the log to db.
 */
using Flurl.Http;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Services.Handover;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 消费业务服务
    /// </summary>
    public partial class ConsumptionService
    {

        #region 撤销团购券

        /// <summary>
        /// 撤销团购券
        /// </summary>
        /// <param name="db"></param>
        /// <param name="logic"></param>
        /// <param name="_orderLogic"></param>
        /// <param name="param"></param>
        /// <param name="revokeCodes">要撤销的券码</param>
        /// <param name="errMsg"></param>
        public async Task RevokeThirdPlatformGroupCoupon(SqlSugarClient db, ConsumptionLogic logic, PosOrderLogic _orderLogic, RevokePayParamVModel param, List<GroupCouponVerfityDetailVModel> revokeCodes, string? errMsg = null)
        {
            //1.添加退款记录！
            var pay = await db.Queryable<PosConsumptionPayInfo>().InSingleAsync(param.PayId);
            // The pay is loaded from db rather than from logic.Pays, so a missing or unsuccessful
            // pay is rejected before any remote call or insert.
            if (pay == null || !pay.IsSuccessPay)
            {
                throw new MessageException("需要退款的支付不存在！");
            }

            // Every requested code must still appear in the pay's current CouponNo string; one
            // missing code aborts the whole call before anything is written.
            foreach (var item in revokeCodes)
            {
                //撤销券过滤已撤销的券
                if (!pay.CouponNo.Contains(item.Code))
                {
                    throw new MessageException("要撤销的券不存在或已被撤销！");
                }
            }

            // The RefundTradeNo of this record identifies the revoke to the remote side and is
            // reused below as the key for the status query.
            PosConsumptionPayRefundInfo refundInfo = await CreateRevokePayRefund(pay, logic.Consumption, param);
            refundInfo.RefundStatus = (int)ConsumptionPayRefundStatus.Refunding;
            // Records which codes this refund covers, e.g. codes A and B give "A,B".
            refundInfo.CouponNo = string.Join(",", revokeCodes.Select(s => s.Code));

            var _refundApi = new ThirdCouponApi();
            ThirdCouponRevokeResponseModel? resp = null;
            // isStop set to true means no follow-up query is made: either CouponRevoke returned,
            // or it raised a business MessageException.
            bool isStop = false;
            try
            {
                resp = await _refundApi.CouponRevoke(new ThirdCouponRevokeRequestModel
                {
                    BusinessDate = DataCache.Instance.CurrentBusinessDate,
                    ConsumptionId = logic.Consumption.Id,
                    ConsumeTradeNo = pay.PayNo,
                    ConsumptionSerialNumber = logic.Consumption.SerialNumber,
                    CouponRevokeInfos = revokeCodes.Select(s => new ThirdCouponRevokeRequestModel.CouponRevokeInfo
                    {
                        CouponCode = s.Code,
                        VerificationInvalidTime = s.VerificationInvalidTime,
                        GetVerificationInvalidTime = s.VerificationInvalidTime != null,
                    }).ToList(),
                    RevokeTradeNo = refundInfo.RefundTradeNo,
                    ThirdPlatformType = DataCache.Instance.GetGroupPlatformTypeByPayment(pay.PaymentPatternType),
                    HandoverId = await HandoverService.GetCurrentHandoverIdAsync()
                });
                // Reached only when CouponRevoke returns without throwing; if it returns null,
                // resp stays null and the refund is recorded as failed without querying.
                isStop = true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("撤销团购券失败！", ex);
                // Any other exception type leaves isStop false, so the outcome is confirmed by
                // querying with the revoke trade number instead.
                if (ex is MessageException msgEx)
                {
                    errMsg = msgEx.Message;
                    isStop = true;//直接报错
                }
            }
            // The query loop runs only after a non-business failure of the revoke call and only
            // when the caller passed no errMsg; a caller-supplied errMsg goes straight to the
            // failure path.
            if ((!isStop) && resp == null && string.IsNullOrWhiteSpace(errMsg))
            {
                // Counts failed queries so that retrying stops after a fixed number of attempts.
                int attempt = 0;
                while (true)
                {
                    try
                    {
                        // 再发请求
                        resp = await _refundApi.CouponRevokeQuery(refundInfo.RefundTradeNo);

                        // Clears any message from earlier failed attempts so the operation log
                        // reports success.
                        errMsg = string.Empty;
                        break;
                    }
                    catch (Exception ex)
                    {
                        // The latest exception message is kept so that, if retrying gives up, it
                        // becomes the refund record's FailMsg.
                        errMsg = ex.Message;

                        // 如果是业务错误
                        if (ex is MessageException)
                        {
                            // A business error from the query is final, so it is not retried.
                            break;
                        }

                        // 多次超时也返回
                        if (++attempt > 10)
                        {
                            // Reached on the eleventh failed query, because attempt is
                            // pre-incremented and must exceed 10; that makes 11 queries with 10
                            // waits of 300 ms, about 3 seconds in all.
                            LogUtil.Error("撤销团购券失败！", ex);
                            break;
                        }

                        // 重试
                        await Task.Delay(300);
                    }
                }
            }

            //更新支付信息
            if (resp != null)
            {
                // The object changed here is the pay held by logic, not the copy loaded from db
                // above.
                var payExtra = logic.Pays.FirstOrDefault(f => f.Pay.Id == pay.Id).Pay;
                payExtra.RefundTimes += 1;

                // 更新券信息
                var groupCouponExtra = payExtra.BizExtraInfo.GroupCouponTradeExtraInfo.FirstOrDefault(x => x.BizType == (int)ThirdPlatformGroupCouponVerifyBizType.VerifyGroupCoupoon);
                // Gathers codes revoked earlier from the first RevokeGroupCoupoon entry and adds
                // this call's codes; when such an entry exists, AddRange appends to that entry's
                // own Details list.
                var usedCouponNoDetails = payExtra.BizExtraInfo.GroupCouponTradeExtraInfo.FirstOrDefault(x => x.BizType == (int)ThirdPlatformGroupCouponVerifyBizType.RevokeGroupCoupoon)?.Details ?? new List<GroupCouponVerfityDetailVModel>();
                usedCouponNoDetails.AddRange(revokeCodes);
                // Remaining codes are the verified details whose VerifyRecordDetailId is not among
                // the revoked ones. Example: verified A, B and C, with A revoked earlier and B
                // now, leaves "C" and a count of 1.
                var usedCouponNos = groupCouponExtra.Details.Where(x => !usedCouponNoDetails.Any(v => v.VerifyRecordDetailId == x.VerifyRecordDetailId)).Select(x => x.Code);
                payExtra.CouponNo = string.Join(",", usedCouponNos);
                // 如果所有券码都撤销了
                if (string.IsNullOrEmpty(payExtra.CouponNo))
                {
                    // Example: with A, B and C all revoked, no codes remain, CouponNo becomes
                    // empty and the whole payment counts as revoked.
                    payExtra.PayStatus = PayStatus.PaymentRevoked;
                }
                else
                {
                    // Some codes still remain, so the payment is marked partly revoked.
                    payExtra.PayStatus = PayStatus.DividedRevoked;//端午为撤销部分支付可以继续混合支付
                }

                payExtra.CouponCounts = usedCouponNos.Count();

                var extra = payExtra.BizExtraInfo;
                extra.GroupCouponTradeExtraInfo ??= new List<GroupCouponTradeExtraVModel>();
                // Each successful revoke adds its own entry with this call's codes; a later call
                // reads only the first revoke entry at the lookup above.
                extra.GroupCouponTradeExtraInfo.Add(new GroupCouponTradeExtraVModel
                {
                    Details = revokeCodes,
                    SuccessTime = RMSDateTime.Now,
                    BizType = (int)ThirdPlatformGroupCouponVerifyBizType.RevokeGroupCoupoon
                });
                payExtra.RefreshBizExtra(extra);
                // RefundAmount accumulates over successive revokes of the same pay.
                payExtra.RefundAmount += refundInfo.RefundAmount;
                payExtra.LastRefundTime = RMSDateTime.Now;

                refundInfo.RefundStatus = (int)ConsumptionPayRefundStatus.RefundSucceed;
                refundInfo.TradeTime = DateTime.Now;
            }
            else
            {
                // The failure reason is errMsg, which can be null when CouponRevoke returned null
                // without throwing.
                refundInfo.RefundStatus = (int)ConsumptionPayRefundStatus.RefundFail;
                refundInfo.FailMsg = errMsg;
            }

            // 记录退款记录
            await db.Insertable(refundInfo).ExecuteCommandAsync();

            //写日志
            await SaveOrderOperationLogByConsumption(db, LogOperationType.RevokeGroupCoupon, logic,
                $"撤销团购券{revokeCodes.Count}张，券码：{string.Join(",", revokeCodes.Select(s => s.Code))}，结果:{(resp == null ? "失败:" + errMsg : "成功")}", true);
            // 更新应收和实收金额
            await RefreshOrderAmountData(logic, _orderLogic, db);
        }

        #endregion

        /// <summary>
        /// Revokes a coin payment through the partner API. A non-empty errMsg from the caller skips
        /// the remote call, and the refund record is then inserted with status Refunding.
        /// </summary>
        public async Task RevokePayXinCoinByThirdPartner(SqlSugarClient db, ConsumptionLogic logic, RevokePayParamVModel param, string? errMsg = null, PosOrderLogic _orderLogic = null)
        {
            // Prefers the pay object already held by logic and falls back to db only when logic
            // has none.
            var pay = logic.Pays.FirstOrDefault(f => f.Pay.Id == param.PayId)?.Pay ?? await db.Queryable<PosConsumptionPayInfo>().InSingleAsync(param.PayId);
            if (pay == null || !pay.IsSuccessPay)
            {
                throw new MessageException("支付记录不存在！");
            }
            // The pay setting is keyed by PaymentPatternId parsed as int; int.Parse throws when
            // that id is not numeric.
            ThirdOnlinePaySetting thirdOnlinePaySetting = PaymentConfigCacheHelper.GetXinCoinPaySetting(int.Parse(pay.PaymentPatternId), pay.PaymentPatternType);
            var refundInfo = await CreateRevokePayRefund(pay, logic.Consumption, param);
            refundInfo.RefundStatus = (int)ConsumptionPayRefundStatus.Refunding;

            var _xinCoinPayApi = new XinCoinPayApi();
            ThirdXinCoinQueryResponseModel resp = null;
            // The remote call is skipped when the caller already supplied an error message.
            if (string.IsNullOrWhiteSpace(errMsg))
            {
                try
                {
                    resp = await _xinCoinPayApi.XinCoinRevoke(new ThirdXinCoinRevokeRequestModel
                    {
                        BusinessDate = DataCache.Instance.CurrentBusinessDate,
                        ConsumptionSerialNumber = logic.Consumption.SerialNumber,
                        MerchantNo = thirdOnlinePaySetting.PartnerNo,
                        OriginTradeNo = pay.PayNo,
                        RevokeTradeNo = refundInfo.RefundTradeNo
                    });
                }
                catch (Exception ex)
                {
                    LogUtil.Error("芯币撤销失败！", ex);
                    errMsg = ex.Message;
                    // Setting errMsg here also skips the pay update block below, so a thrown
                    // revoke leaves the pay object unchanged.
                    refundInfo.RefundStatus = (int)ConsumptionPayRefundStatus.RefundFail;
                    refundInfo.FailMsg = errMsg;
                }
            }

            //更新支付信息
            if (errMsg == null)
            {
                // Entered only when errMsg was null on entry and XinCoinRevoke did not throw.
                var payExtra = logic.Pays.FirstOrDefault(f => f.Pay.Id == pay.Id).Pay;
                payExtra.RefundTimes += 1;
                //设置退款状态
                if (resp.RefundStatus == ConsumptionPayRefundStatus.RefundSucceed.ToInt())
                {
                    // Only a success status adds the refund amount to the pay and stamps the
                    // refund time.
                    payExtra.TradeResult = (int)PosPayTradeRusult.Success;
                    refundInfo.RefundStatus = (int)ConsumptionPayRefundStatus.RefundSucceed;
                    payExtra.RefundAmount += refundInfo.RefundAmount;
                    payExtra.LastRefundTime = RMSDateTime.Now;
                }
                else if (resp.RefundStatus == ConsumptionPayRefundStatus.RefundFail.ToInt())
                {
                    payExtra.TradeResult = (int)PosPayTradeRusult.Faliure;
                    refundInfo.RefundStatus = (int)ConsumptionPayRefundStatus.RefundFail;
                    // The failure message is taken from the first refund-pay entry of the first
                    // funds refund info.
                    refundInfo.FailMsg = resp.FundsRefundInfos[0].RefundPayInfo[0].FailMsg;
                    errMsg = resp.FundsRefundInfos[0].RefundPayInfo[0].FailMsg;
                }
                else //如果退款中要撤销成功吗？
                {
                    // Any other status, such as still refunding, marks the trade as Faliure but
                    // keeps the refund record at Refunding.
                    payExtra.TradeResult = (int)PosPayTradeRusult.Faliure;
                    //等待撤销修改支付退款状态？
                    refundInfo.RefundStatus = (int)ConsumptionPayRefundStatus.Refunding;
                    refundInfo.FailMsg = resp.FundsRefundInfos[0].RefundPayInfo[0].FailMsg;
                    errMsg = resp.FundsRefundInfos[0].RefundPayInfo[0].FailMsg;
                }
            }

            // 记录退款记录
            await db.Insertable(refundInfo).ExecuteCommandAsync();

            //写日志
            await SaveOrderOperationLogByConsumption(db, LogOperationType.RevokeGroupCoupon, logic,
                $"撤销芯币支付：{refundInfo.RefundAmount.ToString("0.##")}，结果:{(resp == null ? "失败:" + errMsg : "成功")}");
            // 更新应收和实收金额
            await RefreshOrderAmountData(logic, _orderLogic, db);
        }

        //退款芯币支付
        public async Task XinCoinRefundPay(SqlSugarClient db, ConsumptionLogic logic, RefundPayAmountParam param, bool isInCallBack, PosOrderLogic _orderLogic = null)
        {
            // Only a successful pay already held in logic.Pays qualifies; there is no db fallback
            // here.
            var pay = logic.Pays.FirstOrDefault(f => f.Pay.Id == param.PayId && f.Pay.IsSuccessPay)?.Pay;
            //主动退款，退款方式id是退款方式快照里的，（从哪来到哪去）
            if (pay == null)
            {
                throw new MessageException("支付记录不存在！");
            }
            ThirdOnlinePaySetting setting = PaymentConfigCacheHelper.GetXinCoinPaySetting(
                                                     pay.RefundType.ToConvert<int>(),
                                                     pay.RefundTypeCategory);
            if (setting == null)
            {
                throw new MessageException("读取支付接口参数设置异常！");
            }
            string merchantDefaultSalesNo = null;
            // Builds the refund record for param.RefundAmount from the pay's refund type snapshot
            // and account.
            var refundInfo = NewRefund(pay, pay.RefundType.ToConvert<int>(), pay.RefundTypeCategory, pay.AccountId,
                param.RefundAmount, pay.RefundTypeId, pay.RefundTypeName, logic.Consumption);

            var req = new ThirdXinCoinRefundRequestModel()
            {
                BusinessDate = DataCache.Instance.CurrentBusinessDate,
                ConsumptionSerialNumber = logic.Consumption.SerialNumber,
                PosUserInfo = merchantDefaultSalesNo,
                MerchantNo = setting.PartnerNo,
                OriginTradeNo = pay.PayNo,
                RefundTradeNo = refundInfo.RefundTradeNo
            };
            // The amount is sent only for a partial refund. Example: pay 100 and refund 30 sends
            // 30; refund 100 leaves RefundAmount unset.
            if (refundInfo.RefundAmount != pay.AmountTotal)
            {
                req.RefundAmount = refundInfo.RefundAmount;
            }

            var _xinCoinPayApi = new XinCoinPayApi();
            var payExtra = logic.Pays.FirstOrDefault(f => f.Pay.Id == pay.Id).Pay;
            // RefundTimes is raised before the call, so it also counts attempts that fail or
            // throw.
            payExtra.RefundTimes += 1;
            try
            {
                //生成退款记录流水，退款成功修改退款状态

                ThirdXinCoinQueryResponseModel response = null;
                response = await _xinCoinPayApi.XinCoinRefund(req);
                //设置退款状态
                if (response.RefundStatus == ConsumptionPayRefundStatus.RefundSucceed.ToInt())
                {
                    payExtra.TradeResult = (int)PosPayTradeRusult.Success;
                    refundInfo.RefundStatus = (int)ConsumptionPayRefundStatus.RefundSucceed;
                    payExtra.RefundAmount += refundInfo.RefundAmount;
                    payExtra.LastRefundTime = RMSDateTime.Now;
                }
                else  //如果退款中要撤销成功吗？
                {
                    // Every status other than success marks the trade as Faliure; only an explicit
                    // fail status sets the refund to RefundFail, and anything else stays
                    // Refunding.
                    payExtra.TradeResult = (int)PosPayTradeRusult.Faliure;
                    if (response.RefundStatus == ConsumptionPayRefundStatus.RefundFail.ToInt())
                    {
                        refundInfo.RefundStatus = (int)ConsumptionPayRefundStatus.RefundFail;
                        refundInfo.FailMsg = response.FundsRefundInfos[0].RefundPayInfo[0].FailMsg;
                    }
                    else
                    {
                        //等待撤销修改支付退款状态？
                        refundInfo.RefundStatus = (int)ConsumptionPayRefundStatus.Refunding;
                    }
                }
                //记录退款流水
                await db.Insertable(refundInfo).ExecuteCommandAsync();
            }
            catch (Exception ex)
            {
                // On any exception the refund record is saved as failed with its message cut to at
                // most 255 characters, then the exception is rethrown, so order amounts are not
                // refreshed.
                refundInfo.RefundStatus = (int)ConsumptionPayRefundStatus.RefundFail;
                refundInfo.FailMsg = ex.Message.Substring(0, Math.Min(ex.Message.Length, 255));
                await db.Insertable(refundInfo).ExecuteCommandAsync();
                throw;
            }
            //退押金的不修改订单小于金额，通过押金表修改退款状态
            if (pay.PayType != (int)PosPayType.XinCoinDespoit)
            {
                // Runs for every pay type except XinCoinDespoit, whatever refund status was
                // recorded.
                await RefreshOrderAmountData(logic, _orderLogic, db);
            }
        }


    }
}
