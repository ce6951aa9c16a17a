/*
 * Builds shift-handover figures from the consumption, dining order and order dish lists already
 * held by the class. GetDirectDish combines live stock, this shift's sales and the previous
 * settlement log into per-dish rows, or replays a stored settlement log instead. GetCashier lists
 * the staff who handled this shift's non-empty consumptions. GetShiftExchangeTableFileds supplies
 * column lists for each queried table.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace DALLALIN.RMS.Business
{
    public partial class ShiftExchange : BaseBiz
    {
        /// <summary>
        /// The result is cached in _listDirectCache on the first call, so later calls return it
        /// whatever their arguments are. Each early return below also caches an empty list, which
        /// makes that empty result stick.
        /// </summary>
        private List<ShiftDirectDishSale> GetDirectDish(int code, FiterType ft, long printBillId)
        {
            if (_listDirectCache != null)
            {
                return _listDirectCache;
            }
            _listDirectCache = new List<ShiftDirectDishSale>();

            if (printBillId == 0)
            {
                return _listDirectCache;
            }

            // Direct-dish rows are only worked out when the print format for this bill contains at
            // least one direct-dish item code; otherwise the list stays empty.
            var hasDirectSale = PrintBiz.Instance.FindPrintFormatDetailList(printBillId).Exists(o => o.ItemCode == "DirectDishName" || o.ItemCode == "DirectDishLastNum"
                || o.ItemCode == "DirectDishSaleNum" || o.ItemCode == "DirectDishRetainNum" || o.ItemCode == "DirectUnitName");

            if (!hasDirectSale)
            {
                return _listDirectCache;
            }

            var shopInfo = ROMShopProxy.Instance.GetShopInfo(true, 15);

            if (!shopInfo.EnableIMS)
            {
                return _listDirectCache;
            }

            // A settlement log id above zero means this shift is already settled, so the stored
            // log rows are shown instead of recomputing from live data.
            if (_settlementLogId > 0)
            {
                var settlementData = GetSettlementDirectDishLog(_settlementLogId);
                _listDirectCache = ConvertToShiftDirectSale(settlementData);
                return _listDirectCache;
            }

            // Narrows the consumptions by operator or computer; a code of zero or less keeps all
            // of them.
            var list = _listConsumption;

            switch (ft)
            {
                case FiterType.LoginName:
                    if (code > 0)
                    {
                        list = list.FindAll(o => o.OperatorId == code);
                    }
                    break;

                case FiterType.ComputerCode:
                    if (code > 0)
                    {
                        list = list.FindAll(o => o.ComputerId == code);
                    }
                    break;
                default:
                    break;
            }

            var lastSellDatas = new List<SettlementDirectDishLog>();
            var dishDirectList = new List<ShiftDirectStockModel>();

            // A failed stock call is logged and leaves the list empty, which returns the empty
            // cache below.
            try
            {
                dishDirectList = ROMImsProxy.Instance.GetDrinkMaterialStock(10);
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取酒水库存失败！", ex);
            }

            if (dishDirectList.Count == 0)
            {
                return _listDirectCache;
            }

            // The previous settlement's log gives the starting remaining quantity for each dish
            // and unit.
            if (_lastSettlementLogId > 0)
            {
                lastSellDatas = GetSettlementDirectDishLog(_lastSettlementLogId);
            }

            // Net quantity sold per dish and unit over orders whose consumption passed the filter,
            // e.g. orders of 3 with 1 returned and of 2 with none give 3-1+2 = 4.
            var dishSaleData = (from order in _listOrderDish
                                join diningOrder in _listDiningOrder on order.DiningOrderId equals diningOrder.OrderId
                                join miscData in list on diningOrder.ConsumptionId equals miscData.ConsumptionId
                                group order by new { order.DishId, order.UnitId }
                     into g
                                select new
                                {
                                    DishId = g.Key.DishId,
                                    UnitId = g.Key.UnitId,
                                    DishNum = g.Sum(t => t.DishNum - t.DishReturnCount)
                                }).ToList();

            // Keeps only sold dish and unit pairs that also appear in the stock list.
            var dishDirectUsage = (from d in dishSaleData
                                   from dish in dishDirectList
                                   where d.DishId == dish.DishId && d.UnitId == dish.UnitId
                                   select new
                                   {
                                       DishId = dish.DishId,
                                       UnitId = dish.UnitId,
                                       DishNum = d.DishNum
                                   }).ToList();

            // One row per stock entry whose dish and unit are both known; stocked items with no
            // sales get DishSaleNum 0.
            foreach (var info in dishDirectList)
            {
                var dishInfo = Dishes.Find(o => o.DishId == info.DishId);
                var unitInfo = DishUnits.Find(o => o.DishPortionsId == info.UnitId);

                if (unitInfo == null || dishInfo == null)
                {
                    continue;
                }

                // LastSaleNum is the previous log's LastSaleNum minus its DishSaleNum (e.g. 20 - 6
                // = 14); with no previous log row it falls back to the current StockNum.
                var lastInfo = lastSellDatas.Find(o => o.DishId == info.DishId && o.UnitId == info.UnitId);
                var directInfo = dishDirectUsage.Find(o => o.DishId == info.DishId && o.UnitId == info.UnitId);
                _listDirectCache.Add(new ShiftDirectDishSale()
                {
                    DishId = dishInfo.DishId,
                    UnitId = unitInfo.DishPortionsId,
                    DishName = dishInfo.DishName,
                    DishSaleNum = directInfo == null ? 0 : directInfo.DishNum,
                    UnitName = unitInfo.DishPortionsName,
                    LastSaleNum = lastInfo == null ? info.StockNum : lastInfo.LastSaleNum - lastInfo.DishSaleNum
                });
            }

            return _listDirectCache;
        }

        /// <summary>
        /// Maps stored log rows to display rows, dropping any whose dish or unit can no longer be
        /// found, so the result can be shorter than the input.
        /// </summary>
        private List<ShiftDirectDishSale> ConvertToShiftDirectSale(List<SettlementDirectDishLog> directSaleList)
        {
            var result = new List<ShiftDirectDishSale>();

            foreach (var info in directSaleList)
            {
                var dishInfo = Dishes.Find(o => o.DishId == info.DishId);
                if (dishInfo == null)
                {
                    continue;
                }

                var unitInfo = DishUnits.Find(o => o.DishPortionsId == info.UnitId);
                if (unitInfo == null)
                {
                    continue;
                }

                result.Add(new ShiftDirectDishSale()
                {
                    DishId = info.DishId,
                    DishName = dishInfo.DishName,
                    LastSaleNum = info.LastSaleNum,
                    DishSaleNum = info.DishSaleNum,
                    UnitId = info.UnitId,
                    UnitName = unitInfo.DishPortionsName
                });
            }

            return result;
        }

        /// <summary>
        /// Loads the log rows for one settlement, limited to rows whose status_code is 1.
        /// </summary>
        private List<SettlementDirectDishLog> GetSettlementDirectDishLog(long settlementLogId)
        {
            var conditions = new ConditionCollection();
            conditions.Add(new Condition("settlement_log_id", settlementLogId));
            conditions.Add(new Condition("status_code", 1));
            return GetRepository<SettlementDirectDishLog>().ListModel(conditions);
        }

        /// <summary>
        /// Applies the same operator or computer filter as GetDirectDish, so both describe the same
        /// set of consumptions.
        /// </summary>
        private string GetCashier(int code, FiterType ft)
        {
            var list = _listConsumption;
            switch (ft)
            {
                case FiterType.LoginName:
                    if (code > 0)
                    {
                        list = list.FindAll(o => o.OperatorId == code);
                    }
                    break;

                case FiterType.ComputerCode:
                    if (code > 0)
                    {
                        list = list.FindAll(o => o.ComputerId == code);
                    }
                    break;
                default:
                    break;
            }

            // Consumptions flagged as empty are left out, so an operator who only opened empty
            // consumptions is not listed.
            list = list.FindAll(o => o.IsEmptyConsumption == 0);

            // Grouping yields each operator id once, in order of first appearance.
            var distinceIds = (from d in list
                               group d by d.OperatorId into k
                               select k.Key).ToList();

            // Operator ids with no matching user are dropped; a user listed twice under one
            // StaffId would add the name twice.
            var cashiers = (from c in distinceIds
                           from f in Users
                           where c == f.StaffId
                           select f.StaffDisplayName).ToList();

            // Gives an empty string when no cashier matches.
            return string.Join(",", cashiers);
        }

        /// <summary>
        /// Returns a comma-separated column list for the table, with alias placed directly before
        /// each column. The alias must therefore carry its own separator, e.g. "c." gives
        /// "c.consumption_id". An unknown table name gives an empty string.
        /// </summary>
        private string GetShiftExchangeTableFileds(string tableName, string alias)
        {
            switch (tableName)
            {
                case "consumption":
                    return string.Format("{0}terminal_id,{0}source_fill_minimum_charge,{0}fill_minimum_charge,{0}consumption_id,{0}discount_amount,{0}manual_cut_money,{0}consumption_amount,\r\n{0}special_preferential_amount,{0}member_preferential_amount,{0}preferential_amount,{0}other_preferential_amount,{0}present_amount,{0}need_pay_amount,{0}created_by, {0}service_fee,{0}settlement_log_id,{0}small_amount,{0}source_service_fee,{0}bill_date,{0}is_empty_consumption,{0}invoice_money,{0}people_num,{0}business_timespan_id,{0}re_settle_count,{0}discount_scheme_id", alias);

                case "consumption_payment":
                    return string.Format(@"{0}consumption_id,{0}payment_money,{0}payment_type_id,{0}sale_income,{0}fixed_ticket_number,{0}principal_amount", alias);

                case "dining_order":
                    return string.Format(@"{0}consumption_id,{0}order_id,{0}people_num,{0}snack_type,{0}dining_table_id,{0}is_empty_consumption,{0}man_people_num,{0}lady_people_num,{0}is_main,{0}group_serial", alias);

                case "order_dish":
                    return string.Format(@"{0}order_dish_id,{0}actual_cooking_price,{0}belong_order_dish_id,{0}dining_order_id,{0}dish_portions_id,{0}discount,{0}dish_id,{0}dish_num,{0}dish_price,{0}dish_return_count,{0}is_free_dish,{0}dish_property,{0}return_order_dish_id,{0}created_on,{0}created_by,{0}dish_name,{0}dish_sale_amount,{0}dish_org_sale_amount,{0}present_amount,{0}discount_amount,{0}discount_scheme_id,{0}actual_income", alias);
                default:
                    return string.Empty;
            }
        }
    }
}
