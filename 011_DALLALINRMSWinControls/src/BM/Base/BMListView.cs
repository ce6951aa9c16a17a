/*
 * ListView that sets a white background and the shared default font when it is constructed.
 */
using System.Windows.Forms;
using DALLALIN.RMS.Infrastructure;
using System.Drawing;

namespace DALLALIN.RMS.WinControls.BM.Base
{
    public class BMListView : ListView
    {
        public BMListView()
        {
            this.BackColor = Color.White;
            this.Font = Consts.DEFAULT_FONT_SETTING;
        }
    }
}
