/*
 * Level a crossing reminder targets: order (1), dish type (2) or dish (3).
 */
namespace DALLALIN.RMS.DTO
{
    public enum CrossRemindMessageDataType : int
    {
        Order = 1,

        DishType = 2,

        Dish = 3
    }
}
