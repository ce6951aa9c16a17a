/*
 * Hook for custom painting of one item control from its paint data.
 */
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.POS
{
    public interface IPagingContainerDrawItemOperator
    {
        void DrawItem(Control itemControl, PagingContainerItemPaintEventArgs data);
    }
}
