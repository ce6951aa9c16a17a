/*
 * Two member layout orientations, vertical and horizontal, numbered from 1.
 */
namespace DALLALIN.RMS.DTO.Member.Enums
{
    public enum MemberFormatType
    {
        Vertical = 1,
        Horizontal = 2
    }
}
