/*
 * Implements the pad endpoints for ordering and paying: saving ordered dishes, starting and
 * polling barcode online payments, toggling tea, service-fee and minimum-charge status, returning
 * dishes, discounting dishes, setting a manual cut amount and clearing discounts. Most endpoints
 * rebuild a ConsumptionSettle from an order id and hand the change to it or to BusinessService.
 * Permission checks go through CheckRole, and the authorizer is read from the request.
 * PadSaveOrderDishes uses UserOrderDishDataBiz's order data as working state, filling it before
 * creating dishes and clearing it at normal exit and before the price-change error. Payment calls
 * run in order: PadBeginOnlinePay returns an online pay id that PadCheckOnlinePayResult then
 * polls.
 */
using Evt.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrintEngine;
using DALLALIN.RMS.Services.BarcodePay;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using static DALLALIN.RMS.Infrastructure.POSSystem;

namespace DALLALIN.RMS.Services.PadApi
{
	public partial class PadApiServiceFacade
	{
		public void PadSaveOrderDishes(PadV2Requests.PadSaveOrderDishesRequest query)
		{
			this.CheckRole(Operation.下单, "");
			if (!query.EnabledKitPrint)
			{
				// Submitting without kitchen printing needs a second permission on top of the
				// ordering one.
				this.CheckRole(Operation.下单免打印, "");
			}
			// A request whose SessionId was already saved returns at once, so a repeated
			// submission is a no-op. The session is saved only after success, so a failed attempt
			// can be retried with the same id.
			OrderDishSession saveOrderDishSession = new OrderDishSession(query.SessionId);
			if (saveOrderDishSession.CheckExists())
			{
				return;
			}
			// Dishes arrives as Base64 text of Zstd-compressed UTF-8 JSON, so it is decoded in
			// reverse: Base64, then decompress, then UTF-8 string, then the JSON list.
			List<OrderDishViewModel> source = JsonConvert.DeserializeObject<List<OrderDishViewModel>>(Encoding.UTF8.GetString(CompressUtil.UnCompressByZstd(Convert.FromBase64String(query.Dishes))));
			// Requests with no dishes or no order ids are rejected. The first order id is used
			// below, so at least one is required.
			if (source == null || source.Count == 0 || query.OrderIds == null || query.OrderIds.Count == 0)
			{
				throw new MessageException("下单参数错误！");
			}
			if (source.Exists((OrderDishViewModel t) => t.IsTemporary))
			{
				this.CheckRole(Operation.临时菜名, "");
			}
			if (source.Exists((OrderDishViewModel t) => t.IsFreeDish == 1))
			{
				this.CheckRole(Operation.赠菜, "");
				// Each free dish gets its discount fields set to 100 and its scheme, price type
				// and discount type set to 0. Its SalePrice is restored to DishPriceOrg, and an
				// authorizer record with OperationType 1 is added. When no login info is in the
				// session, the operator is recorded as 0.
				foreach (OrderDishViewModel orderDishViewModel in 
					from t in source
					where t.IsFreeDish == 1
					select t)
				{
					orderDishViewModel.Discount = new decimal(100);
					orderDishViewModel.NormalDiscount = new decimal(100);
					orderDishViewModel.MemberDiscount = new decimal(100);
					orderDishViewModel.DiscountSchemeId = 0;
					orderDishViewModel.SalePrice = orderDishViewModel.DishPriceOrg;
					orderDishViewModel.PriceType = 0;
					orderDishViewModel.DiscountType = 0;
					LoginInfo loginInfo = PadApiHelper.ApiSession(this._request)["login_info"] as LoginInfo;
					OrderDishOperationAuthorizerInfo item = new OrderDishOperationAuthorizerInfo
					{
						OperationType = 1,
						Operator = ((loginInfo == null) ? 0 : (int)loginInfo.StaffId),
						Authorizer = PadApiHelper.GetOperateAuthorizer(this._request),
						AuthorizeTime = DateTime.Now,
						OrderDishId = orderDishViewModel.OrderDishId,
						StatusCode = 1
					};
					orderDishViewModel.OperationAuthorizers.Add(item);
				}
			}
			List<long> orderIds = query.OrderIds;
			// The order data is cleared before it is filled from the first order id, and cleared
			// again on the exit paths below, so it holds only this call's dishes.
			UserOrderDishDataBiz.Instance.ClearOrderData();
			BusinessService.Instance.AddDishToOrderData(orderIds[0], source, false, true);
			string text = string.Empty;
			PrintGridDTO<PrtOrderCollection> printGridDTO = null;
			try
			{
				// Table-bill printing applies only when a printer ip is given and TableBillId > 0.
				// In that case the seventh argument to CreateDiningOrderDish is false. For
				// example, with EnabledKitPrint true and TableBillId 5, the argument is false if a
				// printer ip is present and true if it is not.
				bool isTableBill = !query.PrinterIp.IsNullEmptyWhiteSpace() && query.TableBillId > 0L;
				printGridDTO = BusinessService.Instance.CreateDiningOrderDish(orderIds, source, query.EnabledKitPrint, true, null, null, !isTableBill && query.EnabledKitPrint, null, 1, false, false, false, query.Remark, true);
				if (isTableBill)
				{
					// The printed dish ids are collected per order and turned into an
					// OrderId-to-dish-ids map for the table-bill grids.
					PrtOrderCollection prtOrderCollection = new PrtOrderCollection();
					foreach (PrtOrderDTO orderDTO in printGridDTO.Data.ListPrtOrder)
					{
						prtOrderCollection.Add(orderDTO.OrderId, orderDTO.ListOrderDishId);
					}
					List<PGrid> tableBillLocalGrid = PrintBiz.Instance.GetTableBillLocalGrid(prtOrderCollection.ListPrtOrder.ToDictionary((PrtOrderDTO k) => k.OrderId, (PrtOrderDTO v) => v.ListOrderDishId), query.TableBillId, KitPrintType.TableBill, true);
					if (tableBillLocalGrid != null)
					{
						// Printing runs on a background task that this method does not wait on, so
						// print failures do not reach the caller. ServiceContext.Current is
						// captured here and passed as the task state, so the worker thread sets
						// the same context before printing.
						Task.Factory.StartNew(delegate(object ctx)
						{
							ServiceContext.Current = ctx as ServiceContext;
							PosPrinterInfo posPrinterInfo = PadApiServiceFacade.BindIpPrinterInfo(query.PrinterIp, query.PrinterPort, query.HeaderLines, query.FooterLines);
							foreach (PGrid grid in tableBillLocalGrid)
							{
								LocalPrint.Instance.Print(grid, posPrinterInfo, 1, false);
							}
						}, ServiceContext.Current);
					}
				}
			}
			catch (Exception ex)
			{
				// Only a MessageException whose text contains the price-or-discount-changed phrase
				// is kept. BusinessException and every other exception are rethrown.
				if (ex is BusinessException)
				{
					throw ex;
				}
				if (!(ex is MessageException))
				{
					throw ex;
				}
				if (!ex.Message.Contains("的价格或折扣已发生变化"))
				{
					throw ex;
				}
				text = ex.Message;
			}
			// When a price change was caught, the order data is cleared and the message is
			// rethrown. The session stays unsaved, so the client can resubmit.
			if (!string.IsNullOrEmpty(text))
			{
				UserOrderDishDataBiz.Instance.ClearOrderData();
				throw new MessageException(text);
			}
			saveOrderDishSession.SaveSession();
			if (UserOrderDishDataBiz.Instance.OrderData != null)
			{
				(from o in UserOrderDishDataBiz.Instance.OrderData.Dishes
				select this.GetOrderDishViewModel(o)).ToList<object>();
			}
			UserOrderDishDataBiz.Instance.ClearOrderData();
		}

