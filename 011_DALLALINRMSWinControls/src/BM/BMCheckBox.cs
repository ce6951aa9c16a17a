/*
 * A toolbox check box whose only change is taking the shared default font in its constructor, like
 * the other BM controls.
 */
using System.Drawing;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 复选框
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class BMCheckBox : System.Windows.Forms.CheckBox
    {
        /// <summary>
        /// 声明
        /// </summary>
        public BMCheckBox()
        {
            this.Font = DALLALIN.RMS.Infrastructure.Consts.DEFAULT_FONT_SETTING;
        }
    }

}
