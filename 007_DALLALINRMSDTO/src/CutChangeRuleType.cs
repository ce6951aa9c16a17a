/*
 * Three rule choices numbered 1 to 3, so a default of 0 matches none of them.
 */
namespace DALLALIN.RMS.DTO
{
    public enum CutChangeRuleType
    {
        Ten=1,
        Yuan=2,
        Angle=3,

    }
}
