namespace DALLALIN.RMS.WinControls.BM
{
    partial class QuickQueryRequestMsg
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

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bmGrid1 = new BMGrid();
            this.panelNoData = new GradientPanel(this.components);
            this.bmLabel1 = new BMLabel();
            this.txtQueryKey = new BMTextBox(this.components);
            this.bmGrid1.SuspendLayout();
            this.SuspendLayout();
            // 
            // bmGrid1
            // 
            this.bmGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bmGrid1.BackColor = System.Drawing.Color.Transparent;
            this.bmGrid1.BeginRowNum = 1;
            this.bmGrid1.CheckedRowIndexs = new int[0];
            this.bmGrid1.Controls.Add(this.panelNoData);
            this.bmGrid1.CurrentPageIndex = 1;
            this.bmGrid1.DataSourceBindFlag = null;
            this.bmGrid1.DisplaySubtotalColName = "";
            this.bmGrid1.DisplaySubtotalString = "合计";
            this.bmGrid1.HasInputError = false;
            this.bmGrid1.IgnoreFunData = false;
            this.bmGrid1.IsActiveCellUseSectionBgColor = false;
            this.bmGrid1.IsAddEndEmptyColumn = true;
            this.bmGrid1.IsAddRowWhenEditEndRow = true;
            this.bmGrid1.IsAllowSort = false;
            this.bmGrid1.IsReadOnly = true;
            this.bmGrid1.IsShowCheckBox = false;
            this.bmGrid1.IsShowCheckBoxHeader = false;
            this.bmGrid1.IsShowPagingBar = false;
            this.bmGrid1.IsShowRowNum = true;
            this.bmGrid1.Location = new System.Drawing.Point(7, 70);
            this.bmGrid1.Margin = new System.Windows.Forms.Padding(0);
            this.bmGrid1.MergeGroupColumn = "";
            this.bmGrid1.MultiSelect = true;
            this.bmGrid1.Name = "bmGrid1";
            this.bmGrid1.PageSize = 20;
            this.bmGrid1.RowHeight = 26;
            this.bmGrid1.SectionMode = DgvSectionMode.FullRowSelect;
            this.bmGrid1.Size = new System.Drawing.Size(613, 388);
            this.bmGrid1.TabIndex = 103;
            this.bmGrid1.TotalRecords = 0;
            // 
            // panelNoData
            // 
            this.panelNoData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelNoData.BackColor = System.Drawing.Color.White;
            this.panelNoData.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(160)))), ((int)(((byte)(160)))), ((int)(((byte)(160)))));
            this.panelNoData.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.panelNoData.BottomBorder = true;
            this.panelNoData.EndColor = System.Drawing.Color.Transparent;
            this.panelNoData.LeftBorder = true;
            this.panelNoData.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelNoData.Location = new System.Drawing.Point(0, 23);
            this.panelNoData.Name = "panelNoData";
            this.panelNoData.RightBorder = true;
            this.panelNoData.Size = new System.Drawing.Size(813, 28);
            this.panelNoData.StartColor = System.Drawing.Color.Transparent;
            this.panelNoData.TabIndex = 62;
            this.panelNoData.TopBorder = true;
            this.panelNoData.Visible = false;
            // 
            // bmLabel1
            // 
            this.bmLabel1.AutoSize = true;
            this.bmLabel1.BackColor = System.Drawing.Color.Transparent;
            this.bmLabel1.Font = new System.Drawing.Font("宋体", 9.75F);
            this.bmLabel1.Location = new System.Drawing.Point(11, 48);
            this.bmLabel1.Name = "bmLabel1";
            this.bmLabel1.RegionType = default(DALLALIN.RMS.Skins.ControlStyles.LabelRegionType);
            this.bmLabel1.Size = new System.Drawing.Size(40, 13);
            this.bmLabel1.TabIndex = 104;
            this.bmLabel1.Text = "做法:";
            // 
            // txtQueryKey
            // 
            this.txtQueryKey.ExAutoFillText = true;
            this.txtQueryKey.ExDefaultMessage = "";
            this.txtQueryKey.ExHideVirtualKey = true;
            this.txtQueryKey.ExPattern = "^.*$";
            this.txtQueryKey.Font = new System.Drawing.Font("宋体", 9.75F);
            this.txtQueryKey.ForeColor = System.Drawing.Color.Black;
            this.txtQueryKey.Location = new System.Drawing.Point(52, 44);
            this.txtQueryKey.MaxValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.txtQueryKey.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.txtQueryKey.Name = "txtQueryKey";
            this.txtQueryKey.RegionType = default(DALLALIN.RMS.Skins.ControlStyles.BodyOrDialogRegionType);
            this.txtQueryKey.Size = new System.Drawing.Size(269, 22);
            this.txtQueryKey.TabIndex = 105;
            this.txtQueryKey.Text = "编号/名称/助记码";
            this.txtQueryKey.TextChanged += new System.EventHandler(this.txtQueryKey_TextChanged);
            this.txtQueryKey.Enter += new System.EventHandler(this.txtQueryKey_Enter);
            this.txtQueryKey.Leave += new System.EventHandler(this.txtQueryKey_Leave);
            // 
            // QuickQueryRequestMsg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(626, 504);
            this.Controls.Add(this.bmGrid1);
            this.Controls.Add(this.bmLabel1);
            this.Controls.Add(this.txtQueryKey);
            this.Name = "QuickQueryRequestMsg";
            this.Text = "做法查询";
            this.Load += new System.EventHandler(this.QuickQueryDishMsg_Load);
            this.Controls.SetChildIndex(this.txtQueryKey, 0);
            this.Controls.SetChildIndex(this.bmLabel1, 0);
            this.Controls.SetChildIndex(this.bmGrid1, 0);
            this.bmGrid1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private BMGrid bmGrid1;
        private GradientPanel panelNoData;
        private BMLabel bmLabel1;
        private BMTextBox txtQueryKey;
    }
}
