/*
 * Request holding an int table id and a long order id.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class TableIdQueryModel : BaseModel
    {
        public int TableId { get; set; }
        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }
    }
}
