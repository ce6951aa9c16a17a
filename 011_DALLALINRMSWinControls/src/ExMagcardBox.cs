/*
 * Text box that tells card-reader input apart from typing by timing. Characters that arrive less
 * than 100 ms apart are gathered into a card number. A '?' or carriage return ending such a burst
 * raises CatchMagcard with that number, cut down by a matching mask. WndProc sends most WM_CHAR
 * messages to CatchMagcardId instead of the base handler. CatchMagcardId also appends slower
 * keystrokes to Text when the result matches ExPattern. The timing state and the partial number
 * persist across calls in private fields.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.WinControls
{
    public class ExMagcardBox : ExTextBox
    {
        public ExMagcardBox()
        {
        }

        public ExMagcardBox(System.ComponentModel.IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// The handler receives the card number after mask filtering, or the raw collected digits
        /// when no mask has the same length.
        /// </summary>
        public delegate void CatchMagcardEventHandler(object sender, string magcardId);
        public event CatchMagcardEventHandler CatchMagcard;

        /// <summary>
        ///读卡掩码
        /// </summary>
        public string ExMagcardMask
        {
            get { return _exMagcardMask; }
            // Masks are separated by '|' and empty pieces are dropped, so "0011||111" gives two
            // masks.
            set
            {
                _exMagcardMask = value;
                _magcardMasks = _exMagcardMask.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
        }

        string _exMagcardMask = string.Empty;

        string _magcardId = string.Empty;
        DateTime _magcardPrv = DateTime.Now;
        DateTime _magcardCur = DateTime.Now;

        char _magcardCharPrv;
        char _magcardCharCur;

        /// <summary>
        /// Each mask keeps the card characters at the positions that hold '1' and drops the rest. A
        /// mask applies only to numbers of exactly its length.
        /// </summary>
        List<string> _magcardMasks = new List<string>();

        protected override void WndProc(ref Message m)
        {
            bool magcardMsged = false;

            // Code 8 and the codes 24, 22, 26 and 3 reach base.WndProc unchanged. Every other
            // character is handled here and never passed to the base class.
            if ((m.Msg == WM_CHAR) && (int)m.WParam != 8)
            {
                if ((int)m.WParam == 13)
                {
                    CatchMagcardId(m);
                    magcardMsged = true;
                    Focus();
                }
                else if ((int)m.WParam != 24 && (int)m.WParam != 22 && (int)m.WParam != 26 && (int)m.WParam != 3)
                {
                    CatchMagcardId(m);
                    magcardMsged = true;
                    Focus();
                }
            }

            if (!magcardMsged)
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// 捕获读卡信息
        /// </summary>
        /// <param name="m"></param>
        private void CatchMagcardId(Message m)
        {
            // The interval measures the time since the previous character. The first character of
            // a swipe usually arrives after a long pause, so it is not appended here.
            _magcardPrv = _magcardCur;
            _magcardCur = DateTime.Now;
            var magcardInterval = _magcardCur - _magcardPrv;

            _magcardCharPrv = _magcardCharCur;
            _magcardCharCur = Convert.ToChar((int)m.WParam);

            if (magcardInterval.TotalMilliseconds < 100)
            {
                if ((int)m.WParam >= 48 && (int)m.WParam <= 57)
                {
                    // That first digit is recovered from _magcardCharPrv when the second fast
                    // digit arrives and the buffer is still empty: "1" followed by "2" 30 ms later
                    // gives "12". Only digits '0' to '9' are collected, and other fast characters
                    // are skipped.
                    if (string.IsNullOrWhiteSpace(_magcardId) && (_magcardCharPrv >= '0' && _magcardCharPrv <= '9')) // first check required to catch the first key value
                    {
                        _magcardId += _magcardCharPrv.ToString();
                    }
                    _magcardId += Convert.ToChar((int)m.WParam);
                }
            }
            else if (magcardInterval.TotalMilliseconds > 1000)
            {
                // A pause of more than one second discards any partial number. Gaps between 100 ms
                // and 1000 ms keep the number but add nothing to it.
                _magcardId = string.Empty;
            }

            if (_magcardCharCur == '?' || (int)m.WParam == 13)
            {
                if (magcardInterval.TotalMilliseconds < 100)
                {
                    var magcardId = _magcardId;
                    var recognized =false;
                    foreach (var mask in _magcardMasks)
                    {
                        // Example: number "12345678" with mask "00111100" gives "3456". The first
                        // mask of equal length wins.
                        if (magcardId.Length == mask.Length)
                        {
                            recognized = true;
                            var magcardIdContentStr = string.Empty;
                            for (int i = 0; i < mask.Length; i++)
                            {
                                if (mask.ElementAt(i) == '1')
                                {
                                    magcardIdContentStr += magcardId.ElementAt(i);
                                }
                            }

                            this.Text = magcardIdContentStr;
                            this.SelectionStart = this.Text.Length;

                            CatchMagcardEventHandler handler = CatchMagcard;
                            if (handler != null) { handler(this, magcardIdContentStr); }
                            break;
                        }
                    }

                    if (!recognized)
                    {
                        this.Text = magcardId;
                        this.SelectionStart = this.Text.Length;
                        CatchMagcard?.Invoke(this, magcardId);
                    }

                    // Clearing the buffer and returning keeps the terminator out of Text.
                    _magcardId = string.Empty;

                    return;
                }
            }

            // Typed input: the character is appended only if RegexUtil.IsMatch accepts the result
            // for ExPattern. The caret always moves to the end.
            var catchStr = this.Text + Convert.ToChar((int)m.WParam);
            if (DALLALIN.RMS.Infrastructure.RegexUtil.IsMatch(ref catchStr, ExPattern))
            {
                this.Text = catchStr;
            }
            this.SelectionStart = this.Text.Length;

            // Beyond 64 characters the oldest one is dropped, so the buffer keeps its latest 64.
            if (_magcardId.Length > 64)
            {
                _magcardId = _magcardId.Substring(1, _magcardId.Length - 1);
            }
        }
    }
}
