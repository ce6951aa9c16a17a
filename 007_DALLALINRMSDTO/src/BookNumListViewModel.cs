namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 预约数量
    /// </summary>
    public class BookNumListViewModel
    {
        /// <summary>
        /// 预约日期
        /// </summary>
        public string BookDate { set; get; }
        /// <summary>
        /// 预约桌数
        /// </summary>
        public int Num { set; get; }
    }
}
