/*
 * Item is 1, WholeOrder 99; default zero matches no member.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

public enum PromoDimensionType
{
    Item = 1,
    WholeOrder = 99,
}
