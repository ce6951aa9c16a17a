/*
 * Four dish-crossing modes numbered 1 to 4, with no member at 0.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 划菜模式
    /// </summary>
    public enum CrossDishMode
    {
        Simple = 1,
        Summary = 2,
        Order = 3,
        Detail = 4,
    }
}
