using System;
using System.Drawing;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.POS.Forms
{
    /// <summary>
    /// 弹出菜单窗体：无边框、不在任务栏显示，失去焦点时隐藏
    /// </summary>
    public class BasePopMenuForm : Form
    {
        public BasePopMenuForm()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.TopMost = true;
        }

        /// <summary>
        /// 窗体加载时初始化，子类重写后须调用基类
        /// </summary>
        protected virtual void Init()
        {
            // The pop-up is moved back inside the working area of its screen.
            Rectangle area = Screen.FromPoint(this.Location).WorkingArea;
            int x = Math.Max(area.Left, Math.Min(this.Left, area.Right - this.Width));
            int y = Math.Max(area.Top, Math.Min(this.Top, area.Bottom - this.Height));
            this.Location = new Point(x, y);
        }

        protected override void OnLoad(EventArgs e)
        {
            Init();
            base.OnLoad(e);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            // Hidden rather than closed, so the owner can show the same menu again.
            this.Visible = false;
            base.OnDeactivate(e);
        }
    }
}
