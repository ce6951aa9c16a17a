/*
 * Imports one external-platform order into the local POS database and returns an error message, or
 * an empty string on success. It first loads the member card and coupon data through the member
 * and coupon APIs. It then opens a unit of work and calls the lock. It reads the stored import
 * record for the order and sends the order to the consumption or refund import. After that it
 * commits and runs the post-commit steps, and finally writes the outcome back to the import
 * record. Two helper routines handle later work: one stores third-party coupon reconciliation
 * results on payments, and one pushes pending score records to the member API with a per-record
 * failure counter.
 */
using EasyCaching.Core;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Common;
using MongoDB.Driver.Linq;
using QuickPOS.Common.Enums;
using Sugar.BaseData.VModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Threading.Tasks.Sources;
using Business;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using System.Collections.Concurrent;
using Element = DALLALIN.RMS.BusinessLogicCommon.Models.Element;
using SqlSugar;
using ConsumptionLogic = DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic;
using BusinessCertOperateParam = DALLALIN.RMS.Models.RequestModel.Taobao.BusinessCertOperateParam;
using StringExtend = DALLALIN.RMS.Common.Extends.StringExtend;
using PayInfo = DALLALIN.RMS.Models.ResponseModel.Taobao.PayInfo;
using Serial = DALLALIN.RMS.Util.Serial;
using TG.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using OrderBusiness = DALLALIN.RMS.Business.Dals.OrderBusiness;
using ThirdCouponBusiness = DALLALIN.RMS.Business.Dals.ThirdCouponBusiness;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    /// <summary>
    /// 导入外部平台订单
    /// </summary>
    /// <param name="orderData"></param>
    /// <param name="operatorId"></param>
    /// <param name="operatorName"></param>
    /// <returns>返回错误信息，导入成功则为空</returns>
    public static async Task<string> ImportOrder(WctOrderDataModel orderData, long operatorId, string operatorName)
    {
        // An empty message means success. Every failure path fills it in, and the same text is
        // returned and stored as ErrMsg on the import record.
        string message = string.Empty;

        PosWctOrderInfo wctOrderInfo = null;

        #region 读取会员信息

        CardDetailVModel memCardInfo = null;
        // A CardId of zero or below means the order has no member. Otherwise a card the API cannot
        // find aborts the import before any database work starts.
        if (orderData.Order.CardId > 0)
        {
            memCardInfo = await new MemberApi().GetMemberCardById(orderData.Order.CardId);
            if (memCardInfo == null)
            {
                LogUtil.Info($"会员卡={orderData.Order.CardId}不存在，不能导入");
                return "会员卡不存在，不能导入";
            }
        }

        #endregion 读取会员信息

        #region 获取优惠券信息

        List<BaseCouponVModel> coupons = null;
        // The coupon query runs only when at least one promo is a coupon. It receives the ids of
        // all promos, with repeats removed by Distinct.
        if (orderData.OrderPromos.Any(w => w.PromoType == PromoTypes.Coupon))
        {
            CouponApi couponApi = new CouponApi();
            coupons = await couponApi.QueryCouponList(orderData.Order.MemberId,
                orderData.OrderPromos.Select(w => w.Id).Distinct().ToList(), true);
        }

        #endregion

        OrderBusiness orderBusiness = new OrderBusiness();

        try
        {
            var wctOrderId = orderData.WctOrderId;
            var conn = orderBusiness.GetDb();
            //连接
            using (var sugarUnitOfWork = conn.CreateContext(conn.Ado.IsNoTran()))
            {
                // The lock call comes inside the unit of work and before the import record is
                // read, so the status check below runs after the lock call.
                LockBusiness.LockForBusiness(conn, LockBusiness.LockBusinessType.ImportWctOrder);

                wctOrderInfo =
                    orderBusiness.QueryFirstOrDefault<PosWctOrderInfo>(
                        t => t.WctOrderId == wctOrderId);
                // Status 2 marks an order that was already imported. Returning an empty string
                // reports success to the caller, skips Commit and skips the record update at the
                // end, so a repeated import changes nothing.
                if (wctOrderInfo != null && wctOrderInfo.Status == 2)
                {
                    return "";
                }

                // Every order property other than Consumption goes to the refund import.
                if (orderData.Order.OrderProperty == OrderPropertyType.Consumption)
                {
                    message = await ImportConsumtion(operatorId, operatorName, orderData, memCardInfo, coupons,
                        wctOrderInfo, conn);
                }
                else
                {
                    message = await ImportRefund(operatorId, operatorName, orderData, memCardInfo, coupons,
                        wctOrderInfo, conn);
                }

                //提交
                sugarUnitOfWork.Commit();

                // This runs only after Commit. Its errors are only logged, so the message stays
                // empty and the order is still marked as imported.
                try
                {
                    //秒结及会员提交后的处理
                    await AfterDbExecute(conn);

                    //在消费上传之后开始上传业务单据
                    UploadConsumptionAction?.Invoke();
                }
                catch (Exception e)
                {
                    LogUtil.Error("导入数据提交后处理错误", e);
                }
            }

            conn = null;
        }
        catch (Exception e)
        {
            LogUtil.Error("导入数据错误", e);
            // Any exception from the lock, the lookup, either import or the commit lands here. Its
            // text becomes the returned error and the ErrMsg written below.
            message = e.Message;
        }

        try
        {
            // On success, Status becomes 2, so any later import of the same WctOrderId takes the
            // early return above. On failure only ErrMsg is set, and the status stays unchanged.
            if (StringExtend.IsNullOrWhiteSpace(message))
            {
                wctOrderInfo.Status = 2;
                wctOrderInfo.HandleTime = DateTime.Now;
                wctOrderInfo.HandleStaffId = operatorId;
                wctOrderInfo.HandleStaffName = operatorName;
                LogUtil.Info("订单导入成功！");
            }
            else
            {
                wctOrderInfo.ErrMsg = message;
                LogUtil.Error("订单导入失败！");
            }

            // Only the listed columns are written to the import record, and a failure here is
            // logged without changing the returned message.
            orderBusiness.Update(wctOrderInfo,
                "Status,ErrMsg,LocalOrderId,ConsumptionId,ConsumptionSerialNumber,HandleTime,HandleStaffId,HandleStaffName");
        }
        catch (Exception e)
        {
            LogUtil.Error("更新订单记录状态错误", e);
        }

        return message;
    }

    /// <summary>
    /// Every payment gets the same VerifyRecordDetails list from the one record, mapped to
    /// reconciliation entries, before its amounts are recalculated.
    /// </summary>
    private static async Task AfterExecuteWithPayments(IEnumerable<PosConsumptionPayInfo> payments,
        ThirdCouponReconciledResponseModel.VerifyRecord record)
    {
        OrderBusiness orderBusiness = new OrderBusiness();

        foreach (var payment in payments)
        {
            //第三方团购券
            var payment0 = ObjectCopyUtil.CopyFrom<PosConsumptionPayInfo, ConsumptionPayData>(payment);

            var p = record.VerifyRecordDetails.Select(it => it.Map<ThirdCouponReconciledExtraVModel>()).ToList();

            payment0.BizExtraInfo.ThirdCouponReconciledInfo = p;
            payment0.RefreshBizExtra(payment0.BizExtraInfo);
            // The calculation works on the copied payment. The copy back then carries the
            // IsReconciliation, GroupCommissAmount and BusinessExtra values that the update below
            // writes, along with StatusCode 1.
            BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic.CalcThirdCouponPayReconciled(payment0);
            var updatePayment = ObjectCopyUtil.CopyFrom<ConsumptionPayData, PosConsumptionPayInfo>(payment0);
            updatePayment.StatusCode = 1;
            updatePayment.ModifiedOn = DateTime.Now;

            await orderBusiness.UpdateAsync(updatePayment,
                "StatusCode,ModifiedOn,IsReconciliation,GroupCommissAmount,BusinessExtra");

            //订单核销成功后，末端插入核销记录；
            if (updatePayment.IsReconciliation == 1)
            {
                // A result log is written only when the recalculated payment has IsReconciliation
                // 1. The order is reloaded by the payment's ConsumptionId so its current
                // ConsumptionStatus can be checked.
                PosConsumptionInfo orderInfo =
                    await orderBusiness.GetByIdAsync<PosConsumptionInfo>(t => t.Id == payment.ConsumptionId);
                if (orderInfo.ConsumptionStatus == 99) //订单已解锁时插入核销记录
                {
                    await UpdateThirdCouponResultLog(orderInfo, updatePayment);
                }
            }
        }
    }

    private static async Task BeginUploadScore(long consumptionId)
    {
        OrderBusiness orderBusiness = new OrderBusiness();

        // Only unsynced records with fewer than 99 failures are picked. A record at ErrTimes 98
        // that fails again reaches 99 and is never picked again.
        var lst = await orderBusiness.QueryAsync<PosConsumptionScoreInfo>(t =>
                t.ConsumptionId == consumptionId && t.SyncStatus == 0 && t.ErrTimes < 99,
            0);

        if (lst.IsNullOrEmpty()) return;

        // Records are uploaded oldest first and awaited one at a time, so each status update is
        // saved before the next call starts.
        foreach (var score in lst.OrderBy(t => t.CreateOn))
        {
            await BeginUploadScore(score);
        }
    }

    private static async Task BeginUploadScore(PosConsumptionScoreInfo score)
    {
        OrderBusiness orderBusiness = new OrderBusiness();

        if (score.PromoType == PromoTypes.Score || score.PromoType == PromoTypes.ScoreExtra)
        {
            // The cast to int drops any fractional part of ScoreReturn before it is sent. The
            // serial number is passed in two argument positions.
            var result = await MemberApi.ConsumeMemberScore(score.MemberId, (int)score.ScoreReturn, score.ConsumptionId,
                score.SerialNumber, score.SerialNumber, score.StoreId, null, score.StaffId, score.CreateOn, true,
                score.ExtensionCode);

            if (result.IsSuccess)
            {
                score.ErrTimes = 0;
                score.SyncStatus = 1;
            }
            else
            {
                var str = $"上传积分。ConsumptionId:{score.ConsumptionId}；Message:{result.Message}";
                LogUtil.Error(str);
                NetLogUtil.ErrorWrite(ServiceLogDescType.UploadScore, str);

                // A failure raises the counter by one and keeps SyncStatus 0, so the record is
                // retried on the next batch until the limit of 99 applies.
                score.ErrTimes += 1;
                score.SyncStatus = 0;
            }

            // Only SyncStatus and ErrTimes are written, and the affected-row count is logged
            // whether the upload succeeded or not.
            int effect = await orderBusiness.UpdateAsync(score, it => new { it.SyncStatus, it.ErrTimes })
                .ConfigureAwait(false);
            NetLogUtil.ErrorWrite(ServiceLogDescType.UploadScore,
                $"已修改Score记录状态，Id:{score.Id}，Status:{score.SyncStatus}，Effect:{effect}");
        }
        else if (score.PromoType == PromoTypes.RevokeRightsScore)
        {
            // A revoke uses the score's MemberId as the card id and sends ScoreReturn as the
            // amount, with IsForce false.
            var result = await MemberApi.RevokeCardConsumeAsync(
                new RevokeMemberCardConsumeRequestModel()
                {
                    CardId = score.MemberId,
                    ConsumptionId = score.ConsumptionId,
                    ConsumeSerialNumber = score.SerialNumber,
                    Amount = score.ScoreReturn,
                    OperatorId = score.StaffId,
                    StoreId = score.StoreId,
                    IsForce = false,
                    Source = score.ExtensionCode
                });

            if (result.IsSuccess)
            {
                score.ErrTimes = 0;
                score.SyncStatus = 1;
            }
            else
            {
                var str = $"上传积分。ConsumptionId:{score.ConsumptionId}；Message:{result.Message}";
                LogUtil.Error(str);
                NetLogUtil.ErrorWrite(ServiceLogDescType.UploadScore, str);

                score.ErrTimes += 1;
                score.SyncStatus = 0;
            }

            int effect = await orderBusiness.UpdateAsync(score, it => new { it.SyncStatus, it.ErrTimes })
                .ConfigureAwait(false);
            NetLogUtil.ErrorWrite(ServiceLogDescType.UploadScore,
                $"已修改Score记录状态，Id:{score.Id}，Status:{score.SyncStatus}，Effect:{effect}");
        }
        else
        {
            // An unknown promo type is only logged. The record keeps SyncStatus 0 and its
            // ErrTimes, so every later batch selects it again.
            LogUtil.Error($"未知的Score促销类型：{score.PromoType}！");
        }
    }
}
