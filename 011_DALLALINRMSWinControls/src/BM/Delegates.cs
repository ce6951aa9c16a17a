/*
 * Declares a paint handler taking UpDownButtonPaintEventArgs and a parameterless parent-refresh
 * callback.
 */
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.BM
{
    public delegate void UpDownButtonPaintEventHandler(object sender,UpDownButtonPaintEventArgs e);
    public delegate void OnRefreshParent();
}
