/*
 * Selects one of three dish prices; values start at 1, not 0.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    public enum TableTypeDishPriceType
    {
        Price = 1,
        Price1 = 2,
        Price2 = 3
    }
}
