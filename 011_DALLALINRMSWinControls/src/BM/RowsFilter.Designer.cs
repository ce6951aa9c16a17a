namespace DALLALIN.RMS.WinControls.BM
{
    partial class RowsFilter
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
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.bmLabel1 = new DALLALIN.RMS.WinControls.BM.BMLabel();
            this.bmLabel2 = new DALLALIN.RMS.WinControls.BM.BMLabel();
            this.ListBox = new DALLALIN.RMS.WinControls.BM.BMListBox();
            this.dgvMain = new System.Windows.Forms.DataGridView();
            this.btnAdd = new DALLALIN.RMS.WinControls.BM.BMButton();
            this.btnRemove = new DALLALIN.RMS.WinControls.BM.BMButton();
            this.btnAddAll = new DALLALIN.RMS.WinControls.BM.BMButton();
            this.btnRemoveAll = new DALLALIN.RMS.WinControls.BM.BMButton();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Operators = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Range = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Dialog = new System.Windows.Forms.DataGridViewButtonColumn();
            this.Condition = new System.Windows.Forms.DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMain)).BeginInit();
            this.SuspendLayout();
            // 
            // bmLabel1
            // 
            this.bmLabel1.AutoSize = true;
            this.bmLabel1.BackColor = System.Drawing.Color.Transparent;
            this.bmLabel1.Font = new System.Drawing.Font("宋体", 9.75F);
            this.bmLabel1.Location = new System.Drawing.Point(16, 56);
            this.bmLabel1.Name = "bmLabel1";
            this.bmLabel1.Size = new System.Drawing.Size(85, 13);
            this.bmLabel1.TabIndex = 101;
            this.bmLabel1.Text = "可供选择的列";
            // 
            // bmLabel2
            // 
            this.bmLabel2.AutoSize = true;
            this.bmLabel2.BackColor = System.Drawing.Color.Transparent;
            this.bmLabel2.Font = new System.Drawing.Font("宋体", 9.75F);
            this.bmLabel2.Location = new System.Drawing.Point(216, 56);
            this.bmLabel2.Name = "bmLabel2";
            this.bmLabel2.Size = new System.Drawing.Size(59, 13);
            this.bmLabel2.TabIndex = 101;
            this.bmLabel2.Text = "组合条件";
            // 
            // ListBox
            // 
            this.ListBox.BackColor = System.Drawing.Color.White;
            this.ListBox.DisplayMember = "HeaderText";
            this.ListBox.Font = new System.Drawing.Font("宋体", 9.75F);
            this.ListBox.FormattingEnabled = true;
            this.ListBox.Location = new System.Drawing.Point(16, 80);
            this.ListBox.Name = "ListBox";
            this.ListBox.Size = new System.Drawing.Size(144, 407);
            this.ListBox.TabIndex = 102;
            this.ListBox.DoubleClick += new System.EventHandler(this.ListBox_DoubleClick);
            // 
            // dgvMain
            // 
            this.dgvMain.AllowUserToAddRows = false;
            this.dgvMain.AllowUserToDeleteRows = false;
            this.dgvMain.AllowUserToResizeRows = false;
            this.dgvMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvMain.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvMain.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvMain.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvMain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvMain.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnName,
            this.Operators,
            this.Range,
            this.Dialog,
            this.Condition});
            this.dgvMain.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvMain.EnableHeadersVisualStyles = false;
            this.dgvMain.Location = new System.Drawing.Point(216, 80);
            this.dgvMain.Name = "dgvMain";
            this.dgvMain.RowHeadersVisible = false;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dgvMain.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvMain.RowTemplate.Height = 23;
            this.dgvMain.Size = new System.Drawing.Size(480, 408);
            this.dgvMain.TabIndex = 103;
            this.dgvMain.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellContentClick);
            // 
            // btnAdd
            // 
            this.btnAdd.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnAdd.Location = new System.Drawing.Point(168, 136);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(40, 26);
            this.btnAdd.TabIndex = 104;
            this.btnAdd.Text = ">";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnRemove.Location = new System.Drawing.Point(168, 168);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(40, 26);
            this.btnRemove.TabIndex = 104;
            this.btnRemove.Text = "<";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAddAll
            // 
            this.btnAddAll.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnAddAll.Location = new System.Drawing.Point(168, 240);
            this.btnAddAll.Name = "btnAddAll";
            this.btnAddAll.Size = new System.Drawing.Size(40, 26);
            this.btnAddAll.TabIndex = 104;
            this.btnAddAll.Text = ">>";
            this.btnAddAll.UseVisualStyleBackColor = true;
            this.btnAddAll.Click += new System.EventHandler(this.btnAddAll_Click);
            // 
            // btnRemoveAll
            // 
            this.btnRemoveAll.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnRemoveAll.Location = new System.Drawing.Point(168, 272);
            this.btnRemoveAll.Name = "btnRemoveAll";
            this.btnRemoveAll.Size = new System.Drawing.Size(40, 26);
            this.btnRemoveAll.TabIndex = 104;
            this.btnRemoveAll.Text = "<<";
            this.btnRemoveAll.UseVisualStyleBackColor = true;
            this.btnRemoveAll.Click += new System.EventHandler(this.btnRemoveAll_Click);
            // 
            // ColumnName
            // 
            this.ColumnName.DataPropertyName = "ColumnName";
            this.ColumnName.HeaderText = "名称";
            this.ColumnName.Name = "ColumnName";
            this.ColumnName.ReadOnly = true;
            // 
            // Operators
            // 
            this.Operators.HeaderText = "操作";
            this.Operators.Items.AddRange(new object[] {
            "=",
            ">",
            "<",
            "<>",
            ">=",
            "<="});
            this.Operators.Name = "Operators";
            // 
            // Range
            // 
            this.Range.FillWeight = 160F;
            this.Range.HeaderText = "条件";
            this.Range.MaxInputLength = 500;
            this.Range.Name = "Range";
            // 
            // Dialog
            // 
            this.Dialog.FillWeight = 40F;
            this.Dialog.HeaderText = "";
            this.Dialog.Name = "Dialog";
            this.Dialog.Text = "…";
            // 
            // Condition
            // 
            this.Condition.FillWeight = 80F;
            this.Condition.HeaderText = "关系";
            this.Condition.Items.AddRange(new object[] {
            "并且",
            "或者"});
            this.Condition.Name = "Condition";
            // 
            // RowsFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(706, 545);
            this.Controls.Add(this.btnRemoveAll);
            this.Controls.Add(this.btnAddAll);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.dgvMain);
            this.Controls.Add(this.ListBox);
            this.Controls.Add(this.bmLabel2);
            this.Controls.Add(this.bmLabel1);
            this.Name = "RowsFilter";
            this.Text = "过滤";
            this.Controls.SetChildIndex(this.bmLabel1, 0);
            this.Controls.SetChildIndex(this.bmLabel2, 0);
            this.Controls.SetChildIndex(this.ListBox, 0);
            this.Controls.SetChildIndex(this.dgvMain, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.Controls.SetChildIndex(this.btnRemove, 0);
            this.Controls.SetChildIndex(this.btnAddAll, 0);
            this.Controls.SetChildIndex(this.btnRemoveAll, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private BMLabel bmLabel1;
        private BMLabel bmLabel2;
        private BMListBox ListBox;
        private System.Windows.Forms.DataGridView dgvMain;
        private BMButton btnAdd;
        private BMButton btnRemove;
        private BMButton btnRemoveAll;
        private BMButton btnAddAll;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName;
        private System.Windows.Forms.DataGridViewComboBoxColumn Operators;
        private System.Windows.Forms.DataGridViewTextBoxColumn Range;
        private System.Windows.Forms.DataGridViewButtonColumn Dialog;
        private System.Windows.Forms.DataGridViewComboBoxColumn Condition;
    }
}
