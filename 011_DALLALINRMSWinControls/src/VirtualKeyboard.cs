/*
 * A borderless, topmost numeric keypad form that clicks do not activate, so the control being
 * edited keeps focus while keys are pressed. Each digit, dot and back key turns its MouseDown into
 * a character code passed to OnInputCallback, and the OK button sends InputType.OK. Setting
 * InputControl focuses the target and places the keypad next to it, inside the primary screen.
 * Each time the form becomes visible, a background task checks once a second and hides it when
 * neither the target nor the keypad holds focus. Callers share one instance through Instance, and
 * locker serializes changes to the callback and target, and hiding.
 */
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Skins;
using DALLALIN.RMS.Skins.ControlStyles;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Threading;
using System.Linq;

namespace DALLALIN.RMS.WinControls
{
    public partial class VirtualKeyboard : Form
    {
        #region 屏蔽激活窗体
        private const int WM_ACTIVATE = 0x0006;
        private const int WM_ACTIVATEAPP = 0x001C;
        private const int WM_NCACTIVATE = 0x0086;
        private const int WA_INACTIVE = 0;
        private const int WM_MOUSEACTIVATE = 0x21;
        private const int MA_NOACTIVATE = 3;
        #endregion



        /// <summary>
        /// Used in WndProc to pass activation on to the handle carried in a WM_NCACTIVATE message.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern IntPtr SetActiveWindow(IntPtr handle);
        /// <summary>
        /// Public, so callers can hold the same lock the callback setter, InputControl setter and
        /// HideForm take.
        /// </summary>
        public object locker = new object();
        protected override void OnLoad(EventArgs e)
        {
            // Key colors are copied from _numKeyBackColor and _numKeyClickBackColor here, once, so
            // RegionType must be set before the first show to recolor the keys.
            InitKeyEvent();
            this.TopMost = true;
            base.OnLoad(e);
        }

        /// <summary>
        /// Created eagerly, and Instance rebuilds it if the form has been disposed, for example
        /// after Close.
        /// </summary>
        private static VirtualKeyboard _keyBoard = new VirtualKeyboard();
        public static VirtualKeyboard Instance
        {
            get
            {
                if (_keyBoard == null || _keyBoard.IsDisposed)
                {
                    _keyBoard = new VirtualKeyboard();
                }
                return _keyBoard;
            }
        }

        private OnInputDefine _onInputCallback;
        private Color _numKeyBackColor = Color.FromArgb(1, 141, 142);
        private Color _numKeyClickBackColor = Color.FromArgb(146, 201, 22);
        private Color BorderColor = TryConvertUtil.ToColor("#E1DFE0");
        #region 控件样式区域

        private RegionType _regionType = RegionType.None;
        [Description("获取或设置当前的区域标识")]
        public RegionType RegionType
        {
            get { return _regionType; }
            set
            {
                _regionType = value;
                // FirstOrDefault gives null when no keyboard style matches, and then only
                // _regionType changes while the colors and font stay as they were.
                _skinStyle = ApplicationStyle.Current.KeyboardStyles.FirstOrDefault(t => t.RegionType == _regionType);
                if (_regionType != RegionType.None && _skinStyle != null)
                {
                    this.BorderColor = _skinStyle.BorderColor;
                    this.Font = _skinStyle.Font;
                    this.ForeColor = _skinStyle.ForeColor;

                    _numKeyBackColor = _skinStyle.BackColor;
                    _numKeyClickBackColor = _skinStyle.SelectedBackColor;

                    Invalidate();
                }
            }
        }

