using DALLALIN.RMS.Infrastructure;
using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 项操作权限样式
    /// </summary>
    public class FuncItemButtonStyle : SelectedControlStyle
    {
        #region [ Properties ]

        /// <summary>
        /// 功能项名
        /// </summary>
        public FuncItem FucItemName { get; set; }

        /// <summary>
        /// 禁用时对应的背景，为null或empty表示无背景
        /// </summary>
        public Image DisabledBackgroundImg { get; set; }
        #endregion
    }
}
