/*
 * Builds the settlement receipt. Each property is one printable cell, tagged with a ticket item
 * id, caption, section and sample value. SetPrintModelData fills these cells from the
 * PrintOrderModel held in PrintData. Values come from the order logic's consumption record, its
 * orders, order items and pays, and from helper calls that build the amount, promo, payment and
 * member sections. Before the dish grid is built, the ticket's DishMerge setting either merges
 * matching dish lines or splits multi-quantity lines into single units, editing the order item
 * list in place.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Member;
using System.Collections.Generic;
using System.Linq;
using System;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// 结算打印模型
    /// </summary>
    public class SettlementPrintModel : BasePrintModel
    {
        [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title,"结账单", "")]
        [TicketItemStyle(0, 0, 3, 1, 0, 1)]
        public string TicketName { get; set; }

        [TicketItemParam(10200, "门店名称", "基础信息", TicketCellType.Value, "", "门店名称")]
        public string OrgName { get; set; }

        [TicketItemParam(10300, "桌号", "基础信息", TicketCellType.TitleValue, "桌号：", "A1")]
        public string TableNo { get; set; }

        [TicketItemParam(10400, "流水号", "基础信息", TicketCellType.TitleValue, "流水号：", "123456")]
        public string FlowNo { get; set; }

        [TicketItemParam(10430, "取餐号", "基础信息", TicketCellType.TitleValue, "取餐号：", "123")]
        public string TakeNumber { get; set; }

        [TicketItemParam(10450, "牌号", "基础信息", TicketCellType.TitleValue, "牌号：", "02")]
        public string BrandNo { get; set; }

        [TicketItemParam(10500, "人数", "基础信息", TicketCellType.TitleValue, "人数：", "12")]
        public string PeopleNum { get; set; }

        [TicketItemParam(10600, "订单类型", "基础信息", TicketCellType.TitleValue, "订单类型：", "扫码点餐")]
        public string OrderType { get; set; }

        [TicketItemParam(10700, "桌台备注", "基础信息", TicketCellType.TitleValue, "桌台备注：", "这是桌台备注")]
        public string TableMemo { get; set; }

        [TicketItemParam(10800, "宴会类型", "基础信息", TicketCellType.FiedTitleValue, "宴会类型：", "普通")]
        public string BanquetType { get; set; }

        [TicketItemParam(10900, "反结次数", "基础信息", TicketCellType.TitleValue, "反结次数：", "1")]
        public string ReversalFrequency { get; set; }

        [TicketItemParam(11000, "反结原因", "基础信息", TicketCellType.TitleValue, "反结原因：", "退菜")]
        public string ReversalReason { get; set; }

        [TicketItemParam(11100, "取餐时间", "基础信息", TicketCellType.TitleValue, "取餐时间：", "2025-09-10 12:00:00")]
        public string PickUpTime { get; set; }

        [TicketItemParam(11200, "结账时间", "基础信息", TicketCellType.TitleValue, "结账时间：", "2025-09-10 12:30:00")]
        public string BillTime { get; set; }

        [TicketItemParam(11400, "预约单标识", "基础信息", TicketCellType.Value, "", "【预约单】")]
        public string BookingOrderFlag { get; set; }

        [TicketItemParam(11500, "预留电话", "基础信息", TicketCellType.TitleValue, "预留电话：", "138****8888")]
        public string BookingCustomerPhone { get; set; }

        [TicketItemParam(100100, "菜品", "菜品信息", TicketCellType.Custom, "", "")]
        public List<DishGridPrintModel> DishItems { get; set; }
        
        [TicketItemParam(100200, "数量合计", "菜品信息", TicketCellType.Custom, "", "")]
        public string DishCountTotal { get; set; }

        [TicketItemParam(100300, "订单金额", "菜品信息", TicketCellType.Custom, "", "")]
        public List<OrderAmountPrintModel> OrderAmountData { get; set; }

        [TicketItemParam(20000, "整单备注", "菜品信息", TicketCellType.TitleValue, "整单备注：", "这是整单备注")]
        public string OrderMemo { get; set; }

        [TicketItemParam(20400, "分类小计", "菜品信息", TicketCellType.Custom, "", "")]
        public List<DishTypeTotalPrintModel> DishTypeTotal { get; set; }

        [TicketItemParam(100500, "优惠金额", "菜品信息", TicketCellType.Custom, "", "")]
        public List<OrderPromoPrintModel> OrderPromoAmount { get; set; }

        [TicketItemParam(100600, "应付金额", "菜品信息", TicketCellType.Custom, "", "")]
        public string PayableAmount { get; set; }

        [TicketItemParam(100900, "支付金额", "结算信息", TicketCellType.Custom, "", "")]
        public List<PaymentRecord> PaymentAmountInfo{ get; set; }
        [TicketItemParam(30200, "订单实付", "结算信息", TicketCellType.Custom, "", "")]
        public string ActualPaymentAmount { get; set; }
        [TicketItemParam(30300, "支付优惠", "结算信息", TicketCellType.Custom, "", "")]
        public List<PaymentRecord> PayPromoInfo { get; set; }
        [TicketItemParam(100000, "会员信息", "结算信息", TicketCellType.Custom, "", "")]
        public MemberInfo MemberInfoData { get; set; }

        [TicketItemParam(30400, "储值消费明细", "结算信息", TicketCellType.Custom, "", "")]
        public List<MemberRechargePrintModel.RechargeAmountInfo> RechargeConsumptionDetail { get; set; }

        /// <summary>
        /// Redeclared with new so this ticket attribute can tag it; reads and writes go straight to
        /// the base property.
        /// </summary>
        [TicketItemParam(40100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
        public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }
        [TicketItemParam(40200, "开单人", "底部信息", TicketCellType.TitleValue, "开单人：", "李四")]
        public string OpenOrderOperatorName { get; set; }

        [TicketItemParam(40300, "开单时间", "底部信息", TicketCellType.TitleValue, "开单时间：", "2025-08-20 18:30:33")]
        public string OpenOrderTime { get; set; }

        [TicketItemParam(40400, "订单号", "底部信息", TicketCellType.TitleValue, "订单号：", "123456")]
        public string OrderNo { get; set; }

        [TicketItemParam(40500, "提成人", "底部信息", TicketCellType.TitleValue, "提成人：", "王五")]
        public string CommissionStaffName { get; set; }

        /// <summary>
        /// Read-only: the print time comes from the base model and is never set here.
        /// </summary>
        [TicketItemParam(40600, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
        public new string PrintTime => base.PrintTime;
        [TicketItemParam(40700, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
        public string CustomText { get; set; }

        /// <summary>
        /// Requires PrintData to be a PrintOrderModel; with any other type the as-cast yields null
        /// and the next line throws NullReferenceException. The dish merge or split must finish
        /// before the count and category totals are computed from the order logic's item list.
        /// </summary>
        public override void SetPrintModelData()
        {
            var printData = this.PrintData as PrintOrderModel;
            var orderLogic = printData.Logic;
            var consumption = orderLogic.Consumption;

            OrgName = consumption.ShopName;
            TableNo = consumption.TableNames;
            FlowNo = consumption.FlowNo;
            // The people count is printed with the 人 suffix, so 4 becomes "4人".
            PeopleNum = consumption.PeopleNum + "人";
            OrderType = consumption.OrderType.GetDescription();
            TableMemo = consumption.Remark;
            BanquetType = consumption.BanquetTypeName;
            // Reversal count and reason are set only for re-settled orders; otherwise both keep
            // whatever value they already had.
            if (consumption.ResettleCount > 0)
            {
                ReversalFrequency = consumption.ResettleCount.ToString();
                ReversalReason = consumption.CancelReason;
            }
            PickUpTime = "";
            BillTime = consumption.BillDate.ToString("yyyy-MM-dd HH:mm:ss");
            // The flag shows when any order in the consumption links to a booking, meaning its
            // BookOrderId is above zero.
            BookingOrderFlag = orderLogic.Orders.Any(d => d.Order.BookOrderId > 0 ) ? "【已预约】" : "";
            BrandNo = consumption.BrandNo;
            // Null-conditionals skip orders with no booking extras or an empty phone; the rest are
            // joined with commas, so two bookings give two phones in one cell.
            var bookingPhones = orderLogic.Orders.Where(d => { return d.Order?.BookOrderExtraVm?.CustomerPhone?.Length > 0; })
                .Select(d => d.Order.BookOrderExtraVm.CustomerPhone).ToList();
            BookingCustomerPhone = string.Join(",", bookingPhones);
            var orderDishList = orderLogic.OrderItems;

            // Values other than Yes and No leave the item list untouched. Both branches change
            // orderLogic.OrderItems itself, so later reads of that list see the merged or split
            // lines.
            if (TicketOutVModel.TicketOut.DishMerge == (int)YesOrNo.Yes)
            {
                for (int i = 0; i < orderDishList.Count; i++)
                {
                    var firstItem = orderDishList[i];
                    // Only later dish lines with the same item and spec are candidates, so
                    // packing-box lines are never merged. The ToList snapshot lets the inner loop
                    // remove from orderDishList while iterating.
                    foreach (var item in orderDishList.Where(b => b != firstItem && b.ItemId == firstItem.ItemId && b.SpecId == firstItem.SpecId && b.ItemType == OrderDishItemType.Dish).ToList())
                    {
                        if (ConsumptionLogic.CanMergeItem(firstItem, item))
                        {
                            firstItem.ItemNum += item.ItemNum;
                            // The origin amount is recomputed as the new quantity times the unit
                            // origin price, whereas the actual amount is summed, keeping each
                            // line's own actual value.
                            firstItem.ItemOriginAmount = firstItem.ItemNum * firstItem.ItemOriginPrice;
                            firstItem.ItemActualAmount += item.ItemActualAmount;
                            orderDishList.Remove(item);
                        }
                    }
                }
            }
            else if (TicketOutVModel.TicketOut.DishMerge == (int)YesOrNo.No)
            {
                for (int i = 0; i < orderDishList.Count; i++)
                {
                    var firstItem = orderDishList[i];
                    //如果菜品数量大于1，则需要拆分成多个
                    if (firstItem.ItemNum > 1)
                    {
                        // The original line is removed first; its copies are inserted at the same
                        // index so they keep its place in the order.
                        orderDishList.RemoveAt(i);
                        // Tracks what is left of the actual amount so the last piece absorbs
                        // rounding and the pieces add up to the original total.
                        var remainingActual = firstItem.ItemActualAmount;
                        for (int k = 0; k < firstItem.ItemNum; k++)
                        {
                            // Each unit is a full copy of the source line, so only quantity,
                            // origin amount and actual amount differ from it.
                            var newItem = ObjectCopyUtil.CopyFrom<OrderItemData, OrderItemData>(firstItem);
                            // Reached only with a fractional quantity. For 2.5, k runs 0, 1, 2,
                            // and at k = 2 the piece gets 0.5; integer quantities always give
                            // pieces of 1.
                            if (k == (int)firstItem.ItemNum)
                            {
                                newItem.ItemNum = firstItem.ItemNum - k;
                                newItem.ItemOriginAmount = newItem.ItemNum * firstItem.ItemOriginPrice;
                            }
                            else
                            {
                                newItem.ItemNum = 1;
                                newItem.ItemOriginAmount = firstItem.ItemOriginPrice;
                            }
                            // Every piece but the last gets its proportional share rounded to two
                            // places; the last gets the remainder. Example: quantity 3 with actual
                            // 10.00 gives 3.33, 3.33 and 3.34; quantity 2.5 with 10.00 gives 4, 4
                            // and 2.
                            newItem.ItemActualAmount = k + 1 < firstItem.ItemNum ? (firstItem.ItemActualAmount * newItem.ItemNum / firstItem.ItemNum).ToFixed(2) : remainingActual;
                            remainingActual -= newItem.ItemActualAmount;
                            orderDishList.Insert(i, newItem);
                            // Steps past the inserted copy so the next copy goes after it.
                            i = i + 1;
                        }
                        //因为最外层循环一直在++，所以拆分完成后在这里需要减一次
                        i--;
                    }
                }
            }
            
            // The grid is built from printData.OrderModel.OrderItems, while the count and category
            // totals below read the order logic's item list.
            DishItems = DishGridPrintModels(printData.OrderModel.OrderItems);
            var dishItemList = orderLogic.OrderItems.Where(d => d.ItemType == OrderDishItemType.Dish).ToList();
            // With no dish lines, DishCountTotal and DishTypeTotal stay unset; non-dish lines are
            // never counted.
            if (dishItemList.Count > 0)
            {
                DishCountTotal = dishItemList.Sum(d => d.ItemNum).ToNumberString();
                // One row per category name, summing the lines' actual amounts, formatted with
                // plain ToString rather than ToNumberString.
                DishTypeTotal= dishItemList.Where(d => d.ItemType == OrderDishItemType.Dish).GroupBy(d => d.ItemTypeName)
                    .Select(d => new DishTypeTotalPrintModel { DishTypeName = d.Key, TotalAmount = d.Sum(b => b.ItemActualAmount).ToString() }).ToList();
            }

            OrderPromoAmount = GetOrderPromoAmountData(orderLogic);
            OrderMemo = consumption.Remark??"";
            // The payable amount is taken from the consumption's PaidAmount, while the order's
            // actual payment further down uses TotalActualAmount.
            PayableAmount = consumption.PaidAmount.ToNumberString();
            PaymentAmountInfo= GetPayRecordData(orderLogic);
            // Only successful member stored-value deductions feed the balance details.
            var PayRechargeInfos = orderLogic.Pays.Where(d => d.Pay.PaymentAccountType == (long)OnlinePaymentAccountType.会员储值扣款 && d.Pay.PayStatus == PayStatus.PaySuccess)
                .Select(d => d).ToList();
            // Entries are appended to any existing list rather than replacing it.
            if (RechargeConsumptionDetail == null) RechargeConsumptionDetail = new List<MemberRechargePrintModel.RechargeAmountInfo>();
            foreach (var payRecharge in PayRechargeInfos)
            {
                var cardExtraInfo = payRecharge.Pay?.BizExtraInfo?.CardTradeExtraInfo;
                // Each card trade record becomes one row. Every total is gift plus principal, so
                // gift 20 and principal 80 before payment show a balance of 100.
                if (cardExtraInfo?.Count > 0)
                {
                    foreach (var item in cardExtraInfo)
                    {
                        RechargeConsumptionDetail.Add(new MemberRechargePrintModel.RechargeAmountInfo()
                        {
                            PreBalanceName = "消费前余额",
                            PreGiveBalance = item.PreGiftAmount.ToNumberString(),
                            PreSelfBalance = item.PrePrincipalAmount.ToNumberString(),
                            PreTotalBalance = (item.PreGiftAmount + item.PrePrincipalAmount).ToNumberString(),
                            ChangeAmountName = "本次消费金额",
                            ChangeGiveAmount = item.GiftPaidAmount.ToNumberString(),
                            ChangeSelfAmount = item.PrincipalPaidAmount.ToNumberString(),
                            ChangeTotalAmount = (item.PrincipalPaidAmount + item.GiftPaidAmount).ToNumberString(),
                            AfterBalanceName = "消费后余额",
                            AfterGiveBalance = item.AfterGiftAmount.ToNumberString(),
                            AfterSelfBalance = item.AfterPrincipalAmount.ToNumberString(),
                            AfterTotalBalance = (item.AfterGiftAmount + item.AfterPrincipalAmount).ToNumberString(),
                        });
                    }

                }
            }
            
            ActualPaymentAmount = consumption.TotalActualAmount.ToNumberString();
            OrderAmountData = GetOrderAmountData(orderLogic);
            PayPromoInfo = GetPayPromoData(orderLogic);
            MemberInfoData = GetMemberData(orderLogic);

            OpenOrderTime = consumption.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
            OpenOrderOperatorName = consumption.CreatedName;
            // Distinct waiter names across all orders, joined with a full-width comma; a name
            // repeated across orders prints once.
            CommissionStaffName = string.Join("，", orderLogic.Orders.Select(d=>d.Order.WaiterName).Distinct());
            OrderNo = consumption.SerialNumber;
            TakeNumber = consumption.SnackTakeNumber;
            BrandNo = consumption.BrandNo;
        }

        /// <summary>
        /// One category-subtotal row of the DishTypeTotal section.
        /// </summary>
        public class DishTypeTotalPrintModel
        {
            public string DishTypeName { get; set; }

            public string TotalAmount { get; set; }
        }
    }
}
