using System;
using System.Windows.Forms;
using Evt.Framework.Common;
using DALLALIN.RMS.Skins.ControlStyles;

namespace DALLALIN.RMS.WinControls.BM
{
    public partial class BirthDayDateSelection
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.dtpStartDate = new System.Windows.Forms.DateTimePicker();
            this.dtpEndDate = new System.Windows.Forms.DateTimePicker();
            this.bmLabel7 = new BM.BMLabel();
            this.cmbDate = new BM.BMComboBox();
            this.bmLabel2 = new BM.BMLabel();
            this.bmLabel1 = new BM.BMLabel();
            this.SuspendLayout();
            // 
            // dtpStartDate
            // 
            this.dtpStartDate.CustomFormat = "MM-dd";
            this.dtpStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStartDate.Location = new System.Drawing.Point(270, 0);
            this.dtpStartDate.MaxDate = new System.DateTime(1900, 12, 31, 0, 0, 0, 0);
            this.dtpStartDate.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtpStartDate.Name = "dtpStartDate";
            this.dtpStartDate.Size = new System.Drawing.Size(66, 21);
            this.dtpStartDate.TabIndex = 14;
            this.dtpStartDate.Value = new System.DateTime(1900, 12, 31, 0, 0, 0, 0);
            // 
            // dtpEndDate
            // 
            this.dtpEndDate.CustomFormat = "MM-dd";
            this.dtpEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpEndDate.Location = new System.Drawing.Point(361, 0);
            this.dtpEndDate.MaxDate = new System.DateTime(1900, 12, 31, 0, 0, 0, 0);
            this.dtpEndDate.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtpEndDate.Name = "dtpEndDate";
            this.dtpEndDate.Size = new System.Drawing.Size(66, 21);
            this.dtpEndDate.TabIndex = 15;
            this.dtpEndDate.Value = new System.DateTime(1900, 12, 31, 0, 0, 0, 0);
            // 
            // bmLabel7
            // 
            this.bmLabel7.AutoSize = true;
            this.bmLabel7.BackColor = System.Drawing.Color.Transparent;
            this.bmLabel7.Font = new System.Drawing.Font("宋体", 9.75F);
            this.bmLabel7.Location = new System.Drawing.Point(338, 4);
            this.bmLabel7.Name = "bmLabel7";
            this.bmLabel7.RegionType = DALLALIN.RMS.Skins.ControlStyles.LabelRegionType.None;
            this.bmLabel7.Size = new System.Drawing.Size(20, 13);
            this.bmLabel7.TabIndex = 13;
            this.bmLabel7.Text = "至";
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
            this.bmLabel2.RegionType = DALLALIN.RMS.Skins.ControlStyles.LabelRegionType.None;
            this.bmLabel2.Size = new System.Drawing.Size(72, 13);
            this.bmLabel2.TabIndex = 0;
            this.bmLabel2.Text = "生日日期：";
            // 
            // bmLabel1
            // 
            this.bmLabel1.AutoSize = true;
            this.bmLabel1.BackColor = System.Drawing.Color.Transparent;
            this.bmLabel1.Font = new System.Drawing.Font("宋体", 9.75F);
            this.bmLabel1.Location = new System.Drawing.Point(0, 5);
            this.bmLabel1.Name = "bmLabel1";
            this.bmLabel1.RegionType = DALLALIN.RMS.Skins.ControlStyles.LabelRegionType.None;
            this.bmLabel1.Size = new System.Drawing.Size(72, 13);
            this.bmLabel1.TabIndex = 0;
            this.bmLabel1.Text = "选择日期：";
            // 
            // BirthDayDateSelection
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.dtpEndDate);
            this.Controls.Add(this.dtpStartDate);
            this.Controls.Add(this.bmLabel7);
            this.Controls.Add(this.cmbDate);
            this.Controls.Add(this.bmLabel2);
            this.Controls.Add(this.bmLabel1);
            this.Name = "BirthDayDateSelection";
            this.Size = new System.Drawing.Size(428, 22);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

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

        private BMLabel bmLabel1;
        private BMComboBox cmbDate;
        private BMLabel bmLabel7;
        private BMLabel bmLabel2;
        private DateTimePicker dtpStartDate;
        private DateTimePicker dtpEndDate;
    }
}
