namespace DALLALIN.RMS.WinControls.BM
{
    partial class RptSetMsg
    {
        private System.ComponentModel.IContainer components = null;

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
            System.Windows.Forms.DataGridViewCellStyle headerStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle rowsStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle columnNameStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgMain = new System.Windows.Forms.DataGridView();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IsDisplay = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.IsPrintf = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.chkDisplayAll = new BMCheckBox();
            this.chkPrintfAll = new BMCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.dgMain)).BeginInit();
            this.SuspendLayout();
            // 
            // dgMain
            // 
            this.dgMain.AllowUserToAddRows = false;
            this.dgMain.AllowUserToResizeRows = false;
            this.dgMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgMain.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgMain.BackgroundColor = System.Drawing.Color.White;
            headerStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = System.Drawing.Color.FromArgb(233, 233, 233);
            headerStyle.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            headerStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            headerStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            headerStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            headerStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgMain.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgMain.ColumnHeadersHeight = 25;
            this.dgMain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgMain.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnName,
            this.IsDisplay,
            this.IsPrintf});
            this.dgMain.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgMain.EnableHeadersVisualStyles = false;
            this.dgMain.Location = new System.Drawing.Point(0, 36);
            this.dgMain.MultiSelect = false;
            this.dgMain.Name = "dgMain";
            this.dgMain.RowHeadersVisible = false;
            rowsStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dgMain.RowsDefaultCellStyle = rowsStyle;
            this.dgMain.RowTemplate.Height = 26;
            this.dgMain.Size = new System.Drawing.Size(339, 486);
            this.dgMain.TabIndex = 101;
            this.dgMain.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgMain_CellContentClick);
            // 
            // ColumnName
            // 
            this.ColumnName.DataPropertyName = "ColumnName";
            columnNameStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColumnName.DefaultCellStyle = columnNameStyle;
            this.ColumnName.FillWeight = 140F;
            this.ColumnName.HeaderText = "名称";
            this.ColumnName.Name = "ColumnName";
            this.ColumnName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColumnName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // IsDisplay
            // 
            this.IsDisplay.DataPropertyName = "IsDisplay";
            this.IsDisplay.HeaderText = "   是否显示";
            this.IsDisplay.Name = "IsDisplay";
            this.IsDisplay.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // IsPrintf
            // 
            this.IsPrintf.DataPropertyName = "IsPrintf";
            this.IsPrintf.HeaderText = "   是否打印";
            this.IsPrintf.Name = "IsPrintf";
            this.IsPrintf.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "名称";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // chkDisplayAll
            // 
            this.chkDisplayAll.AutoSize = true;
            this.chkDisplayAll.BackColor = System.Drawing.Color.Transparent;
            this.chkDisplayAll.Font = new System.Drawing.Font("宋体", 9.75F);
            this.chkDisplayAll.Location = new System.Drawing.Point(159, 43);
            this.chkDisplayAll.Name = "chkDisplayAll";
            this.chkDisplayAll.Size = new System.Drawing.Size(15, 14);
            this.chkDisplayAll.TabIndex = 102;
            this.chkDisplayAll.UseVisualStyleBackColor = false;
            this.chkDisplayAll.CheckedChanged += new System.EventHandler(this.chkDisplayAll_CheckedChanged);
            // 
            // chkPrintfAll
            // 
            this.chkPrintfAll.AutoSize = true;
            this.chkPrintfAll.BackColor = System.Drawing.Color.Transparent;
            this.chkPrintfAll.Font = new System.Drawing.Font("宋体", 9.75F);
            this.chkPrintfAll.Location = new System.Drawing.Point(256, 43);
            this.chkPrintfAll.Name = "chkPrintfAll";
            this.chkPrintfAll.Size = new System.Drawing.Size(15, 14);
            this.chkPrintfAll.TabIndex = 103;
            this.chkPrintfAll.UseVisualStyleBackColor = false;
            this.chkPrintfAll.CheckedChanged += new System.EventHandler(this.chkPrintfAll_CheckedChanged);
            // 
            // RptSetMsg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(339, 565);
            this.Controls.Add(this.chkPrintfAll);
            this.Controls.Add(this.chkDisplayAll);
            this.Controls.Add(this.dgMain);
            this.Name = "RptSetMsg";
            this.Text = "设置";
            this.Controls.SetChildIndex(this.dgMain, 0);
            this.Controls.SetChildIndex(this.chkDisplayAll, 0);
            this.Controls.SetChildIndex(this.chkPrintfAll, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dgMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.DataGridView dgMain;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private BMCheckBox chkDisplayAll;
        private BMCheckBox chkPrintfAll;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsDisplay;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsPrintf;
    }
}
