using System.Drawing;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.BM
{
    partial class BaseMsg
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseMsg));
            this.lblFormText = new ExLabel(this.components);
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.panelTopLeft = new System.Windows.Forms.Panel();
            this.btnClose1 = new ExImageButton();
            this.btnMaximizeBox = new ExPictureBox(this.components);
            this.btnMinimizeBox = new ExPictureBox(this.components);
            this.btnClose = new ExImageButton();
            this.pnlBtn = new System.Windows.Forms.Panel();
            this.btnContinue = new BMButton();
            this.btnPrevRow = new BMButton();
            this.btnNextRow = new BMButton();
            this.btnSubmit = new BMButton();
            this.btnCancelButton1 = new BMButton();
            this.pnlTitle.SuspendLayout();
            this.panelTopLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnMaximizeBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMinimizeBox)).BeginInit();
            this.pnlBtn.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblFormText
            // 
            this.lblFormText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFormText.BackColor = System.Drawing.Color.Transparent;
            this.lblFormText.Font = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.lblFormText.ForeColor = System.Drawing.Color.White;
            this.lblFormText.Location = new System.Drawing.Point(11, 5);
            this.lblFormText.Margin = new System.Windows.Forms.Padding(13, 0, 3, 0);
            this.lblFormText.Name = "lblFormText";
            this.lblFormText.RegionType = DALLALIN.RMS.Skins.ControlStyles.LabelRegionType.None;
            this.lblFormText.Size = new System.Drawing.Size(395, 24);
            this.lblFormText.TabIndex = 0;
            this.lblFormText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlTitle
            // 
            this.pnlTitle.BackColor = System.Drawing.Color.Transparent;
            this.pnlTitle.Controls.Add(this.panelTopLeft);
            this.pnlTitle.Controls.Add(this.btnClose);
            this.pnlTitle.Controls.Add(this.lblFormText);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new System.Drawing.Size(471, 35);
            this.pnlTitle.TabIndex = 54;
            // 
            // panelTopLeft
            // 
            this.panelTopLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panelTopLeft.BackColor = System.Drawing.Color.Transparent;
            this.panelTopLeft.Controls.Add(this.btnClose1);
            this.panelTopLeft.Controls.Add(this.btnMaximizeBox);
            this.panelTopLeft.Controls.Add(this.btnMinimizeBox);
            this.panelTopLeft.Location = new System.Drawing.Point(375, 3);
            this.panelTopLeft.Name = "panelTopLeft";
            this.panelTopLeft.Size = new System.Drawing.Size(92, 28);
            this.panelTopLeft.TabIndex = 0;
            // 
            // btnClose1
            // 
            this.btnClose1.AutoDownState = true;
            this.btnClose1.BackColor = System.Drawing.Color.Transparent;
            this.btnClose1.ClickBackgroundColor = System.Drawing.Color.Empty;
            this.btnClose1.ClickBackgroundImage = null;
            this.btnClose1.ClickForeColor = System.Drawing.SystemColors.ControlText;
            this.btnClose1.DisabledBackgroundImage = null;
            this.btnClose1.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnClose1.DownState = false;
            this.btnClose1.DownStateBorderColor = System.Drawing.Color.Empty;
            this.btnClose1.DownStateImage = null;
            this.btnClose1.EnabledDownState = false;
            this.btnClose1.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.btnClose1.HoverBackgroundImage = null;
            this.btnClose1.HoverForeColor = System.Drawing.SystemColors.ControlText;
            this.btnClose1.IsDrawBorderWhenDownState = false;
            this.btnClose1.Location = new System.Drawing.Point(64, 1);
            this.btnClose1.Name = "btnClose1";
            this.btnClose1.Num = 0;
            this.btnClose1.PressEffect = 1;
            this.btnClose1.Size = new System.Drawing.Size(26, 26);
            this.btnClose1.TabIndex = 6;
            this.btnClose1.TabStop = false;
            this.btnClose1.UseVisualStyleBackColor = false;
            this.btnClose1.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnMaximizeBox
            // 
            this.btnMaximizeBox.BackColor = System.Drawing.Color.Transparent;
            this.btnMaximizeBox.ExDisableBitmap = null;
            this.btnMaximizeBox.ExDownBitmap = ((System.Drawing.Image)(resources.GetObject("btnMaximizeBox.ExDownBitmap")));
            this.btnMaximizeBox.ExFont = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.btnMaximizeBox.ExFontColor = System.Drawing.Color.White;
            this.btnMaximizeBox.ExManualPoint = true;
            this.btnMaximizeBox.ExPaintChange = false;
            this.btnMaximizeBox.ExPoint = new System.Drawing.Point(0, 0);
            this.btnMaximizeBox.ExText = "";
            this.btnMaximizeBox.ExTextSet = null;
            this.btnMaximizeBox.ExUpBitmap = ((System.Drawing.Image)(resources.GetObject("btnMaximizeBox.ExUpBitmap")));
            this.btnMaximizeBox.KeepOverStatus = false;
            this.btnMaximizeBox.Location = new System.Drawing.Point(35, 1);
            this.btnMaximizeBox.Name = "btnMaximizeBox";
            this.btnMaximizeBox.Num = "0";
            this.btnMaximizeBox.NumColor = System.Drawing.Color.White;
            this.btnMaximizeBox.Size = new System.Drawing.Size(26, 26);
            this.btnMaximizeBox.TabIndex = 5;
            this.btnMaximizeBox.TabStop = false;
            // 
            // btnMinimizeBox
            // 
            this.btnMinimizeBox.BackColor = System.Drawing.Color.Transparent;
            this.btnMinimizeBox.ExDisableBitmap = null;
            this.btnMinimizeBox.ExDownBitmap = ((System.Drawing.Image)(resources.GetObject("btnMinimizeBox.ExDownBitmap")));
            this.btnMinimizeBox.ExFont = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.btnMinimizeBox.ExFontColor = System.Drawing.Color.White;
            this.btnMinimizeBox.ExManualPoint = true;
            this.btnMinimizeBox.ExPaintChange = false;
            this.btnMinimizeBox.ExPoint = new System.Drawing.Point(0, 0);
            this.btnMinimizeBox.ExText = "";
            this.btnMinimizeBox.ExTextSet = null;
            this.btnMinimizeBox.ExUpBitmap = ((System.Drawing.Image)(resources.GetObject("btnMinimizeBox.ExUpBitmap")));
            this.btnMinimizeBox.KeepOverStatus = false;
            this.btnMinimizeBox.Location = new System.Drawing.Point(4, 1);
            this.btnMinimizeBox.Name = "btnMinimizeBox";
            this.btnMinimizeBox.Num = "0";
            this.btnMinimizeBox.NumColor = System.Drawing.Color.White;
            this.btnMinimizeBox.Size = new System.Drawing.Size(26, 26);
            this.btnMinimizeBox.TabIndex = 4;
            this.btnMinimizeBox.TabStop = false;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.AutoDownState = true;
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.ClickBackgroundColor = System.Drawing.Color.Empty;
            this.btnClose.ClickBackgroundImage = null;
            this.btnClose.ClickForeColor = System.Drawing.SystemColors.ControlText;
            this.btnClose.DisabledBackgroundImage = null;
            this.btnClose.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnClose.DownState = false;
            this.btnClose.DownStateBorderColor = System.Drawing.Color.Empty;
            this.btnClose.DownStateImage = null;
            this.btnClose.EnabledDownState = false;
            this.btnClose.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.btnClose.HoverBackgroundImage = null;
            this.btnClose.HoverForeColor = System.Drawing.SystemColors.ControlText;
            this.btnClose.IsDrawBorderWhenDownState = false;
            this.btnClose.Location = new System.Drawing.Point(441, 5);
            this.btnClose.Name = "btnClose";
            this.btnClose.Num = 0;
            this.btnClose.PressEffect = 1;
            this.btnClose.Size = new System.Drawing.Size(26, 26);
            this.btnClose.TabIndex = 4;
            this.btnClose.TabStop = false;
            this.btnClose.UseVisualStyleBackColor = false;
            // 
            // pnlBtn
            // 
            this.pnlBtn.BackColor = System.Drawing.Color.Transparent;
            this.pnlBtn.Controls.Add(this.btnContinue);
            this.pnlBtn.Controls.Add(this.btnPrevRow);
            this.pnlBtn.Controls.Add(this.btnNextRow);
            this.pnlBtn.Controls.Add(this.btnSubmit);
            this.pnlBtn.Controls.Add(this.btnCancelButton1);
            this.pnlBtn.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBtn.Location = new System.Drawing.Point(0, 111);
            this.pnlBtn.Name = "pnlBtn";
            this.pnlBtn.Size = new System.Drawing.Size(471, 43);
            this.pnlBtn.TabIndex = 100;
            // 
            // btnContinue
            // 
            this.btnContinue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnContinue.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnContinue.Location = new System.Drawing.Point(208, 6);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new System.Drawing.Size(74, 26);
            this.btnContinue.TabIndex = 9994;
            this.btnContinue.Text = "继续(&G)";
            this.btnContinue.UseVisualStyleBackColor = true;
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // btnPrevRow
            // 
            this.btnPrevRow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrevRow.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnPrevRow.Location = new System.Drawing.Point(32, 6);
            this.btnPrevRow.Name = "btnPrevRow";
            this.btnPrevRow.Size = new System.Drawing.Size(82, 26);
            this.btnPrevRow.TabIndex = 9990;
            this.btnPrevRow.Text = "上一行(&U)";
            this.btnPrevRow.UseVisualStyleBackColor = true;
            this.btnPrevRow.Click += new System.EventHandler(this.btnPrevRow_Click);
            // 
            // btnNextRow
            // 
            this.btnNextRow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNextRow.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnNextRow.Location = new System.Drawing.Point(120, 6);
            this.btnNextRow.Name = "btnNextRow";
            this.btnNextRow.Size = new System.Drawing.Size(82, 26);
            this.btnNextRow.TabIndex = 9992;
            this.btnNextRow.Text = "下一行(&D)";
            this.btnNextRow.UseVisualStyleBackColor = true;
            this.btnNextRow.Click += new System.EventHandler(this.btnNextRow_Click);
            // 
            // btnSubmit
            // 
            this.btnSubmit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSubmit.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnSubmit.Location = new System.Drawing.Point(288, 6);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(74, 26);
            this.btnSubmit.TabIndex = 9996;
            this.btnSubmit.Text = "确定(&O)";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // btnCancelButton1
            // 
            this.btnCancelButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelButton1.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnCancelButton1.Location = new System.Drawing.Point(368, 6);
            this.btnCancelButton1.Name = "btnCancelButton1";
            this.btnCancelButton1.Size = new System.Drawing.Size(74, 26);
            this.btnCancelButton1.TabIndex = 9998;
            this.btnCancelButton1.Text = "取消(&C)";
            this.btnCancelButton1.UseVisualStyleBackColor = true;
            this.btnCancelButton1.Click += new System.EventHandler(this.btnCancelButton1_Click);
            // 
            // BaseMsg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(471, 154);
            this.Controls.Add(this.pnlBtn);
            this.Controls.Add(this.pnlTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "BaseMsg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BaseMsg";
            this.pnlTitle.ResumeLayout(false);
            this.panelTopLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnMaximizeBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMinimizeBox)).EndInit();
            this.pnlBtn.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ExLabel lblFormText;
        private System.Windows.Forms.Panel pnlTitle;
        private ExImageButton btnClose;
        private System.Windows.Forms.Panel pnlBtn;
        private System.Windows.Forms.Panel panelTopLeft;
        private ExImageButton btnClose1;
        private ExPictureBox btnMaximizeBox;
        private ExPictureBox btnMinimizeBox;
        private BMButton btnCancelButton1;
        private BMButton btnNextRow;
        private BMButton btnPrevRow;
        private BMButton btnContinue;
        private BMButton btnSubmit;
    }
}