		/// <summary>
		/// Tries AliBarcodePay, then WxBarcodePay, then JHFPay, moving on whenever the pay object
		/// or the whole bill's current pay record is null. The first complete pair is queried, and
		/// its id is returned if the query reports 支付成功. Any exception inside the try, or no
		/// success, yields 0. A missing order throws before the try.
		/// </summary>
		public long PadCheckHasOnlinePay(long orderId)
		{
			DiningOrderInfo order = OrderBiz.Instance.GetOrder(orderId);
			if (order == null)
			{
				throw new MessageException("订单不存在！");
			}
			try
			{
				AbstactOnLinePay abstactOnLinePay = null;
				ConsumptionOnlinePayInfo consumptionOnlinePayInfo = null;
				abstactOnLinePay = OnlinePayFactory.CreatOnlinePay(BarcodePayType.AliBarcodePay, order.DiningTableId);
				consumptionOnlinePayInfo = ConsumptionOnlinePayBiz.Instance.GetCurrentOrderOnLinePayInfo(order.WholeBillId, BarcodePayType.AliBarcodePay);
				if (abstactOnLinePay == null || consumptionOnlinePayInfo == null)
				{
					abstactOnLinePay = OnlinePayFactory.CreatOnlinePay(BarcodePayType.WxBarcodePay, order.DiningTableId);
					consumptionOnlinePayInfo = ConsumptionOnlinePayBiz.Instance.GetCurrentOrderOnLinePayInfo(order.WholeBillId, BarcodePayType.WxBarcodePay);
				}
				if (abstactOnLinePay == null || consumptionOnlinePayInfo == null)
				{
					abstactOnLinePay = OnlinePayFactory.CreatOnlinePay(BarcodePayType.JHFPay, order.DiningTableId);
					consumptionOnlinePayInfo = ConsumptionOnlinePayBiz.Instance.GetCurrentOrderOnLinePayInfo(order.WholeBillId, BarcodePayType.JHFPay);
				}
				if (abstactOnLinePay != null && consumptionOnlinePayInfo != null)
				{
					OnlinePayResult onlinePayResult = abstactOnLinePay.QueryOnlinePay(consumptionOnlinePayInfo);
					// The query result is passed to DisposeResult before its status is checked,
					// whatever the status is.
					abstactOnLinePay.DisposeResult(onlinePayResult, consumptionOnlinePayInfo);
					if (onlinePayResult.Status == OnlinePayResultStatus.支付成功)
					{
						return consumptionOnlinePayInfo.ConsumptionOnlinePayId;
					}
				}
			}
			catch
			{
			}
			return 0L;
		}

