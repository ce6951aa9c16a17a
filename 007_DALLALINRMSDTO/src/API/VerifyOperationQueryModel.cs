/*
 * Adds Password and OperationType to LoginNameModel and declares its own LoginName property.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class VerifyOperationQueryModel : LoginNameModel
    {
        public string LoginName { get; set; }
        public string Password { get; set; }
        public int OperationType { get; set; }
    }
}
