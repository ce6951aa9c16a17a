/*
 * Reverses an already settled snack order in full. Guard checks run first on the consumption, the
 * order, pending refunds, returnable dishes and payment types. Then, inside an XA or local
 * transaction, it returns every returnable dish and rebuilds a ConsumptionSettle with discounts,
 * fees and rounding cleared, which must come out with a payable of zero. Payments are then unwound
 * by type: offline amounts are re-entered as negatives, online WXPay, AliPay and LeShua rows are
 * zeroed with refund SQL batched, and member, MT, Yhq, Bgxf and MMY payments go through their own
 * refund calls. The consumption is zeroed and the order closed. After commit it dispatches queued
 * refunds, uploads the score reversal and posts a negative consumption; on failure it rolls back
 * and may print return kitchen slips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using LeShuaPay;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Consumption;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Services.ExternalSystems.Bgxf;
using DALLALIN.RMS.Services.ExternalSystems.MMY;

namespace DALLALIN.RMS.Services
{
	/// <summary>
	/// 消费结账
	/// </summary>
	public partial class ConsumptionSettle : ConsumptionBase, ICloneable
	{
		/// <summary>
		/// reasonId and authorId reach only BatchReturnDishes. needKitPrint drives kitchen printing
		/// there and in the failure print. Pre-checks throw MessageException before any transaction
		/// opens; failures inside the transaction surface as BusinessException.
		/// </summary>
		public static SnackReturnOrderResult SubmitSettleBySnackReturnOrder(long orderId, int reasonId, int authorId, bool needKitPrint = true)
		{
			// Collects coupon-cancel failure messages from the MT and Yhq returns, which are
			// reported here and not thrown. IsSuccess is set only at the very end.
			SnackReturnOrderResult result = new SnackReturnOrderResult();

			ConsumptionInfo consumption = ConsumptionBiz.Instance.GetConsumptionByOrderId(orderId);
			if (consumption == null)
			{
				throw new MessageException("无法找到消费单");
			}

			// Only consumptions whose OrderProperty is Snack may be returned as a whole.
			if (consumption == null || consumption.OrderProperty != (int)OrderPropertyType.Snack)
			{
				throw new MessageException("非快餐订单，不允许" + ROMConfig.ReturnDishDescption);
			}

			//原始消费单
			ConsumptionInfo oldConsumption = consumption.DeepClone<ConsumptionInfo>();

			DiningOrderInfo mainOrder = OrderBiz.Instance.GetOrder(orderId);
			// An order whose SnackType is ReturnOrder and whose NeedPayAmount is 0 is treated as
			// already fully returned.
			if (mainOrder.SnackType == (int)DALLALIN.RMS.DTO.SnackOrderType.ReturnOrder && mainOrder.NeedPayAmount == 0)
			{
				throw new MessageException("已" + ROMConfig.ReturnOrderDescption + "的单据，不允许整单" + ROMConfig.ReturnDishDescption);
			}

			// A pending refund record blocks the return. The same lookup runs again after commit
			// to handle the refund this return may create.
			ConsumptionOnlinePayRefundInfo onlinePayRefundInfo = ConsumptionOnlinePayBiz.Instance.GetNeedRefundInfo(consumption.ConsumptionId);
			if (onlinePayRefundInfo != null)
			{
				throw new MessageException("已有一笔待处理的退款记录，请先处理！");
			}

			// Returnable dishes are those that are not themselves return records
			// (ReturnOrderDishId <= 0), are not gifts, and still have quantity left. For example,
			// DishNum 3 with DishReturnCount 1 qualifies; DishNum 2 with DishReturnCount 2 does
			// not.
			List<OrderDishInfo> allDish = OrderBiz.Instance.GetOrderDishByOrderId(orderId);
			//可退的菜式
			List<OrderDishInfo> allReturnDishes = allDish.FindAll(dish => dish.ReturnOrderDishId <= 0 && dish.DishProperty != (int)DishProperty.Gift && dish.DishNum > dish.DishReturnCount);
			if (allReturnDishes.Count == 0)
			{
				throw new MessageException("此订单商品已退完，不能整单" + ROMConfig.ReturnDishDescption);
			}

			// Any payment whose type is among the credit (on-account) payment patterns stops the
			// return.
			List<ConsumptionPaymentInfo> allPayments = ConsumptionPaymentBiz.Instance.GetByConsumptionId(consumption.ConsumptionId);
			List<PaymentPatternInfo> creditPayments = PaymentPatternBiz.Instance.GetCreditPaymentType();
			if (allPayments.Exists(o => creditPayments.Exists(t => t.PaymentPatternId == o.PaymentTypeId)))
			{
				throw new MessageException("存在挂账付款，不允许" + ROMConfig.ReturnDishDescption);
			}

			List<PaymentPatternInfo> crossMemberPay = PaymentPatternBiz.Instance.GetCrossMemberPaymentType();
			if (allPayments.Exists(o => crossMemberPay.Exists(t => t.PaymentPatternId == o.PaymentTypeId)))
			{
				throw new MessageException("存在跨店会员付款，不允许" + ROMConfig.ReturnDishDescption);
			}

			// Any member card payment carrying both card and member ids, any ticket payment, or
			// any online-origin payment selects the XA transaction. Otherwise a local transaction
			// on DbUtil.DataManager is used. The same flag picks commit and rollback later.
			bool needDistrbuted = false;
			if (allPayments.Exists(o => o.MemberCardId > 0 && o.MemberId > 0)
				|| allPayments.Exists(o => o.TicketId > 0)
				|| allPayments.Exists(o => o.IsFromOnline != 0))
				needDistrbuted = true;

			// These are declared outside the try so the catch blocks can roll back and print
			// returnDishes. Refund order ids gathered inside are acted on only after commit.
			TransactionManager xaTransaction = null;
			List<OrderDishInfo> returnDishes = new List<OrderDishInfo>();
			bool isNeedCancelLklRefund = false;
			var needCancelOnlinePaymentIds = new List<int>();
			try
			{
				if (needDistrbuted)
				{
					xaTransaction = DbUtil.GetTransactionManager();
					xaTransaction.XAStart();
				}
				else
				{
					DbUtil.DataManager.BeginTransaction();
				}

				// Captured before any change. If it is nonzero, a negative consumption for this
				// amount is posted after commit.
				decimal oldNeedPayAmount = consumption.NeedPayAmount;

				// Every dish, not only the returnable ones, gets its sale amount recalculated and
				// saved before the batch return.
				OrderBiz.Instance.UpdateOrderStatus(orderId, DiningOrderStatus.Returned);
				//重新计算菜式实际销售金额
				allDish.ForEach(t =>
				{
					OrderBiz.Instance.CalculateDishInfoAmount(t);
					OrderBiz.Instance.UpdateOrderDish(t);
				});

				// Holds the return records that were created; they are used only by the failure
				// path to print return kitchen slips.
				returnDishes = BusinessService.Instance.BatchReturnDishes(mainOrder, reasonId, authorId, allReturnDishes, needKitPrint);

				// A fresh settle loaded from empty replays each return across orders by the
				// original dish id.
				ConsumptionSettle consumptionSettle = new ConsumptionSettle(orderId, SettleMode.Restaurant, LoadROMDataType.FromEmpty);

				foreach (OrderDishInfo returnDish in allReturnDishes)
				{
					BusinessService.Instance.CrossOrderReturnDish(consumptionSettle, orderId, returnDish.OrderDishId);
				}

				// Paired with InsertImsBomForSettle further down, before and after the
				// recalculation.
				InsertImsBomForReSettle(orderId);

				// Rounding, full-cut, manual cut, service fee and other preferential amounts are
				// cleared on the settle, its consumption and its main order. This makes
				// RefreshAllAmount price only the dishes left.
				consumptionSettle.NeedSmall = false;

				//是否需要整单抹零
				consumptionSettle.NeedFullCutAmount = false;

				//抹零金额
				consumptionSettle.SmallAmount = 0;

				consumptionSettle.ServiceFee = 0m;
				consumptionSettle.LastServiceFee = 0m;
				consumptionSettle.Consumption.ManualCutMoney = 0;
				consumptionSettle.Consumption.FullCutAmount = 0;
				consumptionSettle.Consumption.FullCutActivityId = 0;

				consumptionSettle.MainOrder.Order.ManualCutMoney = 0;
				consumptionSettle.MainOrder.Order.FullCutActivityId = 0;
				consumptionSettle.MainOrder.Order.FullCutAmount = 0;

				consumptionSettle.Consumption.ServiceFee = consumptionSettle.LastServiceFee = 0;

				consumptionSettle.MainOrder.Order.ServiceFee = consumptionSettle.MainOrder.Order.SourceServiceFee = decimal.Zero;
				consumptionSettle.MainOrder.Order.NeedPayAmount = 0;
				consumptionSettle.MainOrder.Order.OtherPreferentialAmount = 0;
				consumptionSettle.Consumption.OtherPreferentialAmount = 0;

				consumptionSettle.RefreshAllAmount();

				// If anything stays payable, for example 12.00 from a dish that was not returned,
				// a BusinessException rolls the whole return back.
				if (consumptionSettle.TotalPayableAmount > 0)
				{
					throw new BusinessException(ROMConfig.ReturnOrderDescption + "后的应收不为0，退单失败");
				}

				//换成结算后的主单
				mainOrder = consumptionSettle.MainOrder.Order;

				#region 保存结算支付
				// Each stored consumption payment is turned back into a payment item, restored as
				// loaded from ROM. The items are then summed per PaymentPatternId into pairs read
				// later as Index and Amount. For example, cash 30 and cash 20 become one entry
				// worth 50.
				List<IPaymentItem> usedPaymentItems = new List<IPaymentItem>();

				//首先恢复所有支付项
				consumptionSettle.ConsumptionPayments.ForEach(o =>
				{
					IPaymentItem item = BasePaymentItem.Create(o);
					item.RestoreFromPayment(o, LoadROMDataType.FromROM);
					usedPaymentItems.Add(item);
				});

				//支付项使用汇总
				List<fd<int, decimal>> iUsedPaymentItemDict = usedPaymentItems.GroupBy(c => c.PatternInfo.PaymentPatternId)
					.Select(g => new fd<int, decimal>(g.Key, g.Sum(o => o.Amount))).ToList();

				//先找出已分摊的支付方式，移除使用过的支付金额
				consumptionSettle.PaymentItems.FindAll(o => o.ExistsPaid).ForEach(o =>
				{
					// This runs only over payment items that already carry paid entries.
					for (int i = 0; i < o.Payments.Count; i++)
					{
						IPaymentItem d = o.Payments[i];
						//会员及线上支付不可清除
						if (d.PatternType == PaymentPatternType.MemberCard || d.PatternType == PaymentPatternType.ThirdPlatFormPay)
							return;

						//辨别出优惠券的在支付方式已支付列表中移除
						if (d.PatternType != PaymentPatternType.Voucher)
						{
							//移除已分摊的金额
							consumptionSettle.ClearPaymentItemPay(o, d);
							// Re-reading the same index keeps the loop correct when the clear
							// shortens o.Payments. The voucher branch does not step back.
							i--;
						}
						else
						{
							//退回优惠券，优惠券转为可重复使用
							consumptionSettle.ReturnTicketPay(d);
						}
					}

					// After the loop, voucher items drop all their entries so the vouchers are not
					// counted again.
					if (o.PatternType == PaymentPatternType.Voucher)
					{
						o.Payments.Clear();
					}
				});

				//允许负数及找零
				consumptionSettle.PaymentItems.ForEach(o =>
				{
					// Negative amounts and change are enabled on every item so that the reversing
					// amounts below are accepted.
					o.PaymentPattern.IsAllowNegative = 1;
					o.PaymentPattern.IsChange = 1;
				});

				//还原使用
				iUsedPaymentItemDict.ForEach(o =>
				{
					// Only positive totals are replayed. Unmatched patterns, member cards (handled
					// by HandleMemberPaymentReturn) and vouchers (returned above) are skipped.
					if (o.Amount > 0)
					{
						SettlePayment sMatchPaymentItems = consumptionSettle.PaymentItems.Find(d => d.PaymentPattern.PaymentPatternId == o.Index);

						if (sMatchPaymentItems == null || sMatchPaymentItems.PatternType == PaymentPatternType.MemberCard || sMatchPaymentItems.PatternType == PaymentPatternType.Voucher)
						{
							return;
						}

						if (sMatchPaymentItems != null)
						{
							// Selecting the item makes it current for PaymentAmount below.
							consumptionSettle.SelectPaymentItem(sMatchPaymentItems);

							#region 结账成功了，退单结账失败，
							if (sMatchPaymentItems.PatternType == PaymentPatternType.ThirdPlatFormPay)//使用的是微信等第三方扫码支付
							{
								// For WXPay, AliPay, LeShua and third coupon patterns,
								// offline-recorded entries are cleared. Online entries stay, no
								// negative amount is entered, and they are refunded one by one
								// further down.
								if (sMatchPaymentItems.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.WXPay || sMatchPaymentItems.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.AliPay || sMatchPaymentItems.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.LeShua || PaymentPatternBiz.Instance.IsThirdCouponPay(sMatchPaymentItems.PaymentPattern))//微信,支付宝,乐刷支付方式要单独判断：这些支付方式最好跟中心一致，通过退一部分金额再退一部分金额（也许），所以要将线上支付的退完
								{
									var onlinePayments = sMatchPaymentItems.Payments;
									for (int i = 0; i < onlinePayments.Count; i++)
									{
										var paymentItem = onlinePayments[i];
										if (paymentItem.IsFromOnline == 0)//线上的支付，退的数据一笔一笔退，所以要全退掉，线下的可以合起来再退一次
										{
											consumptionSettle.ClearPaymentItemPay(sMatchPaymentItems, paymentItem);
											i--;
										}
									}
									return;
								}
							}
							#endregion

							// Enters the negated total on the selected item, for example -50
							// against cash totalling 50, which reverses that pattern.
							consumptionSettle.PaymentAmount(-o.Amount);
						}
					}
				});

				#region 结账成功了，退单结账失败
				// Online WXPay entries still in use are refunded here. ReturnAmount yields SQL
				// text. When that text is not blank, the item and its consumption_payment row are
				// zeroed, and the SQL is collected for one batch on the RZB data manager.
				var usedPaymentItemInWechats =
					consumptionSettle.UsedPaymentItems.FindAll(
						p => p.PatternType == PaymentPatternType.ThirdPlatFormPay
						&& p.IsFromOnline != 0
						&& p.PatternInfo.ThirdPaymentType == (int)ThirdPaymentType.WXPay);

				if (usedPaymentItemInWechats != null && usedPaymentItemInWechats.Count > 0)
				{
					string updateOnlinePaySql = string.Empty;
					foreach (IPaymentItem paymentItemInWechat in usedPaymentItemInWechats)
					{
						// A blank result leaves the item and its row untouched.
						string refundSql = ROMWeiXinProxy.Instance.ReturnAmount(paymentItemInWechat.Amount, paymentItemInWechat.OnlinePayOrderId);
						if (!string.IsNullOrWhiteSpace(refundSql))
						{
							paymentItemInWechat.FaceAmount = paymentItemInWechat.Amount = 0;
							string updateSql = @"UPDATE consumption_payment SET payment_money=0,actually_pay_money=0,sale_income=0 WHERE payment_id={0}";
							updateSql = string.Format(updateSql, paymentItemInWechat.PaymentId);
							DbUtil.DataManager.IData.ExecuteNonQuery(updateSql);

							// The terminator keeps the concatenated statements separate in the
							// batch.
							if (!refundSql.Trim().EndsWith(";"))
								refundSql += ";";
							updateOnlinePaySql += refundSql;
							// SQL mentioning ol_task marks the pay order for
							// SendAutoRefundSingleWorkerMQ, which is called only after commit.
							if (refundSql.Contains("ol_task"))
							{
								isNeedCancelLklRefund = true;
								needCancelOnlinePaymentIds.Add(paymentItemInWechat.OnlinePayOrderId);
							}
						}
					}
					if (!string.IsNullOrWhiteSpace(updateOnlinePaySql))
					{
						DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(updateOnlinePaySql);
					}
				}

				// Online AliPay entries go through the same steps, also calling
				// ROMWeiXinProxy.ReturnAmount.
				var usedPaymentItemInAlis =
					consumptionSettle.UsedPaymentItems.FindAll(
						p => p.PatternType == PaymentPatternType.ThirdPlatFormPay
						&& p.IsFromOnline != 0
						&& p.PatternInfo.ThirdPaymentType == (int)ThirdPaymentType.AliPay);

				if (usedPaymentItemInAlis != null && usedPaymentItemInAlis.Count > 0)
				{
					string updateOnlinePaySql = string.Empty;
					foreach (IPaymentItem paymentItemForAli in usedPaymentItemInAlis)
					{
						string refundSql = ROMWeiXinProxy.Instance.ReturnAmount(paymentItemForAli.Amount, paymentItemForAli.OnlinePayOrderId);
						if (!string.IsNullOrWhiteSpace(refundSql))
						{
							paymentItemForAli.FaceAmount = paymentItemForAli.Amount = 0;
							string updateSql = @"UPDATE consumption_payment SET payment_money=0,actually_pay_money=0,sale_income=0 WHERE payment_id={0}";
							updateSql = string.Format(updateSql, paymentItemForAli.PaymentId);
							DbUtil.DataManager.IData.ExecuteNonQuery(updateSql);

							if (!refundSql.Trim().EndsWith(";"))
								refundSql += ";";
							updateOnlinePaySql += refundSql;
							if (refundSql.Contains("ol_task"))
							{
								isNeedCancelLklRefund = true;
								needCancelOnlinePaymentIds.Add(paymentItemForAli.OnlinePayOrderId);
							}
						}
					}
					if (!string.IsNullOrWhiteSpace(updateOnlinePaySql))
					{
						DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(updateOnlinePaySql);
					}
				}

				// Online LeShua entries go through the same steps.
				var usedPaymentItemInLeshuas =
					consumptionSettle.UsedPaymentItems.FindAll(p => p.PatternType == PaymentPatternType.ThirdPlatFormPay
					&& p.IsFromOnline != 0 && p.PatternInfo.ThirdPaymentType == (int)ThirdPaymentType.LeShua);

				if (usedPaymentItemInLeshuas != null && usedPaymentItemInLeshuas.Count > 0)
				{
					string updateOnlinePaySql = string.Empty;
					foreach (IPaymentItem leshua in usedPaymentItemInLeshuas)
					{
						string refundSql = ROMWeiXinProxy.Instance.ReturnAmount(leshua.Amount, leshua.OnlinePayOrderId);
						if (!string.IsNullOrWhiteSpace(refundSql))
						{
							leshua.FaceAmount = leshua.Amount = 0;
							string updateSql = @"UPDATE consumption_payment SET payment_money=0,actually_pay_money=0,sale_income=0 WHERE payment_id={0}";
							updateSql = string.Format(updateSql, leshua.PaymentId);
							DbUtil.DataManager.IData.ExecuteNonQuery(updateSql);

							if (!refundSql.Trim().EndsWith(";"))
								refundSql += ";";
							updateOnlinePaySql += refundSql;
							if (refundSql.Contains("ol_task"))
							{
								isNeedCancelLklRefund = true;
								needCancelOnlinePaymentIds.Add(leshua.OnlinePayOrderId);
							}
						}
					}
					if (!string.IsNullOrWhiteSpace(updateOnlinePaySql))
					{
						DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(updateOnlinePaySql);
					}
				}
				#endregion

				// The member-card refund result is kept for the refund SMS, which is sent only if
				// a negative consumption is posted after commit.
				List<HQMemberPaymentDTO> iHQMemberPaymentItemList = HandleMemberPaymentReturn(consumptionSettle.UsedPaymentItems.FindAll(p => p.PatternType == PaymentPatternType.MemberCard), consumptionSettle.ConsumptionPayments, consumptionSettle.Consumption.ConsumptionId);

				var mtTicketItems = consumptionSettle.UsedPaymentItems.FindAll(p => p.PatternType == PaymentPatternType.ThirdPlatFormPay && p.PatternInfo.ThirdPaymentType == (int)ThirdPaymentType.MTPay);
				if (mtTicketItems != null && mtTicketItems.Count > 0)
				{
					foreach (IPaymentItem item in mtTicketItems)
					{
						string failMsg;
						// The false argument and the out message let a failed cancel be recorded
						// in result rather than abort the return.
						consumptionSettle.ReturnMTTicketPay(item, false, out failMsg);
						if (!string.IsNullOrWhiteSpace(failMsg))
						{
							result.CouponCancelFailMsgs.Add(failMsg);
						}
					}
				}

				// YhqTicket entries use the same ReturnMTTicketPay call as MT.
				var yhqTicketItems = consumptionSettle.UsedPaymentItems.FindAll(p => p.PatternType == PaymentPatternType.ThirdPlatFormPay && p.PatternInfo.ThirdPaymentType == (int)ThirdPaymentType.YhqTicket);
				if (yhqTicketItems != null && yhqTicketItems.Count > 0)
				{
					foreach (IPaymentItem item in yhqTicketItems)
					{
						string failMsg;
						consumptionSettle.ReturnMTTicketPay(item, false, out failMsg);
						if (!string.IsNullOrWhiteSpace(failMsg))
						{
							result.CouponCancelFailMsgs.Add(failMsg);
						}
					}
				}


				// This runs only when a Bgxf serial is configured. Only the first matching item's
				// Remark is refunded; the ?. handles an empty list.
				if (!string.IsNullOrEmpty(ConfigUtil.BgxfCardPaymentSerial))
				{
					var bgxfPayItems = consumptionSettle.UsedPaymentItems.FindAll(p => p.PatternInfo.PaymentPatternSerial == ConfigUtil.BgxfCardPaymentSerial);
					if (bgxfPayItems != null)
					{
						if (!string.IsNullOrEmpty(bgxfPayItems.FirstOrDefault()?.Remark))
						{
							BgxfService.Instance.Refund(bgxfPayItems.FirstOrDefault()?.Remark);
						}

					}
				}

				if (!string.IsNullOrEmpty(ConfigUtil.MMYCardPaymentSerial))
				{
					// The MMY pattern is found by its configured serial. The first payment of that
					// pattern with a non-empty Remark is refunded for its PaymentMoney, or zero if
					// absent.
					var mmyPaymentPattern = PaymentPatternBiz.Instance.FindAllPaymentPatternList().Find(x => x.PaymentPatternSerial == ConfigUtil.MMYCardPaymentSerial);
					if (mmyPaymentPattern != null)
					{
						var mmyPayItems = consumptionSettle.ConsumptionPayments.FindAll(p => p.PaymentTypeId == mmyPaymentPattern.PaymentPatternId && !string.IsNullOrEmpty(p.Remark));
						if (mmyPayItems != null)
						{
							if (!string.IsNullOrEmpty(mmyPayItems.FirstOrDefault()?.Remark))
							{
								MmyService.Instance.Refund(mmyPayItems.FirstOrDefault()?.Remark, mmyPayItems.FirstOrDefault()?.PaymentMoney ?? decimal.Zero);
							}
						}
					}
				}
				#endregion

				// Sale income is zeroed on every stored payment and saved by naming that field.
				consumptionSettle.ConsumptionPayments.ForEach(x =>
				{
					x.SaleIncome = 0;
					ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(x, "SaleIncome");
				});

				consumptionSettle.Refresh();

				// From here the consumption object is the one built by the settle.
				consumption = consumptionSettle.GetConsumptionInfo();

				// The earned score is captured before zeroing, to drive the score reversal below.
				int needDecreaseScore = consumption.Score;
				consumption.Score = 0;
				consumption.SyncStatus = (int)SyncStatus.Yes;

				//临时处理
				consumption.OrderProperty = oldConsumption.OrderProperty;

				//临时处理
				consumption.SaleIncome = 0;
				// The zeroing after this refresh makes the saved consumption and order carry zero
				// amounts, whatever the refresh computed.
				consumptionSettle.RefreshAllAmount();

				consumptionSettle.NeedSmall = false;

				//是否需要整单抹零
				consumptionSettle.NeedFullCutAmount = false;

				//抹零金额
				consumptionSettle.SmallAmount = 0;

				consumptionSettle.ServiceFee = 0m;
				consumptionSettle.LastServiceFee = 0m;

				consumption.ChangeMoney = 0;
				consumption.NeedPayAmount = 0;
				consumption.ConsumptionAmount = 0;
				consumption.Money = 0;
				consumption.ManualCutMoney = 0;
				consumption.FullCutAmount = 0;
				consumption.FullCutActivityId = 0;
				consumptionSettle.MainOrder.Order.ManualCutMoney = 0;
				consumptionSettle.MainOrder.Order.FullCutActivityId = 0;
				consumptionSettle.MainOrder.Order.FullCutAmount = 0;
				consumptionSettle.MainOrder.Order.FullCutAmount = 0;
				consumptionSettle.MainOrder.Order.OtherPreferentialAmount = 0;
				consumption.ServiceFee = consumptionSettle.LastServiceFee = 0;
				consumption.SyncStatus = (int)SyncStatus.Yes;
				consumption.OtherPreferentialAmount = 0;
				consumptionSettle.MainOrder.Order.ServiceFee = consumptionSettle.MainOrder.Order.SourceServiceFee = 0;
				consumptionSettle.MainOrder.Order.NeedPayAmount = 0;
				ConsumptionBiz.Instance.UpdateConsumption(consumption);

				// The order ends as Over, replacing the Returned status set at the start.
				consumptionSettle.MainOrder.Order.OrderStatus = (int)DiningOrderStatus.Over;
				OrderBiz.Instance.UpdateOrder(consumptionSettle.MainOrder.Order);

				//重新生成现金支付
				ConsumptionPaymentInfo cashPayment;
				// If no payment row remains for the consumption, a default payment is added so it
				// keeps at least one.
				if (!ConsumptionPaymentBiz.Instance.ExistsPaymentByConsumptionId(consumption.ConsumptionId))
				{
					cashPayment = consumptionSettle.CreateDefualtPaymentItem(true);
					cashPayment.ConsumptionId = consumption.ConsumptionId;
					ConsumptionPaymentBiz.Instance.Add(cashPayment);
				}

				#region 积分退回

				ConsumptionScoreInfo consumptionScore = null;
				// A reversal is made only with a card id, loaded card info and a positive score.
				// For example, score 120 records -120 under a new GUID serial, and the member
				// trade rows for this consumption are deleted. The upload itself runs after
				// commit.
				if (consumption.MemberCardId > 0 && consumptionSettle.MemberCardInfo != null && needDecreaseScore > 0)
				{
					consumptionScore = new ConsumptionScoreInfo();
					consumptionScore.ConsumptionScoreId = 0;
					consumptionScore.CreatedOn = RMSDateTime.Now;
					consumptionScore.ScoreData = string.Empty;
					consumptionScore.SyncStatus = (int)DALLALIN.RMS.DTO.DataStatus.Initial;

					int operatorId = (int)ServiceContext.Current.User.StaffId;
					UploadMemberScoreViewModel param = new UploadMemberScoreViewModel
					{
						ConsumptionId = consumption.ConsumptionId,
						MemberCardId = consumptionSettle.MemberCardInfo.MemberCardId,
						MemberId = consumptionSettle.MemberCardInfo.MemberId,
						operatorId = operatorId,
						Score = -needDecreaseScore,
						ScoreSerialNumber = Guid.NewGuid().ToString()
					};
					ConsumptionScoreBiz.Instance.Create(consumptionScore, param);

					ConsumptionMemberTradeBiz.Instance.DeleteByConsumptionId(consumption.ConsumptionId);
				}

				#endregion

				#region 外卖外带取消

				// An order linked to a book order has that takeout cancelled through the proxy,
				// and the response is saved.
				if (consumptionSettle.MainOrder.Order.BookOrderId > 0)
				{
					//取消外卖或者外带
					ResponseTakeoutOrderData orderData = ROMTakeoutProxy.Instance.CancelTakeout(consumptionSettle.MainOrder.Order.BookOrderId);
					TakeoutBiz.Instance.SaveTakeout(orderData, false);
				}
				#endregion

				InsertImsBomForSettle(orderId);

				//上传退菜异常记录
				foreach (var allReturnDish in allReturnDishes)
				{
					// Package sub-dishes pointing at a returned dish that carry a Return
					// authorizer each get an order exception record.
					foreach (var draft in consumptionSettle.NotExistsPackageSubDishes.FindAll(o => o.ReturnOrderDishId == allReturnDish.OrderDishId))
					{
						var authorizer = draft.OperationAuthorizers.Find(o => o.OperationType == (int)DALLALIN.RMS.DTO.OperationAuthoredType.Return);
						if (authorizer != null)
						{
							UploadOrderExceptionInfo uploadOrderException = CreateOrderExceptionInfo(consumptionSettle, draft, authorizer);
							UploadOrderExceptionBiz.Instance.Create(uploadOrderException);
						}
					}
				}

				//计算菜式单品实收
				consumptionSettle.CalcDishSaleIncome(consumption);

				#region //执行事务
				// Steps after the commit run outside the transaction. Most are wrapped in
				// try/catch blocks that only log.
				if (needDistrbuted)
				{
					xaTransaction.XACommit();
				}
				else
				{
					DbUtil.DataManager.CommitTransaction();
				}


				// Sends one auto-refund worker message per pay order collected from SQL that
				// mentioned ol_task.
				if (isNeedCancelLklRefund && needCancelOnlinePaymentIds != null && needCancelOnlinePaymentIds.Count > 0)
				{
					needCancelOnlinePaymentIds.ForEach(payorderid =>
					{
						ROMWeiXinProxy.Instance.SendAutoRefundSingleWorkerMQ(payorderid);
					});
				}

				if (consumptionScore != null)//退回积分给会员
				{
					// The score upload runs on a background task that is not awaited.
					System.Threading.Tasks.Task.Factory.StartNew(() =>
					{
						RMSPayApiService.UploadMemberScore(consumptionScore);
					});
				}

				#region 退回积分数据同步到会员积分消费流水
				try
				{
					if (consumptionSettle.MemberCardInfo != null)
					{
						MemberCardViewModel memberCard = MemberBiz.Instance.GetMemberCardByCardId(consumptionSettle.MemberCardInfo.MemberCardId);
						SettleConsumptionMemberTrade(consumption, memberCard, true);
					}
				}
				catch (Exception ex)
				{
					LogUtil.Error("退单后同步会员积分消费流水出现异常！", ex);
				}
				#endregion

				try
				{
					// Looks again for a pending refund, which may now exist because of this
					// return.
					onlinePayRefundInfo = ConsumptionOnlinePayBiz.Instance.GetNeedRefundInfo(consumption.ConsumptionId);
					if (onlinePayRefundInfo != null)
					{
						ReturnOfflineRefundPay(onlinePayRefundInfo);
					}
				}
				catch (Exception ex)
				{
					LogUtil.Error("退单后处理线下退款出现异常！", ex);
				}
				#endregion

				//重新结账还需要减少一笔金额
				if (oldNeedPayAmount != 0)
				{
					try
					{
						// For a nonzero original payable, a consumption with the same id and bill
						// date and a "_T" serial suffix is posted. It carries one payment of minus
						// the absolute amount: 58.50 becomes -58.50 in both PaymentMoney and
						// SaleIncome. Errors are only logged.
						ConsumptionInfo consumptionInfo = new ConsumptionInfo()
						{
							BillDate = consumption.BillDate,
							SerialNumber = consumption.SerialNumber + "_T",
							ConsumptionId = consumption.ConsumptionId,
						};
						// The new record gets the count as it was before the increment, while the
						// consumption's own count goes up by one.
						consumptionInfo.ReSettleCount = consumption.ReSettleCount++;

						// The payment type is the first original payment's type, or 1 when there
						// were none.
						int paymentPatternId = allPayments == null || allPayments.Count == 0 ? 1 : allPayments[0].PaymentTypeId;
						List<ConsumptionPaymentInfo> consumptionPayment = new List<ConsumptionPaymentInfo>()
					{
						new ConsumptionPaymentInfo(){ PaymentTypeId=paymentPatternId,
						PaymentMoney=-Math.Abs(oldNeedPayAmount), SaleIncome=-Math.Abs(oldNeedPayAmount) }
					};
						var returnDishIds = allReturnDishes.Select(a => a.DishId);
						// The dish lines posted are the main order's return records
						// (ReturnOrderDishId > 0) whose DishId matches a returned dish. A deep
						// clone of them is passed.
						var ordreturnDish = consumptionSettle.MainOrder.AllDishes.Where(a => returnDishIds.Contains(a.DishId) && a.ReturnOrderDishId > 0).ToList();
						PostConsumption(consumptionInfo, consumptionPayment, ObjectCopyUtil.DeepCloneByEmit<List<OrderDishViewModel>>(ordreturnDish, null));

						ROMMemberProxy.Instance.MemberRefundPaySendSms(iHQMemberPaymentItemList);
					}
					catch (Exception ex)
					{
						LogUtil.Error("反结账上传商场数据出现异常！", ex);
					}
				}
			}
			catch (BusinessException bex)
			{
				// Business failures, such as a nonzero payable, roll back and are rethrown
				// unchanged.
				if (needDistrbuted)
				{
					xaTransaction.XARollback();
				}
				else
				{
					DbUtil.DataManager.RollbackTransaction();
				}
				throw bex;
			}
			catch (Exception ex)
			{
				DbUtil.ClearPools(ex); // 出现mysql连不上异常时，清除连接池

				string msg = ROMConfig.ReturnOrderDescption + "失败";
				// A MySQL host connection error gets its own message; every other failure gets the
				// generic return-failed text.
				if (!string.IsNullOrWhiteSpace(ex.Message) && ex.Message.IndexOf("Unable to connect to any of the specified MySQL hosts") > -1)
				{
					msg = "服务器连接失败";
				}
				LogUtil.Error("退单结账发生异常", ex);

				//打印退菜出品单
				List<LocalPrintReturnResult> kitBills = new List<LocalPrintReturnResult>();
				// Return kitchen slips are printed for any return records created before the
				// failure, and the transaction is rolled back after that.
				if (returnDishes.Count != 0)
				{
					KitOrderCollection kitCollection = new KitOrderCollection(KitPrintType.ReturnDish);
					kitCollection.IsPrintTableBill = false;
					kitCollection.IsPrintTotalBill = kitCollection.IsPrintSingelBill = needKitPrint;
					kitCollection.Add(orderId, returnDishes.Select(m => m.OrderDishId).ToList());
					kitBills = PrintBiz.Instance.PrintKitDishBill(kitCollection);
					LocalPrint.Instance.PrintLocalKitBill(kitBills, DeviceConfig.Default);//打印出品单
				}

				if (needDistrbuted)
				{
					xaTransaction.XARollback();
				}
				else
				{
					DbUtil.DataManager.RollbackTransaction();
				}
				// The caller sees only a BusinessException with a short message; the details are
				// in the log.
				throw new BusinessException(msg + @",详情请参阅日志");
			}

			// Reached only when no exception escaped the try.
			result.IsSuccess = true;

			return result;
		}
	}
}
