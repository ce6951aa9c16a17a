/*
 * Uploads or revokes member score awards, creates a pickup number for an order and cancels manual
 * discounts, reductions, presents or whole orders. SyncScore first checks a signature over the
 * stored score data, then calls MemberApi, records the outcome on the score record and saves it
 * through OrderBusiness.UpdateAsync. CreateTakeNumber reads the shop's online config to decide
 * whether a pickup number applies to the order's source channel. Each cancellation goes through
 * ExecuteAmountLogic, which hands a ConsumptionLogic to the callback, and the single-flag
 * overloads wrap their flag in a one-element list before forwarding.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.TakeNumber;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using SqlSugar;
using System.Linq.Expressions;
using System.Security.Cryptography;
using DALLALIN.RMS.Business.Services.TakeNumber;
using DALLALIN.RMS.Business.Services.Handover;
using System.Runtime.Caching;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
                public async Task SyncScore(PosConsumptionScoreInfo score)
        {
            //消费数据校验
            var service = new OrderBusiness();
            var memberApi = new MemberApi();
            // The signature is rebuilt from ConsumptionId and ScoreData and compared with SignData
            // ignoring case. On a mismatch the record gets an error message, ErrTimes goes up by
            // one, the record is saved and nothing is sent to the member service.
            if (!SignScoreData(score.ConsumptionId, score.ScoreData).Equals(score.SignData, StringComparison.OrdinalIgnoreCase))
            {
                score.ErrMsg = "数据被修改，无法上传";
                score.ErrTimes++;
                await service.UpdateAsync(score).ConfigureAwait(false);
                return;
            }

            // ScoreData holds JSON, and its IsRefund flag decides whether points are given or
            // revoked.
            var data = JsonConvert.DeserializeObject<ScoreDataVModel>(score.ScoreData);
            if (!data.IsRefund)
            {
                try
                {
                    // On success the status becomes UploadSuccess and the serialized result and
                    // returned voucher number are kept. On an exception only ErrMsg and ErrTimes
                    // change and SyncStatus is left as it was. The record is saved in both cases.
                    var result = await memberApi.ScoreGive(score.ConsumptionId, data.ConsumptionSerial, score.TradeNo, data.CardId, data.MemberId, data.Score, data.BusinessDate, data.HandoverId);
                    score.SyncStatus = (int)SyncTraceScore.UploadSuccess;
                    score.SuccessResult = JsonConvert.SerializeObject(result);
                    score.VoucherNo = result.VoucherNo;
                }
                catch (Exception ex)
                {
                    score.ErrMsg = ex.Message;
                    score.ErrTimes++;
                }
                await service.UpdateAsync(score).ConfigureAwait(false);

            }
            else
            {
                try
                {
                    // Revocation takes the consumption id from the JSON payload rather than from
                    // the record, and passes the record's current VoucherNo. On success that
                    // VoucherNo is then replaced by the one the revoke call returns.
                    var result = await memberApi.RevokeScoreGive(data.ConsumptionId, data.ConsumptionSerial, score.TradeNo, score.VoucherNo, data.CardId, data.MemberId, data.BusinessDate, data.HandoverId);
                    score.SyncStatus = (int)SyncTraceScore.UploadSuccess;
                    score.SuccessResult = JsonConvert.SerializeObject(result);
                    score.VoucherNo = result.VoucherNo;
                }
                catch (Exception ex)
                {
                    score.ErrMsg = ex.Message;
                    score.ErrTimes++;
                }
                await service.UpdateAsync(score).ConfigureAwait(false);
            }

        }
                /// <summary>
        /// 生成取餐号
        /// </summary>
        private async Task CreateTakeNumber(ConsumptionLogic logic)
        {
            var takeNumberSvc = new TakeNumberService();
            try
            {
                var shopConfig = DataCache.Instance.OnlineConfig;
                // Maps the order source to a pickup channel code: 点餐 gives 1, the three
                // mini-program sources give 2, and any other source gives 3. For example, a 小程序外卖
                // order yields 2.
                int pickUpOrderSource = logic.Consumption.OrderSource switch
                {
                    OrderSourceType.点餐 => 1,
                    OrderSourceType.小程序扫码点餐 or OrderSourceType.小程序外卖 or OrderSourceType.小程序点餐 => 2,
                    _ => 3,
                };
                // A pickup number is made only when the pickup switch is nonzero and the
                // configured source list contains the mapped code. Otherwise nothing happens.
                if (shopConfig.CallNumberPickupSwitch != 0 && shopConfig.OrderSource.Contains(pickUpOrderSource))
                {
                    var param = new TakeNumberSaveParamModel()
                    {
                        ConsumptionId = logic.Consumption.Id,
                        ConsumptionSerialNumber = logic.Consumption.SerialNumber,
                        OrderType = logic.Consumption.OrderType,
                        SnackTakeNumber = logic.Consumption.SnackTakeNumber,
                        OrderCreateTime = logic.Consumption.CreatedOn,
                        OnlineOrderIds = logic.Consumption.OnlineOrderIds,
                        BusinessDate = logic.Consumption.BusinessDate,
                        BillDate = logic.Consumption.BillDate
                    };
                    var handoverId = await HandoverService.GetCurrentHandoverIdAsync();
                    param.HandoverId = handoverId;

                    // Counts order lines whose category is 菜品, not their quantities, so two lines
                    // of three dishes each give 2.
                    param.DishQuantity = logic.OrderItems.Count(x => x.ItemCategory == DALLALIN.RMS.BusinessLogicCommon.Enums.Order.Item.ItemCategoryType.菜品);
                    param.Source = TakeNumberSource.堂食;
                    await takeNumberSvc.SaveTakeNumber(param);
                    // The notification runs only if a handler is attached to SendTakeNumberNotify.
                    ClientBusinessDelegate.SendTakeNumberNotify?.Invoke();
                }
            }
            catch (Exception ex)
            {
                // Any failure while building or saving the pickup number is logged and swallowed,
                // so the caller carries on.
                LogUtil.Error("取餐叫号单生成失败", ex);
            }

        }

        /// <summary>
        /// 取消手工单品打折, 并实时金额计算相关
        /// </summary>
        /// <returns></returns>
        public async Task CancelItemDiscountAndCalcConsumptionAmount()
        {
            // This call passes isNeedAmountLogic: true, while the group-flag cancellations below
            // leave that argument at its default.
            await ExecuteAmountLogic(async logic =>
            {
                await logic.CancelItemDiscountAndCalcConsumptionAmount();
            }, isNeedAmountLogic: true);
        }

        //通过单品打折的分组识别码来取消分组打折
        public async Task CancelItemDiscountByGroupUniFlagAndCalcConsumptionAmount(string groupUniFlag)
        {
            // Wraps the single flag in a list so that single and batch cancellations share one
            // path.
            await CancelManualItemDiscount(new List<string> { groupUniFlag });
        }
        public async Task CancelManualItemDiscount(List<string> groupUniFlags)
        {
            await ExecuteAmountLogic(async logic =>
            {
                await logic.CancelItemDiscountByGroupUniFlagsAndCalcConsumptionAmount(groupUniFlags);
            });
        }
        //通过单品减价的分组识别码来取消分组减价
        public async Task CancelItemReduceByGroupUniFlagAndCalcConsumptionAmount(string groupUniFlag)
        {
            await CancelManualItemReduce(new List<string> { groupUniFlag });
        }
        public async Task CancelManualItemReduce(List<string> groupUniFlags)
        {
            await ExecuteAmountLogic(async logic =>
            {
                await logic.CancelItemReduceByGroupUniFlagsAndCalcConsumptionAmount(groupUniFlags);
            });
        }

        /// <summary>
        /// 取消赠送
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <returns></returns>
        public async Task CancelPresent(string groupUniFlag)
        {
            // The list is created with capacity 1 because it holds exactly one flag.
            await CancelPresent(new List<string>(1) { groupUniFlag });
        }
        /// <summary>
        /// 取消赠送
        /// </summary>
        /// <param name="groupUniFlags"></param>
        /// <returns></returns>
        public async Task CancelPresent(List<string> groupUniFlags)
        {
            await ExecuteAmountLogic(async logic =>
            {
                await logic.CancelPresent(groupUniFlags);
            });
        }
        /// <summary>
        /// 作废消费订单
        /// </summary>
        private async Task CancelOrder(CancelOrderParamVModel param = null)
        {
            // A blank or whitespace reason name throws MessageException before any amount logic
            // runs.
            if (param.ReasonName.IsNullOrWhiteSpace())
            {
                throw new MessageException("作废理由不能为空！");
            }
            await ExecuteAmountLogic(async logic =>
            {
                logic.CancelOrder(param);
            }, isNeedAmountLogic: true);
        }
    }
}
