/*
 * Panel for the back-office left menu that takes its back colour and font from the current skin's
 * left-menu style; without that style the panel keeps its defaults.
 */
using DALLALIN.RMS.Skins;
using DALLALIN.RMS.Skins.ControlStyles;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 后台主界面左侧菜单区域，按皮肤的后台左侧菜单样式显示
    /// </summary>
    public class LeftMenu : ExPanel
    {
        public LeftMenu()
        {
            BMLeftMenuStyle style = ApplicationStyle.Current.BMLeftMenuStyle;
            if (style != null)
            {
                this.BackColor = style.BackColor;
                this.Font = style.Font;
            }
        }
    }
}
