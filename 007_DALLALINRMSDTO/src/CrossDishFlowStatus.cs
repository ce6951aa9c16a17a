/*
 * Progress stages of a crossed-off dish, with values 0, 1, 2 and 4.
 */
namespace DALLALIN.RMS.DTO
{
    public  enum CrossDishFlowStatus
    {
        None = 0,
        Prepare = 1,
        Maked = 2,
        Completed = 4,
    }
}
