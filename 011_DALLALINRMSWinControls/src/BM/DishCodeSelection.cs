/*
 * A composite control made of a text box holding a dish serial and a "..." button that opens
 * QuickQueryDishMsg. A confirmed choice writes the dish's DishSerial into the box, and box edits
 * are relayed through the public TextChanged delegate. The dish list the dialog loads is cached
 * after the first opening and passed in on later openings.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;
using DALLALIN.RMS.Infrastructure;


using DALLALIN.RMS.DTO.DataModel;
using Evt.Framework.Common;

namespace DALLALIN.RMS.WinControls.BM {
    /// <summary>
    /// DishCodeSelection
    /// </summary>
    public class DishCodeSelection : UserControl {
        #region - 字段 属性 -

        private bool _isOnlyPackage; 
        /// <summary>
        /// A plain delegate field, separate from the inherited TextChanged event; the inner box's
        /// TextChanged handler invokes it.
        /// </summary>
        public System.EventHandler TextChanged;

        /// <summary>
        /// 是否只选择套餐
        /// </summary>
        public bool IsOnlyPackage {
            get { return _isOnlyPackage; }
            set { _isOnlyPackage = value; }
        }

        /// <summary>
        /// Stays null until the dialog has been opened once.
        /// </summary>
        protected  List<DishInfo> AllDishs { get; private set; }

        #endregion

        #region - 控件 -
        private System.ComponentModel.IContainer components;
        private BMTextBox bmTextBox1;
        private BMButton btnSel;
        #endregion

        //构造函数
        public DishCodeSelection() {
            InitializeComponent();

            //返回套餐？
            _isOnlyPackage = false;

            //当文本框改变了，textChanged
            bmTextBox1.TextChanged+= (obj, e) => {
                              
                if(TextChanged != null) {
                    TextChanged(obj, e);
                }
            };
        }
        
        /// <summary>
        /// 文本框的文本
        /// </summary>
        public override string Text {
            // Forwards to the inner box, so setting Text also raises the relayed TextChanged.
            get { return bmTextBox1.Text; }
            set { bmTextBox1.Text = value; }
        }
        
        /// <summary>
        /// 打开菜品查询对话框选择菜品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSel_Click(object sender, EventArgs e) {
            // On the first opening this passes null for the cached list; an OK result with no
            // SelectedDish clears the box.
            using (QuickQueryDishMsg msg = new QuickQueryDishMsg(AllDishs, _isOnlyPackage)) {              
                if (msg.ShowDialog(this) == DialogResult.OK) {
                    bmTextBox1.Focus();
                    bmTextBox1.Text = msg.SelectedDish == null ? string.Empty : msg.SelectedDish.DishSerial;                   
                }

                //缓存所有菜品
                if(AllDishs == null) {
                    AllDishs = msg.AllDishList; 
                }
            }
        }

        /// <summary>
        /// 文本框大小改变了，跟着改变
        /// </summary>
        private void DishCodeSelection_SizeChanged(object sender, EventArgs e) {
            // A 9-pixel gap is left before the button; for example, a client width of 189 and a
            // button width of 36 give a box width of 144.
            bmTextBox1.Width = this.ClientSize.Width - btnSel.Width - 9;
        }

        #region - 控件设计 -
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.bmTextBox1 = new BMTextBox(this.components);
            this.btnSel = new BMButton();
            this.SuspendLayout();
            // 
            // bmTextBox1
            // 
            this.bmTextBox1.ExAutoFillText = true;
            this.bmTextBox1.ExDefaultMessage = "";
            this.bmTextBox1.ExHideVirtualKey = true;
            this.bmTextBox1.ExPattern = "^.*$";
            this.bmTextBox1.Font = new System.Drawing.Font("宋体", 9.75F);
            this.bmTextBox1.ForeColor = System.Drawing.Color.Black;
            this.bmTextBox1.Location = new System.Drawing.Point(1, 2);
            this.bmTextBox1.MaxValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.bmTextBox1.MinValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.bmTextBox1.Name = "bmTextBox1";
            this.bmTextBox1.Size = new System.Drawing.Size(150, 22);
            this.bmTextBox1.TabIndex = 0;
            // 
            // btnSel
            // 
            this.btnSel.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSel.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnSel.Location = new System.Drawing.Point(153, 0);
            this.btnSel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnSel.Name = "btnSel";
            this.btnSel.Size = new System.Drawing.Size(36, 26);
            this.btnSel.TabIndex = 2;
            this.btnSel.Text = "...";
            this.btnSel.UseVisualStyleBackColor = true;
            this.btnSel.Click += new System.EventHandler(this.btnSel_Click);
            // 
            // DishCodeSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.Controls.Add(this.btnSel);
            this.Controls.Add(this.bmTextBox1);
            this.Font = new System.Drawing.Font("宋体", 9.75F);
            this.Name = "DishCodeSelection";
            this.Size = new System.Drawing.Size(189, 26);
            this.SizeChanged += new System.EventHandler(this.DishCodeSelection_SizeChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
