/*
 * A UserControl base offering drawing helpers to subclasses: a design-mode check, text
 * measurement, a rounded-rectangle path builder and a control-to-screen point mapper. It also
 * clears the 0x02000000 bit from the window style in CreateParams, and fixes its scaling so the
 * 189x78 design size is kept.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.Base
{
    [System.ComponentModel.ToolboxItem(true)]
    public class RMSCtrl : UserControl
    {

#region Control : Use in designer mode !

        /// <summary>
        /// True when a designer host service is found or LicenseManager reports design time; the
        /// second test also covers code that runs before the control is sited, when GetService
        /// finds nothing.
        /// </summary>
        protected bool IsDesignMode()
        {
            if (this.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) != null || System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
            {
                return true;
            }
            return false;
        }
#endregion end for designer.

        #region 获得字符串长度

        /// <summary>
        /// 获得字符串长度
        /// </summary>
        public static SizeF GetStringLength(string str, Font font)
        {
            //建立画布
            using (System.Drawing.Bitmap bitmap = new Bitmap(500, 500))

            //绘画环境
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // The 500x500 bitmap only supplies a Graphics to measure with and does not limit
                // the result; MeasureString includes GDI+ padding, so the width comes out a little
                // larger than the glyphs alone.
                return g.MeasureString(str, font);
            }
        }

        #endregion


#region 创建圆角

        /// <summary>
        /// Values are used as the width and height of each corner's arc box, so they act as
        /// diameters. One value sets all four corners; two set the top pair and the bottom pair;
        /// three set top-left, top-right and bottom-right, leaving bottom-left at 1; four set each
        /// corner clockwise from top-left. No values leaves every corner at 1, while more than four
        /// values or any value of zero or below throws ArgumentException.
        /// </summary>
        protected GraphicsPath CreateRoundedRectanglePath(Rectangle rect, params int[] cornerRadius)  
        {  
            int MAX_CORNER_RADIUS_PARAMETERS=4;
            int cornerRadiusLength = cornerRadius.Length;  
  
            //  参数检查  
            foreach (int radius in cornerRadius)  
            {  
                if (0 >= radius)  
                {  
                    throw new System.ArgumentException("弧度必须大于零");
                }  
            }  

            int leftUp=1,rightUp=1,rightDown=1,leftDowm=1;  
  
            //依据可变参数决定角度值  
            if (cornerRadiusLength != 0)  
            {  
                if (1 == cornerRadiusLength)  
                {  
                    leftDowm = rightDown = rightUp = leftUp=cornerRadius[0];  
                }  
                else if (2 == cornerRadiusLength)  
                {  
                    leftUp = rightUp = cornerRadius[0];  
                    rightDown = leftDowm = cornerRadius[1];  
                }  
                else if (3 == cornerRadiusLength)  
                {  
                    leftUp = cornerRadius[0];  
                    rightUp = cornerRadius[1];  
                    rightDown = cornerRadius[2];
                }  
                else if (MAX_CORNER_RADIUS_PARAMETERS == cornerRadiusLength)  
                {  
                    leftUp = cornerRadius[0];  
                    rightUp = cornerRadius[1];
                    rightDown = cornerRadius[2];
                    leftDowm = cornerRadius[3];  
                }  
                else  
                {  
                    throw new System.ArgumentException("只需要四个角度参数就够了");  
                }  
            }  
  
            // Arcs are added clockwise from the top-left, with angles in degrees measured
            // clockwise from the positive X axis, and GDI+ joins consecutive arcs with straight
            // sides. For rect (0,0,100,40) with all corners 10, the top-right arc box sits at
            // (90,0) with size 10x10. CloseFigure then closes the outline back to the start.
            GraphicsPath path = new GraphicsPath();  

            //加入左上角  
            path.AddArc(rect.X, rect.Y, leftUp, leftUp, 180, 90);  
  
            //加入右上角  
            path.AddArc(rect.X + rect.Width - rightUp, rect.Y, rightUp, rightUp, 270, 90);  
  
            //加入右下角  
            path.AddArc(rect.X + rect.Width - rightDown, rect.Y + rect.Height - rightDown, rightDown, rightDown, 360, 90);
  
            //加入左下角  
            path.AddArc(rect.X, rect.Y + rect.Height - leftDowm, leftDowm, leftDowm, 90, 90);  
  
            //关闭图形  
            path.CloseFigure();  
  
            return path;  
        } 


        /// <summary>
        /// Maps Location through the parent's client area to the screen, so any border and title
        /// bar are included. A control with no parent gives its own Location, which for a
        /// top-level form is in screen coordinates; null gives (0,0).
        /// </summary>
        protected Point GetControlPoint(Control control)
        {
            return POS.Forms.SimpleKeyboard.GetControlPoint(control);
        }


#endregion end.

#region 抑制闪烁

        //Add properties to background of UserContorl.
        protected override CreateParams CreateParams// anti flash.
        {
            get
            {
                CreateParams cp;
                cp = base.CreateParams;
                // Only the 0x02000000 bit is cleared and the rest of the base style is kept; this
                // applies when the window handle is created.
                cp.Style = cp.Style & ~0x02000000;
                return cp;
            }
        }

#endregion end.

        private System.ComponentModel.IContainer components;

        #region release resouce
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion resouce

        public RMSCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// AutoScaleMode None keeps the 189x78 design size regardless of system DPI or font.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RMSCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "RMSCtrl";
            this.Size = new Size(189, 78);
            this.ResumeLayout(false);
        }
    }
}
