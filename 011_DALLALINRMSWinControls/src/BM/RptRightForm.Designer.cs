namespace DALLALIN.RMS.WinControls.BM
{
    partial class RptRightForm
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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pTip = new System.Windows.Forms.Panel();
            this.pbExport = new System.Windows.Forms.ProgressBar();
            this.lCurrent = new ExLabel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnPrint = new DALLALIN.RMS.WinControls.BM.BMButton();
            this.btnExport = new DALLALIN.RMS.WinControls.BM.BMButton();
            this.btnFiltrate = new DALLALIN.RMS.WinControls.BM.BMButton();
            this.btnSet = new DALLALIN.RMS.WinControls.BM.BMButton();
            this.pTip.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pTip
            // 
            this.pTip.Controls.Add(this.pbExport);
            this.pTip.Controls.Add(this.lCurrent);
            this.pTip.Location = new System.Drawing.Point(214, 221);
            this.pTip.Name = "pTip";
            this.pTip.Size = new System.Drawing.Size(371, 109);
            this.pTip.TabIndex = 23;
            this.pTip.Visible = false;
            // 
            // pbExport
            // 
            this.pbExport.Location = new System.Drawing.Point(34, 60);
            this.pbExport.Name = "pbExport";
            this.pbExport.Size = new System.Drawing.Size(316, 23);
            this.pbExport.TabIndex = 1;
            // 
            // lCurrent
            // 
            this.lCurrent.AutoSize = true;
            this.lCurrent.Location = new System.Drawing.Point(43, 29);
            this.lCurrent.Name = "lCurrent";
            this.lCurrent.Size = new System.Drawing.Size(41, 12);
            this.lCurrent.TabIndex = 0;
            this.lCurrent.Text = "label1";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnPrint);
            this.flowLayoutPanel1.Controls.Add(this.btnExport);
            this.flowLayoutPanel1.Controls.Add(this.btnFiltrate);
            this.flowLayoutPanel1.Controls.Add(this.btnSet);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(464, 8);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(336, 32);
            this.flowLayoutPanel1.TabIndex = 24;
            // 
            // btnPrint
            // 
            this.btnPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrint.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnPrint.Location = new System.Drawing.Point(259, 3);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(74, 26);
            this.btnPrint.TabIndex = 25;
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExport.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnExport.Location = new System.Drawing.Point(179, 3);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(74, 26);
            this.btnExport.TabIndex = 26;
            this.btnExport.Text = "导出(&E)";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnFiltrate
            // 
            this.btnFiltrate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFiltrate.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnFiltrate.Location = new System.Drawing.Point(99, 3);
            this.btnFiltrate.Name = "btnFiltrate";
            this.btnFiltrate.Size = new System.Drawing.Size(74, 26);
            this.btnFiltrate.TabIndex = 23;
            this.btnFiltrate.Text = "过滤(&F)";
            this.btnFiltrate.UseVisualStyleBackColor = true;
            this.btnFiltrate.Click += new System.EventHandler(this.btnFiltrate_Click);
            // 
            // btnSet
            // 
            this.btnSet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSet.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnSet.Location = new System.Drawing.Point(19, 3);
            this.btnSet.Name = "btnSet";
            this.btnSet.Size = new System.Drawing.Size(74, 26);
            this.btnSet.TabIndex = 24;
            this.btnSet.Text = "设置(&S)";
            this.btnSet.UseVisualStyleBackColor = true;
            this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // RptRightForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.pTip);
            this.Name = "RptRightForm";
            this.Size = new System.Drawing.Size(818, 598);
            this.Controls.SetChildIndex(this.pTip, 0);
            this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
            this.pTip.ResumeLayout(false);
            this.pTip.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel pTip;
        private System.Windows.Forms.ProgressBar pbExport;
        private ExLabel lCurrent;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    }
}
