/*
 * Borderless base form for front-end message boxes. A 40-pixel teal title panel docked at the top
 * holds a bold white label, and setting the form's Text copies the text into that label.
 */
using System;
using System.Windows.Forms;
using DALLALIN.RMS.Skins.ControlStyles;

namespace DALLALIN.RMS.WinControls.POS.Forms
{
    /// <summary>
    /// 前台消息框基类：无边框窗体，顶部标题栏显示窗体文本
    /// </summary>
    public class BasePOSMsg : Form
    {
        protected ExPanel pnlTitle;
        protected ExLabel lblText;

        public BasePOSMsg()
        {
            this.lblText = new ExLabel();
            this.pnlTitle = new ExPanel();
            // Layout is suspended while the children are configured and resumed once at the end,
            // so docking is worked out a single time.
            this.pnlTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.BackColor = System.Drawing.Color.Transparent;
            this.lblText.Dock = DockStyle.Fill;
            this.lblText.Font = ControlStyle.CreateDefaultFont(13.25F, System.Drawing.FontStyle.Bold);
            this.lblText.ForeColor = System.Drawing.Color.White;
            this.lblText.Name = "lblText";
            this.lblText.Padding = new Padding(10, 0, 0, 0);
            this.lblText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlTitle
            // 
            this.pnlTitle.BackColor = System.Drawing.Color.FromArgb(0, 127, 116);
            this.pnlTitle.Controls.Add(this.lblText);
            this.pnlTitle.Dock = DockStyle.Top;
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.RegionType = RegionType.Title;
            // The panel is docked at the top, so only the height of 40 counts; the width follows
            // the form.
            this.pnlTitle.Size = new System.Drawing.Size(400, 40);
            // 
            // BasePOSMsg
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pnlTitle);
            this.FormBorderStyle = FormBorderStyle.None;
            // KeyPreview lets the form see key presses before its child controls do.
            this.KeyPreview = true;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.pnlTitle.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // The title bar shows the form text, since the form has no caption of its own.
            if (this.lblText != null)
            {
                // The null check covers text changes raised while the base Form is being built,
                // before this constructor has created the label.
                this.lblText.Text = this.Text;
            }
            base.OnTextChanged(e);
        }
    }
}
