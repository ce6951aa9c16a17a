/*
 * Helper steps used when dishes are placed on a dining order. CheckOrderDishPrice recomputes each
 * submitted dish's price from the current price list, patches the locally held order copy and
 * rejects the order if any price or discount changed. CreateBelongDishes and
 * CreateOrderDishOperation write a dish that belongs to a parent dish, plus copies of its
 * authorizer records. The SQL helpers load check data and build print-count statements.
 * PrintKitBill turns print requests into a kitchen print collection, prints it locally or hands it
 * to the database.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
namespace DALLALIN.RMS.Services
{
	public partial class BusinessService : BaseService
	{
		/// <summary>
		/// Saves o as a dish belonging to the already-saved parent info, so info.OrderDishId must
		/// be assigned first. Creation time and status come from the parent, the order date from
		/// the log. The new id is appended to orderDishIds, and authorizers and request mappings
		/// are written against that id.
		/// </summary>
		private void CreateBelongDishes(OrderDishViewModel o, List<OrderDishOperationAuthorizerInfo> listOperationAuthorizer, List<OrderDishRequestMappingInfo> listMapping, bool cookingNotUseCanRateDiscount, DiningOrderInfo order, bool isAfterResettle, int sortIndex, DiningOrderLogInfo log, List<long> orderDishIds, OrderDishViewModel info)
		{
			o.DiningOrderId = order.OrderId;
			o.OrderDishId = SnowFlakeUtil.GetId();
			o.SortIndex = sortIndex;
			o.BelongOrderDishId = info.OrderDishId;
			// Amounts are computed here, before the log fields are set and before the row is
			// added.
			CalculateDishInfoAmount(o);
			o.DiningOrderLogId = log.DiningOrderLogId;
			o.OrderDate = log.CreateOn;
			o.CreatedOn = info.CreatedOn;
			o.StatusCode = info.StatusCode;
			o.OrderDishStatus = info.OrderDishStatus;
			if (o.DishProperty == 2)
			{
				// Only for DishProperty 2: a positive parent KitchenRemark overrides the dish's
				// own; zero or negative keeps the dish's value.
				o.KitchenRemark = ((info.KitchenRemark <= 0) ? o.KitchenRemark : info.KitchenRemark);
			}
			if (o.IsFreeDish == 1 || o.ReturnOrderDishId > 0)
			{
				o.IsAfterResettle = (isAfterResettle ? 1 : 0);
			}
			OrderBiz.Instance.AddOrderDish(o);
			orderDishIds.Add(o.OrderDishId);
			o.OperationAuthorizers.ForEach(delegate(OrderDishOperationAuthorizerInfo t)
			{
				CreateOrderDishOperation(listOperationAuthorizer, o, t);
			});
			CreateOrderDishRequestMappingInfo(ref listMapping, o, o.OrderDishId, cookingNotUseCanRateDiscount, isDoneDish: false);
		}

		/// <summary>
		/// Throws if any submitted dish's prices no longer match the current price list. Only
		/// listOrder[0] is read, so the list must not be empty.
		/// </summary>
		private void CheckOrderDishPrice(List<OrderDishViewModel> orderDishes, List<DiningOrderInfo> listOrder, List<OrderDishInfo> hasOrderDishes)
		{
			MemberCardViewModel member = null;
			if (listOrder[0].MemberCardId > 0)
			{
				// The card is read from the database cache first; the member service is the
				// fallback.
				member = MemberBiz.Instance.GetMemberCardFormDbCache(listOrder[0].MemberCardId, "");
				if (member == null)
				{
					member = MemberService.Instance.GetMemberInfoByCardId(listOrder[0].MemberCardId);
				}
			}
			DiningTableInfo curDiningTable = TableBiz.Instance.GetDiningTableById(listOrder[0].DiningTableId);
			if (curDiningTable == null)
			{
				throw new BusinessException("无法找到订单的餐台");
			}
			int tableTypeId = curDiningTable.DiningTableTypeId;
			bool  useMember = ConsumptionOrder.IsCanUseMemberPreferential(listOrder[0].ConsumptionId, member);
			// Member prices are requested only when the consumption allows member preferential
			// pricing; otherwise null is passed.
			List<DishPriceModel> dishPriceList = OrderBiz.Instance.FindDishPriceViewList(RMSDateTime.Now, (!useMember) ? null : member, tableTypeId, curDiningTable.FloorId);
			UserOrderDishDataBiz.OrderDishData data = UserOrderDishDataBiz.Instance.OrderData;
			List<OrderDishViewModel> localOrderDishes = new List<OrderDishViewModel>();
			// The locally held order data is patched only when it belongs to the same order;
			// otherwise fixes go into an empty list and are dropped.
			if (data != null && data.OrderId == listOrder[0].OrderId)
			{
				localOrderDishes = data.Dishes;
			}
			List<OrderDishViewModel> errorDishes = new List<OrderDishViewModel>();
			foreach (OrderDishViewModel dish in orderDishes)
			{
				DishInfo curDish = DishBiz.Instance.GetDish(dish.DishId);
				if (curDish == null)
				{
					// An unknown dish becomes an empty DishInfo so the flag checks below can still
					// run; it then fails on the price lookup.
					curDish = new DishInfo();
				}
				if (dish.IsPackageDishChild)
				{
					continue;
				}
				// Random-price, temporary, package category 3, price types 3 and 4 and tea type 3
				// dishes have no fixed list price to check, so they are skipped.
				if (curDish.IsRandomPrice == 1 || curDish.IsTemporary == 1 || curDish.PackageCategory == 3 || dish.PriceType == 3 || dish.PriceType == 4 || dish.TeaType == 3)
				{
					continue;
				}
				DishPriceModel curPrice = dishPriceList.Find((DishPriceModel t) => t.Dish.DishId == dish.DishId);
				if (curPrice == null)
				{
					throw new BusinessException("下单商品数据错误，无法找到销售商品[" + dish.DishName + "]");
				}
				DishUnitModel curUnit = curPrice.Units.Find((DishUnitModel t) => t.PortionsId == dish.DishPortionsId);
				if (curUnit == null)
				{
					throw new BusinessException("下单商品数据错误，无法找到销售商品单位[" + dish.DishPortions + "]");
				}
				// Zero with two decimal places, 0.00.
				decimal packageChildDishPriceAdd = new decimal(0, 0, 0, isNegative: false, 2);
				List<OrderDishViewModel> childDishes = new List<OrderDishViewModel>();
				if (dish.IsMainPackage)
				{
					childDishes = orderDishes.GetPackageChildDishes(dish.OrderDishId);
					// Package children are skipped above, so their surcharges are folded into the
					// main dish. Example: a main package listed at 88 with children adding 5 and 3
					// is compared as 96.
					packageChildDishPriceAdd = childDishes.Sum((OrderDishViewModel o) => o.DishPriceAdd);
				}
				OrderDishViewModel newDishInfo = BusinessLogicBiz.OrderOneDish(curPrice, curUnit, dish.DishNum);
				newDishInfo.MemberPrice += packageChildDishPriceAdd;
				newDishInfo.DishPriceOrg += packageChildDishPriceAdd;
				newDishInfo.SpecialPrice += packageChildDishPriceAdd;
				// A member discount difference counts only for dishes that are not free.
				if (newDishInfo.MemberPrice != dish.MemberPrice || newDishInfo.DishPriceOrg != dish.DishPriceOrg || newDishInfo.SpecialPrice != dish.SpecialPrice || ((newDishInfo.MemberDiscount != dish.MemberDiscount) & (dish.IsFreeDish == 0)))
				{
					newDishInfo.OrderDishId = dish.OrderDishId;
					errorDishes.Add(dish);
					OrderDishViewModel localDish = localOrderDishes.Find((OrderDishViewModel t) => t.OrderDishId == dish.OrderDishId);
					if (localDish != null)
					{
						localDish.MemberPrice = newDishInfo.MemberPrice;
						localDish.SpecialPrice = newDishInfo.SpecialPrice;
						localDish.DishPriceOrg = newDishInfo.DishPriceOrg;
						localDish.SalePrice = newDishInfo.SalePrice;
						localDish.MemberDiscount = newDishInfo.MemberDiscount;
						localDish.NormalDiscount = newDishInfo.NormalDiscount;
						localDish.Discount = newDishInfo.Discount;
						localDish.MemberCouponOfferId = newDishInfo.MemberCouponOfferId;
						localDish.CouponOfferId = newDishInfo.CouponOfferId;
						localDish.PriceOfferId = newDishInfo.PriceOfferId;
						localDish.DiscountSchemeId = newDishInfo.DiscountSchemeId;
						localDish.DiscountType = newDishInfo.DiscountType;
						localDish.PriceType = newDishInfo.PriceType;
						if (localDish.IsFreeDish != 0)
						{
							// Free dishes keep all three discounts at 100 whatever the new price
							// carries.
							localDish.NormalDiscount = (localDish.Discount = (localDish.MemberDiscount = new decimal(100)));
						}
						OrderBiz.Instance.CalculateDishInfoAmount(localDish);
						if (localDish.IsMainPackage)
						{
							List<OrderDishViewModel> localChildDishes = localOrderDishes.GetPackageChildDishes(localDish.OrderDishId);
							// A main package's child prices are recalculated from its updated
							// price.
							OrderBiz.Instance.CalculatePackageSubDishPrice(localDish, localChildDishes);
						}
					}
				}
			}
			if (errorDishes.Count > 0)
			{
				// Every mismatched dish is collected first, so one message names all of them.
				throw new MessageException("商品[" + string.Join(",", (from o in errorDishes
					select o.DishName).ToList()) + "]的价格或折扣已发生变化！");
			}
		}

		/// <summary>
		/// Builds one batch of statements that bumps the print count for dishes with
		/// IsConfirmWeight above 1. A dish with an existing temporary row (TemporaryId &gt; 0) gets
		/// its count raised by one. Otherwise a new row with a fresh GUID id and count 1 is
		/// inserted. Returns an empty string when no dish qualifies.
		/// </summary>
		private string GetUpdatePrintDishCountTemporarySql(List<PrintDishCountTemporaryInfo> tempList, List<OrderDishInfo> list)
		{
			StringBuilder sbSql = new StringBuilder();
			list.ForEach(delegate(OrderDishInfo a)
			{
				if (a.IsConfirmWeight > 1)
				{
					if (tempList != null && tempList.Exists((PrintDishCountTemporaryInfo o) => o.DishId == a.DishId && o.TemporaryId > 0))
					{
						sbSql.AppendFormat("UPDATE print_dish_count_temporary \r\n\t                                SET\r\n\t                                `count` = `count`+ 1 , \r\n\t                                last_update_time = NOW()\r\n\t                                WHERE\r\n\t                                dish_id = '{0}' ;", a.DishId);
					}
					else
					{
						sbSql.AppendFormat("INSERT INTO print_dish_count_temporary \r\n\t                            (temporary_id, dish_id, dish_name, `count`, last_update_time)\r\n\t                            VALUES\r\n\t                            ('{0}', '{1}', '', '1', '{2}');", Guid.NewGuid().ToString(), a.DishId, RMSDateTime.Now);
					}
				}
			});
			return sbSql.ToString();
		}

		private DataSet GetOrderDishCheckDataSet(string dishIds, string orderIds)
		{
			// Six result sets come back in this order: active dishes, open active orders
			// (order_status below 99), sale-out rows for the dishes, all print count rows, all
			// sale-out portions and the active dishes of the orders.
			string sql = "\r\nSELECT * FROM dish WHERE dish_id IN({0}) AND `status_code`=1 LIMIT 100000;\r\nSELECT * FROM dining_order WHERE `order_id` IN ({1})  AND `status_code`=1 AND `order_status`<99  LIMIT 100000;\r\nSELECT * FROM dish_sale_out WHERE dish_id IN({0}) AND status_code = 1;\r\nSELECT * FROM print_dish_count_temporary;\r\nSELECT * FROM dish_sale_out_portions;\r\nSELECT * FROM order_dish WHERE `dining_order_id` IN ({1}) AND `status_code`=1 LIMIT 100000;\r\n";
			sql = string.Format(sql, ToQuotedIdList(dishIds), ToQuotedIdList(orderIds));
			return DbUtil.DataManager.IData.ExecuteDataSet(sql, false);
		}

		/// <summary>
		/// Turns a comma-separated id string into quoted SQL literals. Blanks and surrounding
		/// quotes are dropped, and backslashes and single quotes are escaped. Example: "12, '34',,"
		/// becomes '12','34'.
		/// </summary>
		private static string ToQuotedIdList(string ids)
		{
			if (string.IsNullOrEmpty(ids))
			{
				return string.Empty;
			}
			return string.Join(",", from t in ids.Split(',')
				let id = t.Trim().Trim('\'', '"')
				where id.Length > 0
				select "'" + id.Replace("\\", "\\\\").Replace("'", "''") + "'");
		}

		public List<LocalPrintReturnResult> PrintKitBill(PrtOrderCollection prtOrderColl, bool isPrintKit = true, bool isPrintTableBill = true)
		{
			List<LocalPrintReturnResult> result = new List<LocalPrintReturnResult>();
			// Printing is done locally only if any kitchen print offer is marked POS-local; the
			// results list is filled only on that path.
			if (PrintBiz.Instance.GetPrtKitOfferList().Exists((PosKitchenOfferInfo k) => k.IsPosLocal == 1))
			{
				KitOrderCollection kitPrintOrderColl = GetKitPrintOrderColl(prtOrderColl, isPrintKit, isPrintTableBill);
				result = PrintBiz.Instance.PrintKitDishBill(kitPrintOrderColl);
			}
			else
			{
				KitOrderCollection kitPrintOrderColl = GetKitPrintOrderColl(prtOrderColl, isPrintKit, isPrintTableBill);
				// Without a local printer the collection is written to the database, and the empty
				// list is returned.
				PrintBiz.Instance.PrintKitDishBillToDB(kitPrintOrderColl);
			}
			return result;
		}

		private int GetMaxOrderDishSortIndex(long orderId)
		{
			string sql = "SELECT MAX(sort_index) FROM order_dish WHERE dining_order_id='{0}' AND status_code=1";
			sql = string.Format(sql, orderId);
			// MAX yields NULL when the order has no active dishes; the result then depends on the
			// converter, called with 1 as its second argument.
			return TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(sql), 1);
		}

		private void CreateOrderDishOperation(List<OrderDishOperationAuthorizerInfo> listOperationAuthorizer, OrderDishViewModel orderDish, OrderDishOperationAuthorizerInfo o)
		{
			// The incoming authorizer record is also changed here: it now points at the new dish.
			o.OrderDishId = orderDish.OrderDishId;
			// The stored copy gets its own snowflake id, so each call adds a new record even for
			// the same source.
			listOperationAuthorizer.Add(new OrderDishOperationAuthorizerInfo
			{
				OperationAuthorizerId = SnowFlakeUtil.GetId(),
				Authorizer = o.Authorizer,
				AuthorizeTime = o.AuthorizeTime,
				OrderDishId = o.OrderDishId,
				OperationAfterValue = o.OperationAfterValue,
				OperationAmount = o.OperationAmount,
				OperationBeforeValue = o.OperationBeforeValue,
				OperationReasonId = o.OperationReasonId,
				OperationType = o.OperationType,
				Operator = o.Operator,
				StatusCode = o.StatusCode
			});
		}

		public KitOrderCollection GetKitPrintOrderColl(PrtOrderCollection prtOrderColl, bool isPrintKit, bool isPrintTableBill)
		{
			KitOrderCollection kitPrintOrderColl = new KitOrderCollection(default(KitPrintType));
			foreach (PrtOrderDTO o in prtOrderColl.ListPrtOrder)
			{
				kitPrintOrderColl.Add(o.OrderId, o.ListOrderDishId, "", false);
			}
			// Single and total kitchen bills both follow isPrintKit; only the table bill has its
			// own flag.
			kitPrintOrderColl.IsPrintSingelBill = isPrintKit;
			kitPrintOrderColl.IsPrintTotalBill = isPrintKit;
			kitPrintOrderColl.IsPrintTableBill = isPrintTableBill;
			return kitPrintOrderColl;
		}
	}
}
