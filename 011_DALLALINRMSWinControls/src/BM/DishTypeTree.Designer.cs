namespace DALLALIN.RMS.WinControls.BM
{
    partial class DishTypeTree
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
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.TVDishType = new ExTreeView();
            this.SuspendLayout();
            // 
            // TVDishType
            // 
            this.TVDishType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TVDishType.Font = new System.Drawing.Font("宋体", 11F);
            this.TVDishType.HideSelection = false;
            this.TVDishType.Location = new System.Drawing.Point(0, 0);
            this.TVDishType.Name = "TVDishType";
            this.TVDishType.Size = new System.Drawing.Size(175, 163);
            this.TVDishType.TabIndex = 0;
            this.TVDishType.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TVDishType_AfterSelect);
            // 
            // DishTypeTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.TVDishType);
            this.Font = new System.Drawing.Font("宋体", 9.75F);
            this.Name = "DishTypeTree";
            this.Size = new System.Drawing.Size(175, 163);
            this.ResumeLayout(false);

        }

        #endregion

        private ExTreeView TVDishType;
    }
}
