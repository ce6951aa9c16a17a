/*
 * Builds the print rows for a snack checkout bill. It loads the consumption by id, takes its main
 * order, asks ConsumptionSettle for the cashier print source in the given bill format, and then
 * overrides the open time and extra title on every row when the caller supplies them.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 打印服务：快餐结账单数据源
    /// </summary>
    public partial class PrintService
    {
        /// <summary>
        /// 快餐结账单打印数据源
        /// </summary>
        /// <param name="consumptionId">账单ID</param>
        /// <param name="openTime">单据上的开单时间，DateTime.MinValue 为取订单自身的时间</param>
        /// <param name="extendTitle">附加标题，空为不加</param>
        /// <param name="formatBillId">结账单格式</param>
        public List<CashDataSource> GetSnackCashDataSource(long consumptionId, DateTime openTime, string extendTitle, long formatBillId)
        {
            ConsumptionSourceDTO source = ConsumptionBiz.Instance.GetConsumptionSourceByConsumptionId(consumptionId);
            // Returns an empty list instead of null when the consumption or its main order is
            // missing, so callers can always iterate.
            if (source == null || source.MainOrder == null || source.MainOrder.Order == null)
            {
                return new List<CashDataSource>();
            }
            // A null result from the settle step also becomes an empty list.
            List<CashDataSource> list = ConsumptionSettle.GetPrintSourceOfCashierByOrderId(source.MainOrder.Order.OrderId, formatBillId) ?? new List<CashDataSource>();
            list.ForEach(o =>
            {
                // DateTime.MinValue keeps each row's own open time. Any later value replaces it on
                // every row.
                if (openTime > DateTime.MinValue)
                {
                    o.OpenTableTime = openTime;
                }
                // A null, empty or whitespace title leaves each row's existing title unchanged.
                if (!string.IsNullOrWhiteSpace(extendTitle))
                {
                    o.ExtendTitle = extendTitle;
                }
            });
            return list;
        }
    }
}
