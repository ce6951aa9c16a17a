/*
 * Label with a transparent background and the shared default font, set on construction.
 */
using System.Drawing;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.WinControls.BM
{
    public class BMLabel : ExLabel
    {
        public BMLabel()
        {
            this.BackColor = Color.Transparent;
            this.Font = Consts.DEFAULT_FONT_SETTING;
        }
    }
}
