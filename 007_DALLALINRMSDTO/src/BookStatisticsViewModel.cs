namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 订台统计数据
    /// </summary>
    public class BookStatisticsViewModel
    {
        /// <summary>
        /// 操作员工
        /// </summary>
        public string SalesMan { get; set; }
        /// <summary>
        /// 订金额
        /// </summary>
        public decimal OrderAmount { get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal PresentMoney { get; set; }
        /// <summary>
        /// 订台数
        /// </summary>
        public int TableNum { get; set; }
    }
}
