/*
 * A message box that shows one message above an OK button and grows its height to fit the text.
 * SetParams measures the message in the label's font and estimates the wrapped lines against a
 * 415-pixel width. It then resizes the label and the form by the same amount. OK or Enter sets
 * DialogResult to OK, and Escape sets it to Cancel. When IsVisualCard is set, the OK button is
 * hidden on load.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace DALLALIN.RMS.WinControls.POS.Forms
{
    /// <summary>
    /// 信息提示框
    /// </summary>
    public partial class InformationPOSMsg : BasePOSMsg
    {
        /// <summary>
        /// When true, Load hides the OK button instead of giving it focus.
        /// </summary>
        public bool IsVisualCard;
        public InformationPOSMsg()
            : this(string.Empty)
        { }
        public InformationPOSMsg(string msg)
        {
            InitializeComponent();

            this.SetParams(msg);
        }

        /// <summary>
        /// 设置提示信息
        /// </summary>
        /// <param name="msg">提示信息</param>
        public void SetParams(string msg)
        {
            this.labInformation.Text = msg;

            SizeF stringSize = new SizeF();
            using (Graphics g = this.CreateGraphics())
            {
                stringSize = g.MeasureString(msg, this.labInformation.Font);
            }

            int labInformationWidth = 415;
            decimal lineCount = 1m;
            if (stringSize.Width > labInformationWidth)
            {
                // A message 1000 pixels wide gives 1000 / 415 ≈ 2.41, which rounds up to 3 lines.
                lineCount = Math.Ceiling((decimal)(stringSize.Width / labInformationWidth));
            }

            // Adds 12 pixels of padding, so 3 lines of 17-pixel text make the label 63 high.
            decimal addHeight = (decimal)stringSize.Height * lineCount + 12;
            // The form grows by the new height minus the old label height, so this must run before
            // the label is resized.
            this.Height += (int)addHeight - this.labInformation.Height;
            this.labInformation.Height = (int)addHeight;
        }

        private void butOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void InformationMsg_Load(object sender, EventArgs e)
        {
            if (this.IsVisualCard)
            {
                this.btnOK.Visible = false;
                return;
            }
            this.btnOK.Focus();
        }

        private void InformationMsg_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter goes through the same path as clicking OK.
                butOK_Click(null, EventArgs.Empty);
            }
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // Escape is caught here before any focused control sees it, and returning true
                // marks the key as handled.
                this.DialogResult = DialogResult.Cancel;
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }


}
