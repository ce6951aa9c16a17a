/*
 * Records payments against a consumption during settlement and keeps the in-memory payment
 * patterns in step with the stored payment records. A single payment is checked against the
 * selected pattern and added to it. Unless it is only a trial, it is then saved through a route
 * that depends on its pattern type. If anything fails, it is taken back out of the pattern. Ticket
 * handling either orders the dishes a ticket exchanges for, re-applies coupon payments, or saves
 * several voucher tickets in one transaction. Every path ends with RefreshAllAmount, which
 * recomputes totals from the shared SelectedPayment, PaymentItems, UsedPaymentItems and
 * ConsumptionPayments.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
	public partial class ConsumptionSettle : ConsumptionBase, ICloneable
	{
		/// <summary>
		/// 支付处理
		/// </summary>
		/// <param name="amount">支付金额</param>
		/// <param name="remark">备注</param>
		/// <param name="payItem">支付项</param>
		/// <param name="isTryPay">是否仅模拟支付</param>
		public void PaymentAmount(decimal amount, string remark = "", IPaymentItem payItem = null, bool isTryPay = false, bool isCheck = true)
		{
			// Every check, and the final add, work on the currently selected pattern rather than
			// on one passed in.
			SettlePayment patternSettlePayment = this.SelectedPayment;
			// With isCheck false, these checks are skipped, and so are CheckPaymentItemAmount and
			// CheckValidPaymentItem below; the order lock and saving still run.
			if (isCheck)
			{
				if (payItem != null && patternSettlePayment.PatternType == PaymentPatternType.Cash && this.TotalObligationAmount <= 0m)
				{
					throw new BusinessException("支付已足够，不能再付了");
				}
				if (this.TotalPayableAmount < 0m && this.Consumption.ManualCutMoney > 0m)
				{
					throw new MessageException("应收金额小于0，请取消减免金额");
				}
				if (patternSettlePayment == null)
				{
					throw new MessageException("未选择付款方式");
				}
				// A zero amount is accepted only for voucher patterns, for pattern type 128 with
				// third payment type 8 or 9, or for a ticket with Pattern 1 or 5. For example, a
				// cash payment of 0 with no payItem throws.
				if (amount == 0m && patternSettlePayment.PatternType != PaymentPatternType.Voucher && (patternSettlePayment.PaymentPattern.PaymentPatternType != 128 || (patternSettlePayment.PaymentPattern.ThirdPaymentType != 8 && patternSettlePayment.PaymentPattern.ThirdPaymentType != 9)) && (payItem == null || payItem.TicketData == null || (payItem.TicketData.Pattern != 1 && payItem.TicketData.Pattern != 5)))
				{
					throw new MessageException("付款金额不能为0");
				}
				if (patternSettlePayment.PatternType == PaymentPatternType.Voucher && this.TotalObligationAmount <= 0m)
				{
					throw new MessageException("付款金额已足够");
				}
				bool isTicketPay = patternSettlePayment.IsTicketPay;
				// A pattern with IsChange 0 refuses overpayment. With 80 outstanding, paying 100
				// throws, but ticket payments are exempt from this check.
				if (!isTicketPay && patternSettlePayment.PaymentPattern.IsChange == 0 && amount > this.TotalObligationAmount)
				{
					throw new BusinessException(string.Format("【{0}】不允许找零，请重新调整付款方式！", patternSettlePayment.PaymentPattern.PaymentPatternName));
				}
				if (amount < 0m && patternSettlePayment.PaymentPattern.IsAllowNegative == 0)
				{
					throw new BusinessException(string.Format("【{0}】付款不允许输入负金额", patternSettlePayment.PaymentPattern.PaymentPatternName));
				}
				// A non-ticket payment is refused when an already used ticket lists this pattern's
				// id in its PaymentPatternLimit.
				if (!isTicketPay)
				{
					List<IPaymentItem> items = this.UsedPaymentItems.FindAll((IPaymentItem o) => o.TicketData != null);
					if (items != null && items.Count > 0)
					{
						IPaymentItem ticketItem = items.Find((IPaymentItem o) => o.TicketData.PaymentPatternLimit != null && o.TicketData.PaymentPatternLimit.Contains(patternSettlePayment.PaymentPattern.PaymentPatternId));
						if (ticketItem != null)
						{
							throw new BusinessException("支付失败，不能与票券【" + ticketItem.TicketData.TicketConsumeNo + "】同时使用");
						}
					}
				}
			}
			// The order is locked only for a normal payment: not after a delete-then-pay, and not
			// on a clone.
			if (this.PayAfterDeletePaymentId == 0L && !this.IsClone)
			{
				ConsumptionOrder.LockOrder(this.MainOrder.Order.OrderId, new List<DiningOrderStatus>
				{
					DiningOrderStatus.Take,
					DiningOrderStatus.Take
				});
			}
			IPaymentItem item = null;
			// A caller-supplied payItem keeps its own subtype and ticket data; otherwise a new
			// item is created from the pattern's type and third payment type.
			if (payItem == null)
			{
				item = this.CreatePaymentItemInstance((PaymentPatternType)patternSettlePayment.PaymentPattern.PaymentPatternType, patternSettlePayment.PaymentPattern.ThirdPaymentType);
				item.PatternInfo = patternSettlePayment.PaymentPattern;
			}
			else
			{
				item = payItem;
				item.PatternInfo = patternSettlePayment.PaymentPattern;
			}
			item.FaceAmount = amount;
			item.Amount = amount;
			item.Remark = remark;
			// The authorizer falls back to the current staff member when no last authorizer is set
			// (0 or less).
			item.AuthorUserId = ((ServiceContext.Current.LastOperateAuthorizer <= 0) ? (int)ServiceContext.Current.User.StaffId : ServiceContext.Current.LastOperateAuthorizer);
			item.CreatedBy = (int)ServiceContext.Current.User.StaffId;
			item.CreatedOn = RMSDateTime.Now;
			item.ConsumptionId = this.Consumption.ConsumptionId;
			// The amount check gets a deep copy of the pattern with the new item appended, so it
			// sees the prospective payment without touching the real pattern list.
			SettlePayment paymentItem = ObjectCopyUtil.DeepClone<SettlePayment>(patternSettlePayment);
			paymentItem.PaymentPattern = ObjectCopyUtil.DeepClone<PaymentPatternInfo>(patternSettlePayment.PaymentPattern);
			paymentItem.Payments.Add(item);
			if (isCheck)
			{
				this.CheckPaymentItemAmount(item.Amount, paymentItem);
			}
			// A ticket whose TicketId is above 0 and already appears among the used items is
			// rejected before the item is added.
			if (item.IsTicketPay)
			{
				this.UsedPaymentItems.ForEach(delegate(IPaymentItem o)
				{
					if (item.TicketId > 0 && o.TicketId == item.TicketId)
					{
						throw new MessageException("此票券已被使用");
					}
				});
			}
			// The item joins the real selected pattern before saving, so totals include it; ticket
			// payments refresh amounts at once.
			patternSettlePayment.Payments.Add(item);
			if (item.IsTicketPay)
			{
				this.RefreshAllAmount();
			}
			// Any exception in this block, whether from validation or saving, removes the item
			// from SelectedPayment, refreshes totals and rethrows only the message.
			try
			{
				if (isCheck)
				{
					this.CheckValidPaymentItem(item);
				}
				// A trial payment stays in the in-memory pattern, but no record is saved, and
				// UpdateConsumption is not called at the end.
				if (!isTryPay)
				{
					this.CheckOrders();
					ConsumptionPaymentInfo paymentInfo = item.CreatePaymentInfo();
					if (item.PatternType == PaymentPatternType.MemberCard)
					{
						this.MemberCardPay(item, paymentInfo);
					}
					else if (item.PatternType == PaymentPatternType.Credit)
					{
						this.CreditPayment(item, paymentInfo);
					}
					else if (item.PatternType == PaymentPatternType.Voucher)
					{
						this.TicketPayment(item, paymentInfo);
					}
					else if (item.PatternType == PaymentPatternType.ThirdPlatFormPay)
					{
						// A third-party coupon with a ticket saves the payment first, so its new
						// PaymentId can go on the ticket mapping and on the pre-submit
						// pre-consumption. A coupon without a ticket only saves the payment.
						if (PaymentPatternBiz.Instance.IsThirdCouponPay(item.PatternInfo))
						{
							if (item.TicketId > 0)
							{
								ConsumptionPaymentBiz.Instance.Add(paymentInfo);
								((GrouponPaymentItem)item).TickMapping.PaymentId = paymentInfo.PaymentId;
								ConsumptionPaymentTicketMappingBiz.Instance.AddMappings(((GrouponPaymentItem)item).TickMapping);
								PreConsumptionService preConsumptionService = new PreConsumptionService(this.Consumption.ConsumptionId, new PreConsumptionStatus?(PreConsumptionStatus.PreSubmit), true);
								if (preConsumptionService != null && preConsumptionService.PreSubmitInfo != null)
								{
									preConsumptionService.SavePayMapping(paymentInfo.PaymentId, preConsumptionService.PreSubmitInfo);
								}
							}
							else
							{
								ConsumptionPaymentBiz.Instance.Add(paymentInfo);
							}
						}
						else
						{
							this.ThirdPlatFormPayment(item, paymentInfo);
						}
					}
					else
					{
						ConsumptionPaymentBiz.Instance.Add(paymentInfo);
					}
					// The stored PaymentId is copied back so the item and its record share an id
					// before ticket usage is applied below.
					item.PaymentId = paymentInfo.PaymentId;
					this.ConsumptionPayments.Add(paymentInfo);
					if (item.PatternType == PaymentPatternType.Voucher)
					{
						this.UseTicketPayment(item, paymentInfo, false);
					}
					if (item.PatternType == PaymentPatternType.ThirdPlatFormPay && PaymentPatternBiz.Instance.IsThirdCouponPay(item.PatternInfo) && item.TicketId > 0)
					{
						this.UseTicketPayment(item, paymentInfo, false);
					}
					this.DisposeReplacePaymentInfo(item);
				}
			}
			catch (Exception ex)
			{
				this.SelectedPayment.Payments.Remove(item);
				this.RefreshAllAmount();
				throw new MessageException(ex.Message);
			}
			// The pattern just used is moved to the front of PaymentItems.
			int index = this.PaymentItems.FindIndex((SettlePayment o) => o.PaymentPattern.PaymentPatternId == item.PatternInfo.PaymentPatternId);
			SettlePayment curItem = this.PaymentItems[index];
			this.PaymentItems.RemoveAt(index);
			this.PaymentItems.Insert(0, curItem);
			// The setting is a comma-separated id list with empty entries dropped: "3,,7" gives 3
			// and 7. A payment with a listed pattern cancels member preferential and marks the
			// online order with 2.
			if ((from x in new SystemKeyValueCollect().NoMemberPreferentialPaymentIds().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
				select TryConvertUtil.ToInt(x)).ToList<int>().Contains(item.PatternInfo.PaymentPatternId))
			{
				this.CancelMemberPreferential(true);
				ROMOnlineOrderProxy.Instance.SetOnlineOrderUseMemberPreferential(this.MainOrder.Order.OrderId, 2);
			}
			// The handler receives the live selected pattern, not the deep copy.
			if (this.PaymentAmountFinished != null)
			{
				this.PaymentAmountFinished(patternSettlePayment);
			}
			this.RefreshAllAmount();
			if (!isTryPay)
			{
				this.UpdateConsumption(true);
			}
		}

		/// <summary>
		/// 自动点售券菜品
		/// </summary>
		public List<OrderDishViewModel> AutoOrderTicketDishes(TickPaymentModel ticketData)
		{
			// Returns null when the ticket is not Pattern 1 or 5, has no exchange dishes, the
			// auto-order setting is not "1", or UseOneDish is 1. Otherwise it returns a list,
			// possibly empty.
			if (ticketData == null || (ticketData.Pattern != 1 && ticketData.Pattern != 5) || ticketData.ExchangeDishes == null || ticketData.ExchangeDishes.Count == 0)
			{
				return null;
			}
			if (ROMConfig.GroupTicketAutoOrderDish != "1")
			{
				return null;
			}
			if (ticketData.UseOneDish == 1)
			{
				return null;
			}
			// Prices are fetched once, at the current time, for this member card, table type and
			// floor, and then reused for every exchange dish.
			List<DishPriceModel> priceCounts = OrderBiz.Instance.FindDishPriceViewList(RMSDateTime.Now, this.MemberCardInfo, this.EnterOrder.Table.DiningTableTypeId, this.EnterOrder.Table.FloorSettingId);
			List<OrderDishViewModel> allAddedDishes = new List<OrderDishViewModel>();
			foreach (TicketExchangeDishModel dish in ticketData.ExchangeDishes)
			{
				// An exchange dish is skipped when a line with the same dish and portion,
				// RealDishNum above 0 and IsFreeDish other than 3 already exists.
				if (!this.NotExistsPackageSubDishes.Exists((OrderDishViewModel o) => o.RealDishNum > 0m && (long)dish.DishId == o.DishId && (long)dish.UnitId == o.DishPortionsId && o.IsFreeDish != 3))
				{
					DishPriceModel priceModel = priceCounts.Find((DishPriceModel o) => o.Dish.DishId == dish.DishId);
					if (priceModel != null && dish.DishNum > 0m)
					{
						List<OrderDishViewModel> orderedDishes = BusinessService.Instance.OrderDish(priceModel, dish.UnitId, dish.DishNum, (int)ServiceContext.Current.User.StaffId);
						// When ordering yields several lines, the first is the package's main
						// dish. The remaining sub-dishes are repriced against it, and the main
						// dish is put back at the head.
						if (orderedDishes.Count > 1)
						{
							OrderDishViewModel mainDish = orderedDishes[0];
							orderedDishes = OrderBiz.Instance.CalculatePackageSubDishPrice(orderedDishes[0], orderedDishes.Skip(1).ToList<OrderDishViewModel>());
							orderedDishes.Insert(0, mainDish);
						}
						orderedDishes.ForEach(delegate(OrderDishViewModel o)
						{
							// Each line's amounts are calculated here, but the lines are only
							// returned, not added to the order.
							OrderBiz.Instance.CalculateDishInfoAmount(o);
						});
						allAddedDishes.AddRange(orderedDishes);
					}
				}
			}
			return allAddedDishes;
		}

		/// <summary>
		/// 重新计算组合券价格（组合券未按商品管理的功能）
		/// </summary>
		public bool RecalculateGroupTicketAmount()
		{
			bool edited = false;
			// Does nothing and returns false unless the GroupTicketNotAutoOrder setting is on.
			if (!new SystemKeyValueCollect().GroupTicketNotAutoOrder())
			{
				return edited;
			}
			foreach (IPaymentItem paymentItem in this.UsedPaymentItems.FindAll((IPaymentItem p) => p.PatternType == PaymentPatternType.ThirdPlatFormPay && PaymentPatternBiz.Instance.IsThirdCouponPay(p.PatternInfo)))
			{
				// Only coupon payments with TicketPatternType 1, whose record has PaymentMoney of
				// 0 or less, are re-applied. For example, ActuallyPayMoney moving from 50 to 45
				// sets edited to true.
				if (paymentItem.TicketPatternType == 1)
				{
					ConsumptionPaymentInfo paymentInfo = this.ConsumptionPayments.FirstOrDefault((ConsumptionPaymentInfo p) => p.PaymentId == paymentItem.PaymentId);
					if (paymentInfo != null && !(paymentInfo.PaymentMoney > 0m))
					{
						decimal oldAmount = paymentInfo.ActuallyPayMoney;
						this.UseTicketPayment(paymentItem, paymentInfo, false);
						this.RefreshAllAmount();
						if (oldAmount != paymentInfo.ActuallyPayMoney)
						{
							edited = true;
						}
					}
				}
			}
			return edited;
		}

		/// <summary>
		/// 批量使用票支付
		/// </summary>
		public bool BatchTicketPayment(List<TickPaymentModel> tickets)
		{
			bool toRefresh = false;
			this.CheckOrders();
			List<Tuple<IPaymentItem, ConsumptionPaymentInfo>> paymentItems = new List<Tuple<IPaymentItem, ConsumptionPaymentInfo>>();
			foreach (TickPaymentModel tik in tickets)
			{
				VoucherPaymentItem item = new VoucherPaymentItem();
				item.Ticket = tik;
				item.TicketId = tik.TicketId;
				item.TicketPattern = tik.Pattern;
				// Pattern 1 and 5 tickets start at 0, and their value is derived from dishes after
				// saving; other tickets use Amt.
				decimal amount = (tik.Pattern == 1 || tik.Pattern == 5) ? 0m : tik.Amt;
				// Each ticket needs the system voucher pattern; if there is none, the ticket is
				// silently skipped.
				SettlePayment patternSettlePayment = this.PaymentItems.Find((SettlePayment o) => o.PatternType == PaymentPatternType.Voucher && o.PaymentPattern.IsSystem == 1);
				if (patternSettlePayment != null)
				{
					// Selecting the pattern here makes the later SelectedPayment additions and the
					// finished event refer to it.
					this.SelectPaymentItem(patternSettlePayment);
					SettlePayment settlePayment = this.SelectedPayment;
					IPaymentItem paymentItem = null;
					paymentItem = item;
					paymentItem.PatternInfo = settlePayment.PaymentPattern;
					paymentItem.FaceAmount = amount;
					paymentItem.Amount = amount;
					paymentItem.Remark = string.Empty;
					paymentItem.AuthorUserId = ((ServiceContext.Current.LastOperateAuthorizer <= 0) ? (int)ServiceContext.Current.User.StaffId : ServiceContext.Current.LastOperateAuthorizer);
					paymentItem.CreatedBy = (int)ServiceContext.Current.User.StaffId;
					paymentItem.CreatedOn = RMSDateTime.Now;
					paymentItem.ConsumptionId = this.Consumption.ConsumptionId;
					ConsumptionPaymentInfo paymentInfo = paymentItem.CreatePaymentInfo();
					paymentItems.Add(new Tuple<IPaymentItem, ConsumptionPaymentInfo>(paymentItem, paymentInfo));
				}
			}
			if (paymentItems.Count > 0)
			{
				// Dish prices are fetched once for every ticket in the batch.
				ReFetchDishPrice fetchedDishPrices = new ReFetchDishPrice(this.MemberCardInfo, this.MainOrder.Table.DiningTableTypeId, true);
				TransactionManager tranManager = null;
				tranManager = DbUtil.GetTransactionManager();
				try
				{
					// All tickets are saved in one XA transaction. A failure is logged, pools are
					// cleared, the transaction is rolled back, and the method returns false
					// without rethrowing.
					tranManager.XAStart();
					this.TicketPayment(paymentItems, false);
					foreach (Tuple<IPaymentItem, ConsumptionPaymentInfo> item in paymentItems)
					{
						// Pattern 1 and 5 tickets take their value from the current dishes, using
						// the snack variant in food-platform mode. That value and the sale income
						// are written back to both the item and its stored record.
						if (item.Item1.TicketData.Pattern == 1 || item.Item1.TicketData.Pattern == 5)
						{
							decimal ticketValue = 0.00m;
							if (this.Mode == SettleMode.FoodPlatformOrder)
							{
								ticketValue = ApplyWxTicketForSnack(item.Item1.TicketData, this.Dishes, fetchedDishPrices);
							}
							else
							{
								ticketValue = ApplyWxTicket(item.Item1.TicketData, this.Dishes, false, fetchedDishPrices);
							}

							IPaymentItem ticketPaymentItem = item.Item1;
							ticketPaymentItem.FaceAmount = ticketValue;
							ticketPaymentItem.Amount = ticketValue;
							if (item.Item1.TicketData.Pattern == 1 || item.Item1.TicketData.Pattern == 5)
							{
								VoucherPaymentItem vItem = item.Item1 as VoucherPaymentItem;
								if (vItem != null)
								{
									vItem.CalcSaleIncome();
								}
								else
								{
									GrouponPaymentItem gItem = item.Item1 as GrouponPaymentItem;
									if (gItem != null)
									{
										gItem.CalcSaleIncome();
									}
								}
								item.Item2.SaleIncome = item.Item1.SaleIncome;
							}
							ConsumptionPaymentInfo ticketPaymentInfo = item.Item2;
							ticketPaymentInfo.ActuallyPayMoney = ticketValue;
							ticketPaymentInfo.PaymentMoney = ticketValue;
							ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(ticketPaymentInfo);
						}
					}
					toRefresh = true;
					tranManager.XACommit();
				}
				catch (Exception ex)
				{
					LogUtil.Error("票券支付错误", ex);
					DbUtil.ClearPools(ex);
					tranManager.XARollback();
				}
				// If any record has TicketPattern 1, the whole state is reloaded. Otherwise, after
				// a commit, the items and records are appended in memory.
				if (paymentItems.Exists((Tuple<IPaymentItem, ConsumptionPaymentInfo> t) => t.Item2.TicketPattern == 1))
				{
					this.Refresh();
				}
				else if (toRefresh)
				{
					this.SelectedPayment.Payments.AddRange(paymentItems.Select((Tuple<IPaymentItem, ConsumptionPaymentInfo> o) => o.Item1));
					this.ConsumptionPayments.AddRange(paymentItems.Select((Tuple<IPaymentItem, ConsumptionPaymentInfo> o) => o.Item2));
				}
				// Totals, the consumption and the finished event are updated even when the
				// transaction rolled back.
				this.RefreshAllAmount();
				this.UpdateConsumption(true);
				if (this.PaymentAmountFinished != null)
				{
					this.PaymentAmountFinished(this.SelectedPayment);
				}
			}
			// True only when the transaction committed.
			return toRefresh;
		}
	}
}
