
namespace DALLALIN.RMS.WinControls.POS.Forms
{
    partial class InformationPOSMsg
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
            this.labInformation = new ExLabel(this.components);
            this.btnOK = new POSButton();
            this.pnlTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.Size = new System.Drawing.Size(458, 40);
            this.lblText.Text = "提醒";
            // 
            // pnlTitle
            // 
            this.pnlTitle.Size = new System.Drawing.Size(458, 40);
            // 
            // labInformation
            // 
            this.labInformation.BackColor = System.Drawing.Color.Transparent;
            this.labInformation.ExTexts = null;
            this.labInformation.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.labInformation.ForeColor = System.Drawing.Color.Black;
            this.labInformation.Location = new System.Drawing.Point(14, 43);
            this.labInformation.Name = "labInformation";
            this.labInformation.RegionType = DALLALIN.RMS.Skins.ControlStyles.LabelRegionType.Message;
            this.labInformation.Size = new System.Drawing.Size(431, 153);
            this.labInformation.TabIndex = 38;
            this.labInformation.Text = "1111111111111111111111111111111111111111111111111111";
            this.labInformation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Arc = 0;
            this.btnOK.AutoDownState = false;
            this.btnOK.AutoSizeNewline = false;
            this.btnOK.BackColor = System.Drawing.Color.FromArgb(0, 127, 116);
            this.btnOK.Border = new bool[] { true, true, true, true };
            this.btnOK.BorderColor = System.Drawing.Color.FromArgb(0, 127, 116);
            this.btnOK.ClickForeColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.btnOK.DisabledBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 127, 116), System.Drawing.Color.FromArgb(0, 127, 116) };
            this.btnOK.DisabledForeColor = System.Drawing.Color.FromArgb(74, 147, 140);
            this.btnOK.DownState = false;
            this.btnOK.DownStateBorderColor = System.Drawing.Color.Empty;
            this.btnOK.DrawBorderWidth = 0F;
            this.btnOK.EnabledDownState = false;
            this.btnOK.EnabledLineDraw = false;
            this.btnOK.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.btnOK.ForeColor = System.Drawing.Color.FromArgb(249, 251, 251);
            this.btnOK.HoverForeColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.btnOK.IsDrawBorderWhenDownState = false;
            this.btnOK.Location = new System.Drawing.Point(180, 203);
            this.btnOK.MyBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 127, 116), System.Drawing.Color.FromArgb(0, 127, 116) };
            this.btnOK.MyClickBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 103, 94), System.Drawing.Color.FromArgb(0, 103, 94) };
            this.btnOK.MyHoverBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 103, 94), System.Drawing.Color.FromArgb(0, 103, 94) };
            this.btnOK.Name = "btnOK";
            this.btnOK.PressEffect = 1;
            this.btnOK.RegionType = DALLALIN.RMS.Skins.ControlStyles.ButtonRegionType.OK;
            this.btnOK.Size = new System.Drawing.Size(99, 37);
            this.btnOK.TabIndex = 136;
            this.btnOK.Text = "确定";
            this.btnOK.TextStartPoint = new System.Drawing.Point(0, 0);
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.butOK_Click);
            // 
            // InformationPOSMsg
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(458, 266);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.labInformation);
            this.Name = "InformationPOSMsg";
            this.ShowIcon = false;
            this.Text = "提醒";
            this.Load += new System.EventHandler(this.InformationMsg_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.InformationMsg_KeyDown);
            this.Controls.SetChildIndex(this.pnlTitle, 0);
            this.Controls.SetChildIndex(this.labInformation, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.pnlTitle.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ExLabel labInformation;
        private POSButton btnOK;
    }
}
