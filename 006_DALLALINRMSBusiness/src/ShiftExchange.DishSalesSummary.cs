/*
 * Builds dish sales summary lines for a shift from the order-dish rows that this class holds in
 * `_listOrderDish`. It draws on the class's other lists: dining orders, consumptions, dishes, dish
 * types, units and departments. Rows are first narrowed by dish property. They are then either
 * split per cashier, found through the order and its consumption, or taken all together. Within
 * that, they are grouped per dish or per dish and unit, and each group becomes one line with
 * summed quantity and amounts. The lists this method reads must already be filled when it is
 * called, because every lookup here is an in-memory join or Find over them.
 */
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business 
{
	public partial class ShiftExchange : BaseBiz
	{
		/// <summary>
		/// `saleReportStatisType` picks the branch: the two cashier-routed types group by cashier
		/// first, and any other type groups all rows together. `queryTypeId` &gt; 0 then narrows
		/// the result to one cashier, type or department. `saleDishGroupType` 1 gives one line per
		/// dish, and any other value gives one line per dish and unit.
		/// </summary>
		private List<DishSalesSummaryLine> GetDishTypeBusinessList(SaleReportDishQueryType saleReportDishQueryType = SaleReportDishQueryType.OnlyDish, SaleReportStatisType saleReportStatisType = SaleReportStatisType.DishSmallType, int queryTypeId = 0, int saleDishGroupType = 1)
		{
			// `Where(...).ToList()` below builds new lists, so the shared `_listOrderDish` field
			// is read but never reassigned or trimmed here.
			List<OrderDishShitfExchangeDTO> list = this._listOrderDish;
			// OnlyDish drops rows with `DishProperty` 5, Dish drops both 2 and 5, and any other
			// query type keeps every row.
			if (saleReportDishQueryType == SaleReportDishQueryType.OnlyDish)
			{
				list = list.Where(d => d.DishProperty != 5).ToList();
			}
			else if (saleReportDishQueryType == SaleReportDishQueryType.OnlyDish)
			{
				list = list.Where(d => d.DishProperty != 2).ToList();
			}
			else if (saleReportDishQueryType == SaleReportDishQueryType.Dish)
			{
				list = list.Where(d => d.DishProperty != 2 && d.DishProperty != 5).ToList();
			}
			DishSalesSummaryLine item;
			List<DishSalesSummaryLine> lines = new List<DishSalesSummaryLine>();
			// Both DishSmallType (also the default) and CashierDish take this per-cashier path;
			// every other statistic type falls through to the whole-shift grouping further down.
			if (saleReportStatisType == SaleReportStatisType.DishSmallType || saleReportStatisType == SaleReportStatisType.CashierDish || saleReportStatisType == SaleReportStatisType.DishSmallType)
			{
				// These are inner joins, so a dish row whose order is not in `_listDiningOrder`,
				// or whose order's consumption is not in `_listConsumption`, is left out of every
				// cashier's totals. The consumption's `OperatorId` becomes the dictionary key.
				var dictionary = (from d in list
								  join order in this._listDiningOrder on d.DiningOrderId equals order.OrderId
								  join consumption in this._listConsumption on order.ConsumptionId equals consumption.ConsumptionId
								  select new { OrderDish = d, CashierId = consumption.OperatorId }).ToList()
								  .GroupBy(o => o.CashierId)
								  .ToDictionary(g => g.Key, g => g.ToList());
				// The staff list is fetched once, before the loop, so each cashier name below is
				// an in-memory Find rather than a fresh query per line.
				List<StaffInfo> staffs = StaffBiz.Instance.FindStaffList();
				foreach (int key in dictionary.Keys)
				{
					// A positive `queryTypeId` keeps only the cashier whose id equals it. For
					// example, 7 skips every key except 7, while 0 keeps all cashiers.
					if (queryTypeId > 0 && queryTypeId != key)
					{
						continue;
					}
					if (saleDishGroupType == 1)
					{
						// The small type is the dish's own `DishTypeId`, and the big type is that
						// type's `ParentId` looked up in the same `DishTypes` list. A dish missing
						// from `Dishes`, or a type whose parent is not in `DishTypes`, drops out
						// through the inner joins. Each `d` is a dictionary entry whose `Value`
						// holds that dish's rows for this cashier.
						var dishGroups = (from d in dictionary[key].GroupBy(o => o.OrderDish.DishId).ToDictionary(g => g.Key, g => g)
									 join dish in this.Dishes on d.Key equals dish.DishId
									 join dt in this.DishTypes on dish.DishTypeId equals dt.DishTypeId
									 join bigType in this.DishTypes on dt.ParentId equals bigType.DishTypeId
									 orderby dish.SortIndex
									 select new
									 {
										 DishName = dish.DishName,
										 Dish = d,
										 BigDishTypeId = bigType.DishTypeId,
										 BigDishTypeName = bigType.DishTypeName,
										 SmallDishTypeId = dt.DishTypeId,
										 SmallDishTypeName = dt.DishTypeName,
										 DepartmentId = DishDepartmentBiz.Instance.GetDishDepartmentID(dish),
										 DepartmentName = "",
										 CashierId = key,
										 CashierName = ""
									 }).ToList();
						foreach (var info in dishGroups)
						{
							// A missing department or staff record yields an empty name rather
							// than leaving the line out.
							BiDepartmentArchivesInfo biDepartmentArchivesInfo = Departments.Find(d => d.DepartmentArchivesId == info.DepartmentId);
							StaffInfo staffInfo = staffs.Find(d => d.StaffId == info.CashierId);
							// Quantity and all four amounts are summed over the group's rows. For
							// example, cashier 7 selling dish 12 on two rows with `DishNum` 2 and
							// 3 gives `Count` 5. The gift, return, table and user fields are fixed
							// blanks because a summary line spans many orders.
							item = new DishSalesSummaryLine
							{
								BigTypeName = info.BigDishTypeName,
								Count = info.Dish.Value.Sum(o => o.OrderDish.DishNum),
								CreatedBy = string.Empty,
								CreatedOn = RMSDateTime.Now,
								DepartmentName = ((biDepartmentArchivesInfo == null) ? string.Empty : biDepartmentArchivesInfo.DepartmentName),
								CashierName = ((staffInfo == null) ? string.Empty : staffInfo.StaffName),
								DiningTableId = string.Empty,
								DishPresentReason = string.Empty,
								DishReturnReason = string.Empty,
								IsGift = false,
								IsReturn = false,
								Name = info.DishName,
								DishOrgSaleAmount = info.Dish.Value.Sum(o => o.OrderDish.DishOrgSaleAmount),
								DiscountAmount = info.Dish.Value.Sum(o => o.OrderDish.DiscountAmount),
								DishSaleAmount = info.Dish.Value.Sum(o => o.OrderDish.DishSaleAmount),
								ActualIncome = info.Dish.Value.Sum(o => o.OrderDish.ActualIncome),
								SmallTypeName = info.SmallDishTypeName,
								TableName = string.Empty,
								UserName = string.Empty
							};
							lines.Add(item);
						}
					}
					else
					{
						// The anonymous key makes dish 12 in unit 1 and dish 12 in unit 2 separate
						// groups, so each portion gets its own line.
						var dishUnitGroups = (from d in dictionary[key].GroupBy(o => new { DishId = o.OrderDish.DishId, UnitId = o.OrderDish.UnitId }).ToDictionary(g => g.Key, g => g)
									 join dish in this.Dishes on d.Key.DishId equals dish.DishId
									 join dt in this.DishTypes on dish.DishTypeId equals dt.DishTypeId
									 join bigType in this.DishTypes on dt.ParentId equals bigType.DishTypeId
									 orderby dish.SortIndex
									 select new
									 {
										 // The portion name is appended in brackets; if no unit
										 // matches `UnitId`, the fixed literal is used in its
										 // place. For example, a dish named Soup with a portion
										 // named Large gives "Soup(Large)".
										 DishName = dish.DishName + "(" + (DishUnits.Find(u => u.DishPortionsId == d.Key.UnitId)?.DishPortionsName ?? "[空]") + ")",
										 Dish = d,
										 BigDishTypeId = bigType.DishTypeId,
										 BigDishTypeName = bigType.DishTypeName,
										 SmallDishTypeId = dt.DishTypeId,
										 SmallDishTypeName = dt.DishTypeName,
										 DepartmentId = DishDepartmentBiz.Instance.GetDishDepartmentID(dish),
										 DepartmentName = "",
										 CashierId = key,
										 CashierName = ""
									 }).ToList();
						foreach (var info in dishUnitGroups)
						{
							BiDepartmentArchivesInfo biDepartmentArchivesInfo = Departments.Find(d => d.DepartmentArchivesId == info.DepartmentId);
							StaffInfo staffInfo = staffs.Find(d => d.StaffId == info.CashierId);
							item = new DishSalesSummaryLine
							{
								BigTypeName = info.BigDishTypeName,
								Count = info.Dish.Value.Sum(o => o.OrderDish.DishNum),
								CreatedBy = string.Empty,
								CreatedOn = RMSDateTime.Now,
								DepartmentName = ((biDepartmentArchivesInfo == null) ? string.Empty : biDepartmentArchivesInfo.DepartmentName),
								CashierName = ((staffInfo == null) ? string.Empty : staffInfo.StaffName),
								DiningTableId = string.Empty,
								DishPresentReason = string.Empty,
								DishReturnReason = string.Empty,
								IsGift = false,
								IsReturn = false,
								Name = info.DishName,
								DishOrgSaleAmount = info.Dish.Value.Sum(o => o.OrderDish.DishOrgSaleAmount),
								DiscountAmount = info.Dish.Value.Sum(o => o.OrderDish.DiscountAmount),
								DishSaleAmount = info.Dish.Value.Sum(o => o.OrderDish.DishSaleAmount),
								ActualIncome = info.Dish.Value.Sum(o => o.OrderDish.ActualIncome),
								SmallTypeName = info.SmallDishTypeName,
								TableName = string.Empty,
								UserName = string.Empty
							};
							lines.Add(item);
						}
					}
				}
			}
			else if (saleDishGroupType == 1)
			{
				// Without a cashier split, rows are grouped only by dish across the whole shift,
				// unlike the cashier path they need no order or consumption match, and `CashierId`
				// is left at 0.
				var dishGroups = (from d in list.GroupBy(o => o.DishId).ToDictionary(g => g.Key, g => g)
							 join dish in this.Dishes on d.Key equals dish.DishId
							 join dt in this.DishTypes on dish.DishTypeId equals dt.DishTypeId
							 join bigType in this.DishTypes on dt.ParentId equals bigType.DishTypeId
							 orderby dish.SortIndex
							 select new
							 {
								 DishName = dish.DishName,
								 Dish = d,
								 BigDishTypeId = bigType.DishTypeId,
								 BigDishTypeName = bigType.DishTypeName,
								 SmallDishTypeId = dt.DishTypeId,
								 SmallDishTypeName = dt.DishTypeName,
								 DepartmentId = DishDepartmentBiz.Instance.GetDishDepartmentID(dish),
								 DepartmentName = "",
								 CashierId = 0,
								 CashierName = ""
							 }).ToList();
				// The filter runs after the joins, so it matches against the resolved big type,
				// small type or department id. Statistic types not named in the switch are left
				// unfiltered even when `queryTypeId` is positive.
				if (queryTypeId > 0)
				{
					switch (saleReportStatisType)
					{
					case SaleReportStatisType.DishBigType:
						dishGroups = dishGroups.Where(o => o.BigDishTypeId == queryTypeId).ToList();
						break;
					case SaleReportStatisType.DishSmallType:
						dishGroups = dishGroups.Where(o => o.SmallDishTypeId == queryTypeId).ToList();
						break;
					case SaleReportStatisType.Department:
						dishGroups = dishGroups.Where(o => o.DepartmentId == queryTypeId).ToList();
						break;
					}
				}
				// The department comes from `DishDepartmentBiz` per dish, so dishes of one type
				// can still land in different departments.
				foreach (var info in dishGroups)
				{
					BiDepartmentArchivesInfo biDepartmentArchivesInfo = Departments.Find(d => d.DepartmentArchivesId == info.DepartmentId);
					// `CashierName` stays empty here because the groups mix rows from all
					// cashiers.
					item = new DishSalesSummaryLine
					{
						BigTypeName = info.BigDishTypeName,
						Count = info.Dish.Value.Sum(o => o.DishNum),
						CreatedBy = string.Empty,
						CreatedOn = RMSDateTime.Now,
						DepartmentName = ((biDepartmentArchivesInfo == null) ? string.Empty : biDepartmentArchivesInfo.DepartmentName),
						CashierName = string.Empty,
						DiningTableId = string.Empty,
						DishPresentReason = string.Empty,
						DishReturnReason = string.Empty,
						IsGift = false,
						IsReturn = false,
						Name = info.DishName,
						DishOrgSaleAmount = info.Dish.Value.Sum(o => o.DishOrgSaleAmount),
						DiscountAmount = info.Dish.Value.Sum(o => o.DiscountAmount),
						DishSaleAmount = info.Dish.Value.Sum(o => o.DishSaleAmount),
						ActualIncome = info.Dish.Value.Sum(o => o.ActualIncome),
						SmallTypeName = info.SmallDishTypeName,
						TableName = string.Empty,
						UserName = string.Empty
					};
					lines.Add(item);
				}
			}
			else
			{
				// Same as the grouping above, but keyed by dish and unit, so each portion of a
				// dish is summed and named separately.
				var dishUnitGroups = (from d in list.GroupBy(o => new { DishId = o.DishId, UnitId = o.UnitId }).ToDictionary(g => g.Key, g => g)
							 join dish in this.Dishes on d.Key.DishId equals dish.DishId
							 join dt in this.DishTypes on dish.DishTypeId equals dt.DishTypeId
							 join bigType in this.DishTypes on dt.ParentId equals bigType.DishTypeId
							 orderby dish.SortIndex
							 select new
							 {
								 DishName = dish.DishName + "(" + (DishUnits.Find(u => u.DishPortionsId == d.Key.UnitId)?.DishPortionsName ?? "[空]") + ")",
								 Dish = d,
								 BigDishTypeId = bigType.DishTypeId,
								 BigDishTypeName = bigType.DishTypeName,
								 SmallDishTypeId = dt.DishTypeId,
								 SmallDishTypeName = dt.DishTypeName,
								 DepartmentId = DishDepartmentBiz.Instance.GetDishDepartmentID(dish),
								 DepartmentName = "",
								 CashierId = 0,
								 CashierName = ""
							 }).ToList();
				// The same id filter as the per-dish branch, applied to dish-unit lines.
				if (queryTypeId > 0)
				{
					switch (saleReportStatisType)
					{
					case SaleReportStatisType.DishBigType:
						dishUnitGroups = dishUnitGroups.Where(o => o.BigDishTypeId == queryTypeId).ToList();
						break;
					case SaleReportStatisType.DishSmallType:
						dishUnitGroups = dishUnitGroups.Where(o => o.SmallDishTypeId == queryTypeId).ToList();
						break;
					case SaleReportStatisType.Department:
						dishUnitGroups = dishUnitGroups.Where(o => o.DepartmentId == queryTypeId).ToList();
						break;
					}
				}
				foreach (var info in dishUnitGroups)
				{
					BiDepartmentArchivesInfo biDepartmentArchivesInfo = Departments.Find(d => d.DepartmentArchivesId == info.DepartmentId);
					item = new DishSalesSummaryLine
					{
						BigTypeName = info.BigDishTypeName,
						Count = info.Dish.Value.Sum(o => o.DishNum),
						CreatedBy = string.Empty,
						CreatedOn = RMSDateTime.Now,
						DepartmentName = ((biDepartmentArchivesInfo == null) ? string.Empty : biDepartmentArchivesInfo.DepartmentName),
						CashierName = string.Empty,
						DiningTableId = string.Empty,
						DishPresentReason = string.Empty,
						DishReturnReason = string.Empty,
						IsGift = false,
						IsReturn = false,
						Name = info.DishName,
						DishOrgSaleAmount = info.Dish.Value.Sum(o => o.DishOrgSaleAmount),
						DiscountAmount = info.Dish.Value.Sum(o => o.DiscountAmount),
						DishSaleAmount = info.Dish.Value.Sum(o => o.DishSaleAmount),
						ActualIncome = info.Dish.Value.Sum(o => o.ActualIncome),
						SmallTypeName = info.SmallDishTypeName,
						TableName = string.Empty,
						UserName = string.Empty
					};
					lines.Add(item);
				}
			}
			// An empty list comes back when no rows survive the filters or the joins; nothing here
			// returns null.
			return lines;
		}
	}
}
