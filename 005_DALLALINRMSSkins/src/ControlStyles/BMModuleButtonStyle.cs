using DALLALIN.RMS.Infrastructure.Definitions;
using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 后台主界面模块按钮样式
    /// </summary>
    public class BMModuleButtonStyle : SelectedControlStyle
    {
        #region [ Properties ]

        /// <summary>
        /// 模块名
        /// </summary>
        public BMModuleNames ModuleName { get; set; }

        /// <summary>
        /// 禁用时对应的背景，为null或empty表示无背景
        /// </summary>
        public Image DisabledBackgroundImg { get; set; }
        #endregion
    }
}
