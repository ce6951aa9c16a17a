/*
 * ExButton for the front end that can be set so it cannot take the input focus, which means
 * clicking it leaves the focus where it was.
 */
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 前台按钮
    /// </summary>
    public class POSButton : ExButton
    {
        /// <summary>
        /// 按钮不获取焦点
        /// </summary>
        public void SetNoSelectable()
        {
            SetStyle(ControlStyles.Selectable, false);
        }
    }
}
