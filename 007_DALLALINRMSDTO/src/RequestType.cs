/*
 * Dish request kinds: general request, cooking method and taste, coded 1 to 3.
 */
namespace DALLALIN.RMS.DTO
{
    public enum RequestType
    {
        Request = 1,
        Cooking = 2,
        Taste = 3
    }
}
