/*
 * Group box that applies the shared default font when created.
 */
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.WinControls.BM
{
    public class BMGroupBox : ExGroupBox
    {
        public BMGroupBox()
        {
            this.Font = Consts.DEFAULT_FONT_SETTING;
        }
    }
}
