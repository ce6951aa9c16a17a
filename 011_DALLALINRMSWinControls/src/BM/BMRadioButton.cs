/*
 * Subclasses ExRadioButton; the constructor's only work is assigning Consts.DEFAULT_FONT_SETTING
 * as the font.
 */
using DALLALIN.RMS.Infrastructure;
using System.Drawing;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.BM {
    /// <summary>
    /// 扩展RadioButton，使用默认字体
    /// </summary>
    public class BMRadioButton : ExRadioButton {
        public BMRadioButton() {
            this.Font = Consts.DEFAULT_FONT_SETTING;
        }
    }
}
