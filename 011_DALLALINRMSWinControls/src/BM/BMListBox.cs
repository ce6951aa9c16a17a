/*
 * List box given a white background and the shared default font when it is constructed.
 */
using System.Drawing;
using System.Windows.Forms;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.WinControls.BM
{
    public class BMListBox : ListBox
    {
        public BMListBox()
        {
            this.BackColor = Color.White;
            this.Font = Consts.DEFAULT_FONT_SETTING;
        }
    }
}
