/*
 * Item kinds; no member has value 0, so the default value names none of them.
 */
namespace DALLALIN.RMS.WinControls.POS
{
    public enum PagingContainerItemType
    {
        SimpleButton=1,
        ImageButton=2,
        Customer=99
    }
}
