/*
 * BaseMsg dialog with its submit, max, min and close buttons hidden; it shows a message followed
 * by an animated row of dots. SetMessage stores the text in a TipMessage and clears the suffix.
 * The timer, enabled in InitializeComponent, calls Start every 200 ms to add to the suffix and
 * write Message plus Suffix into lTip.
 */
using System;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Skins.ControlStyles;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.BM
{
    public class ProgressBarMsg : BaseMsg
    {
        /// <summary>
        /// 提示的消息
        /// </summary>
        private TipMessage _tipMsg;

        private System.ComponentModel.IContainer components = null;
        private BMLabel lTip;
        private System.Windows.Forms.Timer timer1;

        public ProgressBarMsg()
        {
            InitializeComponent();
            this.HideSubmitButton();
            this.HideMaxButton();
            this.HideMinButton();
            this.HideCloseButton();
            this.lTip.Text = string.Empty;
            this._tipMsg = new TipMessage();
        }

        /// <summary>
        /// 设置消息
        /// </summary>
        /// <param name="message"></param>
        public void SetMessage(string message)
        {
            // Clearing Suffix restarts the dots for each new message. Invalidate repaints the
            // dialog, but lTip itself only changes on the next timer tick.
            _tipMsg.Message = message;
            _tipMsg.Suffix = string.Empty;
            this.Invalidate();
        }

        private void SetTipValue(string value)
        {
            this.lTip.Text = value;
            this.lTip.Invalidate();
        }

        private void Start()
        {
            if (this._tipMsg != null)
            {
                // Suffix grows by one dot each tick up to six dots, then drops back to one: '.',
                // '..', and so on to '......', then '.' again. PadRight to the length plus one
                // adds exactly one dot.
                if (_tipMsg.Suffix.Length < 6)
                {
                    _tipMsg.Suffix = _tipMsg.Suffix.PadRight(_tipMsg.Suffix.Length + 1, '.');
                }
                else
                {
                    this._tipMsg.Suffix = ".";
                }

                // A failure while setting the label is logged at info level and does not stop the
                // timer.
                try
                {
                    this.SetTipValue(this._tipMsg.ToString());
                }
                catch (Exception e)
                {
                    LogUtil.Info("设置进度条信息错误：" + e.ToString());
                }
            }
        }

        protected override void CanclButtonClick()
        {
           
            base.CanclButtonClick();
        }

        /// <summary>
        /// 提醒消息模型
        /// </summary>
        private class TipMessage
        {
            public string Message
            {
                get;
                set;
            }

            public string Suffix
            {
                get;
                set;
            }

            /// <summary>
            /// Text shown in lTip: the message with the current dots appended.
            /// </summary>
            public override string ToString()
            {
                return Message + Suffix;
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            Start();
        }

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
            this.components = new System.ComponentModel.Container();
            this.lTip = new BMLabel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lTip
            // 
            this.lTip.BackColor = System.Drawing.Color.Transparent;
            this.lTip.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.lTip.ForeColor = System.Drawing.Color.Black;
            this.lTip.Location = new System.Drawing.Point(10, 65);
            this.lTip.Name = "lTip";
            this.lTip.RegionType = default(LabelRegionType);
            this.lTip.Size = new System.Drawing.Size(366, 19);
            this.lTip.TabIndex = 101;
            this.lTip.Text = "lTip";
            this.lTip.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 200;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ProgressBarMsg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(387, 176);
            this.Controls.Add(this.lTip);
            this.Name = "ProgressBarMsg";
            this.Text = "提醒";
            this.Controls.SetChildIndex(this.lTip, 0);
            this.ResumeLayout(false);
        }
    }
}
