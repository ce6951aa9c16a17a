/*
 * Implements an on-screen keyboard form for a text box, with number, full-letter and handwriting
 * panels, and a pinyin mode that turns typed letters into ranked Chinese candidates. Assigning
 * InputControl switches the keyboard type. Full-board keys either send one character to the target
 * or append a letter to _inputPinyin. SplitPinyin then segments the letters, looks up candidates
 * and pages them into the 26 candidate labels through LoadPyChinese, which shares
 * _currentPyChineseIndex and _lastShowPyCount with it. Clicking a candidate sends its characters
 * to the target as WM_CHAR messages. OnLoad must fill _listLabelHZ before any pinyin call, and
 * each time the form is shown a monitoring task is restarted under a fresh cancellation token.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Skins;
using DALLALIN.RMS.Skins.ControlStyles;
using DALLALIN.RMS.WinControls.Base;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace DALLALIN.RMS.WinControls.POS.Forms
{
    public partial class SimpleKeyboard : Form
    {
        private Point linePoint = new Point(0, 0);

        public SimpleKeyboard()
        {
            InitializeComponent();
        }

        #region 获取当前控件的位置
        /// <summary>
        /// Maps Location through the parent's client area to the screen, so borders and title
        /// bars are included; a null control gives (0, 0). A control with no parent gives its own
        /// Location. A box at (10, 20) in a panel at (100, 50) on a borderless form at (200, 300)
        /// gives (310, 370).
        /// </summary>
        public static Point GetControlPoint(Control control)
        {
            if (control == null)
                return new Point(0, 0);
            if (control.Parent != null)
                return control.Parent.PointToScreen(control.Location);
            return control.Location;
        }
        #endregion

        #region 将窗体设为活动窗体
        /// <summary>
        /// Imports the Win32 SetActiveWindow call, which takes a window handle and returns the
        /// handle of the window that was active before.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetActiveWindow")]
        private static extern IntPtr SetActiveWindow(IntPtr handle);
        #endregion

        #region 键盘显示时的相关异常处理
            
        /// <summary>
        /// Runs on every visibility change but only acts on a show; hiding just passes through to
        /// the base class.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (this.Visible)
            {
                if (_currentKeyBoardType == KeyboardType.Handwritten)
                {
                    try
                    {
                        // The old collector is released and a new one is bound to pbWriter's
                        // current handle; the new instance has no handlers, so Stroke is attached
                        // again and it is enabled. Any failure is logged and the keyboard is still
                        // shown.
                        mInkCollector.Dispose();
                        mInkCollector = null;
                        mInkCollector = new Microsoft.Ink.InkCollector(pbWriter.Handle);
                        mInkCollector.Enabled = true;
                        mInkCollector.Stroke += new Microsoft.Ink.InkCollectorStrokeEventHandler(OnStrokeHandle);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("创建手写输入时出错", ex);
                    }
                }
            }
            if (this.Visible)
            {
                //启动任务，监控父窗体的状态，以在父窗体未激活的过程中关闭键盘
                if (tokenSource != null)
                {
                    // Signals the previous monitoring task, so a repeated show does not leave an
                    // older token uncancelled.
                    tokenSource.Cancel();
                }
                tokenSource = new CancellationTokenSource();
                CancellationToken token = tokenSource.Token;
                // The token given to StartNew only stops the task from starting if it is cancelled
                // before it runs; a body that is already running sees cancellation only by
                // checking a token itself.
                _autoCloseTask = Task.Factory.StartNew(ScanParentStatusBody, token);
            }
            // The base call comes last, so VisibleChanged subscribers run after the collector and
            // the monitoring task are in place.
            base.OnVisibleChanged(e);
        }

        #endregion

        #region 设置虚拟键对应的文本框控件
        /// <summary>
        /// 虚拟键盘对应的文本框控件
        /// </summary>
        private IVirtualKeyBoardTextBox _inputControl = null;
        /// <summary>
        /// Read by OnVisibleChanged and SetKeyboardPosition to choose between handwriting setup and
        /// placement rules.
        /// </summary>
        private KeyboardType _currentKeyBoardType;
        /// <summary>
        /// Passed unchanged as the second argument when the full board switches to the handwriting
        /// or number keyboard.
        /// </summary>
        private bool _needSaveKeyboard;
        /// <summary>
        /// When true, full-board character keys and backspace work on the pinyin buffer rather than
        /// typing into the target.
        /// </summary>
        private bool _usePinyin;
        private Task _autoCloseTask;
        /// <summary>
        /// Replaced on each show; only the latest source is kept, after the previous one has been
        /// cancelled.
        /// </summary>
        private CancellationTokenSource tokenSource;

        /// <summary>
        /// The setter runs under locker, but the getter does not. Assigning null only clears the
        /// field and leaves the keyboard type unchanged. A Number default passes true to
        /// ShiftKeyBoard and every other type passes false.
        /// </summary>
        public IVirtualKeyBoardTextBox InputControl
        {
            get
            {
                return _inputControl;
            }
            set
            {
                lock (locker)
                {
                    _inputControl = value;
                    if (_inputControl != null)
                    {
                        //设置虚拟键盘的类型
                        if (_inputControl.DefaultKeyboardType != KeyboardType.Number)
                        {
                            ShiftKeyBoard(_inputControl.DefaultKeyboardType, false);
                        }
                        else
                        {
                            ShiftKeyBoard(_inputControl.DefaultKeyboardType, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The control must be a TextBoxBase, because its Height and Width are read directly. Its
        /// screen position comes from GetControlPoint and is then offset by the current keyboard
        /// type and, for the other types, by the control's KeyboardPosition.
        /// </summary>
        private void SetKeyboardPosition(IVirtualKeyBoardTextBox control)
        {
            if (control != null)
            {
                var target = control as TextBoxBase;
                Point point = GetControlPoint(target);
                if (_currentKeyBoardType == KeyboardType.FullKeyBoard)
                {
                    // Places the keyboard 1 pixel below the box. If that would run past the
                    // primary screen's bottom, the next line moves it to end 1 pixel above the
                    // box: from top T it goes to T+h+1, then to T-1-Height.
                    point.Y += target.Height + 1;
                    if (point.Y + Height > Screen.PrimaryScreen.Bounds.Height)
                    {
                        point.Y = point.Y - target.Height - 2 - Height;
                    }
                    if (point.X + Width > Screen.PrimaryScreen.Bounds.Width)
                    {
                        // Centres the keyboard on the box when it would overflow to the right,
                        // then clamps it. With a screen 1024 wide, Width 800 and a box at X 700 of
                        // width 100: 700-350=350, and 350+800>1024, so X becomes 224.
                        point.X = point.X - (Width - target.Width) / 2;
                        if (point.X < 0)
                        {
                            point.X = 1;
                        }
                        if (point.X + Width > Screen.PrimaryScreen.Bounds.Width)
                        {
                            point.X = Screen.PrimaryScreen.Bounds.Width - Width;
                        }
                    }
                }
                else
                {
                    if (control.KeyboardPosition == KeyboardStartPosition.Auto)
                    {
                        point.Y += target.Height + 1;
                        if (point.Y + Height > Screen.PrimaryScreen.Bounds.Height)
                        {
                            point.Y = point.Y - target.Height - 2 - Height;
                        }
                        if (point.X + Width > Screen.PrimaryScreen.Bounds.Width)
                        {
                            // Auto mode flips below or above the box like the full board. On right
                            // overflow it aligns the keyboard's right edge with the box's right
                            // edge, without clamping at the left.
                            point.X = point.X - Width + target.Width;
                        }
                    }
                    else if (control.KeyboardPosition == KeyboardStartPosition.Down)
                    {
                        point.Y += target.Height + 1;
                    }
                    else if (control.KeyboardPosition == KeyboardStartPosition.Up)
                    {
                        // Up is measured from the box's top, leaving a 2-pixel gap above it. Left
                        // puts the keyboard's right edge at the box's left edge, and Right starts
                        // it at the box's right edge. Any other value leaves it at the box's
                        // top-left corner.
                        point.Y = point.Y - 2 - Height;
                    }
                    else if (control.KeyboardPosition == KeyboardStartPosition.Left)
                    {
                        point.X -= Width;
                    }
                    else if (control.KeyboardPosition == KeyboardStartPosition.Right)
                    {
                        point.X += target.Width;
                    }
                }
                Location = point;
                // Focus goes back to the text box after the keyboard moves.
                target.Focus();
            }
            else
            {
                // A null control hides the keyboard instead of positioning it.
                this.Visible = false;
            }
        }
        #endregion

        /// <summary>
        /// OnLoad and ShiftCharacter copy these two colours into new arrays on each key. The
        /// RegionType setter overwrites them, so RegionType must be set before load for the keys to
        /// pick up skin colours.
        /// </summary>
        private Color _numKeyBackColor = Color.FromArgb(21,99,101);//键盘基础色
        private Color _numKeyClickBackColor = Color.FromArgb(146, 201, 22);//键盘点击后颜色
        /// <summary>
        /// Guards assignment of InputControl.
        /// </summary>
        private object locker = new object();    //对象锁  

        #region 窗体加载的一些操作
        /// <summary>
        /// Styles and wires every key panel, creates the ink collector, applies the configured
        /// letter case and builds the candidate label list with its click handler. All of this runs
        /// once per form load.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            //初始化数字按键
            for (int i = 0; i < pnlNumberKeyboard.Controls.Count; i++)
            {
                var item = pnlNumberKeyboard.Controls[i];
                // POSButton instances in the number panel are left with their own style and
                // handlers.
                if (item is ExButton && !(item is POSButton))
                {
                    ExButton pbtn = item as ExButton;
                    if (pbtn != null)
                    {
                        pbtn.MyBackColor = new Color[] { _numKeyBackColor, _numKeyBackColor };
                        pbtn.MyClickBackColor = new Color[] { _numKeyClickBackColor, _numKeyClickBackColor };
                        pbtn.MyHoverBackColor = pbtn.MyBackColor;
                        // SetStyle is a protected Control method, so it is found through
                        // reflection with NonPublic. Turning off ControlStyles.Selectable stops
                        // the key from taking focus when clicked.
                        MethodInfo mi = pbtn.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod);
                        mi.Invoke(pbtn, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod, null, new Object[] { System.Windows.Forms.ControlStyles.Selectable, false }, System.Windows.Forms.Application.CurrentCulture);
                        // btnShift gets colours and the non-selectable style but no MouseDown
                        // handler here.
                        if (!item.Equals(btnShift))
                        {
                            pbtn.MouseDown += new MouseEventHandler(Button_Click);
                        }
                    }
                }
            }
            // The two pinyin paging buttons get the same base, click and hover colours as the
            // keys.
            btnPyRight.MyBackColor = btnPyLeft.MyBackColor = new Color[] { _numKeyBackColor, _numKeyBackColor };
            btnPyRight.MyClickBackColor = btnPyLeft.MyClickBackColor = new Color[] { _numKeyClickBackColor, _numKeyClickBackColor };
            btnPyRight.MyHoverBackColor = btnPyLeft.MyHoverBackColor = btnPyRight.MyBackColor;

            //初始化字母，符号按键
            for (int i = 0; i < pnlFullKeyBoard.Controls.Count; i++)
            {
                var item = pnlFullKeyBoard.Controls[i];
                if (item is ExButton)
                {
                    ExButton pbtn = item as ExButton;
                    if (pbtn != null)
                    {
                        pbtn.MyBackColor = new Color[] { _numKeyBackColor, _numKeyBackColor };
                        pbtn.MyClickBackColor = new Color[] { _numKeyClickBackColor, _numKeyClickBackColor };
                        pbtn.MyHoverBackColor = pbtn.MyBackColor;
                        MethodInfo mi = pbtn.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod);
                        mi.Invoke(pbtn, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod, null, new Object[] { System.Windows.Forms.ControlStyles.Selectable, false }, System.Windows.Forms.Application.CurrentCulture);
                        if (!item.Equals(btnShift))
                        {
                            pbtn.MouseDown += new MouseEventHandler(FullBoardButton_Click);
                        }
                    }
                }
            }

            //初始化手写按键
            if (_inputControl != null)
            {
                // Only runs if InputControl was assigned before the form loaded.
                InitalHandButton();
            }
            try
            {
                // The collector is created whatever the current keyboard type; OnVisibleChanged
                // replaces it on each handwriting show.
                mInkCollector = new Microsoft.Ink.InkCollector(pbWriter.Handle);
                mInkCollector.Enabled = true;
                mInkCollector.Stroke += new Microsoft.Ink.InkCollectorStrokeEventHandler(OnStrokeHandle);
            }
            catch (Exception ex)
            {
                LogUtil.Error("创建手写输入时出错", ex);
            }
            base.OnLoad(e);
            // The stored config value is cast to the enum after base.OnLoad, and ShiftCharacter
            // then applies that case to the letter keys and the shift key.
            _characterShiftType = (CharacterShiftType)DeviceConfig.Default.CharacterShiftType;
            ShiftCharacter();
            // The order matters: list index i is lblZ(i+1), which LoadPyChinese uses when it fills
            // labels from position 0.
            _listLabelHZ.Add(lblZ1);
            _listLabelHZ.Add(lblZ2);
            _listLabelHZ.Add(lblZ3);
            _listLabelHZ.Add(lblZ4);
            _listLabelHZ.Add(lblZ5);
            _listLabelHZ.Add(lblZ6);
            _listLabelHZ.Add(lblZ7);
            _listLabelHZ.Add(lblZ8);
            _listLabelHZ.Add(lblZ9);
            _listLabelHZ.Add(lblZ10);
            _listLabelHZ.Add(lblZ11);
            _listLabelHZ.Add(lblZ12);
            _listLabelHZ.Add(lblZ13);
            _listLabelHZ.Add(lblZ14);
            _listLabelHZ.Add(lblZ15);
            _listLabelHZ.Add(lblZ16);
            _listLabelHZ.Add(lblZ17);
            _listLabelHZ.Add(lblZ18);
            _listLabelHZ.Add(lblZ19);
            _listLabelHZ.Add(lblZ20);
            _listLabelHZ.Add(lblZ21);
            _listLabelHZ.Add(lblZ22);
            _listLabelHZ.Add(lblZ23);
            _listLabelHZ.Add(lblZ24);
            _listLabelHZ.Add(lblZ25);
            _listLabelHZ.Add(lblZ26);
            _listLabelHZ.ForEach(l =>
            {
                l.Text = "";
                // Clicking a non-blank candidate commits its text to the target and then refreshes
                // the candidate row.
                l.Click += (obj, ev) =>
                {
                    var lbl = obj as Label;
                    if (lbl != null && !string.IsNullOrWhiteSpace(lbl.Text))
                    {
                        var hzString = lbl.Text;
                        // When no pinyin is pending, the target's whole Text is emptied first.
                        // This is the case for the follow-up candidates shown after a commit,
                        // because SplitPinyin has cleared lblPinyin by then.
                        var allNew = lblPinyin.Text.Trim().Length == 0;
                        if (allNew)
                        {
                            ((TextBoxBase)InputControl).Text = "";
                        }
                        var charArray = hzString.ToArray();
                        foreach (var item in charArray)
                        {
                            // ASCII characters (0x00 to 0x7F) are sent as WM_CHAR with the
                            // character code and lParam 1.
                            if (item >= 0x0000 && item <= 0x007f)
                            {
                                if (InputControl != null)
                                {
                                    WinUser32.SendMessage(((TextBoxBase)InputControl).Handle, WM_CHAR, item, 1);
                                }
                            }
                            else
                            {
                                // Other characters are encoded as GB2312, and the first two bytes
                                // are packed low byte first, so bytes 0xC4 and 0xE3 give 0xE3C4. A
                                // character that encodes to fewer than two bytes is not sent.
                                byte[] buffer = Encoding.GetEncoding("GB2312").GetBytes(item + "");
                                if (buffer.Length >= 2)
                                {

                                    var kb = (buffer[0] | (buffer[1] << 8));
                                    if (InputControl != null)
                                    {
                                        WinUser32.SendMessage(((TextBoxBase)InputControl).Handle, WM_CHAR, kb, 0);
                                    }
                                }
                            }
                        }
                        // After a commit made from pending pinyin, the delegate is asked for
                        // follow-up candidates based on the trimmed target text. If it returns
                        // none, the committed string itself is inserted, so the row shows at least
                        // that.
                        if (InputControl.PinyinSelectAfterMatch != null && !allNew)
                        {
                            var currentStep = ((TextBoxBase)InputControl).Text.Trim();
                            var otherCharecater = InputControl.PinyinSelectAfterMatch(currentStep);
                            if (otherCharecater.Count == 0)
                            {
                                otherCharecater.Insert(0, hzString);
                            }
                            if (otherCharecater.Count > 0)
                            {
                                _currentPyChinese.Clear();
                                _inputPinyin.Clear();
                                // SplitPinyin runs first, because it empties the labels, lblPinyin
                                // and the index. Only then is the follow-up list assigned and
                                // paged from its start.
                                SplitPinyin();
                                _currentPyChinese = otherCharecater;
                                LoadPyChinese(1);
                                return;
                            }
                            else
                            {
                                _inputPinyin.Clear();
                                SplitPinyin();
                                return;

                            }
                        }
                        else
                        {
                            // Plain commits, and commits with no follow-up delegate, end with an
                            // empty buffer and a blank candidate row.
                            _inputPinyin.Clear();
                            SplitPinyin();
                        }
                    }
                };
            });
        }
        #endregion

        #region 全键盘点击按键操作

        private CharacterShiftType _characterShiftType = CharacterShiftType.Lower;
        /// <summary>
        /// Sets letter-key case from each button's name: "btn" is removed and a single remaining
        /// A–Z or a–z letter marks a letter key. Digit keys such as btn1 and longer names such as
        /// btnDot are left alone.
        /// </summary>
        private void ShiftCharacter()
        {

            foreach (var item in pnlFullKeyBoard.Controls)
            {
                if (item is ExButton)
                {
                    ExButton btn = item as ExButton;
                    string name = btn.Name.Replace("btn", "");
                    if (name.Length == 1)
                    {
                        char c = name.ToCharArray()[0];
                        if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
                        {
                            if (_characterShiftType == CharacterShiftType.Lower)
                                btn.Text = btn.Text.ToLower();
                            else
                                btn.Text = btn.Text.ToUpper();
                        }
                    }
                }
            }
            // In lowercase the shift key uses the normal key colours and either the skin's font
            // and fore colour or white. In uppercase it uses one fixed colour for all three
            // states.
            if (_characterShiftType == CharacterShiftType.Lower)
            {
                this.btnCharShift.MyBackColor = new Color[] { _numKeyBackColor, _numKeyBackColor };
                this.btnCharShift.MyClickBackColor = new Color[] { _numKeyClickBackColor, _numKeyClickBackColor };
                this.btnCharShift.MyHoverBackColor = btnCharShift.MyBackColor;
                if (_skinStyle != null)
                {
                    this.btnCharShift.Font = _skinStyle.Font;
                    btnCharShift.HoverForeColor = btnCharShift.ForeColor = _skinStyle.ForeColor;
                }
                else
                {
                    btnCharShift.HoverForeColor = btnCharShift.ForeColor = Color.White;
                }
            }
            else
            {
                this.btnCharShift.MyBackColor = this.btnCharShift.MyClickBackColor = this.btnCharShift.MyHoverBackColor = new Color[] { Color.FromArgb(1, 105, 104), Color.FromArgb(1, 105, 104), Color.FromArgb(1, 105, 104) };
                btnCharShift.HoverForeColor = btnCharShift.ClickForeColor = btnCharShift.ForeColor = Color.FromArgb(181, 181, 189);
            }
        }

        /// <summary>
        /// 全键盘文本输入逻辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FullBoardButton_Click(object sender, MouseEventArgs e)
        {
            ExButton btn = sender as ExButton;
            // btnCharShift toggles the case and redraws the keys; it never types a character.
            if (btn.Name == "btnCharShift")
            {
                if (_characterShiftType == CharacterShiftType.Lower)
                    _characterShiftType = CharacterShiftType.Upper;
                else
                    _characterShiftType = CharacterShiftType.Lower;
                ShiftCharacter();
                return;
            }
            else if (btn.Name.Contains("btnEmpty"))
            {
                return;
            }
            // b holds the character code to type; it stays 0 for keys whose text is not exactly
            // one character, and those keys do nothing.
            int b = 0;
            if (btn.Name == "btnDot")
            {
                b = '.';
            }
            else if (btn.Name == "btnBack2")
            {
                // In pinyin mode backspace first removes the last buffered letter and re-segments.
                // Only when the buffer is already empty does it clear the candidate state and
                // delete from the target through the number panel's handler, called with a null
                // event.
                if (_usePinyin)
                {

                    if (_inputPinyin.Count > 0)
                    {
                        _inputPinyin.RemoveAt(_inputPinyin.Count - 1);
                        SplitPinyin();
                        return;
                    }
                    else
                    {
                        _listLabelHZ.ForEach(l =>
                        {
                            l.Text = "";
                        });
                        lblPinyin.Text = string.Empty;
                        _currentPyChinese.Clear();
                        _currentPyChineseIndex = 0;
                        _lastShowPyCount = 0;
                        Button_Click(btnKeyBack, null);
                        return;
                    }
                }
                Button_Click(btnKeyBack, null);
                return;
            }
            else if (btn.Name == "btnHandWriter")
            {
                // Switching keeps the current _needSaveKeyboard flag rather than choosing a new
                // one.
                ShiftKeyBoard(KeyboardType.Handwritten, _needSaveKeyboard);
                return;
            }
            else if (btn.Name == "btnNumber")
            {
                ShiftKeyBoard(KeyboardType.Number, _needSaveKeyboard);
                return;
            }
            else
            {
                var name = btn.Text;
                if (name.Length == 1)
                {
                    b = name.ToCharArray()[0];
                }
            }
            if (b > 0)
            {
                if (_usePinyin)
                {
                    // The check runs before the append, so the buffer holds at most 51 letters: at
                    // 50 one more is added, and at 51 further keys are ignored.
                    if (_inputPinyin.Count > 50)
                    {
                        return;
                    }
                    // Each letter is stored as its own string in the case shown on the key, then
                    // the whole buffer is segmented again.
                    _inputPinyin.Add(((char)b) + "");
                    SplitPinyin();
                    return;
                }
                // Outside pinyin mode the code goes straight to the target through InputChar.
                InputChar(b);
            }
        }
        #endregion

        #region 拼音输入逻辑


        /// <summary>
        /// Raw letters typed in pinyin mode, one per entry, in order.
        /// </summary>
        private List<string> _inputPinyin = new List<string>();
        private List<Label> _listLabelHZ = new List<Label>();
        /// <summary>
        /// Candidate strings, highest times first, shared by SplitPinyin, LoadPyChinese and the
        /// candidate click handler.
        /// </summary>
        private List<string> _currentPyChinese = new List<string>();
        /// <summary>
        /// Forward paging moves this past each candidate it shows; backward paging moves it back.
        /// </summary>
        private int _currentPyChineseIndex = 0;
        /// <summary>
        /// Number of candidates placed on the current page, used by backward paging to skip over
        /// it.
        /// </summary>
        private int _lastShowPyCount = 0;
        /// <summary>
        /// Always resets the labels, lblPinyin, the candidate list and both paging counters first,
        /// so an empty buffer leaves a blank row.
        /// </summary>
        private void SplitPinyin()
        {
            _listLabelHZ.ForEach(l =>
            {
                l.Text = "";
            });
            lblPinyin.Text = string.Empty;
            _currentPyChinese.Clear();
            _currentPyChineseIndex = 0;
            _lastShowPyCount = 0;
            if (_inputPinyin.Count == 0)
            {
                return;
            }
            // The segmented string is treated as syllables separated by apostrophes: a trailing
            // apostrophe is dropped and lblPinyin shows the result.
            string py = PinyinFindUtil.splitePinyin(string.Join("", _inputPinyin));
            py = py.TrimEnd('\'');
            lblPinyin.Text = py;
            if (_pinyinDict.ContainsKey(py))
            {
                // An exact key match lists that key's entries by descending times.
                _currentPyChinese = _pinyinDict[py].OrderByDescending(t => t.times).Select(t => t.chinese).ToList();
            }
            else
            {
                //全匹配能搜到的
                //按首个音节泛搜索，再根据字数进行过滤，让数据量足够小
                var keys = py.Split('\'');
                var length = keys.Length;
                var keyList = _pinyinKeys.Where(k => k.StartsWith(keys[0]));
                var newFilter = new List<string>();
                // Builds an unanchored pattern: "zh'g" becomes "zh.*'g.*", and only keys starting
                // with the first syllable "zh" are tested. A key is kept if it matches and has an
                // entry whose extra equals the syllable count, 2 here.
                var reg = py.Replace("'", ".*'") + ".*";
                foreach (var item in keyList)
                {
                    if (Regex.IsMatch(item, reg))
                    {
                        if (_pinyinDict[item].Exists(t => t.extra == length))
                        {
                            newFilter.Add(item);
                        }
                    }
                }
                var listPinyinData = new List<PinyinData>();

                foreach (var item in newFilter)
                {
                    listPinyinData.AddRange(_pinyinDict[item].Where(t => t.extra == length));
                }
                // All entries with the matching extra from every kept key are merged and ranked
                // together by times.
                listPinyinData = listPinyinData.OrderByDescending(o => o.times).ToList();
                _currentPyChinese = listPinyinData.Select(t => t.chinese).ToList();
            }
            LoadPyChinese(1);

        }
        /// <summary>
        /// A flag of 1 pages forward from _currentPyChineseIndex; any other value pages backward.
        /// Labels are filled until their widths plus 6 each reach 622.
        /// </summary>
        private void LoadPyChinese(int flag)
        {
            int maxWidth = 622;
            int currentWidth = 0;
            if (flag == 1)
            {
                if (_currentPyChineseIndex < 0)
                {
                    _currentPyChineseIndex = 0;
                }
                var needIndex = _currentPyChineseIndex;
                _lastShowPyCount = 0;
                // If the index is already past the last candidate, nothing is redrawn and the
                // labels keep their text.
                if (needIndex <= _currentPyChinese.Count - 1)
                {
                    _listLabelHZ.ForEach(l =>
                    {
                        l.Text = "";
                    });
                    int i = 0;
                    for (int start = needIndex; start < _currentPyChinese.Count; start++)
                    {
                        _listLabelHZ[i].Text = _currentPyChinese[start].Trim();
                        currentWidth += (_listLabelHZ[i].Width + 6);
                        if (maxWidth <= currentWidth)
                        {
                            // The label that reaches the width limit is blanked, and both counters
                            // step back by one. With candidates 0 to 4 fitting and 5 overflowing,
                            // the index ends at 4 and the count at 4. If all remaining candidates
                            // fit, the index ends at Count.
                            _listLabelHZ[i].Text = "";
                            _currentPyChineseIndex--;
                            _lastShowPyCount--;
                            break;
                        }
                        else
                        {
                            _lastShowPyCount++;
                            _currentPyChineseIndex++;
                            i++;
                        }
                    }
                }

            }
            else
            {
                // Backward paging first clamps the index to the last candidate. Nothing changes
                // unless the index is greater than the count on show.
                if (_currentPyChineseIndex >= _currentPyChinese.Count)
                {
                    _currentPyChineseIndex = _currentPyChinese.Count - 1;
                }
                var needIndex = _currentPyChineseIndex;
                if (needIndex > _lastShowPyCount)
                {
                    needIndex -= _lastShowPyCount;
                    _listLabelHZ.ForEach(l =>
                    {
                        l.Text = "";
                    });
                    var list = new List<string>();
                    _lastShowPyCount = 0;
                    for (int start = needIndex; start >= 0; start--)
                    {
                        // Label 0 is used only to measure each candidate while walking backwards.
                        // The fitted strings are collected, then reversed and written to the
                        // labels in list order.
                        _listLabelHZ[0].Text = _currentPyChinese[start].Trim();
                        currentWidth += (_listLabelHZ[0].Width + 6);
                        if (maxWidth <= currentWidth)
                        {
                            // On overflow the index steps forward by one and the count back by
                            // one.
                            _currentPyChineseIndex++;
                            _lastShowPyCount--;
                            break;
                        }
                        else
                        {
                            list.Add(_currentPyChinese[start]);
                            _lastShowPyCount++;
                            _currentPyChineseIndex--;
                        }
                    }
                    list.Reverse();
                    var j = 0;
                    foreach (var item in list)
                    {
                        _listLabelHZ[j].Text = item;
                        j++;
                    }
                }

            }
        }
        #endregion

        #region Windows消息机制
        /// <summary>
        /// Standard Win32 activation message numbers and the MA_NOACTIVATE reply code, written in
        /// decimal.
        /// </summary>
        private const int WM_ACTIVATE = 6;
        private const int WM_ACTIVATEAPP = 28;
        private const int WM_NCACTIVATE = 134;
        private const int WA_INACTIVE = 0;
        private const int WM_MOUSEACTIVATE = 33;
        private const int MA_NOACTIVATE = 3;

        /// <summary>
        /// The standard Win32 character message, sent to the target's handle when a candidate is
        /// committed.
        /// </summary>
        private const int WM_CHAR = 0x0102;
        private const int WM_BACK = 0x0100;

        /// <summary>
        /// Bound to pbWriter's window handle. It is created in OnLoad and rebuilt whenever the form
        /// is shown in handwriting mode.
        /// </summary>
        private Microsoft.Ink.InkCollector mInkCollector;

        private ExButton[] arrNormalButton;

        private DALLALIN.RMS.Skins.ControlStyles.RegionType _regionType = DALLALIN.RMS.Skins.ControlStyles.RegionType.None;
        private SelectedControlStyle _skinStyle;
        [System.ComponentModel.Description("获取或设置当前的区域标识")]
        public DALLALIN.RMS.Skins.ControlStyles.RegionType RegionType
        {
            get { return _regionType; }
            // The setter takes the first keyboard style for the region. The font, fore colour and
            // key colours are applied only when the region is not None and a style exists.
            // ShiftCharacter still uses any style found, even for None.
            set
            {
                _regionType = value;
                _skinStyle = ApplicationStyle.Current.KeyboardStyles.FirstOrDefault(t => t.RegionType == this._regionType);
                if (this._regionType != RegionType.None && _skinStyle != null)
                {
                    this.Font = _skinStyle.Font;
                    this.ForeColor = _skinStyle.ForeColor;
                    _numKeyBackColor = _skinStyle.BackColor;
                    _numKeyClickBackColor = _skinStyle.SelectedBackColor;
                    this.Invalidate();
                }
            }
        }

        private bool _autoSetTopMost = true;
        #endregion

        #region 控件
        private System.ComponentModel.IContainer components;
        private ExPanel pnlNumberKeyboard;
        private ExPanel pnlHandleKeyboard;
        private ExButton btnKeyDot;
        private ExButton btnKey0;
        private ExButton btnKey3;
        private ExButton btnKey6;
        private ExButton btnKey9;
        private ExButton btnKey2;
        private ExButton btnKey1;
        private ExButton btnKey5;
        private ExButton btnKey8;
        private ExButton btnKey7;
        private ExButton btnKey4;
        /// <summary>
        /// Excluded from the MouseDown wiring in both panel loops, so these handlers never fire for
        /// it.
        /// </summary>
        private ExButton btnShift;
        private ExButton btnKeyBack;
        private ExButton btnClose;
        private PictureBox pbWriter;
        private ExButton btnBack1;
        private ExButton btnNormalWord2;
        private ExButton btnNormalWord1;
        private ExButton btnTopWord;
        private ExButton btnClose1;
        private ExButton btnShift1;
        private ExButton btnShift2;
        private ExButton btnClear;
        private ExButton btnSpace;
        private ExButton btnNormalWord6;
        private ExButton btnNormalWord5;
        private ExButton btnNormalWord4;
        private ExButton btnNormalWord3;
        private ExButton pWriterBg;
        private ExPanel pnlFullKeyBoard;
        /// <summary>
        /// Full-board digit keys type their one-character text directly and are left untouched by
        /// ShiftCharacter.
        /// </summary>
        private ExButton btn1;
        private ExButton btnHandWriter;
        private ExButton btn0;
        private ExButton btn9;
        private ExButton btn8;
        private ExButton btn7;
        private ExButton btn6;
        private ExButton btn5;
        private ExButton btn4;
        private ExButton btn3;
        private ExButton btn2;
        private ExButton btnBack2;
        private ExButton btnClose2;
        /// <summary>
        /// Any button whose name contains "btnEmpty" is ignored by FullBoardButton_Click.
        /// </summary>
        private ExButton btnEmpty2;
        private ExButton btnNumber;
        private ExButton btnCharShift;
        /// <summary>
        /// Each letter key's case comes from its name, while the character typed comes from its
        /// current text.
        /// </summary>
        private ExButton btnP;
        private ExButton btnL;
        private ExButton btnDot;
        private ExButton btnO;
        private ExButton btnK;
        private ExButton btnM;
        private ExButton btnI;
        private ExButton btnJ;
        private ExButton btnN;
        private ExButton btnU;
        private ExButton btnH;
        private ExButton btnB;
        private ExButton btnY;
        private ExButton btnG;
        private ExButton btnV;
        private ExButton btnT;
        private ExButton btnF;
        private ExButton btnC;
        private ExButton btnR;
        private ExButton btnD;
        private ExButton btnX;
        private ExButton btnE;
        private ExButton btnS;
        private ExButton btnZ;
        private ExButton btnW;
        private ExButton btnA;
        private ExButton btnQ;
        private ExButton btnFullBoard;
        private ExButton btnUsePinyin;
        private ExFlowLayoutPanel pnlSelectHZ;
        private ExLabel lblPinyin;
        private ExButton btnPyRight;
        private ExButton btnPyLeft;
        private ExPanel exPanel1;
        private ExFlowLayoutPanel exFlowLayoutPanel1;
        /// <summary>
        /// lblZ1 to lblZ26 are added in this order to _listLabelHZ and form the candidate row.
        /// </summary>
        private ExLabel lblZ1;
        private ExLabel lblZ2;
        private ExLabel lblZ3;
        private ExLabel lblZ4;
        private ExLabel lblZ5;
        private ExLabel lblZ6;
        private ExLabel lblZ7;
        private ExLabel lblZ8;
        private ExLabel lblZ9;
        private ExLabel lblZ10;
        private ExLabel lblZ11;
        private ExLabel lblZ12;
        private ExLabel lblZ13;
        private ExLabel lblZ14;
        private ExLabel lblZ15;
        private ExLabel lblZ16;
        private ExLabel lblZ17;
        private ExLabel lblZ18;
        private ExLabel lblZ19;
        private ExLabel lblZ20;
        private ExLabel lblZ21;
        private ExLabel lblZ22;
        private ExLabel lblZ23;
        private ExLabel lblZ24;
        private ExLabel lblZ25;
        private ExLabel lblZ26;
        #endregion
    }
}
