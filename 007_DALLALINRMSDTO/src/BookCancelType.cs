/*
 * Whether a booking was cancelled automatically (0) or by hand (1).
 */
namespace DALLALIN.RMS.DTO
{
    public enum BookCancelType
    {
        //自动
        Auto,

        //手动
        Manual
    }
}
