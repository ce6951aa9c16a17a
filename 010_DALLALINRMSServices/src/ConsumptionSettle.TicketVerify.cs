/*
 * Validates whether a ticket may pay for the current consumption, and undoes dishes that one
 * ticket exchanged. VerifyTicket runs a fixed sequence of checks against the ticket model, the
 * shop configuration, the current time, the consumption's orders and the payment items already
 * used. It throws MessageException or BusinessException at the first rule that fails and otherwise
 * returns normally. Passing isCheckedForSubmitSettle skips the validity-date checks, the last
 * mutex check and the exchange-rule check, and changes how the spending threshold is measured.
 * CurrentTicketSpendingMoney supplies the amount still available toward spending thresholds.
 * ClearTicketChangeDishes resets exchanged dishes, re-prices and saves them, and reloads the main
 * order.
 */
using JHFPay;
using log4net;
using LeShuaPay;
using MySql.Data.MySqlClient;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Services
{
	/// <summary>
	/// 与消费有关的一些操作
	/// </summary>
	public partial class ConsumptionSettle : ConsumptionBase, ICloneable
	{
		#region  票券验证

		/// <summary>
		/// 验证票券是否可用
		/// </summary>
		/// <param name="model">票券实体</param>
		/// <param name="paymentItem">当前付款项目</param>
		/// <param name="autoOrderDish">自动点菜</param>
		/// <exception cref="Evt.Framework.Common.MessageException"></exception>
		public void VerifyTicket(TickPaymentModel model, IPaymentItem paymentItem = null, bool isCheckedForSubmitSettle = false, bool autoOrderDish = false)
		{
			if (model == null)
			{
				throw new Evt.Framework.Common.MessageException("票券不存在！");
			}
			if (paymentItem != null && !paymentItem.IsTicketPay)
			{
				throw new Evt.Framework.Common.MessageException("参数错误！");
			}
			// Holidays and the current time are read once up front, so every date-based check
			// below uses the same instant.
			List<HolidaysSettingInfo> __holidays = HolidaysSettingBiz.Instance.FindHolidaysSettingList();
			DateTime __now = RMSDateTime.Now;

			// Without an online pay order id (no payment item, or an id of zero or less), the
			// ticket is being used at the front desk, and tickets whose usage scenario is UseAll
			// or NotUseWXR are rejected there.
			if (paymentItem == null || paymentItem.OnlinePayOrderId <= 0)
			{
				if (model.UsageScenarios == (int)TicketUsageScenarios.UseAll || model.UsageScenarios == (int)TicketUsageScenarios.NotUseWXR)
				{
					throw new Evt.Framework.Common.MessageException(string.Format("{0} 该票券不允许前台使用！", model.TicketConsumeNo));
				}
			}

			// When the ticket is not valid at all organizations, it needs a non-null
			// OrganizationLimit list that contains this shop's org; a null list is rejected rather
			// than treated as unrestricted.
			if (model.UseAllOrg == (int)TicketUseAllOrgType.N)
			{
				if (model.OrganizationLimit == null)
				{
					throw new Evt.Framework.Common.MessageException(string.Format("{0} 不能使用该票券，票券【消费号{1}】不能使用！", ShopConfig.Instance.ShopName, model.TicketConsumeNo));
				}
				if (!model.OrganizationLimit.Contains(ShopConfig.Instance.ShopOrg))
				{
					throw new Evt.Framework.Common.MessageException(string.Format("{0} 不能使用该票券，票券【消费号{1}】不能使用！", ShopConfig.Instance.ShopName, model.TicketConsumeNo));
				}
			}

			// The validity-date checks run only outside the submit-settle pass.
			if (!isCheckedForSubmitSettle)
			{
				//验证生效日期;
				if (model.ValidBeginDate.Date > __now.Date)
				{
					throw new Evt.Framework.Common.MessageException(string.Format("票券未生效，票券【消费号{3}】在{0}年{1}月{2}日才生效，暂不能使用！", model.ValidBeginDate.Year, model.ValidBeginDate.Month, model.ValidBeginDate.Day, model.TicketConsumeNo));
				}

				// The expiry bound is the last millisecond of the expiry day, compared with
				// today's midnight. For example, with expiry on the 5th, a call on the 5th passes
				// and a call on the 6th throws.
				if (model.ValidBeginDate.Date <= __now.Date && model.ExpriedDate.Date.AddDays(1).AddMilliseconds(-1) < __now.Date)
				{
					throw new Evt.Framework.Common.MessageException(string.Format("该票券已于{0}年{1}月{2}日过期，票券【消费号{3}】不能使用！", model.ExpriedDate.Year, model.ExpriedDate.Month, model.ExpriedDate.Day, model.TicketConsumeNo));
				}
			}

			// Cancelled tickets are rejected before any consumption-binding check.
			if (model.TicketStatus == (int)DALLALIN.RMS.DTO.Member.MemberTicketStatusType.Cancel)
			{
				throw new Evt.Framework.Common.MessageException(string.Format("已退款，票券【消费号{0}】不能使用！", model.TicketConsumeNo));
			}

			#region 验证票券是否是这个消费已经使用，或者就这个消费还没结帐就提前使用票券了（是这种情况Consumption.ConsumptionId有值的）

			// A positive ConsumptionId means the ticket is already bound to some consumption. A
			// mismatch with this consumption or this shop's org rejects it only when the status is
			// Used, or when it is neither Sale nor Used.
			if (model.ConsumptionId > 0)
			{
				//验证是否是其它消费使用
				if (model.TicketStatus == (int)DALLALIN.RMS.DTO.Member.MemberTicketStatusType.Used)
				{
					if (model.ConsumptionId != Consumption.ConsumptionId || model.OrgId != ShopConfig.Instance.ShopOrg)
					{
						int __useOrg = model.OrgId;//票券使用门店
						// For ExchangeDishMoney tickets the store name is not looked up, so the
						// generic message at the end is thrown. The same message is thrown when
						// the org lookup finds nothing.
						if (model.Pattern != (int)TicketPatternType.ExchangeDishMoney)//通用券时，不显示使用门店
						{
							BiOrganizationInfo __biOrganizationInfo = OrganizationBiz.Instance.FindOrganizationList(true).Find(t => t.OrganizationId == __useOrg);
							if (__biOrganizationInfo != null)
							{
								throw new Evt.Framework.Common.MessageException(string.Format("票券[消费号{0}]在[{1}]已被使用！", model.TicketConsumeNo, __biOrganizationInfo.OrganizationName));
							}
						}
						throw new Evt.Framework.Common.MessageException(string.Format("票券[消费号{0}]已被使用！", model.TicketConsumeNo));
					}
				}
				//验证是否在之前使用，没有结帐
				if (!(model.TicketStatus == (int)DALLALIN.RMS.DTO.Member.MemberTicketStatusType.Sale || model.TicketStatus == (int)DALLALIN.RMS.DTO.Member.MemberTicketStatusType.Used))
				{
					if (model.ConsumptionId != Consumption.ConsumptionId || model.OrgId != ShopConfig.Instance.ShopOrg)
					{
						throw new Evt.Framework.Common.MessageException(string.Format("该票券不是已售出状态，票券【消费号{0}】不能使用！", model.TicketConsumeNo));
					}
				}
			}

			#endregion 验证票券是否是这个消费已经使用，或者就这个消费还没结帐就提前使用票券了（是这种情况Consumption.ConsumptionId有值的）

			#region 验证消费满金额时是否可用

			// A SpendingMoney of -1 or less means no spending threshold, so the check is skipped.
			if (model.SpendingMoney > -1.0M)
			{
				if (!isCheckedForSubmitSettle)
				{
					// The threshold is compared with the amount left after thresholds already
					// taken by other ticket payments. For example, with 300 eligible and one
					// 100-threshold ticket applied, 200 remains, so a 250-threshold ticket fails.
					if (model.SpendingMoney > CurrentTicketSpendingMoney)
					{
						throw new Evt.Framework.Common.BusinessException(string.Format("消费未满{0}元，票券【消费号{1}】不能使用！", model.SpendingMoney, model.TicketConsumeNo));
					}
				}
				else
				{
					decimal __currentTicketSpendingMoney = CurrentTicketSpendingMoney;

					// At submit the ticket's own threshold is added back, which offsets the
					// deduction CurrentTicketSpendingMoney makes when this ticket is already among
					// the used payment items. For example, 150 eligible minus its own 100 gives
					// 50, and 50 plus 100 is 150, which is at least 100, so it passes.
					__currentTicketSpendingMoney += model.SpendingMoney;
					if (model.SpendingMoney > __currentTicketSpendingMoney)
					{
						throw new Evt.Framework.Common.BusinessException(string.Format("消费未满{0}元，票券【消费号{1}】不能使用！", model.SpendingMoney, model.TicketConsumeNo));
					}
				}
			}

			#endregion 验证消费满金额时是否可用

			#region 验证每单最大使用数量

			// The per-order limit counts used ticket payments of the same ticket type;
			// ExchangeMoney tickets are exempt.
			if (model.PerOrderUseNum > -1 && model.Pattern != (int)TicketPatternType.ExchangeMoney)
			{
				int __existNumber = UsedPaymentItems.FindAll(o => o.TicketId > 0 && o.TicketData != null).Select(o => o.TicketData).ToList().Count(o => o.TicketTypeId == model.TicketTypeId);

				// A null paymentItem means the ticket is being newly added, so it counts itself.
				// For example, with a limit of 2 and two already used, the count becomes 3 and the
				// ticket is rejected.
				if (paymentItem == null)
				{
					__existNumber++;
				}
				if (__existNumber > model.PerOrderUseNum)
				{
					throw new Evt.Framework.Common.BusinessException(string.Format("{0} 票券已达到每单最大使用数量{1}张，票券【消费号{2}】不能使用！", model.TicketTypeName, model.PerOrderUseNum, model.TicketConsumeNo));
				}
			}

			#endregion 验证每单最大使用数量

			#region  验证是否可以和其它优惠同时使用

			// A ticket that disallows other preferentials is rejected only when preferentials are
			// in use and a discount, special-price or member-price amount summed over the orders
			// is above zero, checked in that order.
			if (model.AllowUseWithOtherPreferential == 0)
			{
				if (IsUsePreferential)
				{
					if (Orders.Sum(o => o.Order.DiscountAmount) > 0.00M)
					{
						throw new Evt.Framework.Common.BusinessException(string.Format("不可与【折扣】优惠同时使用，票券【消费号{0}】不能使用！", model.TicketConsumeNo));
					}
					if (Orders.Sum(o => o.Order.SpecialPreferentialAmount) > 0.00M)
					{
						throw new Evt.Framework.Common.BusinessException(string.Format("不可与【特价】优惠同时使用，票券【消费号{0}】不能使用！", model.TicketConsumeNo));
					}
					if (Orders.Sum(o => o.Order.MemberPreferentialAmount) > 0.00M)
					{
						throw new Evt.Framework.Common.BusinessException(string.Format("不可与【会员价】优惠同时使用，票券【消费号{0}】不能使用！", model.TicketConsumeNo));
					}
				}
			}

			#endregion  验证是否可以和其它优惠同时使用

			#region 验证支付项目之间的限制

			if (model.PaymentPatternLimit != null && model.PaymentPatternLimit.Count > 0)
			{
				long __paymentId = 0;
				if (paymentItem != null)
				{
					__paymentId = paymentItem.PaymentId;
				}
				// Any other used payment whose pattern id is in the ticket's exclusion list blocks
				// it; the ticket's own payment item is skipped by matching PaymentId.
				IPaymentItem __existsItem = UsedPaymentItems.Find(o => model.PaymentPatternLimit.Contains(o.PatternInfo.PaymentPatternId) && __paymentId != o.PaymentId);
				if (__existsItem != null)
				{
					throw new Evt.Framework.Common.BusinessException(string.Format("已使用{0}付款，票券【消费号{1}】不能使用！", __existsItem.PatternInfo.PaymentPatternName, model.TicketConsumeNo));
				}
			}

			#endregion 验证支付项目之间的限制

			#region 验证节假日是否可以使用票券

			if (model.EnableOnHolidays != (int)EnableOnHolidaysType.Y)
			{
				// Holiday dates are matched by their short date strings in the current culture,
				// which compares calendar days only.
				if (__holidays.Find(h => h.HolidayDate.ToShortDateString().Equals(__now.ToShortDateString(), StringComparison.CurrentCultureIgnoreCase)) != null)
				{
					throw new Evt.Framework.Common.BusinessException(string.Format("节假日不可使用该票券，票券【消费号{0}】不能使用！", model.TicketConsumeNo));
				}
			}

			#endregion 验证节假日是否可以使用票券

			#region 验证周规则限制使用票券

			if (model.WeekLimit != null && model.WeekLimit.Count > 0)
			{
				// 0周日，1周一 ....
				sbyte __weekday = (sbyte)__now.DayOfWeek;
				// WeekLimit lists the allowed weekday numbers; an empty or null list means no
				// restriction.
				if (model.WeekLimit.Exists(w => w == __weekday) == false)
				{
					throw new Evt.Framework.Common.BusinessException(string.Format("{0}不可使用该票券，票券【消费号{1}】不能使用！", string.Join(",", DateTimeUtil.GetWeekenDayNames(__weekday.ToString())), model.TicketConsumeNo));
				}
			}

			#endregion 验证周规则限制使用票券

			#region 验证桌位类型是否可以使用票券

			if (model.TableTypeId > 0)
			{
				// Every order in the consumption must sit at a table of the required type; the
				// first mismatching order throws.
				Orders.ForEach(o =>
				{
					if (o.Table.DiningTableTypeId != model.TableTypeId)
					{
						throw new Evt.Framework.Common.BusinessException(string.Format("{0}不可使用该票券，票券【消费号{1}】不能使用！", o.Table.DiningTableTypeName, model.TicketConsumeNo));
					}
				});
			}

			#endregion 验证桌位类型是否可以使用票券

			#region 验证营业时间段是否可以使用票券

			if (model.BusinessTimespanId > 0)// 有限定时间段，就要验证时间段
			{
				// Every order must belong to the required business time span, and the error
				// message names the offending order's span.
				Orders.ForEach(o =>
				{
					if (o.Order.BusinessTimespanId != model.BusinessTimespanId)
					{
						string __timeSpan = BusinessTimeSpanBiz.Instance.GetBusinessTimespanName(o.Order.BusinessTimespanId);
						throw new Evt.Framework.Common.BusinessException(string.Format("{0}不可使用该票券，票券【消费号{1}】不能使用！", __timeSpan, model.TicketConsumeNo));
					}
				});
			}

			#endregion 验证营业时间段是否可以使用票券

			#region 验证是否为堂食或者外卖

			// DineIn tickets fail in SnackSendDish mode, Carry tickets fail in every other mode,
			// and Double tickets are always rejected.
			if (model.UsedType == (int)TicketUsedTypeEnum.DineIn && Mode == SettleMode.SnackSendDish)
			{
				throw new Evt.Framework.Common.BusinessException(string.Format("票券【{0}】只能应用于堂食", model.TicketConsumeNo));
			}
			else if (model.UsedType == (int)TicketUsedTypeEnum.Carry && Mode != SettleMode.SnackSendDish)
			{
				throw new Evt.Framework.Common.BusinessException(string.Format("票券【{0}】只能应用于外卖", model.TicketConsumeNo));
			}
			else if (model.UsedType == (int)TicketUsedTypeEnum.Double)
			{
				throw new Evt.Framework.Common.BusinessException(string.Format("票券【{0}】不能应用于堂食和外卖", model.TicketConsumeNo));
			}

			#endregion 验证是否为堂食或者外卖

			#region 验证是否可以与其它券同时使用

			// Ticket data is collected from other ticket payments, excluding entries with this
			// ticket's id.
			List<TickPaymentModel> __paymentTicketData = UsedPaymentItems.FindAll(t => t.TicketId != model.TicketId && t.IsTicketPay && t.TicketId > 0).Select(t => t.TicketData).ToList();

			// Mutex rules of tickets already applied are checked first. OtherPartial blocks when
			// either ticket's mutex list names the other's type. OtherAll blocks any different
			// ticket type but allows the same type.
			foreach (TickPaymentModel __voucherModel in __paymentTicketData)
			{
				if (__voucherModel.IsUsedOther == (int)TicketUsingMutexEnabled.Enable)
				{
					if (__voucherModel.MutexType == TicketUsingMutexType.OtherPartial)
					{
						if (__voucherModel.MutexTicketTypeIds.Contains(model.TicketTypeId))
						{
							throw new Evt.Framework.Common.BusinessException(string.Format("票券【{0}】不能与票券【{1}】同时使用", model.TicketConsumeNo, __voucherModel.TicketConsumeNo));
						}
						else
						{
							if (model.MutexTicketTypeIds.Contains(__voucherModel.TicketTypeId))
							{
								throw new Evt.Framework.Common.BusinessException(string.Format("票券【{0}】不能与票券【{1}】同时使用", model.TicketConsumeNo, __voucherModel.TicketConsumeNo));
							}
						}
					}
					else if (__voucherModel.MutexType == TicketUsingMutexType.OtherAll)
					{
						if (__voucherModel.TicketTypeId != model.TicketTypeId)
						{
							throw new Evt.Framework.Common.BusinessException(string.Format("票券【{0}】不能与票券【{1}】同时使用", model.TicketConsumeNo, __voucherModel.TicketConsumeNo));
						}
					}
				}
			}
			// The same mutex rules are then applied from the new ticket's side against every
			// applied ticket.
			if (model.IsUsedOther == (int)TicketUsingMutexEnabled.Enable)
			{
				if (model.MutexType == TicketUsingMutexType.OtherPartial)
				{
					TickPaymentModel __voucherModel = __paymentTicketData.Find(o => o.MutexTicketTypeIds.Contains(model.TicketTypeId) || model.MutexTicketTypeIds.Contains(o.TicketTypeId));
					if (__voucherModel != null)
					{
						throw new Evt.Framework.Common.BusinessException(string.Format("票券【{0}】不能与票券【{1}】同时使用", model.TicketConsumeNo, __voucherModel.TicketConsumeNo));
					}
				}
				else if (model.MutexType == TicketUsingMutexType.OtherAll)
				{
					TickPaymentModel __voucherModel = __paymentTicketData.Find(o => o.TicketTypeId != model.TicketTypeId);
					if (__voucherModel != null)
					{
						throw new Evt.Framework.Common.BusinessException(string.Format("票券【{0}】不能与票券【{1}】同时使用", model.TicketConsumeNo, __voucherModel.TicketConsumeNo));
					}
				}
			}

			// Outside submit-settle, the new ticket's mutex setting is checked once more, with
			// OtherPartial matching only applied tickets whose own list names this ticket's type.
			if (isCheckedForSubmitSettle == false && model.IsUsedOther == (int)TicketUsingMutexEnabled.Enable)
			{
				if (model.MutexType == TicketUsingMutexType.OtherPartial)
				{
					TickPaymentModel __voucherModel = __paymentTicketData.Find(o => o.MutexTicketTypeIds.Contains(model.TicketTypeId));
					if (__voucherModel != null)
					{
						throw new Evt.Framework.Common.BusinessException(string.Format("票券【{0}】不能与票券【{1}】同时使用", model.TicketConsumeNo, __voucherModel.TicketConsumeNo));
					}
				}
				else if (model.MutexType == TicketUsingMutexType.OtherAll)
				{
					TickPaymentModel __voucherModel = __paymentTicketData.Find(o => o.TicketTypeId != model.TicketTypeId);
					if (__voucherModel != null)
					{
						throw new Evt.Framework.Common.BusinessException(string.Format("票券【{0}】不能与票券【{1}】同时使用", model.TicketConsumeNo, __voucherModel.TicketConsumeNo));
					}
				}
			}

			#endregion 验证是否可以与其它券同时使用

			#region 验证优惠券兑换规则是否合理

			// The exchange-rule check runs only when not submitting, and only for Discount,
			// ExchangeDish and ExchangeDishMoney tickets.
			if (isCheckedForSubmitSettle == false)
			{
				if (model.Pattern == (int)TicketPatternType.Discount
					|| model.Pattern == (int)TicketPatternType.ExchangeDish
					|| model.Pattern == (int)TicketPatternType.ExchangeDishMoney)
				{
					// Non-free dishes that are not package sub-dishes are grouped by dish id and
					// portion id, and each group's sale amounts are summed; the grouping itself is
					// the dictionary key.
					Dictionary<IGrouping<FBDishInfo<int, int>, decimal>, decimal> __dishes = NotExistsPackageSubDishes.FindAll(o => o.IsFreeDish == 0) // 去掉免费的菜
						.GroupBy(k => new FBDishInfo<int, int>(k.DishId, k.DishPortionsId), v => v.DishSaleAmount)
						.ToDictionary(k => k, v => v.Sum());//保存菜实际销售金额的字典组建 <菜ID+餐标类型ID,总销售金额>
					if (model.ExchangeDishes == null || model.ExchangeDishes.Count == 0)
					{
						throw new Evt.Framework.Common.MessageException("券【" + model.TicketConsumeNo + "】没有设置可" + (model.Pattern == (int)TicketPatternType.ExchangeDish ? "兑换" : "抵扣") + "的商品");
					}
					if (isCheckedForSubmitSettle == false && model.Pattern == (int)TicketPatternType.Discount) // 第三方抵扣折扣券的处理
					{
						// By operator precedence, Subscription items are included whatever their
						// ticket id, while Voucher items need a ticket id and must be third-party
						// coupon payments.
						List<IPaymentItem> __thirdCouponPayItems = UsedPaymentItems.FindAll(o => o.PatternType == PaymentPatternType.Subscription || o.PatternType == PaymentPatternType.Voucher && o.TicketId > 0 && PaymentPatternBiz.Instance.IsThirdCouponPay(o.PatternInfo));

						decimal __ticketDishAmount = 0.00M;
						// Amounts already covered by exchange-dish tickets are summed, so they can
						// be excluded from the base the discount applies to.
						__thirdCouponPayItems.ForEach(o =>
						{
							if (o.TicketData != null)
							{
								if (o.TicketPatternType == (int)TicketPatternType.ExchangeDish || o.TicketPatternType == (int)TicketPatternType.ExchangeDishMoney)
								{
									__ticketDishAmount += o.Amount;
								}
							}
						});

						decimal __totalPayableAmount = TotalPayableAmount - (NotUseTicketDishAmount + __ticketDishAmount);

						if (__totalPayableAmount > TotalPayableAmount)
						{
							__totalPayableAmount = TotalPayableAmount;
						}
						if (__totalPayableAmount < 0.00M)
						{
							__totalPayableAmount = 0.00M;
						}

						decimal __dishAmount = TotalPayableAmount - __ticketDishAmount;//除去其它优惠券相关金额的菜品的销售价格
						// The discount total is computed over the other coupon payments and then
						// again with this ticket added. If both totals are equal, the ticket would
						// deduct nothing and is refused.
						decimal __dishDiscountAmount = CalculateTickExchageDishMoneyPayment(__thirdCouponPayItems, __dishAmount);// 除去当前券以外的其它券的折扣金额

						List<IPaymentItem> __newPaymentItems = new List<IPaymentItem>();
						__newPaymentItems.AddRange(__thirdCouponPayItems);
						// When no payment item exists yet, a temporary VoucherPaymentItem built
						// from the model stands in for the ticket in the second calculation.
						if (paymentItem == null)
						{
							__newPaymentItems.Add(new VoucherPaymentItem()
							{
								Ticket = model,
								TicketId = model.TicketId,
								TicketPattern = model.Pattern
							});
						}
						else
						{
							__newPaymentItems.Add(paymentItem);
						}

						decimal __e = CalculateTickExchageDishMoneyPayment(__newPaymentItems, __dishAmount);//计算使用当前券的情况下的各个券的折扣总金额
						if (__dishDiscountAmount == __e) // 两种情况一样则券不能使用
						{
							throw new Evt.Framework.Common.MessageException("未抵扣到金额，不能使用！");
						}
					}

					bool __isHasExchangeDishRelation = false;

					if (__dishes.Count > 0)
					{
						// The ticket applies only if at least one grouped dish appears in its
						// exchange list, matched on the grouping key's DishId and UnitId, and has
						// a non-zero summed sale amount.
						foreach (var __key in __dishes.Keys)
						{
							if (model.ExchangeDishes.Exists(o => o.DishId == __key.Key.DishId && o.UnitId == __key.Key.UnitId)
								&& __dishes[__key] != 0.00M)
							{
								__isHasExchangeDishRelation = true;
								break;
							}
						}
					}

					if (__isHasExchangeDishRelation == false)
					{
						// With no matching dish, an exchange ticket under auto-ordering with
						// NoLimited dish use returns without error; every other case throws.
						if (autoOrderDish && model.UseOneDish == (int)TicketUsingNumberSettingEnum.NoLimited)
						{
							if (model.Pattern == (int)TicketPatternType.ExchangeDish || model.Pattern == (int)TicketPatternType.ExchangeDishMoney)
							{
								return;
							}
						}
						throw new Evt.Framework.Common.MessageException("订单中没有此券相关商品或超出可用数量，不能使用");
					}
				}
			}

			#endregion 验证优惠券兑换规则是否合理
		}

		/// <summary>
		/// 票券消费金额
		/// </summary>
		private decimal CurrentTicketSpendingMoney
		{
			get
			{
				// The amount eligible toward thresholds is the total payable minus the dishes
				// excluded from ticket use. Thresholds already claimed by applied ticket payments
				// are then subtracted.
				decimal __ticketDishAmount = TotalPayableAmount - NotUseTicketDishAmount;
				decimal __existsSpengMoney = UsedPaymentItems
												.FindAll(o => o.IsTicketPay && o.TicketData != null)
												.FindAll(o => o.TicketData.SpendingMoney > -1.0M)
												.OrderByDescending(o => o.TicketData.SpendingMoney)
												.Sum(o => o.TicketPatternType == (int)TicketPatternType.ExchangeMoney ?
														(int)(o.Amount / o.TicketData.Amt) * o.TicketData.SpendingMoney :
														o.TicketData.SpendingMoney);
				return __ticketDishAmount - __existsSpengMoney;
			}
		}
		#endregion

		/// <summary>
		/// 清理券兑换菜品
		/// </summary>
		/// <param name="ticketId"></param>
		private void ClearTicketChangeDishes(int ticketId)
		{
			// The update list is declared outside the per-order loop, so each iteration
			// recalculates and saves dishes gathered from earlier orders as well.
			List<OrderDishViewModel> __updateDishes = new List<OrderDishViewModel>();
			Orders.ForEach(o =>
			{
				// Only dishes marked as ticket-exchanged by this ticket id are reset.
				List<OrderDishViewModel> __ticketChangeDishes = o.Dishes.FindAll(d => d.IsFreeDish == (int)IsFreeDishType.TicketExchange && d.CouponOfferId == ticketId);
				__ticketChangeDishes.ForEach(t =>
				{
					t.IsFreeDish = (int)IsFreeDishType.None;
					t.CouponOfferId = 0;
					// Package children are not re-priced on their own; the return only skips the
					// current item. They are re-priced through their main package, whose children
					// are added to the re-fetch list.
					if (t.IsPackageDishChild == false)
					{
						List<OrderDishViewModel> __dishes = new List<OrderDishViewModel>();
						__dishes.Add(t);
						if (t.IsMainPackage == true)
						{
							__dishes.AddRange(OrderDishExtend.GetPackageChildDishes(o.Dishes, t.OrderDishId));
						}
						// Prices are re-fetched with the member card and the order's table type,
						// so normal pricing replaces the free exchange price.
						ReFetchDishPrice __reFetch = new ReFetchDishPrice(MemberCardInfo, o.Table.DiningTableTypeId);
						__reFetch.ReFetch(__dishes, o.Dishes, false, false);
					}
					else
					{
						return;
					}
				});
				__ticketChangeDishes.ForEach(d =>
				{
					d.CouponOfferId = 0;
					d.IsFreeDish = (int)IsFreeDishType.None;
				});
				__updateDishes.AddRange(__ticketChangeDishes);
				__updateDishes.ForEach(t =>
				{
					// Amounts are recalculated after re-pricing and before the dishes are saved.
					OrderBiz.Instance.CalculateDishInfoAmount(t);
				});
				// Dishes are saved to storage only outside SnackSendDish mode.
				if (Mode != SettleMode.SnackSendDish)
				{
					OrderBiz.Instance.UpdateOrderDish(__updateDishes.Select(d => (OrderDishInfo)d).ToList());
				}
				// The main order is reloaded after each order is processed, so the consumption's
				// state reflects the saved dishes.
				InitOrder(MainOrder.Order.OrderId);
			});
		}
	}
}
