/*
 * Holds an authorization outcome: a success flag and the authorizing user id.
 */
namespace DALLALIN.RMS.DTO
{
    public class AuthorizationResultDTO
    {
        public bool Successed { get; set; }
        public int AuthorUserId { get; set; }
    }
}
