/*
 * Request carrying a single string ClientId over the BaseModel fields.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class RemoveDongleQueryModel : BaseModel
    {
        /// <summary>
        /// 客户端ID
        /// </summary>
        public string ClientId { get; set; }
    }
}