        private SelectedControlStyle _skinStyle = null;
        #endregion

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_MOUSEACTIVATE)
            {
                // Answering MA_NOACTIVATE makes Windows leave activation where it was when the
                // keypad is clicked.
                m.Result = (IntPtr)MA_NOACTIVATE;
                return;
            }
            else
            if (m.Msg == WM_NCACTIVATE && ((int)m.WParam & 0xffff) != 0)//激活即将改变               
            {

                // Runs when the low word of WParam is nonzero, and the message still goes on to
                // base.WndProc afterwards.
                if (m.LParam != IntPtr.Zero)
                {
                    SetActiveWindow(m.LParam);
                }
                else
                {
                    SetActiveWindow(IntPtr.Zero);
                };
            }
            base.WndProc(ref m);

        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (this.Visible)
            {
                // The polling loop ends by itself once the form is hidden or disposed.
                Task.Factory.StartNew(ScanParentStatusBody);
            }
            base.OnVisibleChanged(e);
        }


        public void HideForm()
        {
            lock (locker)
            {
                this.Hide();
            }
        }

        public VirtualKeyboard()
        {
            InitializeComponent();
        }
        /// <summary>
        /// type tells the kind of input, and input is a character code for InputType.Char and 0 for
        /// InputType.OK.
        /// </summary>
        public delegate void OnInputDefine(InputType type, int input);

        public OnInputDefine OnInputCallback
        {
            get
            {
                return _onInputCallback;
            }
            set
            {
                lock (locker)
                {
                    _onInputCallback = value;
                }

            }
        }

        #region 为所有按键注册点击事件
        private void InitKeyEvent()
        {
            this.DoubleBuffered = true;
            // The form and each key are made non-selectable so pressing a key does not pull focus
            // from the input control.
            this.SetStyle(ControlStyles.Selectable, false);
            foreach (Control control in this.Controls)
            {
                // Any ExButton with a non-null Tag qualifies, and btnSubmit's empty Tag counts, so
                // it gets this handler too. Its name yields key 0, so no callback is raised.
                if (control is ExButton && control.Tag != null)
                {
                    var button = control as ExButton;
                    // SetStyle is protected, so it is reached by reflection to turn off Selectable
                    // on each key button.
                    var method = button.GetType().GetMethod("SetStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.NonPublic);
                    method.Invoke(button, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.NonPublic,
                        null, new object[] { ControlStyles.Selectable, false }, System.Windows.Forms.Application.CurrentCulture);

                    button.MyBackColor = new Color[] { _numKeyBackColor, _numKeyBackColor };
                    button.MyClickBackColor = new Color[] { _numKeyClickBackColor, _numKeyClickBackColor };
                    // The hover color equals the normal color, so hovering gives no visible
                    // change.
                    button.MyHoverBackColor = button.MyBackColor;

                    control.MouseDown += KeyPressEvent;
                }
            }
            btnSubmit.MyBackColor = new Color[] { _numKeyBackColor, _numKeyBackColor };
            btnSubmit.MyClickBackColor = new Color[] { _numKeyClickBackColor, _numKeyClickBackColor };
            btnSubmit.MyHoverBackColor = btnSubmit.MyBackColor;

        }

        private void KeyPressEvent(object sender, MouseEventArgs e)
        {
            // The key is taken from the control Name, not the Tag. "btnKey7" becomes "7", giving
            // 0x30 + 7 = 0x37 ('7'); "btnKeyDot" gives 0x2E ('.'), and "btnKeyBack" gives 0x08
            // (backspace).
            var chs = (sender as ExButton).Name.Replace("btnKey", "");
            int key = 0;
            if (chs.Length == 1)
            {
                key = 0x30 + int.Parse(chs);
            }
            else if (chs == "Dot")
            {
                key = 0x2E;
            }
            else if (chs == "Back")
            {
                key = 0x08;
            }


            if (key > 0)
            {

                // The callback is invoked directly, so it has to be assigned before the keypad is
                // used.
                OnInputCallback(InputType.Char, key);
            }

        }
        #endregion

        #region 控件样式
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        private void DrawControlBoarder(PaintEventArgs e)
        {
            //绘制边框
            GraphicsPath g = ExtendGDI.GetGraphicsPath(new Rectangle(0, 0, Width, Height), 12);
            // The brush shades from white near the center out to BorderColor at the path edge, and
            // the form Region is then clipped to the same path.
            PathGradientBrush br = new PathGradientBrush(g);
            br.CenterColor = Color.White;
            br.SurroundColors = new Color[] { BorderColor };
            br.CenterPoint = new PointF(this.Width / 2 - 20, this.Height / 2);
            br.FocusScales = new PointF(0.98f, 0.95f);
            e.Graphics.FillPath(br, g);
            Region reg = new Region(g);
            this.Region = reg;
        }

        protected override void OnResize(EventArgs e)
        {
            this.Invalidate();
            base.OnResize(e);
        }
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        #endregion

        private void butSubmit_Click(object sender, EventArgs e)
        {
            OnInputCallback(InputType.OK, 0);
        }


        private Control _inputControl;
        public Control InputControl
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
                        // The target is focused first, so characters delivered through the
                        // callback go to the right control.
                        _inputControl.Focus();
                        var controlPoint = POS.Forms.SimpleKeyboard.GetControlPoint(_inputControl);
                        // The keypad sits 1 pixel below the control. With the control at Y=500,
                        // height 30 and a screen height of 768, Y becomes 531. Since 531 + 261 >
                        // 768, it moves to 531 - 30 - 2 - 261 = 238, so its bottom edge ends 1
                        // pixel above the control.
                        controlPoint.Y = controlPoint.Y + (_inputControl.Height) + 1;
                        if (controlPoint.Y + this.Height > Screen.PrimaryScreen.Bounds.Height)
                        {
                            controlPoint.Y = controlPoint.Y - _inputControl.Height - 2 - this.Height;
                        }
                        if (controlPoint.X + this.Width > Screen.PrimaryScreen.Bounds.Width)
                        {
                            // If the keypad would overflow the screen on the right, its right edge
                            // is lined up with the control's right edge instead.
                            controlPoint.X = controlPoint.X - this.Width + _inputControl.Width;
                        }
                        this.Location = controlPoint;
                    }
                }
            }
        }

        private void ScanParentStatusBody()
        {
            while (true)
            {
                Thread.Sleep(1000);
                try
                {
                    // Any exception, such as Invoke after the handle is gone, also ends the loop.
                    if (!this.Visible || this.IsDisposed)
                    {
                        break;
                    }
                    if (_inputControl != null)
                    {
                        // Focus checks and Hide must run on the UI thread, so they are marshalled
                        // with Invoke.
                        this.Invoke(new Action(() =>
                        {
                            if (!_inputControl.ContainsFocus && !this.ContainsFocus)
                            {
                                lock (locker)
                                {
                                    // Monitor locks are re-entrant, so taking locker again inside
                                    // the InputControl setter and HideForm on this thread does not
                                    // deadlock.
                                    InputControl = null;
                                    HideForm();
                                }
                            }
                        }));
                    }
                }
                catch
                {
                    break;
                }
            }
        }
    }
}
