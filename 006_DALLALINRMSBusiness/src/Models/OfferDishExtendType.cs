/*
 * Four values, numbered 0 to 3: Forbid, MoveOut, MoveIn, ExtraAdd.
 */
namespace DALLALIN.RMS.Business.Models
{
    public enum OfferDishExtendType
    {
        Forbid = 0,
        MoveOut = 1,
        MoveIn = 2,
        ExtraAdd = 3
    }
}
