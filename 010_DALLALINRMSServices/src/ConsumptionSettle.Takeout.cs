/*
 * Covers the deposit and takeout side of settling a bill: applying or dropping deposit payments in
 * booking mode, finding the default cash payment, deep-cloning the bill, and saving or amending
 * takeout delivery orders. The takeout methods build a SaveOrderDishViewModel from the bill's
 * dishes, pass it to BusinessService.CreateDiningOrderDish, refresh the consumption with
 * UpdateConsumption and print kitchen tickets. When a transaction is used, any failure rolls it
 * back, is logged and is rethrown as a BusinessException.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 账单信息。 
    /// note:此类型为结账类型，因为非聚合根，直接赋值传对象。涉及对象复制的，需个别处理。
    /// </summary>
    public partial class ConsumptionSettle : ConsumptionBase, System.ICloneable
    {
        /// <summary>
        /// Only acts in Book mode. With a positive BookAmount and no deposit item paid yet, it pays
        /// BookAmount through the first deposit item. With a zero or negative BookAmount, it
        /// removes every unpaid deposit item instead.
        /// </summary>
        private void CheckSubscriptionPaymentItem()
        {
            if (Mode != SettleMode.Book)
                return;

            var items = PaymentItems.FindAll(o => o.PatternType == PaymentPatternType.Subscription);
            // FindAll returns an empty list rather than null, so this returns whenever no deposit
            // payment items exist.
            if (items == null || items.Count <= 0)
            {
                return;
            }
            if (BookAmount > 0)
            {
                if (!items.Exists(o => o.ExistsPaid))
                {
                    // IsChange is forced to 1 only for this PaymentAmount call and the saved value
                    // is put back afterwards. Because the catch only logs, a failed payment does
                    // not stop the restore.
                    var isChange = items[0].PaymentPattern.IsChange;
                    items[0].PaymentPattern.IsChange = 1;
                    SelectPaymentItem(items[0]);
                    try
                    {
                        PaymentAmount(BookAmount, String.Empty, null, false, true);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("应用订金支付错误！", ex);
                    }
                    items[0].PaymentPattern.IsChange = isChange;
                }
            }
            else
            {
                // The loop runs over the list returned by FindAll, not PaymentItems itself, so
                // removing entries from PaymentItems does not disturb the iteration.
                items.ForEach(t =>
                {
                    if (!t.ExistsPaid)
                        PaymentItems.Remove(t);
                });
            }
        }

        /// <summary>
        /// 获取默认的现金付款。个性支付优先。
        /// </summary>
        public SettlePayment GetDefaultSettlePayment(bool forceEnablCashPay = false)
        {
            // A cash item whose serial is "01" is preferred; failing that, any cash item in the
            // bill is used.
            var cash = PaymentItems.Find(o => o.PatternType == PaymentPatternType.Cash && o.PaymentPattern.PaymentPatternSerial == "01");
            cash = cash ?? PaymentItems.Find(o => o.PatternType == PaymentPatternType.Cash);
            if (cash == null)
            {
                // Only when forced is a fresh cash payment with an empty Payments list built from
                // the stored cash pattern. If that lookup also returns null, execution falls
                // through to the exception.
                if (forceEnablCashPay)
                {
                    var cashInfo = PaymentPatternBiz.Instance.GetCashPayment();
                    if (cashInfo != null)
                    {
                        return new SettlePayment
                        {
                            PaymentPattern = cashInfo,
                            Payments = new List<IPaymentItem>()
                        };
                    }
                }
                throw new BusinessException("未找到有效的现金付款方式，结账失败！");
            }
            return cash;
        }

        /// <summary>
        /// Applies the same "01"-first cash rule as GetDefaultSettlePayment, but to the full stored
        /// pattern list rather than this bill's payment items.
        /// </summary>
        public static PaymentPatternInfo GetDefaultPaymentType()
        {
            var paymenList = PaymentPatternBiz.Instance.FindPaymentPatternList();
            var cash = paymenList.Find(o => o.PaymentPatternType == (int)PaymentPatternType.Cash && o.PaymentPatternSerial == "01");
            cash = cash ?? paymenList.Find(o => o.PaymentPatternType == (int)PaymentPatternType.Cash);
            if (cash == null)
            {
                throw new BusinessException("未找到有效的现金付款方式，结账失败！");
            }
            return cash;
        }

        public object Clone()
        {
            var t = (ConsumptionSettle)this.MemberwiseClone();
            t.Orders = ObjectCopyUtil.DeepClone(Orders);
            // EnterOrder is looked up again in the copied list by OrderId so the clone points at
            // its own order object. If no order matches, Find yields null and the next line's
            // SelectedOrder is null too.
            t.EnterOrder = t.Orders.Find(o => o.Order.OrderId == EnterOrder.Order.OrderId);
            t.PaymentItems = ObjectCopyUtil.DeepClone(PaymentItems);
            // The clone's SelectedOrder is always its entry order, whatever the original had
            // selected.
            t.SelectedOrder = t.EnterOrder;
            t.MemberCardInfo = MemberCardInfo == null ? null : ObjectCopyUtil.DeepClone(MemberCardInfo);
            t.Mode = Mode;
            t.IsReSettle = IsReSettle;
            t.IsKitchenPrint = IsKitchenPrint;
            t.ConsumptionPayments = ConsumptionPayments == null ? null : ObjectCopyUtil.DeepClone(ConsumptionPayments);
            t.Consumption = Consumption == null ? null : ObjectCopyUtil.DeepClone(Consumption);

            // Marks the copy so other code can tell it apart from the original bill.
            t.IsClone = true;
            t.NeedSmall = this.NeedSmall;
            t.NeedFullCutAmount = this.NeedFullCutAmount;
            t.IsSettled = this.IsSettled;
            return t;
        }

        /// <summary>
        /// 外卖改单
        /// </summary>
        public void ModifyTakeoutOrder()
        {
            // Only takeout orders of the Send snack type may be amended this way.
            if (MainOrder.Order.OrderProperty != (int)OrderPropertyType.TakeOut || MainOrder.Order.SnackType != (int)SnackOrderType.Send)
            {
                throw new MessageException("订单类型不正确");
            }

            // Only dishes not yet ordered are sent. If there are none, nothing is written or
            // printed.
            if (Dishes.Count(o => !o.IsDoneOrder) == 0)
            {
                //未下单菜式计算为0，不需改单，返回
                return;
            }
            var saveOrderView = new SaveOrderDishViewModel
            {
                OrderIds = new List<long>
                {
                    MainOrder.Order.OrderId
                },
                OrderDishes = Dishes.FindAll(o => !o.IsDoneOrder),
                IsPrintKit = false,
                IsAllowBill = false,
                IsSnack = true,
                IsUseTran = false,
                NeedCheckPrice = false,
                SaleOutContinue = false,
                SaleOutDishes = new List<OrderDishViewModel>()
            };
            try
            {
                // Dish creation, the consumption update and kitchen printing share one transaction
                // opened here, which is why the view model sets IsUseTran to false.
                DbUtil.DataManager.BeginTransaction();
                var nonPrintGridDTO = BusinessService.Instance.CreateDiningOrderDish(saveOrderView);
                UpdateConsumption(false);
                BusinessService.Instance.PrintKitBill(nonPrintGridDTO.Data, true, false);
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                DbUtil.DataManager.RollbackTransaction();
                DALLALIN.RMS.Infrastructure.LogUtil.Error("修改外卖订单错误！" + ex.Message, ex);
                throw new BusinessException("修改外卖订单错误！" + ex.Message);
            }
        }

        /// <summary>
        /// 外卖下单
        /// </summary>
        public PrintGridDTO<long> SaveTakeoutOrder(int onlineOrderId, MemberCardViewModel memberCard, bool userTran, bool isThirdTakeout, out PrtOrderCollection prtOrderCollection)
        {
            // Takeout orders can only be saved from a bill in SnackSendDish mode.
            if (Mode != SettleMode.SnackSendDish)
            {
                throw new BusinessException("结账类型不正确");
            }
            prtOrderCollection = null;
            // Stamps the main order as a takeout delivery linked to the online order. Member card,
            // member and fans ids are set to 0 when no card is given.
            MainOrder.Order.OrderProperty = (int)OrderPropertyType.TakeOut;
            MainOrder.Order.SnackType = (int)SnackOrderType.Send;
            MainOrder.Order.BookOrderId = onlineOrderId;
            MainOrder.Order.MemberCardId = memberCard == null ? 0 : memberCard.MemberCardId;
            MainOrder.Order.MemberId = memberCard == null ? 0 : memberCard.MemberId;
            MainOrder.Order.OnlineFansId = memberCard == null ? 0 : memberCard.FansId;

            Consumption.OrderProperty = (int)OrderPropertyType.TakeOut;

            this.isNewSnackOrder = false;
            List<LocalPrintReturnResult> localPrintReturnResults = null;
            try
            {
                // When userTran is false, no transaction is opened here, and both the
                // SaveCurrentOrderToLoad call and kitchen printing are skipped.
                if (userTran)
                    DbUtil.DataManager.BeginTransaction();
                // For third-party takeout, SaleOutCanOrder and SaleOutContinue are set, so
                // sold-out dishes do not block the order.
                var saveOrderView = new SaveOrderDishViewModel
                {
                    OrderIds = Orders.Select(o => o.Order.OrderId).ToList(),
                    OrderDishes = Dishes,
                    IsPrintKit = false,
                    IsAllowBill = false,
                    IsSnack = true,
                    IsUseTran = false,
                    NeedCheckPrice = false,
                    SaleOutCanOrder = isThirdTakeout,
                    SaleOutContinue = isThirdTakeout,
                    SaleOutDishes = new List<OrderDishViewModel>(),
                    IsThirdTakeout = isThirdTakeout
                };                //打印厨房
                var nonPrintGridDTO = BusinessService.Instance.CreateDiningOrderDish(saveOrderView);
                if (nonPrintGridDTO != null)
                {
                    // prtOrderCollection stays null if CreateDiningOrderDish returns null.
                    prtOrderCollection = nonPrintGridDTO.Data;
                }
                // The serial number is generated only after the dishes are created and is shared
                // by the consumption and the main order.
                Consumption.SerialNumber = OrderSerialNumBiz.Instance.GenConsumptionSerialNumber();
                MainOrder.Order.SerialNumber = Consumption.SerialNumber;
                UpdateConsumption(false);
                if (userTran)
                    this.SaveCurrentOrderToLoad(0L);
                if (userTran)
                {
                    //打印
                    localPrintReturnResults = BusinessService.Instance.PrintKitBill(prtOrderCollection, true, false);
                    DbUtil.DataManager.CommitTransaction();
                }
            }
            catch (Exception ex)
            {
                if (userTran)
                    DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("外卖下单错误！" + ex.Message, ex);
                throw new BusinessException("外卖下单错误！" + ex.Message);
            }
            // localPrintReturnResults is still null here when userTran was false, because printing
            // only happens inside the transaction branch.
            return new PrintGridDTO<long>(MainOrder.Order.OrderId, localPrintReturnResults);
        }
    }
}
