/*
 * Request carrying one DiningOrderId as an int, while other order queries use long.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class QueryCanCopyOrderDishTableModel : BaseModel
    {
        public int DiningOrderId { get; set; }
    }
}
