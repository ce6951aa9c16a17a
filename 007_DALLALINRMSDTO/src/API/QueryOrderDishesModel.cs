/*
 * Request carrying a single long DiningOrderId over the BaseModel fields.
 */
namespace DALLALIN.RMS.DTO.API
{
  public  class QueryOrderDishesModel:BaseModel
  {
		public long DiningOrderId { get; set; }
  }
}
