/*
 * Kinds of order line, kept as an int in TeaType; 0 marks a normal dish.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    public enum OrderDishTeaType
    {
        Normal = 0,
        Tea = 1,
        Snack = 2,
        /// <summary>
        /// 外带包装盒
        /// </summary>
        PackageBox = 3,
        TeaWithSize = 4,
        Cooking = 5,
    }
}
