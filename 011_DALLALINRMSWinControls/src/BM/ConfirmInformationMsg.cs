/*
 * Shows a confirmation message box built on BaseMsg. The constructors set the message text, an
 * optional caption and an optional text alignment; the OK and cancel handlers return OK or Cancel
 * through DialogResult.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.WinControls.Base;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 信息消息窗体
    /// </summary>
    public class ConfirmInformationMsg : BaseMsg
    {
        #region ctor
        /// <summary>
        /// 信息消息构造函数
        /// </summary>
        /// <param name="text">信息文本</param>
        public ConfirmInformationMsg(string text)
            : this(text, null)
        {
        }

        /// <summary>
        /// 自定义标题消息
        /// </summary>
        public ConfirmInformationMsg(string text, string caption)
        {
            InitializeComponent();
            // Runs after InitializeComponent and passes the form's current BackgroundImage.
            ExtendGDI.DrawTransparency(this, this.BackgroundImage);
            // A null or empty caption keeps the title set in InitializeComponent.
            if (!string.IsNullOrEmpty(caption))
            {
                this.Text = caption;
            }
            this.labInformation.Text = text;
        }

        /// <summary>
        /// Works like the two-argument constructor and also sets the message alignment; the other
        /// constructors keep MiddleCenter from the designer.
        /// </summary>
        public ConfirmInformationMsg(string text, string caption, ContentAlignment align)
        {
            InitializeComponent();
            ExtendGDI.DrawTransparency(this, this.BackgroundImage);
            if (!string.IsNullOrEmpty(caption))
            {
                this.Text = caption;
            }
            this.labInformation.Text = text;
            this.labInformation.TextAlign = align;
        }
        #endregion        

        #region 事件处理
        private void butOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a form shown with ShowDialog and returns OK to the
            // caller.
            DialogResult = DialogResult.OK;

        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            // Cancel is returned to the caller in the same way.
            DialogResult = DialogResult.Cancel;
        }
        #endregion

        #region 界面设计自动生成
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

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.labInformation = new ExLabel();
            this.SuspendLayout();
            // 
            // labInformation
            // 
            this.labInformation.BackColor = System.Drawing.Color.Transparent;
            this.labInformation.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labInformation.Location = new System.Drawing.Point(34, 57);
            this.labInformation.Name = "labInformation";
            this.labInformation.Size = new System.Drawing.Size(361, 58);
            this.labInformation.TabIndex = 41;
            this.labInformation.Text = "信息";
            this.labInformation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ConfirmInformationMsg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(424, 179);
            this.Controls.Add(this.labInformation);
            this.Name = "ConfirmInformationMsg";
            this.Text = "请确认";
            this.Controls.SetChildIndex(this.labInformation, 0);
            this.ResumeLayout(false);

        }
        #endregion

        #region 属性定义区域
        /// <summary>
        /// Owned components, released in Dispose when disposing is true.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// 信息显示标签
        /// </summary>    
        private ExLabel labInformation;
        #endregion

    }
}
