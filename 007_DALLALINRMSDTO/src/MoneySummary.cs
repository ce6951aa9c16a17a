/*
 * Computes a read-only total over a list of shift payment patterns once, inside its internal
 * constructor.
 */
namespace DALLALIN.RMS.DTO
{
    using System.Collections.Generic;

    public class MoneySummary
    {
        internal MoneySummary(List<ShiftPattern> list)
        {
            // A null list becomes an empty one, giving a TotalAmount of 0.00; otherwise the
            // caller's list is stored by reference.
            MoneyList = list == null ? new List<ShiftPattern>() : list;
            
            TotalAmount = 0.00M;
            CashAmount = 0.00M;
            // Entries with SltPatternAmount 12.50 and 7.50 give a TotalAmount of 20.00.
            foreach (var item in MoneyList)
            {
                TotalAmount += item.SltPatternAmount;
            }
        }
        /// <summary>
        /// 全选钱
        /// </summary>
        public List<ShiftPattern> MoneyList { get; private set; }
        /// <summary>
        /// 总金额(含:座位费,补低消,服务费,订单实收,优惠金额,会员优惠活动)
        /// </summary>
        public decimal TotalAmount { get; private set; }

        /// <summary>
        /// 现金
        /// </summary>
        public decimal CashAmount { get; private set; }
    }
}
