/*
 * Computes the shift-exchange summary totals for one cashier or terminal and writes them into a
 * SettlementShiftDataSource. GetConsumptionSummaryInfo reads the instance lists _listConsumption,
 * _listDiningOrder, _listConsumptionPayment, _listOrderDish and _listTakeouts without changing
 * them. It narrows the consumptions by the filter and drops empty consumptions. It then joins the
 * remaining consumptions to orders, payments, dishes and takeout records to sum amounts, counts
 * and people per category. Returned dishes are the one figure taken before empty consumptions are
 * dropped.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Business;
using System;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    public partial class ShiftExchange : BaseBiz
    {
        /// <summary>
        /// A code of zero or less, or any filter type other than LoginName or ComputerCode, leaves
        /// every consumption in scope. Most model fields are assigned, but the takeout fields at
        /// the end are added onto whatever the model already holds.
        /// </summary>
        private void GetConsumptionSummaryInfo(int code, FiterType ft, SettlementShiftDataSource model)
        {
            // FindAll returns new lists, so the filters below never shrink the shared
            // _listConsumption field.
            var consumptions = this._listConsumption;
            if (ft == FiterType.LoginName)
            {
                if (code > 0)
                {
                    consumptions = consumptions.FindAll(o => o.OperatorId == code);
                }
            }
            else if (ft == FiterType.ComputerCode)
            {
                if (code > 0)
                {
                    consumptions = consumptions.FindAll(o => o.ComputerId == code);
                }
            }
            // consumptionsWithEmpty holds the list after the cashier or terminal filter and before
            // the empty-consumption filter below.
            var consumptionsWithEmpty = consumptions;
            // From here on, consumptions holds only rows flagged YesOrNo.No for
            // IsEmptyConsumption.
            consumptions = consumptions.FindAll(o => o.IsEmptyConsumption == (int)BusinessLogicCommon.Enums.YesOrNo.No);
            var ods = from o
                in this._listDiningOrder
                      join c in consumptions
                      on o.ConsumptionId equals c.ConsumptionId
                      select new
                      {
                          o = o,
                          c = c
                      };
            // Keeps a non-main order only if its GroupSerial is 0, and a main order only if its
            // GroupSerial is above 0. For example, a main order with GroupSerial 0 is dropped, and
            // so is a non-main order with GroupSerial 2.
            ods = ods.Where(a => (a.o.IsMain == (int)BusinessLogicCommon.Enums.YesOrNo.No && a.o.GroupSerial == 0) ||
            (a.o.IsMain == (int)BusinessLogicCommon.Enums.YesOrNo.Yes && a.o.GroupSerial > 0));
            var mainOrderQuery = from os
                      in ods
                      select os.o;
            // omains feeds the room, pack and delivery figures below.
            var omains = mainOrderQuery.ToList<DiningOrderShitfExchangeDTO>();
            // Only payments whose consumption survived the empty-consumption filter are kept.
            var order = from o in this._listConsumptionPayment
                        join c in consumptions
                        on o.ConsumptionId equals c.ConsumptionId
                        select o;
            var ps = order.ToList<ConsumptionPaymentShitfExchangeDTO>();
            // Built from consumptionsWithEmpty, so returned dishes follow the cashier or terminal
            // filter and include empty consumptions.
            var orderdish = from o
                            in consumptionsWithEmpty
                            join c in this._listDiningOrder
                            on o.ConsumptionId equals c.ConsumptionId
                            select new
                            {
                                c = o,
                                o = c
                            };

            // Links each order to its dishes through OrderId and DiningOrderId.
            var outorderdish = from a
                               in orderdish
                               join d
                               in this._listOrderDish
                               on a.o.OrderId equals d.DiningOrderId
                               select new
                               {
                                   a = a,
                                   d = d,
                               };
            // A dish counts as returned when it is not a package and has a positive
            // ReturnOrderDishId.
            var returnedRows = outorderdish.Where(a => (a.d.DishProperty != (int)DishProperty.Package &&
            a.d.ReturnOrderDishId > 0));
            var returnedDishes = returnedRows.Select(a => a.d).ToList<OrderDishShitfExchangeDTO>();
            model.ReturnDishNum = returnedDishes.Sum(o => o.DishNum);
            model.ReturnDishAmount = returnedDishes.Sum(o => o.DishSaleAmount);
            model.SltDiscountAmount = consumptions.Sum(o => o.DiscountAmount);
            model.SltManualCutMoney = consumptions.Sum(o => o.ManualCutMoney);
            model.SltFactAmount = ps.Sum(o => o.ActualIncome);
            // This is the part of each payment not recorded as income. A payment of 100 with
            // ActualIncome 80 adds 20.
            model.SltVritualAmount = ps.Sum(o => o.PaymentMoney - o.ActualIncome);
            model.SltTotalAmount = consumptions.Sum(o => o.ConsumptionAmount);
            model.SltSpecailPreferentialAmount = consumptions.Sum(o => o.SpecailPreferentialAmount);
            model.SltMemberPreferentialAmount = consumptions.Sum(o => o.MemberPreferentialAmount);
            model.SltPreferentialAmount = consumptions.Sum(o => o.PreferentialAmount);
            model.SltOtherPreferentialAmount = consumptions.Sum(o => o.OtherPreferentialAmount);
            model.SltPresentAmount = consumptions.Sum(o => o.PresentAmount);
            model.SltHasInvoiceAmount = consumptions.Sum(o => o.InvoiceMoney);
            model.SltServiceFee = consumptions.Sum(o => o.SourceServiceFee);
            // This is the service fee waived per consumption. A SourceServiceFee of 10 with a
            // ServiceFee of 6 adds 4.
            model.SltDiscountServiceFee = consumptions.Sum(o => (o.SourceServiceFee - o.ServiceFee));
            model.SltFillMinimumCharge = consumptions.Sum(o => o.SourceFillMinimumCharge);
            // Works the same way as the service fee: the source minimum-charge top-up minus the
            // amount actually charged.
            model.SltFreeFillMinimumCharge = consumptions.Sum(o => (o.SourceFillMinimumCharge - o.FillMinimumCharge));
            model.SltSmallAmount = consumptions.Sum(o => o.SmallAmount);
            // Same as SltFactAmount but leaves out payments of the Free type.
            model.DrpConsumptionFactAmount = ps.FindAll(a => a.PaymentTypeId != (int)PaymentPatternType.Free).Sum(o => o.ActualIncome);
            // A consumption appears here once for each matching row in omains, so two qualifying
            // orders on one consumption count it twice in the bill count and room amount.
            var consums = from c in consumptions
                          join o in omains
                          on c.ConsumptionId equals o.ConsumptionId
                          select new { c = c, o = o };
            var roomOrders = consums.Where(a => IsRoomOrder(a.o));
            var roomCons = roomOrders.Select(a => a.c).ToList<ConsumptionShitfExchangeDTO>();
            model.SltBillCount = roomCons.Count();

            // Distinct is needed before ToDictionary, which throws on a repeated key. The check
            // here is on the order's own IsEmptyConsumption flag.
            var roomOrderConsumptionIds = omains.FindAll(a => IsRoomOrder(a) && a.IsEmptyConsumption == (int)BusinessLogicCommon.Enums.YesOrNo.No).Select(o => o.ConsumptionId).Distinct().ToDictionary(k => k, v => true);
            // People are summed only for room consumptions whose room order is itself not flagged
            // empty.
            model.SltPersonCount = roomCons.Where(t => roomOrderConsumptionIds.ContainsKey(t.ConsumptionId)).Sum(o => o.PeopleNum);
            model.SltRoomEatAmount = roomCons.Sum(o => o.NeedPayAmount);

            var consumpProses = from c in consumptions
                                join o in omains
                                on c.ConsumptionId equals o.ConsumptionId
                                select new { c = c, o = o };
            // Pack figures use the orders with SnackType CustomerTake.
            var packOrders = consumpProses.Where(a => a.o.SnackType == (int)SnackOrderType.CustomerTake);
            var packConsumptions = packOrders.Select(a => a.c).ToList<ConsumptionShitfExchangeDTO>();
            model.DrpPackTakeOutAmount = packConsumptions.Sum(t => t.NeedPayAmount);
            model.DrpPackTakeOutCount = packConsumptions.Count();
            // Counts consumptions that were settled again at least once.
            model.ReSettleOrderCount = consumptions.Count(t => t.ReSettleCount > 0);

            var consumproProses = from c in consumptions
                                  join o in omains
                                  on c.ConsumptionId equals o.ConsumptionId
                                  select new { c = c, o = o };
            // Delivery figures use the orders with SnackType Send.
            var sendOrders = consumproProses.Where(a => a.o.SnackType == (int)SnackOrderType.Send);
            var sendConsumptions = sendOrders.Select(a => a.c).ToList<ConsumptionShitfExchangeDTO>();
            model.SltTakeOutAmount = sendConsumptions.Sum(o => o.NeedPayAmount);
            model.SltTakeOutBillCount = sendConsumptions.Count();
            // The person count is taken from the orders rather than the consumptions, and it skips
            // orders flagged empty.
            model.SltTakeOutPersonCount = omains.FindAll(a => a.SnackType == (int)SnackOrderType.Send && a.IsEmptyConsumption == (int)BusinessLogicCommon.Enums.YesOrNo.No).Sum(o => o.PeopleNum);

            // Takeout records are matched to the filtered, non-empty consumptions by
            // consumption_id.
            var takeoutQuery = from c in consumptions
                      join o in _listTakeouts
                      on c.ConsumptionId equals o.consumption_id
                      select o;
            var takeouts = takeoutQuery.ToList();
            foreach (var item in takeouts)
            {
                // Each type code 0 to 3 adds one to a single count and amount pair. A record with
                // any other code reaches only the fee and settlement totals below.
                if (item.third_takeout_type == 3)
                {
                    model.MeituanOrderCount++;
                    model.MeituanAmount += item.amount;
                }
                if (item.third_takeout_type == 2)
                {
                    model.ElmOrderCount += 1;
                    model.ElmAmount += item.amount;
                }
                if (item.third_takeout_type == 0)
                {
                    model.TelWMOrderCount += 1;
                    model.TelWMAmount += item.amount;
                }
                if (item.third_takeout_type == 1)
                {
                    model.WxWMOrderCount += 1;
                    model.WxWMAmount += item.amount;
                }
                // These channel-specific totals are added for every takeout record, whatever its
                // third_takeout_type.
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
