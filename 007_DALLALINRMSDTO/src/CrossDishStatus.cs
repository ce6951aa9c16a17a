/*
 * Whether a dish is crossed off (1) or not yet crossed (0).
 */
namespace DALLALIN.RMS.DTO
{
    public enum CrossDishStatus
    {
        UnCross = 0,
        Crossed = 1
    }
}
