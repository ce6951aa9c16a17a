/*
 * Adds the colour for default prompt text to the body-or-dialog control style.
 */
using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    public class TextBoxStyle : DefaultBodyOrDialogControlStyle
    {
        /// <summary>
        /// 默认提示字体颜色
        /// </summary>
        public Color DefaultMessageColor { get; set; }
    }
}
