using DALLALIN.RMS.WinControls.BM;

namespace DALLALIN.SOLRITRA.WinControls.BM
{
    partial class ChooseTheDate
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
            this.bmComboBox1 = new BMComboBox();
            this.SuspendLayout();
            // 
            // bmComboBox1
            // 
            this.bmComboBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bmComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.bmComboBox1.Font = new System.Drawing.Font("宋体", 9.75F);
            this.bmComboBox1.FormattingEnabled = true;
            this.bmComboBox1.Location = new System.Drawing.Point(0, 0);
            this.bmComboBox1.Name = "bmComboBox1";
            this.bmComboBox1.Size = new System.Drawing.Size(121, 21);
            this.bmComboBox1.TabIndex = 0;
            // 
            // ChooseTheDate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.bmComboBox1);
            this.Name = "ChooseTheDate";
            this.Size = new System.Drawing.Size(121, 21);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DateTimePicker _dtpStartDate;
        private System.Windows.Forms.DateTimePicker _dtpEndDate;
        private BMComboBox bmComboBox1;
    }
}
