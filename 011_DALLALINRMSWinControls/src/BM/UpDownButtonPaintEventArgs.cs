/*
 * Paint event data that adds three mouse-state flags to the Graphics and clip rectangle of
 * PaintEventArgs, so a painter can choose how to draw an up/down button. All three flags come from
 * the constructor and are exposed read-only.
 */
using System.Windows.Forms;
using System.Drawing;
using DALLALIN.RMS.Skins;

namespace DALLALIN.RMS.WinControls.BM {
    /// <summary>
    /// 封装 DateTimePicker 绘图的数据
    /// </summary>
    public class UpDownButtonPaintEventArgs : PaintEventArgs {
        #region - 构造函数 -
        public UpDownButtonPaintEventArgs(Graphics graphics, Rectangle clipRect, bool mouseOver, bool mousePress, bool mouseInUpButton)
            : base(graphics, clipRect) {
            _mouseOver = mouseOver;
            _mousePress = mousePress;
            _mouseInUpButton = mouseInUpButton;//鼠标是否在按钮上
        }
        #endregion

        #region - 属性 -
        /// <summary>
        /// Each getter returns its constructor value and no setters exist, so one instance
        /// describes a single paint pass.
        /// </summary>
        public bool MouseOver {
            get { return _mouseOver; }
        }
        public bool MousePress {
            get { return _mousePress; }
        }
        public bool MouseInUpButton {
            get { return _mouseInUpButton; }
        }
        #endregion

        #region - 全局私有变量 -
        private bool _mouseOver;
        private bool _mousePress;
        private bool _mouseInUpButton;
        #endregion
    }
}