		/// <summary>
		/// Validates the barcode and amount, then classifies the barcode with GetWxBarcode. Each of
		/// the three pay types follows the same steps: find the system third-party payment pattern
		/// for it, refuse if a paying record already exists, then create the online pay. The
		/// returned id is what PadCheckOnlinePayResult polls.
		/// </summary>
		public object PadBeginOnlinePay(PadV2Requests.BeginOnlinePayRequest query)
		{
			if (string.IsNullOrWhiteSpace(query.BarCode))
			{
				throw new MessageException("参数错误！");
			}
			if (query.Amount <= 0m)
			{
				throw new MessageException("金额输入错误！");
			}
			BarcodePayType barcodePayType = AbstactOnLinePay.GetWxBarcode(query.BarCode);
			ConsumptionSettle consumptionSettle = new ConsumptionSettle(query.OrderId, LoadROMDataType.FromROM, "");
			if (barcodePayType == BarcodePayType.None)
			{
				throw new MessageException("无效的支付码！");
			}
			if (barcodePayType == BarcodePayType.AliBarcodePay)
			{
				// The matching pattern must be a system third-party pattern with ThirdPaymentType
				// 2. The WxBarcodePay branch requires 1, and the JHFPay branch requires 12.
				SettlePayment alipayPayment = consumptionSettle.PaymentItems.Find((SettlePayment o) => o.PatternType == PaymentPatternType.ThirdPlatFormPay && o.PaymentPattern.ThirdPaymentType == 2 && o.PaymentPattern.IsSystem == 1);
				if (alipayPayment == null || alipayPayment.PaymentPattern.ThirdPaymentType != 2)
				{
					throw new MessageException("参数错误，找不到付款方式！");
				}
				AbstactOnLinePay abstactOnLinePay = OnlinePayFactory.CreatOnlinePay(BarcodePayType.AliBarcodePay, consumptionSettle.MainOrder.Order.DiningTableId);
				ConsumptionOnlinePayInfo consumptionOnlinePayInfo = consumptionSettle.LoadPayingOnlinePayInfo(BarcodePayType.AliBarcodePay);
				// An existing paying record for the same pay type blocks a second concurrent
				// payment on this bill.
				if (abstactOnLinePay != null && consumptionOnlinePayInfo != null)
				{
					throw new MessageException("有未完成的付款，付款失败！");
				}
				// Goods details are built from the settle's dishes and the requested amount with
				// AlipayBarcodePay.GetGoodDetails, as in the other two branches.
				ConsumptionOnlinePayInfo createdPayInfo = abstactOnLinePay.CreatedOnlinePay(query.BarCode, query.Amount, consumptionSettle.WholeBillId, consumptionSettle.MainOrder.Order.DiningTableId, AlipayBarcodePay.GetGoodDetails(consumptionSettle.Dishes, query.Amount));
				return createdPayInfo.ConsumptionOnlinePayId;
			}
			else if (barcodePayType == BarcodePayType.WxBarcodePay)
			{
				SettlePayment wxPayment = consumptionSettle.PaymentItems.Find((SettlePayment o) => o.PatternType == PaymentPatternType.ThirdPlatFormPay && o.PaymentPattern.ThirdPaymentType == 1 && o.PaymentPattern.IsSystem == 1);
				if (wxPayment == null || wxPayment.PaymentPattern.ThirdPaymentType != 1)
				{
					throw new MessageException("参数错误，找不到付款方式！");
				}
				AbstactOnLinePay abstactOnLinePay = OnlinePayFactory.CreatOnlinePay(BarcodePayType.WxBarcodePay, consumptionSettle.MainOrder.Order.DiningTableId);
				ConsumptionOnlinePayInfo consumptionOnlinePayInfo = consumptionSettle.LoadPayingOnlinePayInfo(BarcodePayType.WxBarcodePay);
				if (abstactOnLinePay != null && consumptionOnlinePayInfo != null)
				{
					throw new MessageException("有未完成的付款，付款失败！");
				}
				ConsumptionOnlinePayInfo createdPayInfo = abstactOnLinePay.CreatedOnlinePay(query.BarCode, query.Amount, consumptionSettle.WholeBillId, consumptionSettle.MainOrder.Order.DiningTableId, AlipayBarcodePay.GetGoodDetails(consumptionSettle.Dishes, query.Amount));
				return createdPayInfo.ConsumptionOnlinePayId;
			}
			else
			{
				// Barcode types other than the three handled ones return 0 instead of throwing.
				if (barcodePayType != BarcodePayType.JHFPay)
				{
					return 0;
				}
				SettlePayment jhfPayment = consumptionSettle.PaymentItems.Find((SettlePayment o) => o.PatternType == PaymentPatternType.ThirdPlatFormPay && o.PaymentPattern.ThirdPaymentType == 12 && o.PaymentPattern.IsSystem == 1);
				if (jhfPayment == null || jhfPayment.PaymentPattern.ThirdPaymentType != 12)
				{
					throw new MessageException("参数错误，找不到付款方式！");
				}
				AbstactOnLinePay abstactOnLinePay = OnlinePayFactory.CreatOnlinePay(BarcodePayType.JHFPay, consumptionSettle.MainOrder.Order.DiningTableId);
				ConsumptionOnlinePayInfo consumptionOnlinePayInfo = consumptionSettle.LoadPayingOnlinePayInfo(BarcodePayType.JHFPay);
				if (abstactOnLinePay != null && consumptionOnlinePayInfo != null)
				{
					throw new MessageException("有未完成的付款，付款失败！");
				}
				ConsumptionOnlinePayInfo createdPayInfo = abstactOnLinePay.CreatedOnlinePay(query.BarCode, query.Amount, consumptionSettle.WholeBillId, consumptionSettle.MainOrder.Order.DiningTableId, AlipayBarcodePay.GetGoodDetails(consumptionSettle.Dishes, query.Amount));
				return createdPayInfo.ConsumptionOnlinePayId;
			}
		}

