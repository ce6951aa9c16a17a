/*
 * Adds promotion, manual discount, service fee and pay operations to a consumption. Most changing
 * methods first alter state such as Pays, applied activities or manual discounts, then call
 * CalcConsumptionAmount once to recompute amounts. The trial checks work on a copy made by
 * DeepClone or DeepCloneShallow. They apply the change to the copy, recompute it, and pass the
 * copy's PromoEngine.PromoOfItems keys, together with this instance's ConsumptionPromos, to
 * ComparePromoData, which returns the current entries that the trial no longer contains. Query
 * methods read totalPromoActivites and ConsumptionPromos without recalculating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Exceptions;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    public partial class ConsumptionLogic
    {
        /// <summary>
        /// 会员日必须自动盘点
        /// 不自动使用抛异常
        /// </summary>
        /// <exception cref="BusinessLogicException"></exception>
        public List<string> CheckMemberDayActivityPromoConflict(out long activityId)
        {
            activityId = 0; //会员日活动
            // Activities used through an equities card are excluded, and a null activity list
            // becomes an empty sequence, so the check below throws instead of failing on null.
            var promoActivites = TotalPromoActivites?.Where(a => !a.IsUseEquitiesCard) ?? [];
            var memberDayActivites = promoActivites.Where(p => p is PromoActivityMemberDayVModel);
            // With no member-day activity there is nothing to trial, so the call stops with a
            // BusinessLogicException.
            if (memberDayActivites == null || !memberDayActivites.Any())
            {
                throw new BusinessLogicException("没有会员日活动");
            }

            PromoBaseVModel? pActivity = null;
            // The first member-day activity that CheckIsAllowUsePromo accepts is chosen and the
            // rest are not tried; the reason it reports is discarded.
            foreach (var item in memberDayActivites)
            {
                if (CheckIsAllowUsePromo(item, out _))
                {
                    pActivity = item;
                    break;
                }
            }

            if (pActivity == null)
            {
                throw new BusinessLogicException("没有可用会员日活动");
            }

            // The activity is applied to a deep copy with onlyCalPromo set, so this instance's
            // promotions stay unchanged and the copy's result is used only for comparison.
            var clone = DeepClone();
            clone.ManualUsePromoActivity(pActivity.Id, onlyCalPromo: true);
            activityId = pActivity.Id;

            var promos = ConsumptionPromos ?? [];
            // Returns the names of current promotion entries missing from the trial, i.e. the ones
            // the member-day activity would displace. Example: current entries A and B, and the
            // trial keeps B and adds the member-day promotion, so the result is A's name. When
            // there are no current entries, ComparePromoData returns null and an empty list is
            // returned.
            return ComparePromoData(promos, clone.PromoEngine?.PromoOfItems?.Keys.ToList() ?? []) ?.Select(d => d.PromoName)
                .ToList() ?? [];
        }

        /// <summary>
        /// 比较当前临时计算结果 与 需要对比的活动 对应优惠数据 的关系
        /// 返回当前没用上的
        /// </summary>
        /// <param name="newPromos"></param>
        /// <param name="currentPromos"></param>
        /// <returns></returns>
        private static List<ConsumptionPromoData>? ComparePromoData(List<ConsumptionPromoData>? newPromos, List<PromoBaseVModel> currentPromos)
        {
            // A null trial list counts as empty, so every entry whose promotion can be read is
            // kept.
            currentPromos ??= [];

            if (newPromos == null || newPromos.Count == 0)
            {
                // Null rather than an empty list; the callers in this class turn it into an empty
                // list.
                return null;
            }

            // An entry is kept only when no promotion in the trial result is the same promotion
            // (same type, id and unique id) as the one it was made from. An entry whose promotion
            // cannot be read back is always kept.
            return newPromos.Where(d =>
            {
                if (d.ExtraVm.PromoInfoVm is PromoBaseVModel pModel && currentPromos.Any(cModel => cModel.PType == pModel.PType && cModel.Id == pModel.Id && cModel.UniqueId == pModel.UniqueId))
                {
                    return false;
                }

                return true;
            }).ToList();
        }

        /// <summary>
        /// 手动优惠
        /// </summary>
        /// <param name="param">bizData 具体参考类关系 继承关系 目前有2个类
        /// ConsumptionManualReduceDiscountData
        /// ConsumptionManualReduceTasteData</param>
        public void SetOrderManualDiscount(ManualOrderDiscountParamVModel param, bool onlyCalPromo = false)
        {
            if (param.Type == ManualOrderDiscountParamVModel.DiscountType.Reduce)
            {
                // The reduction may not exceed the total origin amount. Example: origin 100 with a
                // reduction of 120 throws, while a reduction of exactly 100 passes because the
                // test is strict less-than.
                if (Consumption.TotalOriginAmount < param.DiscountOrAmount)
                {
                    throw new BusinessLogicException("操作失败，可减免金额不足");
                }
                ManualOrderReduce(param);
            }
            else
            {
                ManualOrderDiscount(param);
            }

            // Both branches share one recalculation, and onlyCalPromo is passed through unchanged.
            CalcConsumptionAmount(onlyCalPromo);
        }

        /// <summary>
        /// 根据活动id清空活动优惠
        /// </summary>
        /// <param name="activityIds"></param>
        public void ClearPromoByActivityId(List<long> activityIds)
        {
            foreach (var item in activityIds)
            {
                // Every listed activity is revoked before the single recalculation below, so
                // amounts are computed once for the whole list.
                RevokeActivityPromo(item);
            }
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 试算订单是否会和现有的优惠冲突
        /// 返回会冲突的优惠
        /// consumptionPayData 为null 表示不含支付方式参与计算
        /// </summary>
        /// <returns></returns>
        public List<ConsumptionPromoData> CheckPayPromoConflict(ConsumptionPayData pay)
        {
            // The pay is added only to a copy, so this instance's Pays and amounts stay unchanged.
            var clone = DeepCloneShallow();

            clone.Pays.Add(new ConsumptionPayVModel() { Pay = pay });
            clone.CalcConsumptionAmount();

            var promos = ConsumptionPromos ?? [];
            // Current entries that the trial with the extra pay no longer contains are returned;
            // with no current entries the result is an empty list.
            return ComparePromoData(promos, clone.PromoEngine?.PromoOfItems?.Keys.ToList() ?? []) ?? [];
        }

        /// <summary>
        /// 添加一个空的支付数据，用于试算优惠活动。。用后请remove
        /// </summary>
        /// <param name="consumptionPayData"></param>
        public void AddEmptyPayDataForPromo(ConsumptionPayData consumptionPayData)
        {
            // Unlike CheckPayPromoConflict, this changes this instance's own Pays and amounts, so
            // the added pay stays until the caller removes it.
            Pays.Add(new ConsumptionPayVModel() { Pay = consumptionPayData });

            CalcConsumptionAmount();
        }

        public List<ConsumptionPromoData> GetOrderDishPromoSummary()
        {
            // Only item-dimension entries with a positive TotalPromoAmount are returned; entries
            // with a zero amount are dropped.
            return ConsumptionPromos.Where(v => v.TotalPromoAmount > 0 && v.PromoDimension == PromoDimensionType.Item).ToList();
        }

        /// <summary>
        /// 获取整单优惠活动。
        /// </summary>
        /// <returns></returns>
        public List<ConsumptionPromoData> GetSettlePromoSummary()
        {
            //屏蔽整单备注优惠活动
            var data = ConsumptionPromos.Where(v => v.TotalPromoAmount > 0 && v.PromoDimension == PromoDimensionType.WholeOrder)
                  ?.GroupBy(v => v.ActivityName)?.Select(g => g.First())?.ToList();
            // Grouping by activity name keeps only the first entry for each name, so one activity
            // that spans several entries is listed once.
            return data ?? [];
        }

        public bool HasCanUsePromoActivity()
        {
            // Without an activity list the answer is false and no copy is made.
            if (totalPromoActivites == null)
            {
                return false;
            }

            // Each activity is checked against a deep copy passed to CheckCanUseActivityPromo, so
            // the check runs on the copy rather than this instance. The first usable activity
            // returns true.
            var testModel = DeepClone();

            foreach (var activity in testModel.totalPromoActivites.Where(a => !a.IsUseEquitiesCard))
            {
                string reason;
                if (CheckCanUseActivityPromo(testModel, activity, out reason))
                {
                    return true;
                }
            }

            return false;
        }

        public int PromoActivityUsedCount()
        {
            // Counts activities whose Id appears on at least one promotion entry.
            return totalPromoActivites.Count(a => IsPromoActivityUsed(a.Id));
        }

        /// <summary>
        /// 新围台时可用的活动。
        /// </summary>
        /// <returns></returns>
        public List<PromoBaseVModel> GetPromoActivities()
        {
            // FindAll returns a new list, so adding to or removing from it does not change
            // totalPromoActivites.
            return totalPromoActivites.FindAll(a => !a.IsUseEquitiesCard);
        }

        public List<PromoBaseVModel> GetEquitiesCardPromoActivities()
        {
            return totalPromoActivites.FindAll(a => a.IsUseEquitiesCard);
        }

        public bool IsPromoActivityUsed(long activityId)
        {
            // An Id that is not in the activity list yields false, even when a promotion entry
            // carries that ActivityId.
            if (totalPromoActivites.FirstOrDefault(a => a.Id == activityId) == null)
            {
                return false;
            }

            return ConsumptionPromos.Any(p => p.ActivityId == activityId);
        }

        public PromoBaseVModel? GetActivityById(long activityId)
        {
            return totalPromoActivites.FirstOrDefault(a => a.Id == activityId);
        }

        /// <summary>
        /// 活动给了全单赠送 不处理
        /// </summary>
        /// <param name="activityId"></param>
        /// <exception cref="BusinessLogicException"></exception>
        public void ManualUsePromoActivity(long activityId, MemberEquitiesCardVModel? equitiesCard = null, bool onlyCalPromo = false)
        {
            // A single Id is wrapped in a one-element list and handled by the list overload.
            ManualUsePromoActivity([activityId], equitiesCard, onlyCalPromo);
        }

        public void ManualUsePromoActivity(List<long> activityIds, MemberEquitiesCardVModel? equitiesCard = null, bool onlyCalPromo = false)
        {
            if (activityIds == null || activityIds.Count == 0)
            {
                // A null or empty list returns before any recalculation.
                return;
            }

            foreach (var item in activityIds)
            {
                // Each Id goes through ManualOrderFree with the same equities card, and amounts
                // are recalculated once after all of them.
                ManualOrderFree(item, equitiesCard);
            }

            CalcConsumptionAmount(onlyCalPromo);
        }

        /// <summary>
        /// 免单
        /// </summary>
        public void FreeOrder(FreeOrderParamVModel param)
        {
            ManualOrderFree(param);
            CalcConsumptionAmount();
        }

        /// <summary>
        /// 服务费开始计时。
        /// </summary>
        /// <param name="feeId"></param>
        /// <returns></returns>
        public OrderFeeData? StartTimeFee(long feeId)
        {
            foreach (var order in Orders)
            {
                // The first order that returns fee data ends the search, and later orders are not
                // touched. No amount recalculation follows.
                var re = order.SetServiceFeeTimeStatus(ServiceFeeTimeStatus.Ruining, feeId, 0);
                if (re != null)
                {
                    return re;
                }
            }

            return null;
        }

        /// <summary>
        /// 计算服务费。
        /// </summary>
        /// <param name="feeId"></param>
        /// <returns></returns>
        public OrderFeeData? CalcServiceFee(long feeId)
        {
            foreach (var order in Orders)
            {
                // As in StartTimeFee, the first order that returns fee data wins.
                var re = order.CalcServiceFee(feeId);
                if (re != null)
                {
                    return re;
                }
            }

            return null;
        }

        public bool CanCheckOut()
        {
            // Checkout is possible when any order fee exists or an amount is still due. Example:
            // no fees and NeedPayAmount 0 gives false.
            return OrderFees.Count > 0 || NeedPayAmount > 0;
        }

        /// <summary>
        /// 增加或更改支付方式
        /// </summary>
        /// <param name="consumptionPayVModel"></param>
        public void AddOrChangePay(ConsumptionPayVModel consumptionPayVModel)
        {
            // Removing any pay with the same Id first keeps one entry per pay, so a change
            // replaces the old pay instead of adding a second one.
            Pays.RemoveAll(c => c.Pay?.Id == consumptionPayVModel.Pay.Id);
            Pays.Add(consumptionPayVModel);

            CalcConsumptionAmount();
        }

        /// <summary>
        /// 批量改变支付方式
        /// </summary>
        /// <param name="payments"></param>
        public void AddOrChangePays(List<ConsumptionPayData> payments)
        {
            foreach (var payment in payments)
            {
                // Only pays whose Id is already present are updated. Payments with unknown Ids
                // are ignored and never added.
                var model = Pays.FirstOrDefault(c => c.Pay.Id == payment.Id);
                if (model != null)
                {
                    model.Pay = payment;
                }
            }

            // Recalculates once after all updates, even when no payment matched.
            CalcConsumptionAmount();
        }
    }
}
