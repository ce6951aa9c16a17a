using DALLALIN.RMS.DTO;
using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 餐台（方形）样式
    /// </summary>
    public class DiningTableStyle : SelectedControlStyle
    {
        #region [ Properties ]

        /// <summary>
        /// 餐台状态类型
        /// </summary>
        public DiningTableStatusType Status { get; set; }

        /// <summary>
        /// 对应客财状态图标
        /// </summary>
        public Image StatusImage { get; set; }

        /// <summary>
        /// 编码或名称字体颜色
        /// </summary>
        public Color TableNameOrCodeColor { get; set; }

        /// <summary>
        /// 描述、人数字体颜色
        /// </summary>
        public Color FontColor { get; set; }
        #endregion
    }
}
