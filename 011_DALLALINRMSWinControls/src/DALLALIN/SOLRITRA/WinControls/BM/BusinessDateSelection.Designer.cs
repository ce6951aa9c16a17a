using DALLALIN.RMS.WinControls.BM;

namespace DALLALIN.SOLRITRA.WinControls.BM
{
    partial class BusinessDateSelection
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

        private void InitializeComponent()
        {
            this.bmLabel7 = new BMLabel();
            this.dtpendDate = new BMDateTimePicker();
            this.dtpStartDate = new BMDateTimePicker();
            this.cmbDate = new BMComboBox();
            this.bmLabel2 = new BMLabel();
            this.bmLabel1 = new BMLabel();
            this.SuspendLayout();
            // 
            // bmLabel7
            // 
            this.bmLabel7.AutoSize = true;
            this.bmLabel7.BackColor = System.Drawing.Color.Transparent;
            this.bmLabel7.Font = new System.Drawing.Font("宋体", 9.75F);
            this.bmLabel7.Location = new System.Drawing.Point(376, 5);
            this.bmLabel7.Name = "bmLabel7";
            this.bmLabel7.Size = new System.Drawing.Size(20, 13);
            this.bmLabel7.TabIndex = 13;
            this.bmLabel7.Text = "至";
            // 
            // dtpendDate
            // 
            this.dtpendDate.CustomFormat = "yyyy-MM-dd";
            this.dtpendDate.Font = new System.Drawing.Font("宋体", 9.75F);
            this.dtpendDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpendDate.Location = new System.Drawing.Point(402, 0);
            this.dtpendDate.MaxDate = new System.DateTime(2099, 12, 31, 0, 0, 0, 0);
            this.dtpendDate.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtpendDate.Name = "dtpendDate";
            this.dtpendDate.ShowEmptyValue = false;
            this.dtpendDate.Size = new System.Drawing.Size(104, 22);
            this.dtpendDate.TabIndex = 2;
            this.dtpendDate.Value = new System.DateTime(2070, 12, 31, 0, 0, 0, 0);
            this.dtpendDate.ValueChanged += new System.EventHandler(this.dtpDate_ValueChanged);
            // 
            // dtpStartDate
            // 
            this.dtpStartDate.CustomFormat = "yyyy-MM-dd";
            this.dtpStartDate.Font = new System.Drawing.Font("宋体", 9.75F);
            this.dtpStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStartDate.Location = new System.Drawing.Point(266, 0);
            this.dtpStartDate.MaxDate = new System.DateTime(2099, 12, 31, 0, 0, 0, 0);
            this.dtpStartDate.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtpStartDate.Name = "dtpStartDate";
            this.dtpStartDate.ShowEmptyValue = false;
            this.dtpStartDate.Size = new System.Drawing.Size(104, 22);
            this.dtpStartDate.TabIndex = 1;
            this.dtpStartDate.Value = new System.DateTime(2013, 7, 18, 18, 22, 3, 0);
            this.dtpStartDate.ValueChanged += new System.EventHandler(this.dtpDate_ValueChanged);
            // 
            // cmbDate
            // 
            this.cmbDate.DisplayMember = "Key";
            this.cmbDate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDate.Font = new System.Drawing.Font("宋体", 9.75F);
            this.cmbDate.FormattingEnabled = true;
            this.cmbDate.Location = new System.Drawing.Point(64, 1);
            this.cmbDate.Name = "cmbDate";
            this.cmbDate.Size = new System.Drawing.Size(121, 21);
            this.cmbDate.TabIndex = 0;
            this.cmbDate.ValueMember = "Value";
            this.cmbDate.SelectedIndexChanged += new System.EventHandler(this.cmbDate_SelectedIndexChanged);
            // 
            // bmLabel2
            // 
            this.bmLabel2.AutoSize = true;
            this.bmLabel2.BackColor = System.Drawing.Color.Transparent;
            this.bmLabel2.Font = new System.Drawing.Font("宋体", 9.75F);
            this.bmLabel2.Location = new System.Drawing.Point(202, 5);
            this.bmLabel2.Name = "bmLabel2";
            this.bmLabel2.Size = new System.Drawing.Size(72, 13);
            this.bmLabel2.TabIndex = 0;
            this.bmLabel2.Text = "营业日期：";
            // 
            // bmLabel1
            // 
            this.bmLabel1.AutoSize = true;
            this.bmLabel1.BackColor = System.Drawing.Color.Transparent;
            this.bmLabel1.Font = new System.Drawing.Font("宋体", 9.75F);
            this.bmLabel1.Location = new System.Drawing.Point(0, 5);
            this.bmLabel1.Name = "bmLabel1";
            this.bmLabel1.Size = new System.Drawing.Size(72, 13);
            this.bmLabel1.TabIndex = 0;
            this.bmLabel1.Text = "选择日期：";
            // 
            // BusinessDateSelection
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.bmLabel7);
            this.Controls.Add(this.dtpendDate);
            this.Controls.Add(this.dtpStartDate);
            this.Controls.Add(this.cmbDate);
            this.Controls.Add(this.bmLabel2);
            this.Controls.Add(this.bmLabel1);
            this.Name = "BusinessDateSelection";
            this.Size = new System.Drawing.Size(510, 22);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private BMLabel bmLabel1;
        private BMComboBox cmbDate;
        private BMLabel bmLabel7;
        private BMDateTimePicker dtpendDate;
        private BMDateTimePicker dtpStartDate;
        private BMLabel bmLabel2;
    }
}
