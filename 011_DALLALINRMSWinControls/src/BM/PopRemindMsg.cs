/*
 * Borderless 300x52 popup that shows a red message with an animated row of dots beside it; SetMsg
 * replaces both with a centred text. The timer starts on Load and, every 400 ms, shows one more
 * character of loadingText, starting over once the whole string is shown.
 */
using System;
using System.Windows.Forms;
using DALLALIN.RMS.WinControls;
using System.Drawing;
using DALLALIN.RMS.Skins.ControlStyles;
using Evt.Framework.Common;

namespace DALLALIN.RMS.WinControls.BM
{
    public class PopRemindMsg : Form
    {
        private System.ComponentModel.IContainer components = null;
        private GradientPanel gradientPanel1;
        private BMLabel lblMsg;
        private ExLabel lblLoading;
        private System.Windows.Forms.Timer timer1;
        private BMLabel lblText;

        public PopRemindMsg(string msg)
        {
            InitializeComponent();
            this.lblMsg.Text = msg;
            // Centres the label, then moves it 30 px left to leave room for lblLoading, which is
            // placed right after it on the same row. Example: form width 300 and label width 49
            // give x = 251 / 2 - 30 = 95, using integer division.
            this.lblMsg.Location =new System.Drawing.Point((this.Width - lblMsg.Width) / 2 - 30, lblMsg.Location.Y);
            lblLoading.Location = new System.Drawing.Point(lblMsg.Location.X + lblMsg.Width, lblMsg.Location.Y);
        }
        string loadingText = "··········";
        int counter = 1;
        private void PopRemindMsg_Load(object sender, EventArgs e)
        {
              this.timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // counter runs from 1 to loadingText.Length, so Substring never reads past the end.
            if (counter > loadingText.Length)
            {
                counter = 1;
            }
            lblLoading.Text = this.loadingText.Substring(0, counter);
            counter++;
           
        }
        public void SetMsg(string msg)
        {
            // Hides the message and the dots; the timer keeps ticking but only changes the hidden
            // label.
            this.lblLoading.Visible = this.lblMsg.Visible = false;
            this.lblText.Text = msg;
            this.lblText.BringToFront();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gradientPanel1 = new GradientPanel(this.components);
            this.lblLoading = new ExLabel(this.components);
            this.lblMsg = new BMLabel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.lblText = new BMLabel();
            this.gradientPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.BackColor = System.Drawing.Color.Transparent;
            this.gradientPanel1.BorderColor = System.Drawing.Color.Silver;
            this.gradientPanel1.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.gradientPanel1.BottomBorder = true;
            this.gradientPanel1.Controls.Add(this.lblLoading);
            this.gradientPanel1.Controls.Add(this.lblMsg);
            this.gradientPanel1.Controls.Add(this.lblText);
            this.gradientPanel1.EndColor = System.Drawing.Color.Transparent;
            this.gradientPanel1.LeftBorder = true;
            this.gradientPanel1.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.RightBorder = true;
            this.gradientPanel1.Size = new System.Drawing.Size(299, 52);
            this.gradientPanel1.StartColor = System.Drawing.Color.Transparent;
            this.gradientPanel1.TabIndex = 0;
            this.gradientPanel1.TopBorder = true;
            // 
            // lblLoading
            // 
            this.lblLoading.AutoSize = true;
            this.lblLoading.Font = new System.Drawing.Font("宋体", 9.75F);
            this.lblLoading.ForeColor = System.Drawing.Color.Red;
            this.lblLoading.Location = new System.Drawing.Point(164, 17);
            this.lblLoading.Name = "lblLoading";
            this.lblLoading.RegionType = default(LabelRegionType);
            this.lblLoading.Size = new System.Drawing.Size(42, 13);
            this.lblLoading.TabIndex = 56;
            this.lblLoading.Text = ".....";
            // 
            // lblMsg
            // 
            this.lblMsg.AutoSize = true;
            this.lblMsg.BackColor = System.Drawing.Color.Transparent;
            this.lblMsg.Font = new System.Drawing.Font("宋体", 9.75F);
            this.lblMsg.ForeColor = System.Drawing.Color.Red;
            this.lblMsg.Location = new System.Drawing.Point(119, 19);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.RegionType = default(LabelRegionType);
            this.lblMsg.Size = new System.Drawing.Size(49, 13);
            this.lblMsg.TabIndex = 0;
            this.lblMsg.Text = "lblMsg";
            // 
            // timer1
            // 
            this.timer1.Interval = 400;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // lblText
            // 
            this.lblText.BackColor = System.Drawing.Color.Transparent;
            this.lblText.Font = new System.Drawing.Font("宋体", 9.75F);
            this.lblText.ForeColor = System.Drawing.Color.Red;
            this.lblText.Location = new System.Drawing.Point(12, 9);
            this.lblText.Name = "lblText";
            this.lblText.RegionType = default(LabelRegionType);
            this.lblText.Size = new System.Drawing.Size(284, 36);
            this.lblText.TabIndex = 0;
            this.lblText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PopRemindMsg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(300, 52);
            this.Controls.Add(this.gradientPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PopRemindMsg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PopRemindMsg";
            this.Load += new System.EventHandler(this.PopRemindMsg_Load);
            this.gradientPanel1.ResumeLayout(false);
            this.gradientPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
