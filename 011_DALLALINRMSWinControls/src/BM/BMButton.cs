/*
 * A button shown in the designer toolbox that starts with the shared default font and a 74 by 26
 * pixel size.
 */
using System.Drawing;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 按钮
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class BMButton : System.Windows.Forms.Button
    {
        /// <summary>
        /// 声明
        /// </summary>
        public BMButton()
        {
            this.Font = DALLALIN.RMS.Infrastructure.Consts.DEFAULT_FONT_SETTING;

            this.Size = new System.Drawing.Size(74, 26);
        }
    }
}
