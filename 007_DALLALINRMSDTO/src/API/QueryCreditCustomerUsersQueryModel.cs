/*
 * Names a credit customer; IsMember is an int flag, not a bool.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class QueryCreditCustomerUsersQueryModel
    {
        public int CustomerId { get; set; }
        public int IsMember { get; set; }
    }
}
