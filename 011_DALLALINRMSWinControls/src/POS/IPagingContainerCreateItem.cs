/*
 * Factory for paging container items: a styled control of a given size for item text, or an empty
 * item control.
 */
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.POS
{
    public interface IPagingContainerCreateItem
    {
        Control CreateDataItemControl(string itemText, System.Drawing.Size itemSize, PagingContainerItemStyle style);

        Control CreateEmptyItemControl();
    }
}
