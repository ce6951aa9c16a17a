using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Filter for kitchen print records between Start and End. BillType 0 means split-bill printing
    /// and 1 means per-table printing.
    /// </summary>
    public class KitPrintQuery
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime Start { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime End { get; set; }
        /// <summary>
        /// 打印状态
        /// </summary>
        public int PrintStatus { get; set; }
        /// <summary>
        /// 制作方式0按分单打印1按桌打印
        /// </summary>
        public int BillType { get; set; }
        /// <summary>
        /// 餐台名
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 菜名
        /// </summary>
        public string DishName { get; set; }
        /// <summary>
        /// 出品部门对应的打印机
        /// </summary>
        public long PrinterId { get; set; }
        /// <summary>
        /// 单号
        /// </summary>
        public string BillNo { get; set; }
    }
}
