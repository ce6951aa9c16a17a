/*
 * Shows an information message with a single OK button. In IsVisualCard mode it instead acts as a
 * reusable panel that hides rather than closes. IsClose is cleared on Load and set on FormClosed,
 * so callers can check whether the window is still open. SetParams replaces the message on an
 * existing instance.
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
    public class InformationMsg : BaseMsg
    {
        #region ctor
        /// <summary>
        /// 信息消息构造函数
        /// </summary>
        public InformationMsg()
            : this(string.Empty)
        {
        }

        public InformationMsg(string msg)
        {
            InitializeComponent();
            // Sets the label directly, so an empty string from the parameterless constructor shows
            // a blank message.
            this.labInformation.Text = msg;
        }
        #endregion 

        /// <summary>
        /// 标记是否已关闭
        /// </summary>
        public bool IsClose;
        /// <summary>
        /// 是否是泊位卡显示信息
        /// </summary>
        public bool IsVisualCard;

        /// <summary>
        /// 设置消息提示参数
        /// </summary>
        /// <param name="msg">提示信息</param>
        public void SetParams(string msg)
        {
            // Changes only the label text, so a hidden or visible instance can be reused with a
            // new message.
            this.labInformation.Text = msg;
        }

        /// <summary>
        /// In IsVisualCard mode the form only hides, so FormClosed does not fire and IsClose stays
        /// false; otherwise BaseMsg handles the click.
        /// </summary>
        protected override void SubmitButtonClick()
        {
            if (IsVisualCard)
            {
                this.Hide();
                return;
            }
            base.SubmitButtonClick();
        }
        /// <summary>
        /// Cancel follows the same rule as submit.
        /// </summary>
        protected override void CanclButtonClick()
        {
            if (IsVisualCard)
            {
                this.Hide();
                return;
            }
            base.CanclButtonClick();
        }
        private void InformationMsg_Load(object sender, EventArgs e)
        {
            this.IsClose = false;
            // Forces the OK-only layout on every load, replacing any Buttons value set before the
            // form was shown.
            this.Buttons = System.Windows.Forms.MessageBoxButtons.OK;
            if (IsVisualCard)
            {
                // IsVisualCard is checked here on load, so it must be set before the form is shown
                // to hide these buttons.
                this.HideCloseButton();
                this.HideSubmitButton();
            }

        }
        private void InformationMsg_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Set only by a real close, never by the Hide calls above.
            IsClose = true;
        }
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
            this.labInformation.Font = new System.Drawing.Font("宋体", 10.5F);
            this.labInformation.Location = new System.Drawing.Point(28, 51);
            this.labInformation.Name = "labInformation";
            this.labInformation.Size = new System.Drawing.Size(355, 53);
            this.labInformation.TabIndex = 38;
            this.labInformation.Text = "labInformation";
            this.labInformation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // InformationMsg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Buttons = System.Windows.Forms.MessageBoxButtons.OK;
            this.ClientSize = new System.Drawing.Size(410, 180);
            this.Controls.Add(this.labInformation);
            this.Name = "InformationMsg";
            this.Text = "提示信息";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.InformationMsg_FormClosed);
            this.Load += new System.EventHandler(this.InformationMsg_Load);
            this.Controls.SetChildIndex(this.labInformation, 0);
            this.ResumeLayout(false);

        }
        #endregion

        #region 属性定义区域
        private IContainer components = null;
        /// <summary>
        /// 信息显示标签
        /// </summary>    
        private ExLabel labInformation;
        #endregion
    }
}
