
namespace DALLALIN.RMS.WinControls.POS.Forms
{
    partial class BaseSelectPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblText = new ExLabel(this.components);
            this.pnlTitle = new ExPanel();
            this.btnPgNext = new POSButton();
            this.btnPgPrev = new POSButton();
            this.btnClose = new POSButton();
            this.pnlTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblText.BackColor = System.Drawing.Color.Transparent;
            this.lblText.Font = new System.Drawing.Font("微软雅黑", 13.25F, System.Drawing.FontStyle.Bold);
            this.lblText.ForeColor = System.Drawing.Color.White;
            this.lblText.Location = new System.Drawing.Point(7, 7);
            this.lblText.Margin = new System.Windows.Forms.Padding(13, 0, 3, 0);
            this.lblText.Name = "lblText";
            this.lblText.RegionType = DALLALIN.RMS.Skins.ControlStyles.LabelRegionType.None;
            this.lblText.Size = new System.Drawing.Size(386, 24);
            this.lblText.TabIndex = 0;
            this.lblText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlTitle
            // 
            this.pnlTitle.BackColor = System.Drawing.Color.FromArgb(0, 127, 116);
            this.pnlTitle.BorderColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.pnlTitle.Controls.Add(this.lblText);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.RegionType = DALLALIN.RMS.Skins.ControlStyles.RegionType.Title;
            this.pnlTitle.Size = new System.Drawing.Size(442, 40);
            this.pnlTitle.TabIndex = 54;
            this.pnlTitle.Visible = false;
            // 
            // btnPgNext
            // 
            this.btnPgNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPgNext.Arc = 0;
            this.btnPgNext.AutoDownState = false;
            this.btnPgNext.AutoSizeNewline = false;
            this.btnPgNext.BackColor = System.Drawing.Color.FromArgb(167, 133, 88);
            this.btnPgNext.Border = new bool[] { true, true, true, true };
            this.btnPgNext.BorderColor = System.Drawing.Color.FromArgb(167, 133, 88);
            this.btnPgNext.ClickForeColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.btnPgNext.DisabledBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(167, 133, 88), System.Drawing.Color.FromArgb(167, 133, 88) };
            this.btnPgNext.DisabledForeColor = System.Drawing.Color.FromArgb(204, 157, 91);
            this.btnPgNext.DownState = false;
            this.btnPgNext.DownStateBorderColor = System.Drawing.Color.Empty;
            this.btnPgNext.EnabledDownState = false;
            this.btnPgNext.EnabledLineDraw = false;
            this.btnPgNext.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.btnPgNext.ForeColor = System.Drawing.Color.FromArgb(249, 251, 251);
            this.btnPgNext.HoverForeColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.btnPgNext.IsDrawBorderWhenDownState = false;
            this.btnPgNext.Location = new System.Drawing.Point(108, 257);
            this.btnPgNext.MyBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(167, 133, 88), System.Drawing.Color.FromArgb(167, 133, 88) };
            this.btnPgNext.MyClickBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(134, 107, 70), System.Drawing.Color.FromArgb(134, 107, 70) };
            this.btnPgNext.MyHoverBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(134, 107, 70), System.Drawing.Color.FromArgb(134, 107, 70) };
            this.btnPgNext.Name = "btnPgNext";
            this.btnPgNext.PressEffect = 1;
            this.btnPgNext.RegionType = DALLALIN.RMS.Skins.ControlStyles.ButtonRegionType.Page;
            this.btnPgNext.Size = new System.Drawing.Size(90, 35);
            this.btnPgNext.TabIndex = 2;
            this.btnPgNext.Text = "下一页";
            this.btnPgNext.TextStartPoint = new System.Drawing.Point(0, 0);
            this.btnPgNext.UseVisualStyleBackColor = false;
            this.btnPgNext.Click += new System.EventHandler(this.btnPgNext_Click);
            // 
            // btnPgPrev
            // 
            this.btnPgPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPgPrev.Arc = 0;
            this.btnPgPrev.AutoDownState = false;
            this.btnPgPrev.AutoSizeNewline = false;
            this.btnPgPrev.BackColor = System.Drawing.Color.FromArgb(167, 133, 88);
            this.btnPgPrev.Border = new bool[] { true, true, true, true };
            this.btnPgPrev.BorderColor = System.Drawing.Color.FromArgb(167, 133, 88);
            this.btnPgPrev.ClickForeColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.btnPgPrev.DisabledBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(167, 133, 88), System.Drawing.Color.FromArgb(167, 133, 88) };
            this.btnPgPrev.DisabledForeColor = System.Drawing.Color.FromArgb(204, 157, 91);
            this.btnPgPrev.DownState = false;
            this.btnPgPrev.DownStateBorderColor = System.Drawing.Color.Empty;
            this.btnPgPrev.EnabledDownState = false;
            this.btnPgPrev.EnabledLineDraw = false;
            this.btnPgPrev.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.btnPgPrev.ForeColor = System.Drawing.Color.FromArgb(249, 251, 251);
            this.btnPgPrev.HoverForeColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.btnPgPrev.IsDrawBorderWhenDownState = false;
            this.btnPgPrev.Location = new System.Drawing.Point(12, 257);
            this.btnPgPrev.MyBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(167, 133, 88), System.Drawing.Color.FromArgb(167, 133, 88) };
            this.btnPgPrev.MyClickBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(134, 107, 70), System.Drawing.Color.FromArgb(134, 107, 70) };
            this.btnPgPrev.MyHoverBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(134, 107, 70), System.Drawing.Color.FromArgb(134, 107, 70) };
            this.btnPgPrev.Name = "btnPgPrev";
            this.btnPgPrev.PressEffect = 1;
            this.btnPgPrev.RegionType = DALLALIN.RMS.Skins.ControlStyles.ButtonRegionType.Page;
            this.btnPgPrev.Size = new System.Drawing.Size(90, 35);
            this.btnPgPrev.TabIndex = 2;
            this.btnPgPrev.Text = "上一页";
            this.btnPgPrev.TextStartPoint = new System.Drawing.Point(0, 0);
            this.btnPgPrev.UseVisualStyleBackColor = false;
            this.btnPgPrev.Click += new System.EventHandler(this.btnPgPrev_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Arc = 0;
            this.btnClose.AutoDownState = false;
            this.btnClose.AutoSizeNewline = false;
            this.btnClose.BackColor = System.Drawing.Color.FromArgb(167, 133, 88);
            this.btnClose.Border = new bool[] { true, true, true, true };
            this.btnClose.BorderColor = System.Drawing.Color.FromArgb(167, 133, 88);
            this.btnClose.ClickForeColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.btnClose.DisabledBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(167, 133, 88), System.Drawing.Color.FromArgb(167, 133, 88) };
            this.btnClose.DisabledForeColor = System.Drawing.Color.FromArgb(204, 157, 91);
            this.btnClose.DownState = false;
            this.btnClose.DownStateBorderColor = System.Drawing.Color.Empty;
            this.btnClose.EnabledDownState = false;
            this.btnClose.EnabledLineDraw = false;
            this.btnClose.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.btnClose.ForeColor = System.Drawing.Color.FromArgb(249, 251, 251);
            this.btnClose.HoverForeColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.btnClose.IsDrawBorderWhenDownState = false;
            this.btnClose.Location = new System.Drawing.Point(340, 257);
            this.btnClose.MyBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(167, 133, 88), System.Drawing.Color.FromArgb(167, 133, 88) };
            this.btnClose.MyClickBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(134, 107, 70), System.Drawing.Color.FromArgb(134, 107, 70) };
            this.btnClose.MyHoverBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(134, 107, 70), System.Drawing.Color.FromArgb(134, 107, 70) };
            this.btnClose.Name = "btnClose";
            this.btnClose.PressEffect = 1;
            this.btnClose.RegionType = DALLALIN.RMS.Skins.ControlStyles.ButtonRegionType.Page;
            this.btnClose.Size = new System.Drawing.Size(90, 35);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "关闭";
            this.btnClose.TextStartPoint = new System.Drawing.Point(0, 0);
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // BaseSelectPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(442, 302);
            this.ControlBox = false;
            this.Controls.Add(this.btnPgNext);
            this.Controls.Add(this.btnPgPrev);
            this.Controls.Add(this.pnlTitle);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BaseSelectPanel";
            this.Text = "";
            this.pnlTitle.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ExLabel lblText;
        private ExPanel pnlTitle;
        private POSButton btnClose;
        private POSButton btnPgNext;
        private POSButton btnPgPrev;
    }
}
