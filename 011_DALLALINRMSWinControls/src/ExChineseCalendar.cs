/*
 * Turns a text box into a date field in yyyy-MM-dd form, with a drop-down button that opens one
 * shared popup calendar and writes the chosen date back into the text. Resizing places the button.
 * Clicking it hooks hide-on-click handlers up the parent chain once, then positions and shows the
 * popup and hands it a callback. That callback hides the popup and sets the text through a
 * captured synchronization context. The value properties parse the text on each read and throw
 * MessageException outside MinDate..MaxDate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Skins;

namespace DALLALIN.RMS.WinControls
{
	/// <summary>
	/// With UseSynchronizationContext false, WCF callbacks are not dispatched onto the UI context,
	/// so OnInputResult marshals its text update with an explicit Post.
	/// </summary>
	[CallbackBehavior(UseSynchronizationContext = false)]
	public class ExChineseCalendar : RMS.WinControls.ExTextBox
	{
		/// <summary>
		/// 输入字符消息类型
		/// </summary>
		protected const int WM_CHAR = 0x102;

		[DllImport("user32.dll", EntryPoint = "ClientToScreen")]
		private static extern int ClientToScreen(
			IntPtr hWnd,
			ref Point lpPoint
		);

		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern bool SendMessage(IntPtr hWnd,
			int Msg,
			int wParam,
			int lParam
		);

		private object _synInput = new object();
		private bool _hideVirtualCalendar = false;
		private bool _registerClickEvent = false;
		private bool _showEmptyValue = false;
		private bool _isCurrentPOS = false;
		/// <summary>
		/// Static, so every instance shares it and each constructor overwrites it with the current
		/// thread's context; the last-constructed control decides where posted updates run.
		/// </summary>
		private static SynchronizationContext _synchronizationContext;
        private ExPictureBox btnShowCalendar = new ExPictureBox();
        private Button btnShowCalendar2 = new Button();
		private IContainer components;
        /// <summary>
        /// Accepts text while a date is being typed: empty, up to four digits, four digits plus '-'
        /// or '/' and up to two digits, or year and month followed by a separator and up to two day
        /// digits, so incomplete input passes here and is only parsed later.
        /// </summary>
        private string _pattern = "^$|^[0-9]{0,4}$|^[0-9]{4}[-/][0-9]{0,2}$|^[0-9]{4}[-/][0-9]{2}[-/][0-9]{0,2}$";

        public ExChineseCalendar()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			this.InitializeComponent();

			MaxDate = Consts.RMS_MaxDate;
			MinDate = Consts.RMS_MinDate;
			this.ExPattern = _pattern;

			_synchronizationContext = SynchronizationContext.Current;
		}

		public ExChineseCalendar(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			// Same setup as the parameterless constructor, after registering with the designer
			// container.
			this.InitializeComponent();

			MaxDate = Consts.RMS_MaxDate;
			MinDate = Consts.RMS_MinDate;
			this.ExPattern = _pattern;
			_synchronizationContext = SynchronizationContext.Current;
		}

		/// <summary>
		/// 设置隐藏/显示日历
		/// </summary>
		[Browsable(true)]
		[Description("设置隐藏/显示日历")]
		[DefaultValue(false)]
		public bool ExHideVirtualCalendar
		{
			get
			{
				return this._hideVirtualCalendar;
			}
			set
			{
				this._hideVirtualCalendar = value;
			}
		}

		public DateTime MaxDate
		{ get; set; }

		public DateTime MinDate
		{ get; set; }

		/// <summary>
		/// 设置按POS样式显示
		/// </summary>
		[Browsable(true)]
		[Description("设置按POS样式显示")]
		[DefaultValue(false)]
		public bool IsCurrentPOS
		{
			get
			{
				return this._isCurrentPOS;
			}
			set
			{
				this._isCurrentPOS = value;
			}
		}

		public DateTime Value
		{
			get
			{
				// Empty or unparseable text yields MinDate rather than an error, while parseable
				// text outside the range throws from CheckValue.
				DateTime dtResult = DateTime.Now;
				if (DateTime.TryParse(base.Text, out dtResult))
				{
					CheckValue(dtResult);
					return dtResult;
				}
				return MinDate;
			}
			set
			{
				base.Text = value.ToString("yyyy-MM-dd");
			}
		}

		/// <summary>
		/// Unlike Value, empty text gives null and unparseable text throws MessageException.
		/// </summary>
		public DateTime? ExValue
		{
			get
			{
				DateTime dtResult = DateTime.Now;
				if (DateTime.TryParse(base.Text, out dtResult))
				{
					CheckValue(dtResult);
					return dtResult;
				}
				else if (!string.IsNullOrEmpty(base.Text))
					throw new MessageException("日期格式输入错误！");
				else
					return null;
			}
		}

		/// <summary>
		/// Joins the ChineseDate year, month and day strings; null when the text does not parse.
		/// </summary>
		public string ExChineseValue
		{
			get
			{
				DateTime dtResult = DateTime.Now;
				if (DateTime.TryParse(base.Text, out dtResult))
				{
					CheckValue(dtResult);
					string year = ChineseDate.GetYear(dtResult);
					string month = ChineseDate.GetMonth(dtResult);
					string day = ChineseDate.GetDay(dtResult);
					return year + month + day;
				}
				return null;
			}
		}

		/// <summary>
		/// 是否默认空值
		/// </summary>
		public bool ShowEmptyValue
		{
			get { return _showEmptyValue; }
			set
			{
				_showEmptyValue = value;
				// Only true clears the text; false leaves it as is.
				if (_showEmptyValue)
				{
					Text = string.Empty;
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			DrawControls();
			base.OnResize(e);
		}

		/// <summary>
		/// Both bounds are inclusive.
		/// </summary>
		private void CheckValue(DateTime dt)
		{
			if (dt < MinDate
				|| dt > MaxDate)
				throw new MessageException(string.Format("日期值范围异常，不在{0}~{1}之间！", MinDate, MaxDate));
		}

		private void DrawControls()
		{
			// Centres the 16-pixel image vertically: a control 24 pixels high puts its top at 24/2
			// - 8 = 4.
			this.btnShowCalendar.Location = new System.Drawing.Point(this.Width - 22, this.Height / 2 - 8);
			this.btnShowCalendar.Name = "btnShowCalendar";
			this.btnShowCalendar.Size = new System.Drawing.Size(16, 16);
			this.btnShowCalendar.TabIndex = 0;
			this.btnShowCalendar.Font = new Font("", 5);
			this.btnShowCalendar.SetExBitmap(ApplicationStyle.Current.ImgResources.BM_date_normal, ApplicationStyle.Current.ImgResources.BM_date_normal, ApplicationStyle.Current.ImgResources.BM_date_pressed);

			this.btnShowCalendar2.Location = new System.Drawing.Point(this.Width - 27, 0);
			this.btnShowCalendar2.Name = "btnShowCalendar2";
			this.btnShowCalendar2.Size = new System.Drawing.Size(24, this.Height - 3);
			this.btnShowCalendar2.TabIndex = 0;
			this.btnShowCalendar2.Font = new Font("", 5);
			this.btnShowCalendar2.Text = "▼";
			this.btnShowCalendar2.TextAlign = ContentAlignment.MiddleCenter;
			this.btnShowCalendar2.UseVisualStyleBackColor = true;
			// Only the button chosen by IsCurrentPOS at this call is attached; the name lookup
			// stops repeated resizes from adding it again or subscribing its click twice.
			if (_isCurrentPOS)
			{
				if (this.Controls.Find(this.btnShowCalendar.Name, true).Count() == 0)
				{
					this.btnShowCalendar.Click += new System.EventHandler(this.btnShowCalendar_Click);
					this.Controls.Add(this.btnShowCalendar);
				}
			}
			else
			{
				if (this.Controls.Find(this.btnShowCalendar2.Name, true).Count() == 0)
				{
					this.btnShowCalendar2.Click += new System.EventHandler(this.btnShowCalendar_Click);
					this.Controls.Add(this.btnShowCalendar2);
				}
			}
		}

		private void btnShowCalendar_Click(object sender, EventArgs e)
		{
			if (!_hideVirtualCalendar)
			{
				// Handlers go only on the parents present at the first click.
				if (!_registerClickEvent)
				{
					CreateHideVirtualChineseCalendarEvent();
					_registerClickEvent = true;
				}
				Point ptScreen = new Point(0, 0);
				// The popup is placed in screen coordinates, so the client origin is converted
				// first.
				ClientToScreen(this.Handle, ref ptScreen);
				ShowVirtualChineseCalendar(ptScreen);
			}
			Focus();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.HideVirtualChineseCalendar();
		}

		/// <summary>
		/// 遍历Parent下的控件添加触发事件
		/// </summary>
		private void CreateHideVirtualChineseCalendarEvent()
		{
			// Walks up to the top-level control so a click on any ancestor closes the popup; these
			// handlers are never removed.
			for (Control parentControl = this.Parent; parentControl != null; parentControl = parentControl.Parent)
			{
				parentControl.MouseClick += new MouseEventHandler((sender, ev) =>
				{
					this.HideVirtualChineseCalendar();
				});
			}
		}

		protected virtual void HideVirtualChineseCalendar()
		{
			// Instance is shared, so this hides the popup whichever control opened it.
			VirtualChineseCalendar.Instance.HideForm();
		}

		protected virtual void ShowVirtualChineseCalendar( Point startPoint)
		{
			Point point = startPoint;
			point.Y = point.Y + this.Size.Height;
			// Shifts left to align the popup's right edge with the control's: at X 900, width 120,
			// popup 250 and screen 1024, 900 + 250 exceeds 1024, so X becomes 770.
			if (point.X + VirtualChineseCalendar.Instance.Width > Screen.PrimaryScreen.Bounds.Width)
			{
				point.X = point.X - VirtualChineseCalendar.Instance.Width + this.Width;
			}
			VirtualChineseCalendar.Instance.InputControl = null;
			VirtualChineseCalendar.Instance.InputControl = this;
			VirtualChineseCalendar.Instance.Location = point;
			// Replaces any earlier control's callback, so only this control receives the next
			// pick.
			VirtualChineseCalendar.Instance.OnInputCallback = OnInputResult;
			VirtualChineseCalendar.Instance.Show();
			VirtualChineseCalendar.Instance.BringToFront();
			DateTime dtResult = DateTime.Now;
			// Out-of-range text throws here after the popup is already shown; unparseable text is
			// passed on unchecked.
			if (DateTime.TryParse(Text, out dtResult))
			{
				CheckValue(dtResult);
			}
			VirtualChineseCalendar.Instance.SelectedDateTime = Text;
		}

		private void OnInputResult(DateTime input)
		{
			VirtualChineseCalendar.Instance.HideForm();
			_synchronizationContext.Post(
				(a) => { Text = input.ToString("yyyy-MM-dd"); }, null);
		}

		/// <summary>
		/// 清除所有正在使用的资源。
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

		#region 组件设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion
	}
}
