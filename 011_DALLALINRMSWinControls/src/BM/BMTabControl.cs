/*
 * A standard TabControl that takes Consts.DEFAULT_FONT_SETTING as its font on construction and
 * changes nothing else.
 */
using DALLALIN.RMS.Infrastructure;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.BM {
    /// <summary>
    /// BM的标记页
    /// </summary>
    public class BMTabControl : TabControl {
        public BMTabControl() {
            this.Font = Consts.DEFAULT_FONT_SETTING;
        }
    }
}