		/// <summary>
		/// When no record exists, the result is the bare PayStatus.PayFail value. Otherwise it is
		/// an object with TradeMoney formatted by ToFixedStr(2), the status and the error message,
		/// so callers get one of two shapes.
		/// </summary>
		public object PadCheckOnlinePayResult(long onlinePayId)
		{
			ConsumptionOnlinePayInfo consumptionOnlinePayInfo = ConsumptionOnlinePayBiz.Instance.Get(onlinePayId);
			if (consumptionOnlinePayInfo == null)
			{
				return PayStatus.PayFail;
			}
			return new
			{
				TradeMoney = consumptionOnlinePayInfo.TradeMoney.ToFixedStr(2),
				PayStatus = (PayStatus)consumptionOnlinePayInfo.PayStatus,
				ErrMsg = consumptionOnlinePayInfo.ErrMsg
			};
		}

		public void PadSetTeaStatus(long orderId)
		{
			ConsumptionSettle consumptionSettle = new ConsumptionSettle(orderId, LoadROMDataType.FromROM, "");
			// Frees tea on every order in the consumption, not just the one whose id was passed,
			// and passes the consumption's member card info along.
			BusinessService.Instance.FreeTea((from o in consumptionSettle.Orders
			select o.Order.OrderId).ToList<long>(), consumptionSettle.MemberCardInfo);
		}

