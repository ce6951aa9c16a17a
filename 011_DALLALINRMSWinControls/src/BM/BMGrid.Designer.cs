namespace DALLALIN.RMS.WinControls.BM
{
#pragma warning disable 1591, 1570
    partial class BMGrid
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DALLALIN.RMS.WinControls.BM.BMGrid));
            this.grid1 = new FlexCell.Grid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnLast = new DALLALIN.RMS.WinControls.ExPictureBox(this.components);
            this.btnNext = new DALLALIN.RMS.WinControls.ExPictureBox(this.components);
            this.btnPrev = new DALLALIN.RMS.WinControls.ExPictureBox(this.components);
            this.btnPrevFirst = new DALLALIN.RMS.WinControls.ExPictureBox(this.components);
            this.lblPageNum = new DALLALIN.RMS.WinControls.ExLabel(this.components);
            this.lblRecordCount = new DALLALIN.RMS.WinControls.ExLabel(this.components);
            this.panelNoData = new DALLALIN.RMS.WinControls.GradientPanel(this.components);
            this.bmLabel1 = new DALLALIN.RMS.WinControls.BM.BMLabel();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnLast)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnNext)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPrev)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPrevFirst)).BeginInit();
            this.panelNoData.SuspendLayout();
            this.SuspendLayout();
            // 
            // grid1
            // 
            this.grid1.AllowUserResizing = FlexCell.ResizeEnum.Columns;
            this.grid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grid1.BackColorFixed = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this.grid1.BoldFixedCell = false;
            this.grid1.BorderStyle = FlexCell.BorderStyleEnum.FixedSingle;
            this.grid1.CheckedImage = ((System.Drawing.Bitmap)(resources.GetObject("grid1.CheckedImage")));
            this.grid1.Cols = 2;
            this.grid1.DefaultFont = new System.Drawing.Font("宋体", 9F);
            this.grid1.DisplayErrorMessage = false;
            this.grid1.DisplayRowArrow = true;
            this.grid1.EnableTabKey = false;
            this.grid1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.grid1.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.grid1.Location = new System.Drawing.Point(0, 0);
            this.grid1.Margin = new System.Windows.Forms.Padding(0);
            this.grid1.MultiSelect = false;
            this.grid1.Name = "grid1";
            this.grid1.Rows = 2;
            this.grid1.SelectionMode = FlexCell.SelectionModeEnum.ByRow;
            this.grid1.Size = new System.Drawing.Size(580, 92);
            this.grid1.TabIndex = 60;
            this.grid1.UncheckedImage = ((System.Drawing.Bitmap)(resources.GetObject("grid1.UncheckedImage")));
            this.grid1.AfterReorderColumn += new FlexCell.Grid.AfterReorderColumnEventHandler(this.grid1_AfterReorderColumn);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.btnLast);
            this.panel1.Controls.Add(this.btnNext);
            this.panel1.Controls.Add(this.btnPrev);
            this.panel1.Controls.Add(this.btnPrevFirst);
            this.panel1.Controls.Add(this.lblPageNum);
            this.panel1.Controls.Add(this.lblRecordCount);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 95);
            this.panel1.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(580, 29);
            this.panel1.TabIndex = 12;
            // 
            // btnLast
            // 
            this.btnLast.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnLast.ExDisableBitmap = null;
            this.btnLast.ExDownBitmap = ((System.Drawing.Image)(resources.GetObject("btnLast.ExDownBitmap")));
            this.btnLast.ExFont = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.btnLast.ExFontColor = System.Drawing.Color.White;
            this.btnLast.ExManualPoint = true;
            this.btnLast.ExPaintChange = false;
            this.btnLast.ExPoint = new System.Drawing.Point(0, 0);
            this.btnLast.ExText = "";
            this.btnLast.ExTextSet = null;
            this.btnLast.ExUpBitmap = ((System.Drawing.Image)(resources.GetObject("btnLast.ExUpBitmap")));
            this.btnLast.KeepOverStatus = false;
            this.btnLast.Location = new System.Drawing.Point(560, 6);
            this.btnLast.Name = "btnLast";
            this.btnLast.Num = "0";
            this.btnLast.NumColor = System.Drawing.Color.White;
            this.btnLast.Size = new System.Drawing.Size(20, 20);
            this.btnLast.TabIndex = 14;
            this.btnLast.TabStop = false;
            this.btnLast.Click += new System.EventHandler(this.BMDataGridViewButtonClick);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnNext.ExDisableBitmap = null;
            this.btnNext.ExDownBitmap = ((System.Drawing.Image)(resources.GetObject("btnNext.ExDownBitmap")));
            this.btnNext.ExFont = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.btnNext.ExFontColor = System.Drawing.Color.White;
            this.btnNext.ExManualPoint = true;
            this.btnNext.ExPaintChange = false;
            this.btnNext.ExPoint = new System.Drawing.Point(0, 0);
            this.btnNext.ExText = "";
            this.btnNext.ExTextSet = null;
            this.btnNext.ExUpBitmap = ((System.Drawing.Image)(resources.GetObject("btnNext.ExUpBitmap")));
            this.btnNext.KeepOverStatus = false;
            this.btnNext.Location = new System.Drawing.Point(534, 6);
            this.btnNext.Name = "btnNext";
            this.btnNext.Num = "0";
            this.btnNext.NumColor = System.Drawing.Color.White;
            this.btnNext.Size = new System.Drawing.Size(20, 20);
            this.btnNext.TabIndex = 13;
            this.btnNext.TabStop = false;
            this.btnNext.Click += new System.EventHandler(this.BMDataGridViewButtonClick);
            // 
            // btnPrev
            // 
            this.btnPrev.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnPrev.ExDisableBitmap = null;
            this.btnPrev.ExDownBitmap = ((System.Drawing.Image)(resources.GetObject("btnPrev.ExDownBitmap")));
            this.btnPrev.ExFont = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.btnPrev.ExFontColor = System.Drawing.Color.White;
            this.btnPrev.ExManualPoint = true;
            this.btnPrev.ExPaintChange = false;
            this.btnPrev.ExPoint = new System.Drawing.Point(0, 0);
            this.btnPrev.ExText = "";
            this.btnPrev.ExTextSet = null;
            this.btnPrev.ExUpBitmap = ((System.Drawing.Image)(resources.GetObject("btnPrev.ExUpBitmap")));
            this.btnPrev.KeepOverStatus = false;
            this.btnPrev.Location = new System.Drawing.Point(431, 6);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Num = "0";
            this.btnPrev.NumColor = System.Drawing.Color.White;
            this.btnPrev.Size = new System.Drawing.Size(20, 20);
            this.btnPrev.TabIndex = 12;
            this.btnPrev.TabStop = false;
            this.btnPrev.Click += new System.EventHandler(this.BMDataGridViewButtonClick);
            // 
            // btnPrevFirst
            // 
            this.btnPrevFirst.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnPrevFirst.ExDisableBitmap = null;
            this.btnPrevFirst.ExDownBitmap = ((System.Drawing.Image)(resources.GetObject("btnPrevFirst.ExDownBitmap")));
            this.btnPrevFirst.ExFont = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.btnPrevFirst.ExFontColor = System.Drawing.Color.White;
            this.btnPrevFirst.ExManualPoint = true;
            this.btnPrevFirst.ExPaintChange = false;
            this.btnPrevFirst.ExPoint = new System.Drawing.Point(0, 0);
            this.btnPrevFirst.ExText = "";
            this.btnPrevFirst.ExTextSet = null;
            this.btnPrevFirst.ExUpBitmap = ((System.Drawing.Image)(resources.GetObject("btnPrevFirst.ExUpBitmap")));
            this.btnPrevFirst.KeepOverStatus = false;
            this.btnPrevFirst.Location = new System.Drawing.Point(405, 6);
            this.btnPrevFirst.Name = "btnPrevFirst";
            this.btnPrevFirst.Num = "0";
            this.btnPrevFirst.NumColor = System.Drawing.Color.White;
            this.btnPrevFirst.Size = new System.Drawing.Size(20, 20);
            this.btnPrevFirst.TabIndex = 11;
            this.btnPrevFirst.TabStop = false;
            this.btnPrevFirst.Click += new System.EventHandler(this.BMDataGridViewButtonClick);
            // 
            // lblPageNum
            // 
            this.lblPageNum.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblPageNum.BackColor = System.Drawing.Color.Transparent;
            this.lblPageNum.Font = new System.Drawing.Font("宋体", 9.75F);
            this.lblPageNum.Location = new System.Drawing.Point(455, 7);
            this.lblPageNum.Name = "lblPageNum";
            this.lblPageNum.RegionType = DALLALIN.RMS.Skins.ControlStyles.LabelRegionType.WordAndSpace;
            this.lblPageNum.Size = new System.Drawing.Size(72, 19);
            this.lblPageNum.TabIndex = 9;
            this.lblPageNum.Text = "1/1";
            this.lblPageNum.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblRecordCount
            // 
            this.lblRecordCount.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblRecordCount.AutoSize = true;
            this.lblRecordCount.Font = new System.Drawing.Font("宋体", 9.75F);
            this.lblRecordCount.Location = new System.Drawing.Point(6, 10);
            this.lblRecordCount.Margin = new System.Windows.Forms.Padding(0);
            this.lblRecordCount.Name = "lblRecordCount";
            this.lblRecordCount.RegionType = DALLALIN.RMS.Skins.ControlStyles.LabelRegionType.WordAndSpace;
            this.lblRecordCount.Size = new System.Drawing.Size(14, 13);
            this.lblRecordCount.TabIndex = 10;
            this.lblRecordCount.Text = "-";
            // 
            // panelNoData
            // 
            this.panelNoData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelNoData.BackColor = System.Drawing.Color.White;
            this.panelNoData.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(160)))), ((int)(((byte)(160)))), ((int)(((byte)(160)))));
            this.panelNoData.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.panelNoData.BottomBorder = true;
            this.panelNoData.Controls.Add(this.bmLabel1);
            this.panelNoData.EndColor = System.Drawing.Color.Transparent;
            this.panelNoData.LeftBorder = true;
            this.panelNoData.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelNoData.Location = new System.Drawing.Point(0, 23);
            this.panelNoData.Name = "panelNoData";
            this.panelNoData.RightBorder = true;
            this.panelNoData.Size = new System.Drawing.Size(580, 28);
            this.panelNoData.StartColor = System.Drawing.Color.Transparent;
            this.panelNoData.TabIndex = 62;
            this.panelNoData.TopBorder = true;
            this.panelNoData.Visible = false;
            // 
            // bmLabel1
            // 
            this.bmLabel1.BackColor = System.Drawing.Color.Transparent;
            this.bmLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bmLabel1.Font = new System.Drawing.Font("宋体", 9.75F);
            this.bmLabel1.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            this.bmLabel1.Location = new System.Drawing.Point(0, 0);
            this.bmLabel1.Name = "bmLabel1";
            this.bmLabel1.RegionType = DALLALIN.RMS.Skins.ControlStyles.LabelRegionType.WordAndSpace;
            this.bmLabel1.Size = new System.Drawing.Size(580, 28);
            this.bmLabel1.TabIndex = 61;
            this.bmLabel1.Text = "暂无数据";
            this.bmLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // BMGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panelNoData);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.grid1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "BMGrid";
            this.Size = new System.Drawing.Size(580, 124);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnLast)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnNext)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPrev)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPrevFirst)).EndInit();
            this.panelNoData.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private ExPictureBox btnLast;
        private ExPictureBox btnNext;
        private ExPictureBox btnPrev;
        private ExPictureBox btnPrevFirst;
        private ExLabel lblPageNum;
        private ExLabel lblRecordCount;
        public FlexCell.Grid grid1;
        private BMLabel bmLabel1;
        private GradientPanel panelNoData;
    }
#pragma warning restore 1591, 1570
}
