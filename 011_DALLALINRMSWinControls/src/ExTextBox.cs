/*
 * A TextBox that checks every typed, pasted or on-screen-keyboard character against the ExPattern
 * regular expression and rolls the text back when the result fails. WndProc sends WM_CHAR and
 * WM_PASTE to IsMatch. IsMatch lets the base control apply the edit, then checks the regex, a
 * CnLength cap picked by exact pattern string, and an optional MinValue..MaxValue range. While the
 * box is empty, a placeholder (ExDefaultMessage) is shown in its own color with masking off, and
 * the real PasswordChar is kept in _passwordChar so it can be restored. Mouse-down opens the
 * shared VirtualKeyboard, whose key callbacks come back as WM_CHAR messages.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using FlexCell;
using DALLALIN.RMS.Infrastructure;
using Message = System.Windows.Forms.Message;
using DALLALIN.RMS.Skins;
using DALLALIN.RMS.Skins.ControlStyles;
using System.ServiceModel;

namespace DALLALIN.RMS.WinControls
{
	/// <summary>
	/// 文本扩展类,提供对输入范围的验证
	/// </summary>
    [CallbackBehavior(UseSynchronizationContext = false)]
    public class ExTextBox : TextBox
    {
        /// <summary>
        /// 按键消息
        /// </summary>
        protected const int WM_CHAR = 0x0102;
        /// <summary>
        /// 复制消息
        /// </summary>
        protected const int WM_COPY = 0x0301;
        /// <summary>
        /// 粘贴
        /// </summary>
        protected const int WM_PASTE = 0x0302;
        /// <summary>
        /// 按键
        /// </summary>
        protected const int WM_KEYDOWN = 0x100;

        /// <summary>
        /// When true, OnMouseDown skips opening the virtual keyboard and HideVirtualKeyBoard does
        /// nothing.
        /// </summary>
        private bool _hideVirtualKey;
        /// <summary>
        /// 输入验证的正则表达式
        /// </summary>
        protected string ea = @"^.*$";
        /// <summary>
        /// Backs ExEnabledValueRangeCheck; when set, IsMatch also requires a non-blank value to be
        /// numeric and to lie within MinValue..MaxValue.
        /// </summary>
        private bool _exEnabledValueCheck;
        /// <summary>
        /// Lock object that serializes the WM_CHAR messages OnInputResult sends for this instance.
        /// </summary>
        private object _synInput = new object();
        /// <summary>
        /// Read only by OnLeave: it decides whether an empty box under the amount pattern becomes
        /// "0.00".
        /// </summary>
        private bool _exAutoFillText = true;
        private string _exDefaultMessage = string.Empty;
        /// <summary>
        /// Placeholder color; ApplyStyle overwrites it with the skin's DefaultMessageColor when a
        /// style applies.
        /// </summary>
        private Color _exDefaultMessageColor = Color.FromArgb(204, 204, 204);
        /// <summary>
        /// The real mask character, stored while the placeholder shows with masking off
        /// (PasswordChar '\0') so it can be put back when real text is shown.
        /// </summary>
        private char _passwordChar;

	    private BodyOrDialogRegionType _regionType;

	    /// <summary>
	    /// Cached by ApplyStyle and read by the Enabled setter; it is null until the first
	    /// ApplyStyle, or when no style matches, and the Enabled setter then leaves colors alone.
	    /// </summary>
	    private TextBoxStyle _skinStyle;

	    private static SynchronizationContext _synchronizationContext;
        /// <summary>
        /// Set after the first keyboard-opening mouse-down so the ancestor click handlers are wired
        /// only once per control.
        /// </summary>
        private bool _registerClickEvent;

        private IContainer components;

		/// <summary>
		/// 构造文本扩展类
		/// </summary>
		public ExTextBox()
		{
			InitializeComponent();
			// The field is static, so every new instance overwrites it with the context of the
			// thread that built it.
			_synchronizationContext = SynchronizationContext.Current;
		}

		/// <summary>
		/// 构造文本扩展类
		/// </summary>
		/// <param name="container">传入的<see cref="IContainer">容器</see></param>
		public ExTextBox(IContainer container)
		{
			container.Add(this);

			InitializeComponent();
			_synchronizationContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// 限制输入控件，用来模拟android输入，使用时需传入定制的正则表达式
        /// </summary>
        public string ExPattern
        {
            // The default "^.*$" accepts any single-line text. Several methods compare this string
            // by exact equality, so time editing, amount padding and CnLength caps apply only when
            // the pattern is set to exactly those strings.
            get { return ea; }
            set { ea = value; }
        }

        /// <summary>
        /// 默认消息，用来显示在输入框
        /// </summary>
        public string ExDefaultMessage
        {
            get { return _exDefaultMessage; }
            set
            {
                // Save the current mask only when the placeholder is not being shown; while it
                // shows, PasswordChar is '\0' and saving it would lose the real mask.
                if (string.IsNullOrEmpty(_exDefaultMessage) || Text != _exDefaultMessage)
                {
                    _passwordChar = PasswordChar;
                }
                _exDefaultMessage = value;
                // A new placeholder is displayed at once only if the box has no text.
                if (!string.IsNullOrEmpty(_exDefaultMessage) && string.IsNullOrEmpty(Text))
                {
                    Text = _exDefaultMessage;
                    PasswordChar = '\0';
                    ForeColor = _exDefaultMessageColor;
                    ApplyStyle();
                }
            }
        }

        /// <summary>
        /// 默认文本颜色,用来显示默认消息
        /// </summary>
        public Color ExDefaultMessageColor
        {
            set { _exDefaultMessageColor = value; }
        }

        /// <summary>
        /// 文本框的当前文本
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                // Any assignment, including one made by the placeholder code, switches back to
                // black text and the saved mask. Callers that show the placeholder therefore set
                // PasswordChar and ForeColor after setting Text.
                base.Text = value;
                if (!string.IsNullOrEmpty(_exDefaultMessage))
                {
                    if (ForeColor != Color.Black)
                    {
                        ForeColor = Color.Black;
                    }

                    if (_passwordChar != default(Char))
                    {
                        PasswordChar = _passwordChar;
                    }
                }
            }
        }

        /// <summary>
        /// 设置隐藏/显示键盘
        /// </summary>
        [Browsable(true), Description("设置隐藏/显示键盘"), DefaultValue(false)]
        public bool ExHideVirtualKey
        {
            get { return _hideVirtualKey; }
            set { _hideVirtualKey = value; }
        }

		/// <summary>
		/// 是否启用值范围检查
		/// </summary>
		[Browsable(true),Description("是否启用值范围检查"),DefaultValue(false)]
		public bool ExEnabledValueRangeCheck
		{
			get { return _exEnabledValueCheck; }
			set { _exEnabledValueCheck = value; }
		}

        /// <summary>
        /// 空值是否自动填充为0.00
        /// </summary>
        [Browsable(true), Description("设置空值是否自动填充0.00"), DefaultValue(true)]
        public bool ExAutoFillText
        {
            get { return _exAutoFillText; }
            set { _exAutoFillText = value; }
        }

		/// <summary>
		/// 输入数值的最小值
		/// </summary>
		[Browsable(true), Description("最小值"), DefaultValue(0)]
		public decimal MinValue { get; set; }

		/// <summary>
		/// 输入数值的最大值
		/// </summary>
		[Browsable(true), Description("最大值"), DefaultValue(0)]
		public decimal MaxValue { get; set; }

        /// <summary>
        /// 区域
        /// </summary>
        [Description("获取或设置当前的区域标识")]
        public BodyOrDialogRegionType RegionType
        {
            get { return _regionType; }
            // Restyles immediately, because the skin entry is looked up by region.
            set { _regionType = value; ApplyStyle(); }
        }

	    protected override void OnLayout(LayoutEventArgs levent)
	    {
	        base.OnLayout(levent);
	        // Runs on every layout pass, so skin colors are reapplied whenever the control is laid
	        // out.
	        ApplyStyle();
	    }

	    private void ApplyStyle()
	    {
	        // Takes the first skin entry whose RegionType matches. With RegionType None, or when
	        // no entry matches, no colors change, but the control is still invalidated.
	        _skinStyle =
	            ApplicationStyle.Current.TextBoxStyles.FirstOrDefault(t => t.RegionType == _regionType);

	        if (_regionType != BodyOrDialogRegionType.None && _skinStyle != null)
	        {
	            BackColor = _skinStyle.BackColor;
	            Font = _skinStyle.Font;
	            ForeColor = _skinStyle.ForeColor;
                // Set before ShowDefaultMsg so that a placeholder shown below uses the skin's
                // placeholder color.
                ExDefaultMessageColor = _skinStyle.DefaultMessageColor;

                BorderStyle = BorderStyle.FixedSingle;
	            if (!Enabled)
	            {
	                this.BackColor = _skinStyle.DisabledBackColor;
	                this.ForeColor = _skinStyle.DisabledForeColor;
	            }
                // Runs last so that placeholder color and masking override the normal skin
                // ForeColor set above.
                ShowDefaultMsg();
	        }
            Invalidate();
	    }

        /// <summary>
        /// 是否禁用/只读控件
        /// </summary>
        [Description("是否禁用/只读控件"), Browsable(true)]
	    public new bool Enabled
	    {
	        get { return base.Enabled; }
	        set
	        {
	            base.Enabled = value;

	            if (_regionType != BodyOrDialogRegionType.None && _skinStyle != null)
	            {
	                if (!value)
	                {
	                    this.BackColor = _skinStyle.DisabledBackColor;
	                    this.ForeColor = _skinStyle.DisabledForeColor;
	                }
	                else
	                {
	                    this.ForeColor = _skinStyle.ForeColor;
	                    this.BackColor = _skinStyle.BackColor;
	                    this.BorderStyle = BorderStyle.FixedSingle;
	                }
	            }

	            Invalidate();
	        }
	    }

		protected override void WndProc(ref Message m)
		{
            // Set for every message that IsMatch handled. IsMatch calls base.WndProc itself, so
            // the message must not be passed to the base a second time.
            bool found = false;
            switch (m.Msg)
            {
                case WM_CHAR:
                    {
                        // Backspace is validated too, so a deletion that breaks the pattern is
                        // undone, and the time pattern uses it to zero a digit.
                        if ((int)m.WParam == 8)//back
                        {
                            IsMatch(m);
                            found = true;
                        }
                        else if ((int)m.WParam == 13  //enter
                           || (int)m.WParam == 24  //Ctrl+X
                           || (int)m.WParam == 22  //Ctrl+V
                           || (int)m.WParam == 26  //Ctrl+Z
                           || (int)m.WParam == 3 //Ctrl+C                            
                            )
                        {
                            //这些按键交给默认处理
                        }
                        else
                        {
                            IsMatch(m);
                            found = true;
                        }
                        break;
                    }
                // Pasted text is checked the same way as a typed character: the base inserts it,
                // then the whole new text is validated.
                case WM_PASTE:
                    {
                        IsMatch(m);
                        found = true;
                        break;
                    }

            }
            if (!found)
            {
                base.WndProc(ref m);
            }
		}

        /// <summary>
        /// Lets the base control apply the message, then validates the full resulting text and
        /// restores the earlier text if any check fails. For the HH:MM:SS pattern it also makes the
        /// box act as fixed-width overwrite editing by keeping exactly one character selected.
        /// </summary>
        private void IsMatch(Message m)
        {
            // With the time pattern, any character other than backspace and the ASCII digits
            // 48..57 ('0'..'9') is dropped here; WndProc has already marked it handled, so it
            // never reaches the base.
            if (ea == @"^[2][0-3]:[0-5][0-9]:[0-5][0-9]$|^[0-1][0-9]:[0-5][0-9]:[0-5][0-9]$" && (int)m.WParam != 8)
            {
                if ((int)m.WParam < 48 || (int)m.WParam > 57)
                {
                    return;
                }
            }
            // Typing replaces the placeholder state, so normal color and masking are restored
            // before the edit is applied.
            if (!string.IsNullOrEmpty(_exDefaultMessage))
            {
                if (ForeColor != Color.Black)
                {
                    ForeColor = Color.Black;
                }
                if (_passwordChar != default(Char))
                {
                    PasswordChar = _passwordChar;
                }

            }
            // Text from before the edit, used to roll back a rejected change.
            string tempStr = Text;
            base.WndProc(ref m);
            bool found = false;
            string temp = Text;
            // temp is passed by ref, so the later checks use whatever value RegexUtil.IsMatch
            // leaves in it.
            if (!RegexUtil.IsMatch(ref temp, ea))
            {
                found = true;                
            }
            CheckCnLength(ref found, temp);
            // With the range check on and MinValue and MaxValue both left at their default 0, only
            // values equal to 0 pass.
            if (_exEnabledValueCheck && !string.IsNullOrWhiteSpace(temp))
            {
                if (!temp.IsNumber())
                {
                    found = true;
                }
                else
                {
                    decimal currValue = TryConvertUtil.ToDecimal(temp, 0m);
                    if (currValue > this.MaxValue || currValue < this.MinValue)
                    {
                        found = true;
                    }
                }
            }
            if (found)
            {
                // For the time pattern the caret stays where the edit left it instead of jumping
                // to the end, so the per-character selection below continues from there.
                if (ea == @"^[2][0-3]:[0-5][0-9]:[0-5][0-9]$|^[0-1][0-9]:[0-5][0-9]:[0-5][0-9]$")
                {
                    int start = SelectionStart;
                    Text = tempStr;
                    SelectionStart = start;
                }
                else
                {
                    Text = tempStr;
                    SelectionStart = Text.Length;
                }
            }
            if (ea == @"^[2][0-3]:[0-5][0-9]:[0-5][0-9]$|^[0-1][0-9]:[0-5][0-9]:[0-5][0-9]$")
            {
                // Example: with "12:34:56" and index 4 selected, backspace deletes it. The shorter
                // text fails the pattern and is restored with the caret at 4. Index 4 is then set
                // to '0', giving "12:30:56", and the selection moves left to index 3.
                if ((int)m.WParam == 8)
                {
                    // Positions 2 and 5 are the colons, which are never zeroed.
                    if (SelectionStart != 2 && SelectionStart != 5 && SelectionStart < Text.Length)
                    {
                        char[] s = Text.ToArray();
                        s[SelectionStart] = '0';
                        string retuStr = string.Empty;
                        foreach (char str in s)
                        {
                            retuStr += str.ToString();
                        }
                        int start = SelectionStart;
                        Text = retuStr;
                        SelectionStart = start;
                    }                    
                    if (SelectionStart > 0)
                    {
                        var selectionStart = SelectionStart;
                        SelectionStart = --selectionStart;
                    }                    
                    Select(SelectionStart, 1);
                    return;
                }
                else
                {
                    // After a digit is typed at index 1 or 4, the caret sits on a colon, so it
                    // skips ahead to the next digit before one character is selected.
                    if (SelectionStart == 2)
                    {
                        SelectionStart = 3;
                    }
                    if (SelectionStart == 5)
                    {
                        SelectionStart = 6;
                    }
                    Select(SelectionStart, 1);
                }

            }
        }

        /// <summary>
        /// Adds a second length cap, measured with CnLength, for specific pattern strings. Each
        /// pattern is matched by exact string equality with ea, and the cap is the quantifier
        /// written in that pattern; any other pattern gets no extra cap. The flag is only ever set
        /// to true here, never cleared.
        /// </summary>
        private void CheckCnLength(ref bool found, string temp)
        {
            if (ea == @"^*$" && temp.CnLength() > 28)
            {
                found = true;
            }
            if (ea == @"^.{0,600}$" && temp.CnLength() > 600)
            {
                found = true;
            }
            if (ea == @"^.{0,24}$" && temp.CnLength() > 24)
            {
                found = true;
            }
            if (ea == @"^.{0,32}$" && temp.CnLength() > 32)
            {
                found = true;
            }
            if (ea == @"^[a-zA-Z\u4e00-\u9fa5_]{0,18}$" && temp.CnLength() > 18)
            {
                found = true;
            }
            if (ea == @"^.{0,50}$" && temp.CnLength() > 50)
            {
                found = true;
            }
            if (ea == @"^[0-9a-zA-Z\u4e00-\u9fa5_\.]{0,8}$" || ea == @"^[0-9a-zA-Z\u4e00-\u9fa5]{0,8}$")
            {
                if (temp.CnLength() > 8)
                {
                    found = true;
                }
            }
            if (ea == @"^[0-9a-zA-Z\u4e00-\u9fa5]{0,13}$" && temp.CnLength() > 13)
            {
                found = true;
            }
            if (ea == @"^[0-9a-zA-Z\u4e00-\u9fa5_\.]{0,16}$" && temp.CnLength() > 16)
            {
                found = true;
            }
            if (ea == @"^.{0,16}$" && temp.CnLength() > 16)
            {
                found = true;
            }
            if (ea == @"^.{0,20}$" && temp.CnLength() > 20)
            {
                found = true;
            }
            if (ea == @"^.{0,40}$" && temp.CnLength() > 40)
            {
                found = true;
            }
            if (ea == @"^[0-9a-zA-Z\u4e00-\u9fa5_\.@ _]{0,50}$" && temp.CnLength() > 50)
            {
                found = true;
            }
            if (ea == @"^[0-9a-zA-Z\u4e00-\u9fa5]{0,16}$" && temp.CnLength() > 16)
            {
                found = true;
            }
            if (ea == @"^[0-9a-zA-Z\u4e00-\u9fa5]{0,28}$" && temp.CnLength() > 28)
            {
                found = true;
            }
            if (ea == @"^.{0,40}$" && temp.CnLength() > 40)
            {
                found = true;
            }
            if (ea == @"^[0-9a-zA-Z\u4e00-\u9fa5]{0,48}$" && temp.CnLength() > 48)
            {
                found = true;
            }
            if (ea == @"^[0-9a-zA-Z\u4e00-\u9fa5]{0,16}$" && temp.CnLength() > 16)
            {
                found = true;
            }
            if (ea == @"^[0-9a-zA-Z\u4e00-\u9fa5_\.]{0,500}$" && temp.CnLength() > 500)
            {
                found = true;
            }
            if (ea == @"^[0-9a-zA-Z\u4e00-\u9fa5_\.]{0,200}$" && temp.CnLength() > 200)
            {
                found = true;
            }
            if (ea == @"^[0-9a-zA-Z\u4e00-\u9fa5_\.]{0,20}$" && temp.CnLength() > 20)
            {
                found = true;
            }
            if (ea == @"^[0-9a-zA-Z\u4e00-\u9fa5_\.]{0,50}$" && temp.CnLength() > 50)
            {
                found = true;
            }
            if (ea == @"^.{0,200}$" && temp.CnLength() > 200)
            {
                found = true;
            }
            if (ea == @"^.{0,100}$" && temp.CnLength() > 100)
            {
                found = true;
            }
            if (ea == @"^[0-9a-zA-Z\u4e00-\u9fa5_\.]{0,100}$" && temp.CnLength() > 100)
            {
                found = true;
            }
            if (ea == @"^[0-9a-zA-Z\u4e00-\u9fa5_\.\，\,\、]{0,255}$" && temp.CnLength() > 255)
            {
                found = true;
            }
            // The percentage-style pattern (0 to 100 with up to two decimals) is capped at 6.
            if (ea == @"^[1-9]\d\.[0-9]{0,2}$|^0\.[0-9]{0,2}$|^0$|^\d\.[0-9]{0,2}$|^100$|^[1-9][0-9]{0,1}$|^$" && temp.CnLength() > 6)
            {
                found = true;
            }
            if (ea == @"^[._0-9a-zA-Z\u4e00-\u9fa5]{0,16}$" && temp.CnLength() > 16)
            {
                found = true;
            }
            if (ea == @"^.{0,20}$" && temp.CnLength() > 20)
            {
                found = true;
            }
            if (ea == @"^.{0,100}$" && temp.CnLength() > 100)
            {
                found = true;
            }
            if (ea == @"^.{0,8}$" && temp.CnLength() > 8)
            {
                found = true;
            }
        }

        private void C_MouseClick(object sender, MouseEventArgs e)
        {
            HideVirtualKeyBoard();
        }

        /// <summary>
        /// 键盘
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!_hideVirtualKey)
            {
                if (!_registerClickEvent)
                {
                    // Done lazily on first use because Parent may not be set when the constructor
                    // runs.
                    CreateHideVirtualKeyBoardEvent(); 
                    _registerClickEvent = true;
                }
                // The control's top-left corner in screen coordinates is the anchor used to place
                // the keyboard.
                var startPoint = new Point(0, 0);
                // 转换客户坐标点到屏幕坐标点
                // In Client to screen API
                startPoint = PointToScreen(startPoint);

                ShowVirtualKeyboard(startPoint);

                // Lets the newly shown keyboard window process pending messages before focus and
                // selection change below.
                Application.DoEvents();
            }

            Focus();
            // Raises the Click event from mouse-down.
            base.OnClick(e);
            
            // For the time pattern the click is turned into a one-character selection: the
            // character just before the caret, or the first character when the caret is at 0.
            if (ea == @"^[2][0-3]:[0-5][0-9]:[0-5][0-9]$|^[0-1][0-9]:[0-5][0-9]:[0-5][0-9]$")
            {
                if (SelectionStart == 0)//第一位
                {
                    Select(SelectionStart, 1);
                    return;
                }
                else
                {
                    SelectionStart = --SelectionStart;
                }
                Select(SelectionStart, 1);
            }
        }

        /// <summary>
        /// Subscribes C_MouseClick on every ancestor up to the top-level control. A click on the
        /// surface of any of them then hides the keyboard. Removing before adding keeps a repeated
        /// call from adding a duplicate handler.
        /// </summary>
        private void CreateHideVirtualKeyBoardEvent()
        {
            Control c = Parent;
            while (c != null)
            {
                c.MouseClick -= new MouseEventHandler(C_MouseClick);
                c.MouseClick += new MouseEventHandler(C_MouseClick);
                foreach (Control foo in c.Controls)
                {
                    foo.Equals(this);
                }
                c = c.Parent;
            }
        }

		/// <summary>
		/// Hide virtual keyboard.
		/// </summary>
		public virtual void HideVirtualKeyBoard()
		{
			if (!ExHideVirtualKey)
				VirtualKeyboard.Instance.HideForm();
		}

        /// <summary>
        /// 显示虚拟键盘
        /// </summary>
        public void ShowVirtualKeyboard()
	    {
	        // Goes through the full mouse-down path, so it also focuses the control, raises Click
	        // and applies the time-pattern selection.
	        OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 1));
	    }

		/// <summary>
		/// 打开键盘
		/// </summary>
		/// <param name="startPoint">键盘出现的位置</param>
		protected virtual void ShowVirtualKeyboard(Point startPoint)
		{
			// The keyboard opens directly below the control.
			startPoint.Y = startPoint.Y + this.Size.Height;
			// If the keyboard would run past the primary screen's right edge, its right edge is
			// aligned with the control's. Example: control X 900, width 100, keyboard 400, screen
			// 1024: 1300 > 1024, so X becomes 900 - 400 + 100 = 600.
			if (startPoint.X + VirtualKeyboard.Instance.Width > Screen.PrimaryScreen.Bounds.Width)
			{
				startPoint.X = startPoint.X - VirtualKeyboard.Instance.Width + this.Width;
			}
		    VirtualKeyboard.Instance.InputControl = null;
			VirtualKeyboard.Instance.InputControl = this;
			VirtualKeyboard.Instance.Location = startPoint;
			// The keyboard instance is shared, so each show rebinds the target control and
			// callback to this control.
			VirtualKeyboard.Instance.OnInputCallback = OnInputResult;
			VirtualKeyboard.Instance.Show();
			VirtualKeyboard.Instance.BringToFront();
        }

		private void OnInputResult(InputType type, int input)
		{
			switch (type)
			{
				case InputType.Char:
					lock (_synInput)
					{
                        // On-screen keys are sent as WM_CHAR to this control's own handle, so they
                        // pass through WndProc and IsMatch exactly like physical keystrokes.
                        WinUser32.SendMessage(this.Handle, WM_CHAR, input, 0);
					}
					break;
				case InputType.OK:
					VirtualKeyboard.Instance.HideForm();
					break;
			}
		}

		[DllImport("user32.dll", EntryPoint = "ClientToScreen")]
		private static extern int ClientToScreen(IntPtr hWnd, ref Point lpPoint);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

	    protected override void OnEnter(EventArgs e)
	    {
	        if (!string.IsNullOrEmpty(_exDefaultMessage))
	        {
	            if (Text == _exDefaultMessage)
	            {
	                // Clears the placeholder only when it is displayed, so real text that differs
	                // from it is kept.
	                Text = "";
	            }
	            ForeColor = Color.Black;
	            PasswordChar = _passwordChar;
	        }
	        base.OnEnter(e);
	    }

	    protected override void OnLeave(EventArgs e)
        {
            // For the amount pattern (up to 7 integer digits, up to 2 decimals), the value is
            // padded to two decimals on leave: "12" becomes "12.00", "12." becomes "12.00", "12.5"
            // becomes "12.50", and an empty box becomes "0.00" only when ExAutoFillText is true.
            if (ea == @"^[1-9][0-9]{0,6}\.[0-9]{0,2}$|^0$|^$|^0\.[0-9]{0,2}$|^[1-9][0-9]{0,6}$")
            {
			    if (!string.IsNullOrEmpty(Text) && Text.IndexOf('.') < 0)
			    {
				    Text = Text + ".00";
				    SelectionStart = Text.Length;
			    }

			    if (!string.IsNullOrEmpty(Text) && Text.IndexOf('.') == Text.Length - 1)
			    {
				    Text = Text + "00";
				    SelectionStart = Text.Length;
			    }

			    if (!string.IsNullOrEmpty(Text) && Text.IndexOf('.') == Text.Length - 2)
			    {
				    Text = Text + "0";
				    SelectionStart = Text.Length;
			    }
			    else if (string.IsNullOrEmpty(Text) && _exAutoFillText)
			    {
				    Text = "0.00";
				    SelectionStart = Text.Length;
			    }
            }

            // Runs after padding, so an empty box that was not auto-filled shows the placeholder
            // again.
            ShowDefaultMsg();
		    base.OnLeave(e);
        }

        /// <summary>
        /// 设置默认消息
        /// </summary>
        public void ShowDefaultMsg()
        {
            // Text equal to the placeholder counts as empty, so text a user enters that is
            // identical to the placeholder is shown in placeholder style, unmasked.
            if (!string.IsNullOrEmpty(_exDefaultMessage))
                if (string.IsNullOrEmpty(Text) || Text == _exDefaultMessage)
                {
                    // The Text setter restores black and the mask, so placeholder color and
                    // no-mask are applied after it.
                    Text = _exDefaultMessage;
                    PasswordChar = '\0';
                    ForeColor = _exDefaultMessageColor;
                    Refresh();
                }
                else
                {
                    ForeColor = Color.Black;
                    PasswordChar = _passwordChar;
                }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // Disposes the component container created in InitializeComponent.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
	}
}
