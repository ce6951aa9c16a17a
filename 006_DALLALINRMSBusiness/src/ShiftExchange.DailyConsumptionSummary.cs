/*
 * Fills a daily shift summary model with totals built from the instance's in-memory lists of
 * consumptions, dining orders, payments and third-party takeout records. The consumption list is
 * first narrowed by operator or computer id and, depending on device config, stripped of empty
 * bills. Orders and payments are then joined to that subset by ConsumptionId. From these subsets
 * it derives bill totals, room, customer-take and send figures, and per-bill and per-person
 * averages that fall back to 0 when the divisor is 0. Takeout counters and fees are added with +=,
 * so they accumulate onto whatever the model already holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Garlavex.Framework.DataAccess;
using DALLALIN.RMS.DTO;
using Garlavex.Framework.Common;
using System.Security.Cryptography;
using System.Transactions;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO.Business;
using Flurl.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 交接日报
    /// </summary>
    public partial class ShiftExchange : BaseBiz
    {
        /// <summary>
        /// 合计统计
        /// </summary>
        private void GetConsumptionSummary(int code, FiterType ft, DailySummaryDataSource model)
        {
            // Starts from the shared consumption list; FindAll builds new lists, so
            // _listConsumption itself is left as is, and any other FiterType value keeps every
            // consumption.
            var tempConsumptions = _listConsumption;
            if (ft == FiterType.LoginName)
            {
                tempConsumptions = tempConsumptions.FindAll(o => o.OperatorId == code);
            }
            else if (ft == FiterType.ComputerCode)
            {
                tempConsumptions = tempConsumptions.FindAll(o => o.ComputerId == code);
            }
            // Runs before any join, so when empty bills are excluded, every figure below also
            // ignores them.
            if (!DeviceConfig.Default.DailySummaryContainEmpty)
            {
                tempConsumptions = tempConsumptions.FindAll(o => o.IsEmptyConsumption == 0);//不包含空账单
            }
            // Keeps standalone orders (IsMain 0, GroupSerial 0) and main orders of a group (IsMain
            // 1, GroupSerial > 0). Non-main members of a group are dropped, so a group contributes
            // only its main order.
            var tempOrders = _listDiningOrder.Join(tempConsumptions, o => o.ConsumptionId, c => c.ConsumptionId, (o, c) => new { o, c }).Where(a => (a.o.IsMain == 0 && a.o.GroupSerial == 0) || (a.o.IsMain == 1 && a.o.GroupSerial > 0)).Select(a => a.o).ToList();
            // A consumption with several payments contributes each payment row.
            var tempPayments = _listConsumptionPayment.Join(tempConsumptions, o => o.ConsumptionId, c => c.ConsumptionId, (o, c) => o).ToList();

            //订单统计
            model.DrpBillCount = tempConsumptions.Count;
            model.DrpDiscountAmount = tempConsumptions.Sum(o => o.DiscountAmount);
            model.DrpManualCutMoney = tempConsumptions.Sum(o => o.ManualCutMoney);
            model.DrpFillMinimumCharge = tempConsumptions.Sum(o => o.SourceFillMinimumCharge);
            // Waived minimum charge is the gap between source and charged fill; for example, a
            // source of 100 with 60 charged adds 40.
            model.DrpFreeFillMinimumCharge = tempConsumptions.Sum(o => o.SourceFillMinimumCharge - o.FillMinimumCharge);//免最低消费金额
            model.DrpTotalAmount = tempConsumptions.Sum(o => o.ConsumptionAmount);
            model.DrpSpecailPreferentialAmount = tempConsumptions.Sum(o => o.SpecailPreferentialAmount);
            model.DrpMemberPreferentialAmount = tempConsumptions.Sum(o => o.MemberPreferentialAmount);
            model.DrpPreferentialAmount = tempConsumptions.Sum(o => o.PreferentialAmount);
            model.DrpOtherPreferentialAmount = tempConsumptions.Sum(o => o.OtherPreferentialAmount);
            model.DrpPresentAmount = tempConsumptions.Sum(o => o.PresentAmount);
            model.DrpServiceFee = tempConsumptions.Sum(o => o.SourceServiceFee);
            model.DrpDiscountServiceFee = tempConsumptions.Sum(o => o.SourceServiceFee - o.ServiceFee);
            model.DrpSmallAmount = tempConsumptions.Sum(o => o.SmallAmount);
            model.DrpHasInvoiceAmount = tempConsumptions.Sum(o => o.InvoiceMoney);
            model.DrpSettleAmount = tempConsumptions.Sum(o => o.NeedPayAmount);
            model.DrpFactAmount = tempPayments.Sum(o => o.ActualIncome);
            // Member card payments are left out here and split below into principal and the given
            // part (PaymentMoney - PrincipalAmount); for example, 150 paid with 100 principal
            // gives 50.
            model.DrpConsumptionFactAmount = tempPayments.FindAll(a => a.PaymentTypeId != (int)PaymentPatternType.MemberCard).Sum(o => o.ActualIncome);
            //会员持卡消费总金额
            model.DrpMemberConsumeSelfMoneySum = tempPayments.FindAll(m => m.PaymentTypeId == (int)PaymentPatternType.MemberCard).Sum(m => m.PrincipalAmount);
            //会员持卡送余额账单
            model.DrpMemberConsumeGiveMoneySum = tempPayments.FindAll(m => m.PaymentTypeId == (int)PaymentPatternType.MemberCard).Sum(m => m.PaymentMoney - m.PrincipalAmount);
            //台位统计
            var roomConsumptions = tempConsumptions.Join(tempOrders, c => c.ConsumptionId, o => o.ConsumptionId, (c, o) => new { c, o }).Where(a => IsRoomOrder(a.o)).Select(a => a.c).ToList();
            // roomConsumptions holds a consumption once for each matching room order in
            // tempOrders, and roomPayments repeats payments in the same way.
            var roomPayments = tempPayments.Join(roomConsumptions, c => c.ConsumptionId, o => o.ConsumptionId, (c, o) => c).ToList();
            model.DrpRoomEatAmount = roomConsumptions.Sum(o => o.NeedPayAmount);
            model.DrpRoomEatCount = roomConsumptions.Count;
            // Average bill is total due over room bills; for example, three bills totalling 300
            // give 100, and zero bills give 0 instead of dividing.
            model.DrpPerBillAmount = model.DrpRoomEatCount == 0 ? 0 : roomConsumptions.Sum(o => o.NeedPayAmount) / model.DrpRoomEatCount;
            model.DrpPerBillFactAmount = model.DrpRoomEatCount == 0 ? 0 : roomPayments.Sum(o => o.ActualIncome) / model.DrpRoomEatCount;

            // Works as a set of consumption ids that have at least one non-empty room order.
            // Distinct is needed because ToDictionary throws on a duplicate key.
            Dictionary<long, bool> roomOrderConsumptionIds = tempOrders.FindAll(a => IsRoomOrder(a) && a.IsEmptyConsumption == 0).Select(o => o.ConsumptionId).Distinct().ToDictionary(k => k, v => true);
            // Only room consumptions whose id is in that set add their PeopleNum.
            model.DrpPersonCount = roomConsumptions.Where(t => roomOrderConsumptionIds.ContainsKey(t.ConsumptionId)).Sum(o => o.PeopleNum);//人数（基于账单）

            // Per-capita due; for example, 600 over 12 people gives 50.
            model.DrpPerCapitaAmount = model.DrpPersonCount == 0 ? 0 : roomConsumptions.Sum(o => o.NeedPayAmount) / model.DrpPersonCount;
            model.DrpPerCapitaFactAmount = model.DrpPersonCount == 0 ? 0 : roomPayments.Sum(o => o.ActualIncome) / model.DrpPersonCount;

            //外卖统计
            var takeOutConsumptions = tempConsumptions.Join(tempOrders, c => c.ConsumptionId, o => o.ConsumptionId, (c, o) => new { c, o }).Where(a => a.o.SnackType == (int)SnackOrderType.CustomerTake).Select(a => a.c).ToList();
            // CustomerTake orders feed the pack takeout figures.
            model.DrpPackTakeOutAmount = takeOutConsumptions.Sum(t => t.NeedPayAmount);
            model.DrpPackTakeOutCount = takeOutConsumptions.Count();
            // Counts, across the whole filtered set, each consumption that has been settled again
            // at least once.
            model.ReSettleOrderCount = tempConsumptions.Count(t => t.ReSettleCount > 0);

            //退货外卖统计
            var reTakeOutConsumptions = tempConsumptions.Join(tempOrders, c => c.ConsumptionId, o => o.ConsumptionId, (c, o) => new { c, o }).Where(a => a.o.SnackType == (int)SnackOrderType.Send).Select(a => a.c).ToList();
            // Orders of type Send feed the DrpTakeOut figures below, including per-bill and
            // per-person averages.
            var reTakeOutPayments = tempPayments.Join(reTakeOutConsumptions, c => c.ConsumptionId, o => o.ConsumptionId, (c, o) => c).ToList();


            //外卖统计
            model.DrpTakeOutAmount = reTakeOutConsumptions.Sum(o => o.NeedPayAmount);
            model.DrpTakeOutCount = reTakeOutConsumptions.Count;
            model.DrpPerTakeOutAmount = model.DrpTakeOutCount == 0 ? 0 : reTakeOutConsumptions.Sum(o => o.NeedPayAmount) / model.DrpTakeOutCount;
            model.DrpPerTakeOutFactAmount = model.DrpTakeOutCount == 0 ? 0 : reTakeOutPayments.Sum(o => o.ActualIncome) / model.DrpTakeOutCount;
            // Takeout person count sums PeopleNum from the orders rather than the consumptions,
            // skipping empty orders.
            model.DrpTakeOutPersonCount = tempOrders.FindAll(a => a.SnackType == (int)SnackOrderType.Send && a.IsEmptyConsumption == 0).Sum(o => o.PeopleNum);
            // Counts Room-type orders left after the group filter, not distinct consumptions.
            model.OpenTableCount = tempOrders.Count(t => t.SnackType == (int)SnackOrderType.Room);//开台数
            model.DrpPerTakeOutCapitaAmount = model.DrpTakeOutPersonCount == 0 ? 0 : reTakeOutConsumptions.Sum(o => o.NeedPayAmount) / model.DrpTakeOutPersonCount;
            model.DrpPerTakeOutCapitaFactAmount = model.DrpTakeOutPersonCount == 0 ? 0 : reTakeOutPayments.Sum(o => o.ActualIncome) / model.DrpTakeOutPersonCount;

            //第三方外卖

            foreach (var item in tempConsumptions.Join(_listTakeouts, t1 => t1.ConsumptionId, t2 => t2.consumption_id, (t1, t2) => t2).ToList())
            {
                // Count and amount go to the bucket named for third_takeout_type 3, 2, 0 or 1. A
                // record of any other type adds to no count, but its fee fields are still added
                // below.
                if (item.third_takeout_type == 3)
                {
                    model.MeituanOrderCount++;
                    model.MeituanAmount += item.amount;
                }

                if (item.third_takeout_type == 2)
                {
                    model.ElmOrderCount++;
                    model.ElmAmount += item.amount;
                }

                if (item.third_takeout_type == 0)
                {
                    model.TelWMOrderCount++;
                    model.TelWMAmount += item.amount;
                }

                if (item.third_takeout_type == 1)
                {
                    model.WxWMOrderCount++;
                    model.WxWMAmount += item.amount;
                }

                // Every platform's fee and settlement fields are added for every record, whatever
                // its type, so they depend on the record itself leaving the other platforms'
                // fields at zero.
                model.ElmSettleAmount += item.elm_settle_amount;
                model.MeituanDeliveryFee += item.mt_delivery_fee;
                model.MeituanTotalActivityAmount += item.mt_coupon_amt;
                model.MeituanCommisionAmount += item.mt_commision_amt;
                model.MeituanSettleAmount += item.mt_settle_amount;
                model.ElmDeliveryFee += item.elm_delivery_fee;
                model.ElmTotalActivityAmount += item.elm_coupon_amt;
                model.ElmCommisionAmount += item.elm_commision_amt;
                model.TelWMDeliveryFee += item.tel_delivery_fee;
                model.TelWMCouponAmt += item.tel_coupon_amt;
                model.WxWMDeliveryFee += item.wx_delivery_fee;
                model.WxWMCouponAmt += item.wx_coupon_amt;

                // Same unconditional accumulation for the split settlement and product amounts.
                model.ElmSettleAmount1 += item.elm_settle_amount1;
                model.ElmSettleAmount2 += item.elm_settle_amount2;
                model.ElmProductAmount += item.elm_product_amount;
                model.MeituanSettleAmount1 += item.mt_settle_amount1;
                model.MeituanSettleAmount2 += item.mt_settle_amount2;
                model.MeituanProductAmount += item.mt_product_amount;
            }
        }
    }
}
