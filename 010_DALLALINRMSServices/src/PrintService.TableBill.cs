/*
 * Prints table bills on this machine. It merges the dish ids requested for each order, asks
 * PrintBiz for print grids laid out in this device's table bill format, and sends each non-null
 * grid to the local POS printer as a table bill.
 */
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrintEngine;

namespace DALLALIN.RMS.Services
{
    public partial class PrintService
    {
        /// <summary>
        /// 在本机打印机上打印台单
        /// </summary>
        /// <param name="orders">订单及菜品</param>
        /// <param name="config">本机配置，null 为默认配置</param>
        /// <param name="kitPrintType">厨打类型</param>
        /// <param name="forcePrint">是否强制打印</param>
        public void PrintLocalTableBill(PrtOrderCollection orders, DeviceConfig config = null, KitPrintType kitPrintType = KitPrintType.CreateDish, bool forcePrint = false)
        {
            if (orders == null || orders.ListPrtOrder == null || orders.ListPrtOrder.Count == 0)
            {
                return;
            }
            // A null config falls back to DeviceConfig.Default, whose TableBillFormat chooses the
            // layout.
            config = config ?? DeviceConfig.Default;
            // Maps order id to the dish ids to print. A null list stands for the whole order.
            var orderDishIds = new Dictionary<long, List<long>>();
            foreach (var order in orders.ListPrtOrder)
            {
                List<long> dishIds;
                // The first occurrence of an order is stored as given, even when null. Once an
                // order's entry is null, later occurrences leave it null. For example, {1,2} and
                // then {2,3} gives {1,2,3}, while {1,2} and then null gives null.
                if (!orderDishIds.TryGetValue(order.OrderId, out dishIds))
                {
                    orderDishIds[order.OrderId] = order.ListOrderDishId;
                }
                else if (dishIds != null)
                {
                    // 同一订单出现多次时合并菜品，任一为整单(null)则整单打印
                    orderDishIds[order.OrderId] = order.ListOrderDishId == null ? null : dishIds.Union(order.ListOrderDishId).ToList();
                }
            }
            // When PrintBiz returns null, nothing is printed.
            List<PGrid> grids = PrintBiz.Instance.GetTableBillLocalGrid(orderDishIds, config.TableBillFormat, kitPrintType, forcePrint);
            if (grids == null)
            {
                return;
            }
            foreach (PGrid grid in grids.Where(o => o != null))
            {
                LocalPrint.Instance.PrintPOS(grid, PrtBillType.TableBill, config);
            }
        }
    }
}
