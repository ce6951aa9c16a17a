using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls
{
    /// <summary>
    /// 向本程序的窗口发送消息
    /// </summary>
    public static class WinUser32
    {
        private static readonly MethodInfo _wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// 把消息同步交给句柄所属控件的窗口过程处理（如 WM_CHAR 向输入框输入字符），
        /// 句柄不属于本程序的控件时返回false
        /// </summary>
        public static bool SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            // The message goes straight to the control's WndProc, which works the same on Windows
            // and on Mono, where user32 is not available.
            Control control = Control.FromHandle(hWnd);
            if (control == null)
            {
                return false;
            }
            Message m = Message.Create(hWnd, msg, (IntPtr)wParam, (IntPtr)lParam);
            _wndProc.Invoke(control, new object[] { m });
            return true;
        }

        /// <summary>
        /// 按住鼠标左键拖动窗体：窗体跟随鼠标移动，直到松开左键
        /// </summary>
        public static void MoveWindow(IntPtr hWnd)
        {
            Form form = Control.FromHandle(hWnd) as Form;
            if (form == null || form.WindowState != FormWindowState.Normal)
            {
                return;
            }
            Point mouseStart = Control.MousePosition;
            Point formStart = form.Location;
            while ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left && !form.IsDisposed)
            {
                Point mouse = Control.MousePosition;
                form.Location = new Point(formStart.X + mouse.X - mouseStart.X, formStart.Y + mouse.Y - mouseStart.Y);
                Application.DoEvents();
            }
        }
    }
}
