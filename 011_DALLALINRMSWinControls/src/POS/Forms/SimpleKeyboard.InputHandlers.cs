/*
 * Implements the handwriting, numeric and full-keyboard input paths of a floating on-screen
 * keyboard that types into one target text box by posting WM_CHAR messages to its window handle.
 * Ink strokes are recognized into a top string and up to six candidate buttons, and pressing a
 * candidate sends its characters, with non-ASCII characters packed as two-byte GB2312 codes.
 * ShiftKeyBoard chooses which panel is shown, resizes the form to it and may save the choice to
 * DeviceConfig. ShowForm and HideForm share the InputControl target under a lock, a background
 * polling loop hides the keyboard once focus leaves both windows, and WndProc keeps clicks on the
 * keyboard from taking activation away from the text box.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.WinControls.Base;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Ink;

namespace DALLALIN.RMS.WinControls.POS.Forms
{
    /// <summary>
    /// 简单的手输键盘
    /// </summary>
    public partial class SimpleKeyboard : Form
    {
          #region 手输相关

        /// <summary>
        /// 手输相关初始化
        /// </summary>
        private void InitalHandButton()
        {
            // Collects the six candidate buttons into arrNormalButton, which OnStrokeHandle fills
            // and ClearButtonText empties, so this must run before either of them.
            arrNormalButton = new ExButton[] {
                btnNormalWord1,
                btnNormalWord2,
                btnNormalWord3,
                btnNormalWord4,
                btnNormalWord5,
                btnNormalWord6
            };
            foreach (var btn in arrNormalButton)
            {
                // Click and hover each use a two-color pair of a single color, so the candidate
                // buttons show no gradient.
                btn.MyClickBackColor = new Color[] { _numKeyClickBackColor, _numKeyClickBackColor };
                btn.MyHoverBackColor = new Color[]   {_numKeyBackColor, _numKeyBackColor };
                // Turning off EnabledSelectable here and on the keys below is done for every key
                // in this panel.
                btn.EnabledSelectable = false;
            }
            btnTopWord.MyClickBackColor = new Color[] { _numKeyClickBackColor, _numKeyClickBackColor };
            btnTopWord.MyHoverBackColor = btnTopWord.MyBackColor = new Color[] { _numKeyBackColor, _numKeyBackColor };
            btnTopWord.EnabledSelectable = false;

            // One chained assignment gives all these keys and the writing-area background the same
            // plain back color pair; the next two lines then override the click and hover colors
            // of the keys.
            btnShift2.MyBackColor = btnShift2.MyClickBackColor = btnShift2.MyHoverBackColor = pWriterBg.MyBackColor = pWriterBg.MyClickBackColor = pWriterBg.MyHoverBackColor = btnBack1.MyBackColor = btnClear.MyBackColor = btnClose1.MyBackColor = btnSpace.MyBackColor
                = btnShift1.MyBackColor = new Color[] { _numKeyBackColor, _numKeyBackColor };
            btnShift2.MyClickBackColor = btnBack1.MyClickBackColor = btnClear.MyClickBackColor = btnClose1.MyClickBackColor = btnSpace.MyClickBackColor = btnShift1.MyClickBackColor = new Color[] { _numKeyClickBackColor, _numKeyClickBackColor };
            btnShift2.MyHoverBackColor = btnBack1.MyHoverBackColor = btnClear.MyHoverBackColor = btnClose1.MyHoverBackColor = btnSpace.MyHoverBackColor = btnShift1.MyHoverBackColor = new Color[] { _numKeyBackColor, _numKeyBackColor };

            btnBack1.EnabledSelectable = false;
            btnClear.EnabledSelectable = false;
            btnSpace.EnabledSelectable = false;
            btnClose1.EnabledSelectable = false;
            btnShift2.EnabledSelectable = false;
        }

        private void OnStrokeHandle(object sender, InkCollectorStrokeEventArgs e)
        {
            // A new context is built for every finished stroke and given every stroke in the ink,
            // so each new stroke re-recognizes everything drawn so far, not just the last stroke.
            RecognizerContext ctx = new RecognizerContext();
            ctx.Strokes = mInkCollector.Ink.Strokes;
            if (ctx.Strokes.Count > 0)
            {
                RecognitionStatus status;
                RecognitionResult result = ctx.Recognize(out status);
                if (status == RecognitionStatus.NoError)
                {
                    RecognitionAlternates alts;
                    // When the top result contains a space, the alternates come only from the
                    // first word, from index 0 to just before the space; otherwise they cover the
                    // whole result.
                    int findFlag = result.TopString.IndexOf(" ");
                    if (findFlag != -1)
                    {
                        alts = result.GetAlternatesFromSelection(0, findFlag);
                    }
                    else
                    {
                        alts = result.GetAlternatesFromSelection();
                    }
                    // The top button always shows the full TopString, even when the alternates
                    // cover only its first word.
                    btnTopWord.Text = result.TopString;
                    btnTopWord.Refresh();
                    for (int i = 0; i < arrNormalButton.Length; i++)
                    {
                        // Alternate 0 is skipped, so button i shows alternate i+1; with 4
                        // alternates only buttons 0 to 2 change, and the rest keep the text they
                        // had before.
                        if (alts.Count > i + 1)
                        {
                           // An alternate with any character in the range 129 to 254 is not shown,
                           // and that button keeps its earlier text.
                           if( !alts[i + 1].ToString().ToCharArray().ToList().Exists(ch=>{return ch > 128 && ch < 255; } ))
                            {
                                arrNormalButton[i].Text = alts[i + 1].ToString();
                                arrNormalButton[i].Refresh();
                            }
                        }
                    }
                }
            }
            // The context is disposed only here at the end, after the results have been copied
            // into the buttons.
            ctx.Dispose();
        }

        /// <summary>
        /// 清空手写按钮
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            ClearHandWriter();
            ClearButtonText();
        }

        /// <summary>
        /// 清空手写区域
        /// </summary>
        private void ClearHandWriter()
        {
            // Strokes are left in place while the collector is still gathering ink, and the
            // refresh is also skipped in that case.
            if (mInkCollector != null && !mInkCollector.CollectingInk)
            {
                if (mInkCollector.Ink != null)
                {
                    Strokes strokes = mInkCollector.Ink.Strokes;
                    mInkCollector.Ink.DeleteStrokes(strokes);
                    mInkCollector.Ink.DeleteStrokes();
                }
                // Repaints the writing box so the deleted strokes disappear from the screen.
                pbWriter.Refresh();
            }
        }

        /// <summary>
        /// 清空手写识别的字
        /// </summary>
        private void ClearButtonText()
        {
            btnTopWord.Text = string.Empty;
            btnTopWord.Refresh();
            foreach (var btn in arrNormalButton)
            {
                btn.Text = string.Empty;
                btn.Refresh();

            }
        }

        /// <summary>
        /// 空格键
        /// </summary>
        private void btnSpace_Click(object sender, EventArgs e)
        {
            if (InputControl != null)
            {
                // Sends character code 32, a space, to the target; InputControl must be a
                // TextBoxBase or the cast throws.
                WinUser32.SendMessage(((TextBoxBase)InputControl).Handle, SimpleKeyboard.WM_CHAR, 32, 0);
            }
        }

        /// <summary>
        /// 输入手写识别的字
        /// </summary>
        private void btnNormalWord_Click(object sender, EventArgs e)
        {
            var button = sender as ExButton;
            if (button == null)
            {
                return;
            }
            string text = button.Text;
            if (!string.IsNullOrEmpty(text))
            {
                // Sends each character of the candidate in turn, so a multi-character candidate
                // arrives as separate WM_CHAR messages.
                foreach (char ch in text.ToCharArray())
                {
                    if (ch >= '\0' && ch <= 127)
                    {
                        if (InputControl != null)
                        {
                            // Characters in the range 0 to 127 go through unchanged, with lParam
                            // set to 1.
                            WinUser32.SendMessage(((TextBoxBase)InputControl).Handle, WM_CHAR, ch, 1);
                        }
                    }
                    else
                    {
                        // Any other character is encoded as GB2312; a character the encoding
                        // cannot map becomes a single replacement byte and fails the length check
                        // below, so nothing is sent for it.
                        byte[] bytes = Encoding.GetEncoding("GB2312").GetBytes(ch.ToString());
                        if (bytes.Length >= 2)
                        {
                            // Packs the lead byte into the low byte and the trail byte into the
                            // high byte; for the bytes {0xB0, 0xA1} the code is 0xA1B0.
                            int code = bytes[0] | bytes[1] << 8;
                            if (InputControl != null)
                            {
                                WinUser32.SendMessage(((TextBoxBase)InputControl).Handle, WM_CHAR, code, 0);
                            }
                        }
                    }
                }
            }
            // After a candidate is sent, the ink and all candidate texts are cleared so the next
            // character starts from an empty pad.
            ClearHandWriter();
            ClearButtonText();
        }

        private void btnShift_Click(object sender, EventArgs e)
        {
            // Switches to the handwriting panel and keeps the current save setting.
            ShiftKeyBoard(KeyboardType.Handwritten, _needSaveKeyboard);
        }

        /// <summary>
        /// 切换键盘
        /// </summary>
        /// <param name="type"></param>
        public void ShiftKeyBoard(KeyboardType type, bool saveKeyboardType = false)
        {
            // Auto is resolved right away to the stored DeviceConfig default, so each branch below
            // sees a concrete type.
            _currentKeyBoardType = type;
            if (_currentKeyBoardType == KeyboardType.Auto)
            {
                _currentKeyBoardType = (KeyboardType)(DeviceConfig.Default.DefaultKeyboardType);
            }
            // Stored before SaveCurrentKeyBoardType runs, so this call's argument decides whether
            // the new type is written to the config.
            _needSaveKeyboard = saveKeyboardType;
            if (_currentKeyBoardType == KeyboardType.Handwritten)
            {
                // The configurable layout is applied before the form takes the panel's size, so
                // the form adopts the resized panel.
                ReSetPanelSize();
                this.Size = this.pnlHandleKeyboard.Size;
                this.pnlHandleKeyboard.Location = new System.Drawing.Point(0, 0);
                // The hidden panels are moved to (1000,1000), away from the origin where the
                // chosen panel is placed.
                pnlFullKeyBoard.Location = pnlNumberKeyboard.Location = new Point(1000, 1000);
            }
            else if (_currentKeyBoardType == KeyboardType.Number)
            {
                this.Size = this.pnlNumberKeyboard.Size;
                pnlFullKeyBoard.Location = pnlHandleKeyboard.Location = new Point(1000, 1000);
                this.pnlNumberKeyboard.Location = new System.Drawing.Point(0, 0);
            }
            else
            {
                this.Size = this.pnlFullKeyBoard.Size;
                pnlNumberKeyboard.Location = pnlHandleKeyboard.Location = new Point(1000, 1000);
                this.pnlFullKeyBoard.Location = new Point(0, 0);

                //输入键盘
                if (_currentKeyBoardType == KeyboardType.Pinyin)
                {
                    // Forcing _usePinyin to false and then calling the toggle handler leaves
                    // pinyin switched on, with its dictionary loaded and its candidate panel
                    // shown.
                    _usePinyin = false;
                    btnUsePinyin_Click(btnUsePinyin, EventArgs.Empty);
                }
            }

            //保存
            SaveCurrentKeyBoardType();

            // Runs last, after Size has been set for the chosen panel.
            SetKeyboardPosition(_inputControl);
        }

        private void ReSetPanelSize()
        {
            // Only runs when a custom keyboard size is set; otherwise the panel keeps its designed
            // layout.
            if (DeviceConfig.Default.IsSetKeyboardSize == true)
            {
               
                int width = DeviceConfig.Default.KeyboardWidth;
                int height = DeviceConfig.Default.KeyboardHeight;
                this.Size = new System.Drawing.Size(width, height);
                this.pnlHandleKeyboard.Size = this.Size;
                // The writing area takes 70% of the width, and the rest becomes a 3-column, 5-row
                // button grid; for 600x250, x1=420, the writing box is 413x240, x2=180, each cell
                // is 60x50, and the top word fills row 0 across all 180 pixels.
                int x1 = (int)(width * 0.7);
                this.pWriterBg.Size = new System.Drawing.Size(x1, height);
                this.pbWriter.Size = new System.Drawing.Size(x1 - 7, height - 10);
                // The remainder x2 is divided with integer division, so any leftover pixels below
                // 3 stay unused at the right edge.
                int x2 = width - x1;
                int y = height / 5;
                int x = x2 / 3;
                this.btnTopWord.Size = new System.Drawing.Size(x2, y);
                this.btnTopWord.Location = new System.Drawing.Point(x1, 0);
                this.btnNormalWord1.Size = new System.Drawing.Size(x, y);
                this.btnNormalWord1.Location = new System.Drawing.Point(x1, y);
                this.btnNormalWord2.Size = new System.Drawing.Size(x, y);
                this.btnNormalWord2.Location = new System.Drawing.Point(x1 + x, y);
                this.btnBack1.Size = new System.Drawing.Size(x, y);
                this.btnBack1.Location = new System.Drawing.Point(x1 + x * 2, y);

                this.btnNormalWord3.Size = new System.Drawing.Size(x, y);
                this.btnNormalWord3.Location = new System.Drawing.Point(x1, y * 2);
                this.btnNormalWord4.Size = new System.Drawing.Size(x, y);
                this.btnNormalWord4.Location = new System.Drawing.Point(x1 + x, y * 2);
                this.btnShift2.Size = new System.Drawing.Size(x, y);
                this.btnShift2.Location = new System.Drawing.Point(x1 + x * 2, y * 2);

                this.btnNormalWord5.Size = new System.Drawing.Size(x, y);
                this.btnNormalWord5.Location = new System.Drawing.Point(x1, y * 3);
                this.btnNormalWord6.Size = new System.Drawing.Size(x, y);
                this.btnNormalWord6.Location = new System.Drawing.Point(x1 + x, y * 3);
                this.btnShift1.Size = new System.Drawing.Size(x, y);
                this.btnShift1.Location = new System.Drawing.Point(x1 + x * 2, y * 3);

                this.btnSpace.Size = new System.Drawing.Size(x, y);
                this.btnSpace.Location = new System.Drawing.Point(x1, y * 4);
                this.btnClear.Size = new System.Drawing.Size(x, y);
                this.btnClear.Location = new System.Drawing.Point(x1 + x, y * 4);
                this.btnClose1.Size = new System.Drawing.Size(x, y);
                this.btnClose1.Location = new System.Drawing.Point(x1 + x * 2, y * 4);
            }

        }
        #endregion

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Hides the form first, then clears the ink and the candidate buttons so the next
            // display starts empty.
            HideForm();
            ClearHandWriter();
            ClearButtonText();
        }




        private void btnBack_MouseDown(object sender, MouseEventArgs e)
        {
            if (InputControl != null)
            {
                // Sends code 8, a backspace, as a plain WM_CHAR; unlike InputChar, masked text
                // boxes get no special case here.
                WinUser32.SendMessage(((TextBoxBase)InputControl).Handle, WM_CHAR, 8, 0);
            }
        }
        /// <summary>
        /// 输入数据,数字键盘
        /// </summary>
        private void Button_Click(object sender, MouseEventArgs e)
        {
            // Decodes the key from its control name: "btnKey5" becomes "5" and is sent as 48+5=53,
            // the character '5'; "Dot" sends 46 ('.'), "Back" sends 8 (backspace), and any other
            // name leaves input at 0 so nothing is sent.
            var txt = (sender as ExButton).Name.Replace("btnKey", "");
            int input = 0;
            if (txt.Length == 1)
            {
                // int.Parse throws if a single-character suffix is not a digit.
                input = 48 + int.Parse(txt);
            }
            else if (txt == "Dot")
            {
                input = 46;
            }
            else if (txt == "Back")
            {
                input = 8;
            }
            if (input > 0)
            {
                InputChar(input);
            }
        }

        private void InputChar(int input)
        {
            IntPtr handle = IntPtr.Zero;
            // Unlike the other senders, this checks the type first, so a target that is not a
            // TextBoxBase is ignored rather than throwing.
            if (InputControl != null && InputControl is TextBoxBase)
            {
                handle = (InputControl as TextBoxBase).Handle;
            }

            if (handle != IntPtr.Zero)
            {
                if (input == 8)
                {
                    // Masked text boxes get backspace as WM_BACK instead of a WM_CHAR 8.
                    if (InputControl.IsExPOSMaskedTextBox)
                    {
                        WinUser32.SendMessage(handle, WM_BACK, input, 0);
                    }
                    else
                    {
                        WinUser32.SendMessage(handle, WM_CHAR, input, 0);
                    }
                }
                else
                {
                    WinUser32.SendMessage(handle, WM_CHAR, input, 0);
                }
            }
        }



        /// <summary>
        /// 退格键
        /// </summary>
        private void btnBack1_Click(object sender, EventArgs e)
        {
            // Routes through the name-based dispatch in Button_Click by passing btnKeyBack as the
            // sender; the mouse arguments are not read there, so null is accepted.
            Button_Click(btnKeyBack, null);
        }

        /// <summary>
        /// 切换回数字键盘
        /// </summary>
        private void btnShift1_Click(object sender, EventArgs e)
        {
            // Returns to the number pad and keeps the current save setting.
            ShiftKeyBoard(KeyboardType.Number, _needSaveKeyboard);
        }

        /// <summary>
        /// 显示键盘
        /// </summary>
        /// <param name="control"></param>
        public void ShowForm(IVirtualKeyBoardTextBox control)
        {
            // The lock serializes changes to InputControl with HideForm, which can also be called
            // from the polling loop through Invoke.
            lock (locker)
            {
                if (control == null)
                {
                    // A null control hides the keyboard instead of showing it.
                    HideForm();
                    return;
                }
                // Asking again for the same control while the keyboard is visible changes nothing.
                if (InputControl != null && InputControl.Equals(control) && this.Visible == true)
                {
                    return;
                }
                InputControl = null;
                InputControl = control;
                this.TopLevel = true;
                this.TopMost = true;
                // When the keyboard is already visible for another control, only the target
                // changes and Show is not called again.
                if (this.Visible == true)
                {
                    return;
                }
                // The form is shown with the control's form as its owner, which requires the
                // control to be a Control.
                this.Show(((Control)control).FindForm());
            }
        }

        /// <summary>
        /// 关闭自动显示的键盘
        /// </summary>
        public void HideForm()
        {
            // Only a visible form is hidden, so the target's KeyBoardVisibleChanged handler fires
            // once per hide and not on repeated calls.
            if (this.Visible == true)
            {
                lock (locker)
                {
                    this.Visible = false;
                    if (InputControl != null && InputControl.KeyBoardVisibleChanged != null)
                    {
                        InputControl.KeyBoardVisibleChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// 保存当前键盘类型
        /// </summary>
        public void SaveCurrentKeyBoardType()
        {
            // Persists nothing unless the last ShiftKeyBoard call asked for saving; when it did,
            // both the keyboard type and _characterShiftType are written together.
            if (_needSaveKeyboard == true)
            {
                DeviceConfig.Default.DefaultKeyboardType = (int)_currentKeyBoardType;
                DeviceConfig.Default.CharacterShiftType = (int)_characterShiftType;
                DeviceConfig.Save(DeviceConfig.Default);
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void CloseForm()
        {
            // Hides first so the target is notified through KeyBoardVisibleChanged before the form
            // closes.
            HideForm();
            Close();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// 是否自动设置TopMost，为true时，设置时不激活键盘，否则激活键盘
        /// </summary>
        public bool AutoSetTopMost { get { return _autoSetTopMost; } set { _autoSetTopMost = value; } }

        /// <summary>
        /// 扫描Parent状态
        /// </summary>
        /// <param name="param"></param>
        private void ScanParentStatusBody(object param)
        {
            // Polls every 100 ms; param must be a CancellationToken or the cast throws, and the
            // loop ends on cancellation or once the form is hidden or disposed.
            while (true)
            {
                if (((CancellationToken)param).IsCancellationRequested)
                {
                    LogUtil.Debug("取消任务");
                    return;
                }
                Thread.Sleep(100);
                try
                {
                    if (this.Visible == false || this.IsDisposed == true)
                    {
                        break;
                    }
                    // Without a target or a window handle there is nothing to check yet, so the
                    // loop waits for the next tick.
                    if (InputControl == null || this.IsHandleCreated == false)
                    {
                        continue;
                    }

                    // Targets that turn off auto-close keep the keyboard open whatever the focus
                    // is.
                    if (InputControl != null && InputControl.EnableAutoCloseKeyBoard == false)
                    {
                        continue;
                    }
                    if (InputControl != null && this.IsHandleCreated == true)
                    {
                        // The focus check runs on the UI thread through Invoke, since this method
                        // runs on a background thread.
                        this.Invoke(new Action(() =>
                        {
                            try
                            {
                                // Hides only when neither the target text box nor the keyboard
                                // holds focus, so using the keyboard does not close it.
                                if (((TextBoxBase)InputControl).ContainsFocus == false && this.ContainsFocus == false)
                                {
                                    HideForm();
                                }
                            }
                            catch
                            {
                                // A failure inside the check, such as the target being disposed,
                                // also hides the keyboard.
                                HideForm();
                            }
                        }));
                    }
                }
                catch
                {
                    HideForm();
                }
            }
        }

        /// <summary>
        /// 防止自动点击也会获取焦点
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Answering WM_MOUSEACTIVATE with 3 (MA_NOACTIVATE) lets the keyboard take mouse
            // clicks without becoming the active window, so the text box keeps focus.
            if (m.Msg == WM_MOUSEACTIVATE)
            {
                m.Result = new IntPtr(3);
                return;
            }
            if (m.Msg == WM_NCACTIVATE)
            {
                // 2 << 15 is 65536, so this tests whether the low 16 bits of WParam are nonzero,
                // the case where the keyboard's frame is being drawn active.
                if ((int)m.WParam % (2 << 15) != 0)
                {
                    // Activation is given to the window handle in LParam when there is one;
                    // otherwise SetActiveWindow is called with a zero handle.
                    if (m.LParam != IntPtr.Zero)
                    {
                        SetActiveWindow(m.LParam);
                    }
                    else
                    {
                        SetActiveWindow(IntPtr.Zero);
                    }
                }
            }
            // The message still goes to the base handler after the activation is redirected.
            base.WndProc(ref m);
        }

        /// <summary>
        /// 获取或设置单例键盘
        /// </summary>
        public static SimpleKeyboard Instance
        {
            get
            {
                // A new keyboard is made lazily when none exists or the last one was disposed, for
                // example after CloseForm; this check is not locked.
                if (_keyBoard == null || _keyBoard.IsDisposed == true)
                {
                    _keyBoard = new SimpleKeyboard();
                }
                return _keyBoard;
            }
        }

        /// <summary>
        /// 全键盘
        /// </summary>
        private void btnShift2_Click(object sender, EventArgs e)
        {
            // Switches to the full keyboard and keeps the current save setting.
            ShiftKeyBoard(KeyboardType.FullKeyBoard, _needSaveKeyboard);
        }

        /// <summary>
        /// 另一个全键盘
        /// </summary>
        private void btnFullBoard_Click(object sender, EventArgs e)
        {
            // Switches to the full keyboard and keeps the current save setting.
            ShiftKeyBoard(KeyboardType.FullKeyBoard, _needSaveKeyboard);
        }

        #region  拼音输入


        /// <summary>
        /// 加载拼音输入文字
        /// </summary>
        private void btnUsePinyin_Click(object sender, EventArgs e)
        {
            // The pinyin buffer is cleared on every toggle, in both directions.
            _usePinyin = !_usePinyin;
            _inputPinyin.Clear();

            if (_usePinyin == true)
            {
                // Red text marks pinyin mode as on; the candidate panel appears and the dictionary
                // loads on first use.
                btnUsePinyin.ForeColor = Color.Red;
                pnlSelectHZ.Visible = true;
                LoadPinyinWord();
            }
            else
            {
                btnUsePinyin.ForeColor = Color.White;
                pnlSelectHZ.Visible = false;
            }
        }
        /// <summary>
        /// 加载拼音文件
        /// </summary>
        private void LoadPinyinWord()
        {
            var filepath = Path.Combine(Application.StartupPath, "pinyin.dict");
            // The dictionary loads once, only while _pinyinKeys is still empty; when the file is
            // missing nothing loads and later toggles try again.
            if (_pinyinKeys.Count == 0 && System.IO.File.Exists(Path.Combine(filepath)) == true)
            {
                var pystr = System.IO.File.ReadAllBytes(filepath);
                // The file is stored compressed and is expanded before parsing.
                pystr = CompressUtil.UnCompress(pystr);
                List<byte> keys = new List<byte>();
                for (int i = 0; i < pystr.Length; i++)
                {
                    // Bytes build up until a newline (10) ends a line, so a final line without a
                    // trailing newline is never parsed.
                    if (pystr[i] != 10)
                    {
                        keys.Add(pystr[i]);
                        continue;
                    }
                    if (keys.Count > 0)
                    {
                        // Each line is UTF-8 text split on spaces into Chinese text, pinyin and an
                        // optional integer count; every line must have at least two tokens.
                        string[] vals = Encoding.UTF8.GetString(keys.ToArray()).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        string py = vals[1].Trim();
                        string hz = vals[0].Trim();
                        // Entries are grouped by pinyin, so several Chinese words that share a
                        // pinyin key end up in one list, and extra holds the word's length.
                        if (_pinyinDict.ContainsKey(py))
                        {
                            _pinyinDict[py].Add(new PinyinData() { chinese = hz, times = vals.Length > 2 ? int.Parse(vals[2]) : 0, extra = hz.Length, py = py });
                        }
                        else
                        {
                            _pinyinDict.Add(py, new List<PinyinData>() { new PinyinData() { chinese = hz, times = vals.Length > 2 ? int.Parse(vals[2]) : 0, extra = hz.Length, py = py } });
                        }
                    }
                    keys = new List<byte>();
                }
                // The key list is built once after parsing; it being non-empty is what blocks a
                // reload.
                _pinyinKeys = _pinyinDict.Keys.ToList();
            }
        }

        #region 拼音切换

        private void btnPyLeft_Click(object sender, EventArgs e)
        {
            // The left button passes 2 to LoadPyChinese and the right button passes 1.
            LoadPyChinese(2);
        }

        private void btnPyRight_Click(object sender, EventArgs e)
        {
            LoadPyChinese(1);
        }

        private void btnBack2_Click(object sender, EventArgs e)
        {
        }

        #endregion
        #endregion

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
