/*
 * Prints kitchen dish bills for an order through one shared instance. The order and its optional
 * dish IDs are wrapped in a kitchen-order collection tagged with the print type. The business
 * print layer takes that collection and returns the bills left for local printing.
 */
using System.Collections.Generic;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 打印服务：厨房单据、本地台单
    /// </summary>
    public partial class PrintService
    {
        private static readonly PrintService _instance = new PrintService();

        public static PrintService Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The private constructor keeps Instance as the only way to get this service.
        /// </summary>
        private PrintService()
        {
        }

        /// <summary>
        /// 打印厨房单据，返回需本地打印的单据
        /// </summary>
        /// <param name="kitPrintType">厨打类型</param>
        /// <param name="orderId">订单ID</param>
        /// <param name="orderDishIds">菜品ID，null 为整单</param>
        public List<LocalPrintReturnResult> PrintKitDishBill(KitPrintType kitPrintType, long orderId, List<long> orderDishIds = null)
        {
            var kitOrderCollect = new KitOrderCollection(kitPrintType);
            kitOrderCollect.Add(orderId, orderDishIds);
            // The business layer's list is returned unchanged.
            return PrintBiz.Instance.PrintKitDishBill(kitOrderCollect);
        }
    }
}