		public void PadSetServiceFeeStatus(long orderId)
		{
			ConsumptionSettle consumptionSettle = new ConsumptionSettle(orderId, LoadROMDataType.FromROM, "");
			// Passes true when IsFreeServiceFee is 0 and false otherwise, so each call flips the
			// current state.
			consumptionSettle.SetServiceFreeStatus(consumptionSettle.Consumption.IsFreeServiceFee == 0);
		}

		public void PadSetMinimumChargeFeeStatus(long orderId)
		{
			ConsumptionSettle consumptionSettle = new ConsumptionSettle(orderId, LoadROMDataType.FromROM, "");
			// Works the same way as the service-fee toggle: when IsFreeMinCharge is 0 the minimum
			// charge is set free, otherwise the free status is removed.
			consumptionSettle.SetMinimumChargeStatus(consumptionSettle.Consumption.IsFreeMinCharge == 0);
		}

		/// <summary>
		/// Checks run in order: positive ids, the order exists, the table is not locked, then
		/// DishNum &gt; 0. A false flag from CreateDishReturn becomes an AuthorizationException
		/// that uses its message for both arguments.
		/// </summary>
		public void PadReturnDish(PadV2Requests.ReturnDishRequest query)
		{
			if (query.DiningOrderId <= 0L || query.OrderDishId <= 0L)
			{
				throw new BusinessException("提交的订单ID或订单商品ID不能为空！");
			}
			DiningOrderInfo order = OrderBiz.Instance.GetOrder(query.DiningOrderId);
			if (order == null)
			{
				throw new BusinessException("订单号不存在!");
			}
			this.CheckTableLocked(order.WholeBillId);
			if (query.DishNum <= 0m)
			{
				throw new BusinessException("提交的" + ROMConfig.ReturnDishDescption + "数量必须大于0！");
			}
			int operateAuthorizer = PadApiHelper.GetOperateAuthorizer(this._request);
			if (query.IsPrintKit)
			{
				this.CheckRole(Operation.退菜打印, "");
			}
			PrintGridDTO<CheckUserRightResultDTO> printGridDTO = BusinessService.Instance.CreateDishReturn(query.DiningOrderId, query.OrderDishId, query.DishNum, query.DishReturnReasonId, query.IsPrintKit, operateAuthorizer, query.ReturnRequest, true);
			if (!printGridDTO.Data.flag)
			{
				throw new AuthorizationException(printGridDTO.Data.Message, printGridDTO.Data.Message);
			}
		}

