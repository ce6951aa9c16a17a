/*
 * Masked text box that can take input from a shared on-screen keyboard and can apply skin colors
 * for a region. A mouse-down shows VirtualKeyboard.Instance just below the box and registers
 * OnInputResult as its callback. Key presses then come back as Windows messages sent to the box's
 * own handle, so they pass through the normal masked-input handling. On the first mouse-down,
 * handlers are added to every ancestor and to their other child controls, so clicking elsewhere
 * hides the keyboard. Setting RegionType copies colors and font from the matching skin style.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DALLALIN.RMS.Skins;

using System.ComponentModel;
namespace DALLALIN.RMS.WinControls
{
    public class ExMaskedTextBox : MaskedTextBox
    {

        private DALLALIN.RMS.Skins.ControlStyles.BodyOrDialogRegionType _regionType = DALLALIN.RMS.Skins.ControlStyles.BodyOrDialogRegionType.None;
        /// <summary>
        /// 获取或设置当前的区域标识
        /// </summary>
        [Description("获取或设置当前的区域标识")]
        public DALLALIN.RMS.Skins.ControlStyles.BodyOrDialogRegionType RegionType
        {
            get { return _regionType; }
            set
            {
                this._regionType = value;
                // Each entry in TextBoxStyles is cast to DefaultBodyOrDialogControlStyle to read
                // its region, and the first entry whose region matches is used.
                this._skinStyle = DALLALIN.RMS.Skins.ApplicationStyle.Current.TextBoxStyles.FirstOrDefault(t => ((DALLALIN.RMS.Skins.ControlStyles.DefaultBodyOrDialogControlStyle)t).RegionType == this._regionType);

                // With RegionType None or no matching style, nothing changes and colors set
                // earlier stay.
                if (this._regionType != global::DALLALIN.RMS.Skins.ControlStyles.BodyOrDialogRegionType.None && this._skinStyle != null)
                {
                    this.BackColor = _skinStyle.BackColor;
                    this.Font = _skinStyle.Font;
                    this.ForeColor = _skinStyle.ForeColor;

                    this.BorderStyle = BorderStyle.FixedSingle;

                    // A disabled box takes the disabled colors instead. These are applied only
                    // when RegionType is set, not when Enabled changes later.
                    if (!this.Enabled)
                    {
                        this.BackColor = _skinStyle.DisabledBackColor;
                        this.ForeColor = _skinStyle.DisabledForeColor;
                    }

                    this.Invalidate();

                }
            }
        }

        DALLALIN.RMS.Skins.ControlStyles.ControlStyle _skinStyle;

        private const int WM_CHAR = 0x0102;		//键盘按下消息 
        private const int WM_COPY = 0x0301;		//复控制台数据到剪贴板消息 
        private const int WM_PASTE = 0x0302;		//向文本框或控制台粘帖剪帖板中的数据消息
        private const int WM_BACK = 0x0100;		//退格键键码

        private static System.Threading.SynchronizationContext _synchronizationContext;
        /// <summary>
        /// This flag is set after the first mouse-down, so the hide handlers are attached only once
        /// per box.
        /// </summary>
        private bool _registerClickEvent = false;

        private IContainer components = null;

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "ClientToScreen")]
        public extern static int ClientToScreen(IntPtr hWnd, ref Point lpPoint);
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
        public extern static bool SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        public ExMaskedTextBox()
        {
            InitializeComponent();
            _synchronizationContext = System.Threading.SynchronizationContext.Current;
        }

        public ExMaskedTextBox(IContainer container)
        {
            container.Add(this);
            _synchronizationContext = System.Threading.SynchronizationContext.Current;
            InitializeComponent();
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("设置隐藏/显示键盘")]
        public bool ExHideVirtualKey { get; set; }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // MouseDown is raised before the keyboard opens, so hide handlers that other boxes
            // hooked on this one do not close it again.
            base.OnMouseDown(e);
            // ClientToScreen turns the box's client origin into screen coordinates for placing the
            // keyboard. The box takes focus whether or not the keyboard shows.
            if (!ExHideVirtualKey)
            {
                if (!_registerClickEvent)
                {
                    CreateHideVirtualKeyBoardEvent();
                    _registerClickEvent = true;
                }
                var p = new Point(0, 0);
                ClientToScreen(this.Handle, ref p);
                ShowVirtualKeyboard(p);
            }
            Focus();
        }

        private object _synInput = new object();


        private void CreateHideVirtualKeyBoardEvent()
        {
            // Walks up from the direct parent to the top. A click on any ancestor, or a mouse-down
            // on any control directly inside one other than this box, hides the keyboard. Controls
            // added after the first mouse-down get no handler.
            var parent = Parent;
            while (parent != null)
            {
                parent.MouseClick += (sender, ev) =>
                {
                    HideVirtualKeyBoard();
                };
                foreach (Control control in parent.Controls)
                {
                    if (!control.Equals(this))
                    {
                        control.MouseDown += (sender, ev) =>
                        {
                            HideVirtualKeyBoard();
                        };
                    }
                }
                parent = parent.Parent;
            }
        }

        protected virtual void HideVirtualKeyBoard()
        {
            VirtualKeyboard.Instance.HideForm();
        }

        protected virtual void ShowVirtualKeyboard(Point startPoint)
        {
            // The keyboard opens under the box. If it would pass the primary screen's right edge,
            // it shifts left so its right edge lines up with the box's. Example: box at X 900,
            // width 200, keyboard 400 wide, screen 1024: 1300 > 1024, so X becomes 900 - 400 + 200
            // = 700.
            startPoint.Y = startPoint.Y + this.Size.Height;
            if (startPoint.X + VirtualKeyboard.Instance.Width > Screen.PrimaryScreen.Bounds.Width)
            {
                startPoint.X = startPoint.X - VirtualKeyboard.Instance.Width + this.Width;
            }
            VirtualKeyboard.Instance.InputControl = null;
            VirtualKeyboard.Instance.InputControl = this;
            VirtualKeyboard.Instance.Location = startPoint;
            // This replaces any earlier callback, so only the box clicked most recently receives
            // keyboard input.
            VirtualKeyboard.Instance.OnInputCallback = new VirtualKeyboard.OnInputDefine(OnInputResult);
            VirtualKeyboard.Instance.Show();
            VirtualKeyboard.Instance.BringToFront();
        }



        protected void OnInputResult(InputType type, int input)
        {
            // OK hides the keyboard, Char forwards the key, and other input types are ignored.
            if (type == InputType.OK)
            {
                VirtualKeyboard.Instance.HideForm();
                return;
            }
            if (type == InputType.Char)
            {
                lock (_synInput)
                {
                    // Key 8 is sent as message 0x0100 with wParam 8, and every other key as
                    // WM_CHAR, both synchronously via SendMessage. The lock keeps two callbacks on
                    // different threads from interleaving their sends.
                    if (input == 8)//退格按键
                    {
                        SendMessage(Handle, WM_BACK, input, 0);
                    }
                    else
                    {
                        SendMessage(Handle, WM_CHAR, input, 0);
                    }
                    Focus();
                }
            }
        }
        EventHandler _keyBoardVisibleChanged = null;
        public EventHandler KeyBoardVisibleChanged
        {
            get { return _keyBoardVisibleChanged; }
            set { _keyBoardVisibleChanged = value; }
        }

        protected override void Dispose(bool disposing)
        {
            // The container created in InitializeComponent is disposed before the base control.
            if (disposing && (components != null))
            {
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
