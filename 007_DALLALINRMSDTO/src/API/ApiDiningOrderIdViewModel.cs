namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// Maps a table to the order it currently holds.
    /// </summary>
    public class ApiDiningOrderIdViewModel
    {
        /// <summary>
        /// 餐台ID
        /// </summary>
        public int TableId { get; set; }

        /// <summary>
        /// 订单ID
        /// </summary>
        public string DiningOrderId { get; set; }
    }
}
