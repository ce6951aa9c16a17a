/*
 * Extends the standard date picker with two optional behaviors: a themed, self-painted look chosen
 * by region, and a blank state that reports no date. Setting ShowEmptyValue saves the current
 * Format and CustomFormat once and switches the display to a single-space custom format; ExValue
 * then returns null. A value change through ValueChanged, the Value setter or a date-change
 * notification caught in WndProc puts the saved formats back so the date shows again. Backspace or
 * Delete blank it again while ShowEmptyValue is on. Painting is replaced only when RegionType
 * finds a matching style in the current application style.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Skins;
using DALLALIN.RMS.Skins.ControlStyles;

namespace DALLALIN.RMS.WinControls
{
    [CallbackBehavior(UseSynchronizationContext = false)]
    public class ExDateTimePicker : DateTimePicker
    {
        private const Int32 WM_ERASEBKGND = 0x0014;
        private const Int32 WM_SYSKEYDOWN = 0x0104;
        private const Int32 VK_DOWN = 0x0028;
        /// <summary>
        /// Posting a system key-down with the down-arrow key code is how the calendar button opens
        /// the drop-down, the same as pressing Alt+Down on the focused picker.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        static extern bool PostMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, Int32 lParam);

        /// <summary>
        /// Kept apart from the base control's color; the BackColor override reads and writes only
        /// this field, and OnPaint fills with it.
        /// </summary>
        private Color _backColor;
        private Color _disabledBackColor;
        /// <summary>
        /// These defaults hold only until ShowEmptyValue first runs and copies the real Format and
        /// CustomFormat here.
        /// </summary>
        private DateTimePickerFormat _originalFormat = DateTimePickerFormat.Custom;
        private string _originalCustomFormat = string.Empty;
        /// <summary>
        /// True while the picker shows its blank format, which makes ExValue return null;
        /// SetOriginalValue clears it.
        /// </summary>
        private bool _isEmptyValue = false;
        /// <summary>
        /// Set by the first ShowEmptyValue assignment; after that the saved formats are not
        /// recaptured, so the snapshot is what every later restore writes back.
        /// </summary>
        private bool _hasCustom;
        private bool _showEmptyValue = false;
        private BodyOrDialogRegionType _regionType;
        private DateTimePickerStyle _style;
        private ExPictureBox btnShowCalendar;
        /// <summary>
        /// Static, so each new instance overwrites it with the context of the thread that created
        /// it, and all instances share the last one.
        /// </summary>
        private static SynchronizationContext _synchronizationContext;
        private System.ComponentModel.IContainer components;

        [Description("所属区域,用于确定主题作用样式")]
        public BodyOrDialogRegionType RegionType
        {
            get
            {
                return _regionType;
            }
            set
            {
                // The first style in ApplicationStyle.Current.DateTimePickerStyles with this
                // region is looked up. With a style and a region other than None the control
                // paints itself using the style's colors and font; otherwise user painting is
                // turned off and the native control draws.
                _regionType = value;
                _style = ApplicationStyle.Current.DateTimePickerStyles.FirstOrDefault(t => t.RegionType == _regionType);
                if (_regionType != BodyOrDialogRegionType.None && _style != null)
                {
                    this.SetStyle(ControlStyles.UserPaint, true);
                    this.BackColor = _style.BackColor;
                    this.ForeColor = _style.ForeColor;
                    this.Font = _style.Font;

                    // A new picture box is created on each such assignment; only DrawControls
                    // positions it and adds it to Controls. While it is non-null, OnPaint skips
                    // its drawn drop-down button.
                    btnShowCalendar = new ExPictureBox();
                    this.Invalidate();
                }
                else
                {
                    this.SetStyle(ControlStyles.UserPaint, false);
                }
            }
        }

        [Browsable(true)]
        public Color DisabledBackColor
        {
            get { return _disabledBackColor; }
            set
            {
                _disabledBackColor = value;
            }
        }

        [Browsable(true)]
        [Description("控件背景颜色")]
        [Category("外观")]
        public override Color BackColor
        {
            get { return _backColor; }
            set
            {
                _backColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Chains to the container constructor with null, so no container registration happens
        /// there.
        /// </summary>
        public ExDateTimePicker()
            : this(null)
        {
            _synchronizationContext = SynchronizationContext.Current;

        }

        public ExDateTimePicker(System.ComponentModel.IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
            _synchronizationContext = SynchronizationContext.Current;
            InitializeComponent();

        }


        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        /// <summary>
        /// Places the calendar button 5 pixels in from the right edge and centered vertically,
        /// using the normal date image's size: a 120x24 control with a 16x16 image puts it at (99,
        /// 4). Returns early until RegionType has created the button.
        /// </summary>
        private void DrawControls()
        {
            if (btnShowCalendar == null)
            {
                return;
            }
            var xPos = this.Width - ApplicationStyle.Current.ImgResources.BM_date_normal.Width - 5;
            var yPos = (this.Height - ApplicationStyle.Current.ImgResources.BM_date_normal.Height) / 2;
            btnShowCalendar.Location = new Point(xPos, yPos);
            btnShowCalendar.Name = "btnShowCalendar";
            btnShowCalendar.Size = new Size(16, 16);
            btnShowCalendar.TabIndex = 0;
            btnShowCalendar.Font = new Font("", 5);

            btnShowCalendar.SetExBitmap(ApplicationStyle.Current.ImgResources.BM_date_normal,
               ApplicationStyle.Current.ImgResources.BM_date_normal,
               ApplicationStyle.Current.ImgResources.BM_date_pressed);
            btnShowCalendar.Click += btnShowCalendar_Click;
            this.Controls.Add(btnShowCalendar);
        }

        /// <summary>
        /// Posts rather than sends, so the key-down is handled after this click handler returns.
        /// </summary>
        void btnShowCalendar_Click(object sender, EventArgs e)
        {
            PostMessage(this.Handle, WM_SYSKEYDOWN, VK_DOWN, 0);
        }


        [Browsable(true)]
        [Category("扩展属性")]
        [Description("是否允许空日期,只能设置一次，必需在CustomFormat和Format后设置")]
        public bool ShowEmptyValue
        {
            get
            {
                return _showEmptyValue;
            }
            set
            {
                // The snapshot is taken before _showEmptyValue is set, so it always comes before
                // the first blanking and never captures the single-space format.
                if (!_hasCustom)
                {
                    _originalCustomFormat = this.CustomFormat;
                    _originalFormat = this.Format;
                    _hasCustom = true;
                }
                // Setting false only stops later blanking; a picker that is blank at that moment
                // is not restored here.
                _showEmptyValue = value;
                if (_showEmptyValue)
                {
                    this.SetEmptyValue();
                }
            }
        }

        /// <summary>
        /// Does nothing unless ShowEmptyValue is on. A custom format of one space renders blank
        /// text while Value still holds a date.
        /// </summary>
        public void SetEmptyValue()
        {
            if (_showEmptyValue)
            {
                this.Format = DateTimePickerFormat.Custom;
                this.CustomFormat = " ";
                _isEmptyValue = true;
            }
        }

        /// <summary>
        /// Restoring the format before raising ValueChanged lets handlers see the visible date, and
        /// ExValue returns it instead of null.
        /// </summary>
        protected override void OnValueChanged(EventArgs eventargs)
        {
            SetOriginalValue();
            base.OnValueChanged(eventargs);
            this.Invalidate();

        }

        /// <summary>
        /// Puts back the snapshot formats if one was taken, and clears the blank flag in every
        /// case.
        /// </summary>
        private void SetOriginalValue()
        {
            if (_hasCustom)
            {
                this.Format = _originalFormat;
                this.CustomFormat = _originalCustomFormat;
            }
            _isEmptyValue = false;
        }

        /// <summary>
        /// Blanks before the base handler runs; the underlying Value is left unchanged.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (_showEmptyValue)
            {
                if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
                {
                    SetEmptyValue();
                }
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Null while blank; otherwise the same as Value.
        /// </summary>
        public DateTime? ExValue
        {
            get
            {
                if (_isEmptyValue)
                {
                    return null;
                }
                return this.Value;
            }
        }

        /// <summary>
        /// Hides rather than overrides the base Value, so assignments through a DateTimePicker
        /// reference skip this setter. Formats are restored before assigning; the blank flag is
        /// cleared only if the assignment raises ValueChanged.
        /// </summary>
        public new DateTime Value
        {
            get { return base.Value; }
            set
            {
                if (_hasCustom)
                {
                    this.Format = _originalFormat;
                    this.CustomFormat = _originalCustomFormat;
                }

                // Any exception from the base setter, such as a value outside MinDate and MaxDate,
                // is replaced by the current time from RMSDateTime.
                try
                {
                    base.Value = value;

                }
                catch
                {
                    base.Value = RMSDateTime.Now;
                }

            }
        }

        /// <summary>
        /// Win32 date-time picker values: the date-change notification code, and the flag meaning
        /// no date is selected.
        /// </summary>
        private const Int32 DTN_DATETIMECHANGE = -759;
        private const Int32 GDT_NONE = 0x01;

        /// <summary>
        /// Managed layouts mirroring the native notification header, the date-change notification
        /// and SYSTEMTIME, read from the message lParam in WndProc; field order and sizes must
        /// match the native structures.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        class NMDATETIMECHANGE
        {
            public NMHDR nmhdr;
            public int dwFlags;
            public SYSTEMTIME st;
        }

        [StructLayout(LayoutKind.Sequential)]
        class SYSTEMTIME
        {
            public short wYear;
            public short wMonth;
            public short wDayOfWeek;
            public short wDay;
            public short wHour;
            public short wMinute;
            public short wSecond;
            public short wMilliseconds;

            public override string ToString()
            {
                return base.ToString();
            }
        }

        struct NMHDR
        {
            public IntPtr hwndFrom;
            public IntPtr idFrom;
            public Int32 code;
        }

        /// <summary>
        /// Looks only at messages for this control's own handle. A date-change notification that
        /// reports a date restores the saved formats, so a date picked from the calendar or by keys
        /// shows again; one reporting GDT_NONE leaves the blank state alone. The base handler runs
        /// afterwards in all cases.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.HWnd == this.Handle)
            {
                if (m.Msg == 0x204E)
                {
                    // The small header is read first to check the code; only then is the larger
                    // change structure read from the same pointer.
                    NMHDR nmhdr = (NMHDR)m.GetLParam(typeof(NMHDR));

                    if (nmhdr.code == DTN_DATETIMECHANGE)
                    {
                        NMDATETIMECHANGE nmdatetimechange = (NMDATETIMECHANGE)m.GetLParam(typeof(NMDATETIMECHANGE));

                        if (nmdatetimechange.dwFlags != GDT_NONE)
                        {
                            SetOriginalValue();
                        }
                    }
                }
            }
            base.WndProc(ref m);
        }

        protected override void OnPaint(PaintEventArgs e)
        {

            // With no themed style this override paints nothing. Otherwise it fills the
            // background, draws a one-pixel border and draws Text at (0, 2) in the style's fore
            // color.
            if (RegionType != BodyOrDialogRegionType.None && _style != null)
            {
                // e.Graphics belongs to the paint event and is not disposed here.
                Graphics g = e.Graphics;
                using (Brush backBrush = new SolidBrush(this.BackColor))
                {
                    ComboBoxState state;
                    if (this.Enabled)
                    {
                        state = ComboBoxState.Normal;
                    }
                    else
                    {
                        state = ComboBoxState.Disabled;
                    }
                    g.FillRectangle(backBrush, 0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);
                    using (Pen pen = new Pen(_style.BorderColor))
                    {
                        // Width - 1 and Height - 1 keep the border's right and bottom edges inside
                        // the client area.
                        g.DrawRectangle(pen, 0, 0, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1);
                    }
                    using (SolidBrush textBrush = new SolidBrush(_style.ForeColor))
                    {
                        g.DrawString(this.Text, this.Font, textBrush, 0, 2);
                    }
                    // A 17-pixel drop-down glyph is drawn at the right only when no picture box
                    // exists.
                    if (btnShowCalendar == null)
                    {
                        Rectangle buttonRectangle = new Rectangle(this.ClientRectangle.Width - 17, 0, 17, this.ClientRectangle.Height - 4);
                        ComboBoxRenderer.DrawDropDownButton(g, buttonRectangle, state);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Assigns through this class's Value setter; _hasCustom is still false here, so no format
        /// is restored.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Value = RMSDateTime.Now;
        }
    }
}