		public void PadSetDishDiscount(PadV2Requests.SetDishDiscountRequest query)
		{
			if (query.OrderDishId <= 0L)
			{
				throw new BusinessException("提交的订单商品ID不能为空");
			}
			// The bounds are inclusive, so 0 and 100 pass while -1 and 101 are rejected.
			if (query.Discount < 0 || query.Discount > 100)
			{
				throw new BusinessException("非法的折扣数据");
			}
			int operateAuthorizer = PadApiHelper.GetOperateAuthorizer(this._request);
			bool flag = false;
			// Saved order dishes are searched first, and flag tells SetDishDiscount that the dish
			// is saved. Otherwise the unsaved order data is searched, and a miss there throws.
			OrderDishInfo orderDishInfo = OrderBiz.Instance.FindOrderDishById(query.OrderDishId);
			if (orderDishInfo != null)
			{
				flag = true;
			}
			else
			{
				orderDishInfo = UserOrderDishDataBiz.Instance.GetByOrderDishId(query.OrderDishId);
				if (orderDishInfo == null)
				{
					throw new BusinessException("操作的商品不存在！");
				}
			}
			DiningOrderInfo order = OrderBiz.Instance.GetOrder(orderDishInfo.DiningOrderId);
			// The order must exist, have a non-zero StatusCode and have OrderStatus 1.
			if (order == null || order.StatusCode == 0 || order.OrderStatus != 1)
			{
				throw new BusinessException("订单不存在或者订单已结账");
			}
			// The table lock is checked only when OrderProperty is 1.
			if (order.OrderProperty == 1)
			{
				this.CheckTableLocked(order.WholeBillId);
			}
			CheckUserRightResultDTO checkUserResult = BusinessService.Instance.SetDishDiscount(orderDishInfo.DiningOrderId, query.OrderDishId, flag, query.Discount, query.DishDiscountReasonId, operateAuthorizer);
			if (!checkUserResult.flag)
			{
				throw new AuthorizationException(checkUserResult.Message, checkUserResult.Message);
			}
		}

		public void PadSetManualCutMoney(PadV2Requests.SetManualCutMoneyRequest query)
		{
			ConsumptionSettle consumptionSettle = this.GetConsumptionSettle(query.OrderId);
			int operateAuthorizer = PadApiHelper.GetOperateAuthorizer(this._request);
			// Only a positive amount is checked against the free amount already paid. Zero or
			// negative amounts go straight to SetManualCutMoney.
			if (query.Amount > 0m)
			{
				decimal freePaid = consumptionSettle.CalculatePaidAmount(PaymentPatternType.Free, operateAuthorizer);
				this.CheckFreeAmountPermission(freePaid, query.Amount, operateAuthorizer);
			}
			consumptionSettle.SetManualCutMoney(query.Amount, operateAuthorizer);
		}

		public void PadCancelAllDiscount(long orderId)
		{
			// Uses the single-argument ConsumptionSettle constructor, unlike the FromROM loads
			// used by the status toggles.
			ConsumptionSettle consumptionSettle = new ConsumptionSettle(orderId);
			consumptionSettle.ClearAllDiscounts();
		}

		public void PadClearAllPreferential(long orderId)
		{
			ConsumptionSettle consumptionSettle = new ConsumptionSettle(orderId);
			consumptionSettle.ClearAllPreferential();
		}
	}
}
