/*
 * A borderless base dialog that paints its own rounded frame, title strip and footer, and offers a
 * button bar whose clicks call virtual hooks that subclasses override. The constructor and OnLoad
 * set which buttons show and wire the handlers. OnLayout clips the window to a rounded region
 * built by CreateRoundedRectanglePath, and BaseMsgPaint draws the border with the same builder.
 * Submit first runs CheckGridSubmitData, which sets _isClickSubmit while it moves focus off the
 * grid, so IsClickSubmit reads true during that step. A pop-up reminder window can be created,
 * updated and closed from any thread; when called off the UI thread, each call is passed to it
 * through Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DALLALIN.RMS.Skins;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// BM 模块窗口的基类，包含一先基本属性和功能
    /// </summary>
    public partial class BaseMsg : Form
    {
        #region 变量

        /// <summary>
        /// Filled in the constructor with the two close buttons, submit and cancel; being
        /// protected, subclasses can read or extend it.
        /// </summary>
        protected List<Control> ListExceptControl = new List<Control>();
        /// <summary>
        /// Focused by the Activated handler wired in the constructor, on every activation; when
        /// null, activation leaves focus alone.
        /// </summary>
        protected Control DefaultFocusControl { get; set; }

        /// <summary>
        /// Environment.TickCount of the previous title mouse-down. Two presses under
        /// DoubleClickTick (300 ms) apart count as a double click in pnlTitle_MouseDown.
        /// </summary>
        private long _lastClickTick;
        private const int DoubleClickTick = 300;

        
        /// <summary>
        /// Set by continue and, briefly, by CheckGridSubmitData; cleared by close, cancel and
        /// previous row. IsClickSubmit ORs it with focus checks.
        /// </summary>
        private bool _isClickSubmit;
        /// <summary>
        /// Called by the default ContinueButtonClick when not null.
        /// </summary>
        public OnRefreshParent ParentRefresh = null;

        

        /// <summary>
        /// Read once, when the form is built; SetControlStyle takes the default close, maximize and
        /// minimize bitmaps from it.
        /// </summary>
        private DALLALIN.RMS.Skins.ControlStyles.ImgResource _imgStyle =
           ApplicationStyle.Current.ImgResources;


        /// <summary>
        /// The frame colours are protected instance fields, so a subclass can change them before
        /// painting. The constructor replaces all four when RMSType is KCB.
        /// </summary>
        protected Color BORDER_COLOR = TryConvertUtil.ToColor("#2E2E2E");
        protected Color TITLE_START_COLOR = ApplicationStyle.Current.MainThemeColor;
        protected Color TITLE_END_COLOR = ApplicationStyle.Current.MainThemeColor;

        protected Color BOTTOM_RECT_COLOR = TryConvertUtil.ToColor("#505050");

        
        /// <summary>
        /// Passed to GraphicsPath.AddArc as the width and height of each corner's bounding box. The
        /// visible curve therefore has half this value as its radius: 8 gives a 4-pixel corner.
        /// </summary>
        private int _cornerRadius = 8;

        /// <summary>
        /// Only a change to MessageBoxButtons.OK alters the layout; see Buttons.
        /// </summary>
        private MessageBoxButtons _buttons = MessageBoxButtons.OKCancel;

        #endregion

        /// <summary>
        /// Checked only when this form is an EditBMGridBaseMsg; if it is null, CheckGridSubmitData
        /// lets submit through.
        /// </summary>
        public BMGrid Grid { get; set; }

        /// <summary>
        /// Write-only setters for the tab order of the button bar. The designer defaults run from
        /// 9990 (previous row) to 9998 (cancel) in steps of two, so Tab visits the buttons left to
        /// right.
        /// </summary>
        public int btnPrevRowTab
        {
            set { btnPrevRow.TabIndex = value; }
        }

        public int btnNextRowTab
        {
            set { btnNextRow.TabIndex = value; }
        }

        public int btnContinueTab
        {
            set { btnContinue.TabIndex = value; }
        }

        public int btnSubmitTab
        {
            set { btnSubmit.TabIndex = value; }
        }

        public int btnCancelButton1Tab
        {
            set { btnCancelButton1.TabIndex = value; }
        }

        public BaseMsg()
        {
            // The designer builds the controls; everything below adjusts them, so it must come
            // after this call.
            InitializeComponent();
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.DoubleBuffered = true;
            // Setting this to false hides the minimize/maximize/close group and shows the single
            // btnClose. It also makes btnClose the CancelButton, so Esc clicks it.
            this.AllFunButtonVisible = false;
            // Both row buttons start hidden; a subclass shows one by setting ShowNextRowButton or
            // ShowPrevRowButton, and OnLoad hides again any whose flag is still false.
            this.btnNextRow.Visible = false;
            this.btnPrevRow.Visible = false;

            // KCB forms replace all four frame colours with a single colour.
            if (BMGlobalConfig.RMSType == RMSType.KCB)
            {
                this.BORDER_COLOR = TryConvertUtil.ToColor("#16644C");
                this.TITLE_START_COLOR = TryConvertUtil.ToColor("#16644C");
                this.TITLE_END_COLOR = TryConvertUtil.ToColor("#16644C");
                this.BOTTOM_RECT_COLOR = TryConvertUtil.ToColor("#16644C");
            }

            // Only these four controls go into the list here.
            ListExceptControl.Add(this.btnClose1);
            ListExceptControl.Add(this.btnSubmit);
            ListExceptControl.Add(this.btnCancelButton1);
            ListExceptControl.Add(this.btnClose);

            // Runs on every activation, including a return from another window, so focus goes back
            // to DefaultFocusControl each time.
            this.Activated += (sender, e) =>
            {
                if (DefaultFocusControl != null)
                {
                    DefaultFocusControl.Focus();
                }
            };
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises Load before the role check and the styling below run.
            base.OnLoad(e);
            // The role check is skipped in the designer, where subclass permission code could not
            // run.
            if (!IsDesignModel())
            {
                InitPowerVerify();
            }
            // Virtual, so a subclass can restyle. It also wires the minimize and maximize clicks.
            SetControlStyle();
            this.btnClose.Click += btnClose_Click;
            this.btnClose1.Click += btnClose_Click;
            // Presses on the caption label are routed to the same handler, so the form can be
            // dragged from the text as well as the panel.
            this.pnlTitle.MouseDown += pnlTitle_MouseDown;
            this.lblFormText.MouseDown += pnlTitle_MouseDown;
            // When PaitFoot is false, the button bar is hidden here and BaseMsgPaint also skips
            // the footer strip. Changing PaitFoot after load does not show the bar again.
            if (!PaitFoot)
            {
                this.pnlBtn.Visible = false;
            }
            // Re-hides the optional buttons whose Show flag is still false when the form loads.
            if (!ShowNextRowButton)
            {
                this.btnNextRow.Visible = false;
            }
            if (!ShowPrevRowButton)
            {
                this.btnPrevRow.Visible = false;
            }
            if (!ShowContinueButton)
            {
                this.btnContinue.Visible = false;
            }
            // KeyPreview is true in the designer, so this handler sees Enter before the focused
            // child control does.
            this.KeyPress += BaseMsg_KeyPress;
        }

        /// <summary>
        /// 回车跳到下一个控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseMsg_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter moves to the next tab-stop control, searching nested containers and wrapping
            // from the last control to the first.
            if (e.KeyChar == '\r')
            {
                // A focused BMGrid keeps Enter for itself, so focus does not jump out of the grid.
                if (this.ActiveControl is BMGrid)
                {
                    return;
                }
                this.SelectNextControl(this.ActiveControl, true, true, true, true);
            }
        }

        /// <summary>
        /// 拖动窗体，双击标题最大化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pnlTitle_MouseDown(object sender, MouseEventArgs e)
        {
            // Double-click detection runs only while the maximize button group is shown.
            if (AllFunButtonVisible)
            {
                // TickCount is an int stored into longs. Example: previous press 10000, this one
                // 10250, span 250, under 300, so maximize toggles. span > 0 rejects the negative
                // spans that occur after TickCount wraps.
                long nowTick = Environment.TickCount;
                long span = nowTick - _lastClickTick;
                // e.Y is relative to the sender (panel or label), so this is the top 30 pixels of
                // whichever was pressed.
                if (span > 0 && span < DoubleClickTick && e.Y <= 30)
                {
                    btnMaximizeBox_Click(null, EventArgs.Empty);
                }
                // Updated on every press, so three quick presses toggle twice.
                _lastClickTick = nowTick;
            }
            // 35 matches the height of the title panel and the painted title band. Presses in that
            // strip hand the form's handle to WinUser32.MoveWindow.
            if (e.Y <= 35)
            {
                WinUser32.MoveWindow(this.Handle);
            }
        }

        /// <summary>
        /// 初始化权限验证
        /// </summary>
        private void InitPowerVerify()
        {
            // Any subclass that implements IUseRoleChecking gets its InitPowerVerify called from
            // OnLoad; other forms skip it.
            if (!IsDesignModel() && this is IUseRoleChecking roleChecking)
            {
                roleChecking.InitPowerVerify();
            }
        }

        /// <summary>
        /// 是否处于设计模式
        /// </summary>
        /// <returns></returns>
        protected bool IsDesignModel()
        {
            // Reports design time if either the site offers an IDesignerHost or LicenseManager is
            // in design-time mode.
            if (this.GetService(typeof(IDesignerHost)) != null ||
                LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取控件相对于最外层容器的位置
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        protected Point GetControlPoint(Control control)
        {
            // Recursion stops at a null parent. The top-level form's own Location is also added.
            // Example: a control at (10,5) in a panel at (0,35) on a form at (200,100) gives
            // (210,140).
            if (control == null)
            {
                return new Point(0, 0);
            }
            Point parentPoint = GetControlPoint(control.Parent);
            Point location = control.Location;
            return new Point(parentPoint.X + location.X, parentPoint.Y + location.Y);
        }

        /// <summary>
        /// When false, BaseMsgPaint skips the title gradient; the title controls themselves still
        /// show.
        /// </summary>
        [Browsable(true)]
        [Description("是否绘制标题")]
        public bool IsPaintTitle
        {
            get=>_isPaintTitle;
            set=>_isPaintTitle = value;
        }

        private bool _isPaintTitle = true;

        [Browsable(true)]
        [Description("按钮类型，只有确定，取消")]
        public MessageBoxButtons Buttons
        {
            // Getter returns the stored value even where the layout was not changed to match.
            get { return _buttons; }
            set
            {
                _buttons = value;
                // With OK only, cancel is hidden and submit is centred in the form's current
                // width. Example: width 471, submit width 74: (471 - 74) / 2 = 198, so x is 198
                // and y is 3.
                if (_buttons == MessageBoxButtons.OK)
                {
                    btnCancelButton1.Visible = false;
                    btnSubmit.Location = new Point((this.Width - this.btnSubmit.Width) / 2, 3);
                }

            }
        }

        #region 公开方法
        /// <summary>
        /// Reading Handle creates the window handle if it does not exist yet; the whole button bar
        /// is then hidden.
        /// </summary>
        public void HiddenAllButtons()
        {
            if (this.Handle!=IntPtr.Zero)
            {
                this.pnlBtn.Visible = false;
            }
        }

        /// <summary>
        /// Fixed sizes: the bar grows to 79 pixels high and, being docked to the bottom, grows
        /// upward. Submit and cancel move to (233,5) and (313,5).
        /// </summary>
        public void ChangeFrmBottom()
        {
            this.pnlBtn.Size = new Size(471, 79);
            this.btnCancelButton1.Location = new Point(313, 5);
            this.btnSubmit.Location = new Point(233, 5);
        }

        /// <summary>
        /// The getter reports btnClose1 only; the setter changes both close buttons together.
        /// </summary>
        protected bool BtnCloseVisible
        {
            get => this.btnClose1.Visible;
            set
            {
                this.btnClose1.Visible = value;
                this.btnClose.Visible = value;
            }
        }
        
        /// <summary>
        /// 是否点击了提交按钮
        /// </summary>
        public bool IsClickSubmit
        {
            // True while the flag is set, when submit or continue has focus, or whenever a BMGrid
            // is the active control.
            get
            {
                return _isClickSubmit || this.btnSubmit.Focused || this.btnContinue.Focused ||
                    ((this.ActiveControl is BMGrid));
            }
            protected set
            {
                // Only this class and subclasses can set the flag directly.
                _isClickSubmit = value;
            }
        }

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool SubmitEnabled
        {
            get { return this.btnSubmit.Enabled; }
            set { this.btnSubmit.Enabled = value; }
        }

        /// <summary>
        /// 取消按钮是否可用
        /// </summary>
        public bool CancelEnabled
        {
            get { return this.btnCancelButton1.Enabled; }
            set { this.btnCancelButton1.Enabled = value; }
        }

        /// <summary>
        /// Read in OnLoad and on every paint; see the note in OnLoad about changing it after load.
        /// </summary>
        protected bool PaitFoot
        {
            get=>_paitFoot;
            set=>_paitFoot = value;
        }

        private bool _paitFoot = true;
        /// <summary>
        /// 获取或设置确定按钮文本
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置确定按钮文本")]
        public string SubmitBtnText
        {
            get { return this.btnSubmit.Text; }
            set { this.btnSubmit.Text = value; }
        }

        /// <summary>
        /// 获取或设置取消按钮文本
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置取消按钮文本")]
        public string CancelBtnText
        {
            get { return btnCancelButton1.Text; }
            set { btnCancelButton1.Text = value; }
        }

        #region 控制按扭的显示
        /// <summary>
        /// 获取或设置是否显示下一行按钮
        /// </summary>
        [Browsable(false)]
        public bool ShowNextRowButton
        {
            // The setter acts only on a real change. The field starts false, so setting false at
            // first does nothing, and the constructor's hide stands.
            get { return _showNextRowButton; }
            set
            {
                if (value != this._showNextRowButton)
                {
                    this._showNextRowButton = value;
                    btnNextRow.Visible = this._showNextRowButton;
                }
            }
        }

        /// <summary>
        /// 获取或设置是否显示上一行按钮
        /// </summary>
        [Browsable(false)]
        public bool ShowPrevRowButton
        {
            get { return this._showPrevRowButton; }
            set
            {
                if (value != this._showPrevRowButton)
                {
                    _showPrevRowButton = value;
                    btnPrevRow.Visible = _showPrevRowButton;
                }
            }
        }

        /// <summary>
        /// 获取或设置是否显示继续按钮
        /// </summary>
        [Browsable(false)]
        public bool ShowContinueButton
        {
            get { return this._showContinueButton; }
            set
            {
                if (value != this._showContinueButton)
                {
                    this._showContinueButton = value;
                    this.btnContinue.Visible = this._showContinueButton;
                }
            }
        }

        /// <summary>
        /// Hides submit only; Buttons and the other settings leave it alone.
        /// </summary>
        public void HideSubmitButton()
        {
            this.btnSubmit.Visible = false;
        }
        #endregion

        /// <summary>
        /// 上一行按钮文本
        /// </summary>
        public string PrevRowBtnText
        {
            get { return btnPrevRow.Text; }
            set { btnPrevRow.Text = value; }
        }

        /// <summary>
        /// 下一行按钮文本
        /// </summary>
        public string NextRowBtnText
        {
            get { return btnNextRow.Text; }
            set { btnNextRow.Text = value; }
        }

        /// <summary>
        /// 继续按钮文本
        /// </summary>
        public string ContinueBtnText
        {
            get { return btnContinue.Text; }
            set { btnContinue.Text = value; }
        }
        #endregion
        /// <summary>
        /// 绘制窗体边框的方法
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Recomputed on every layout, so the clip follows the size. It uses the full Width and
            // Height, while painting uses Width - 1 and Height - 1, so the 1-pixel border falls
            // inside the region.
            Rectangle rect = new Rectangle(0, 0, Width, Height);
            // Four values mean top-left 8, top-right 8, bottom-right 1, bottom-left 1: rounded top
            // corners and near-square bottom ones.
            GraphicsPath path = CreateRoundedRectanglePath(rect, this._cornerRadius,this._cornerRadius, 1, 1);
            Region = new Region(path);
            base.OnLayout(levent);
        }

        /// <summary>
        /// 窗体过载方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Forced on every paint, so the caption is always drawn enabled.
            this.lblFormText.Enabled = true;
            BaseMsgPaint(e);
            base.OnPaint(e);
        }

        /// <summary>
        /// BMPaintMethod
        /// </summary>
        /// <param name="e"></param>
        protected virtual void BaseMsgPaint(PaintEventArgs e)
        {
            // Layers are drawn in order, each over the last: border, title band, upper grey band,
            // lower band, footer strip. An override replaces all of them unless it calls the base.
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;

            Rectangle rectBigBorder = new Rectangle(0, 0, Width - 1, Height - 1);
            GraphicsPath pathBigBorder = CreateRoundedRectanglePath(rectBigBorder, this._cornerRadius, this._cornerRadius, 1,
                1);
            Pen penBorder = new Pen(this.BORDER_COLOR);
            g.DrawPath(penBorder, pathBigBorder);


            #region 绘制标题区域
            if (IsPaintTitle)
            {
                // The 35-pixel title matches pnlTitle. Two values give top corners of 8 and bottom
                // corners of 1.
                rectBigBorder = new Rectangle(0, 0, Width - 1, 35);
                pathBigBorder = CreateRoundedRectanglePath(rectBigBorder, this._cornerRadius, 1);
                LinearGradientBrush br = new LinearGradientBrush(rectBigBorder,
                    this.TITLE_START_COLOR,
                    this.TITLE_END_COLOR, LinearGradientMode.Vertical);
                g.FillPath(br, pathBigBorder);
                g.DrawPath(penBorder, pathBigBorder);
            }
            #endregion

            #region 绘制中间矩形
            // x = 1 and width Width - 3 keep the fill inside the 1-pixel border. The band spans y
            // 35 to 75, shading from (228,228,228) to white.
            rectBigBorder = new Rectangle(1, 35, Width - 3, 40);

            LinearGradientBrush middleBrush = new LinearGradientBrush(rectBigBorder,
                Color.FromArgb(228, 228, 228), Color.White, LinearGradientMode.Vertical);

            pathBigBorder = new GraphicsPath();
            pathBigBorder.AddRectangle(rectBigBorder);
            e.Graphics.FillPath(middleBrush, pathBigBorder);
            #endregion

            #region 绘制中间矩形

            // Anchored to the bottom. With the designer height of 154 it starts at y 54, so it
            // covers the lower part of the upper band (54 to 75).
            rectBigBorder = new Rectangle(1, this.Height - 100, Width - 3, 100);
            middleBrush = new LinearGradientBrush(rectBigBorder,
                Color.White, Color.FromArgb(228, 228, 228), LinearGradientMode.Vertical);
            pathBigBorder = new GraphicsPath();
            pathBigBorder.AddRectangle(rectBigBorder);
            e.Graphics.FillPath(middleBrush, pathBigBorder);
            #endregion

            #region 绘制底部黑色矩形

            if (this.PaitFoot)
            {
                // An 8-pixel strip along the bottom edge: at height 154 it spans y 146 to 154.
                rectBigBorder = new Rectangle(1, this.Height - 8, Width - 3, 8);
                e.Graphics.FillRectangle(
                    new SolidBrush(this.BOTTOM_RECT_COLOR),
                    rectBigBorder);
                e.Graphics.DrawRectangle(penBorder, rectBigBorder);
            }
            #endregion

            
        }


        #region 公用属性/函数

        private bool _allFunButtonVisible = false;
        /// <summary>
        /// 设置是否显示功能按钮做事
        /// </summary>
        public bool AllFunButtonVisible
        {
            get { return _allFunButtonVisible; }
            set
            {
                _allFunButtonVisible = value;
                // Both branches keep CancelButton on whichever close button is visible, so Esc
                // always reaches a shown control.
                if (_allFunButtonVisible)
                {
                    this.panelTopLeft.Visible = true;
                    this.btnClose.Visible = false;
                    this.CancelButton = this.btnClose1;
                }
                else
                {
                    this.panelTopLeft.Visible = false;
                    this.btnClose.Visible = true;
                    this.CancelButton = this.btnClose;
                }
            }
        }

        #endregion

        #region 事件

         /// <summary>
        /// 关闭改窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // The flag is cleared before the hook runs, so BeforeCloseClick sees IsClickSubmit
            // without the flag. The hook returns nothing and cannot stop the Close that follows.
            _isClickSubmit = false;
            this.BeforeCloseClick();
            this.Close();
        }

        protected virtual void BeforeCloseClick()
        { }

        #endregion

        #region 绘制方法

        /// <summary>
        /// 设置了Text属性之后
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {

            // The caption is drawn by lblFormText rather than by the window frame, so it must
            // follow every change to Text.
            this.lblFormText.Text = this.Text;
            base.OnTextChanged(e);
        }


        /// <summary>
        /// 创建带圆角的边框
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="cornerRadius"></param>
        /// <returns></returns>
        protected GraphicsPath CreateRoundedRectanglePath(Rectangle rect, params int[] cornerRadius)
        {
            // Takes one to four values, clockwise from top-left like CSS border-radius. Any other
            // count leaves every corner at 1, and with three values bottom-left stays 1. Each
            // value is a bounding-box size, not a radius.
            int cornerRadiusLen = cornerRadius.Length;

            for (int i = 0; i < cornerRadius.Length; i++)
            {
                // Values of zero or less are set to 0. When the caller passes an array rather than
                // separate values, this changes the caller's array.
                if (cornerRadius[i] <= 0)
                {
                    cornerRadius[i] = 0;
                }
            }

            int topLeftRadius = 1;
            int topRightRadius = 1;
            int bottomRightRadius = 1;
            int bottomLeftRadius = 1;

            if (1 == cornerRadiusLen)
            {
                int temp = cornerRadius[0]; //从上左起，按照顺时针旋转

                bottomLeftRadius = temp;
                bottomRightRadius = temp;
                topRightRadius = temp;
                topLeftRadius = temp;
            }
            else if (2 == cornerRadiusLen)
            {
                //第一个值设置到上左和上右，第二个值设置到下右和下左
                topLeftRadius = topRightRadius = cornerRadius[0];
                bottomRightRadius = bottomLeftRadius = cornerRadius[1];
            }
            else if (3 == cornerRadiusLen)
            {
                //从上左开始顺时针设置：上左、上右、下右
                topLeftRadius = cornerRadius[0];
                topRightRadius = cornerRadius[1];
                bottomRightRadius = cornerRadius[2];
            }
            else if (4 == cornerRadiusLen)
            {
                //从上左开始顺时针设置：上左、上右、下右、下左
                topLeftRadius = cornerRadius[0];
                topRightRadius = cornerRadius[1];
                bottomRightRadius = cornerRadius[2];
                bottomLeftRadius = cornerRadius[3];
            }

            GraphicsPath path = new GraphicsPath();

            // Arcs go clockwise from the top-left. GraphicsPath joins the end of each arc to the
            // start of the next with a straight line, and those lines form the edges.
            path.AddArc(rect.X, rect.Y, topLeftRadius, topLeftRadius, 180, 90);
            path.AddArc(rect.X + rect.Width - topRightRadius, rect.Y, topRightRadius, topRightRadius, 270, 90);

            path.AddArc(rect.X + rect.Width - bottomRightRadius, rect.Y + rect.Height - bottomRightRadius,
                    bottomRightRadius, bottomRightRadius, 0, 90);
            path.AddArc(rect.X, rect.Y + rect.Height - bottomLeftRadius, bottomLeftRadius, bottomLeftRadius, 90, 90);

            // Joins the bottom-left arc back to the top-left start, making the left edge.
            path.CloseFigure();
            return path;
        }
        #endregion

        /// <summary>
        /// 对控建的样式进行设置
        /// </summary>
        protected virtual void SetControlStyle()
        {
            #region 设置控件样式

            // Default images come first; for KCB the block below replaces them.
            this.lblFormText.Text = this.Text;
            this.BackColor = Color.White;
            this.btnClose.SetBitmap(this._imgStyle.BM_btn_close_normal, this._imgStyle.BM_btn_close_pressed,
            this._imgStyle.BM_btn_close_pressed, this._imgStyle.BM_btn_close_pressed, this._imgStyle.BM_btn_close_pressed);

            //最小化图标和最大化图标与关闭不在一块
            this.btnMaximizeBox.ExPaintChange = this.btnMinimizeBox.ExPaintChange = true;
            this.btnClose1.SetBitmap(this._imgStyle.BM_btn_close_normal, this._imgStyle.BM_btn_close_pressed,
            this._imgStyle.BM_btn_close_pressed, this._imgStyle.BM_btn_close_pressed, this._imgStyle.BM_btn_close_pressed);
            this.btnMaximizeBox.SetExBitmap(this._imgStyle.BM_btn_fangda_normal, this._imgStyle.BM_btn_fangda_pressed,
                this._imgStyle.BM_btn_fangda_pressed);
            this.btnMinimizeBox.SetExBitmap(this._imgStyle.BM_btn_suoxiao_normal, this._imgStyle.BM_btn_suoxiao_pressed,
                this._imgStyle.BM_btn_suoxiao_pressed);
            // Minimize and maximize are wired here, not in the designer.
            this.btnMinimizeBox.Click += btnMinimizeBox_Click;
            this.btnMaximizeBox.Click += btnMaximizeBox_Click;

            if (BMGlobalConfig.RMSType==RMSType.KCB)
            {
                this.btnClose.SetBitmap(Properties.Resources.kcb_close,
                 Properties.Resources.kcb_close_over_pop, Properties.Resources.kcb_close_over_pop, null, Properties.Resources.kcb_close_click);

                //最小化图标和最大化图标与关闭不在一块
                this.btnMaximizeBox.ExPaintChange = this.btnMinimizeBox.ExPaintChange = true;
                this.btnClose1.SetBitmap(Properties.Resources.kcb_close,
                Properties.Resources.kcb_close_over_pop, Properties.Resources.kcb_close_over_pop, null, Properties.Resources.kcb_close_click);
                this.btnMaximizeBox.SetExBitmap(Properties.Resources.kcb_maximize_box,
                    Properties.Resources.kcb_maximize_box_over, Properties.Resources.kcb_maximize_box_click);
                this.btnMinimizeBox.SetExBitmap(Properties.Resources.kcb_minimize_box,
                    Properties.Resources.kcb_minimize_box_over, Properties.Resources.kcb_minimize_box_click);

                // For KCB, every title button moves 15 pixels right: btnClose goes from x 441 to
                // 456.
                int ofsetX = 15;
                this.btnClose.Location = new Point(this.btnClose.Location.X + ofsetX, this.btnClose.Location.Y);
                this.btnClose1.Location = new Point(this.btnClose1.Location.X + ofsetX, this.btnClose1.Location.Y);
                this.btnMaximizeBox.Location = new Point(this.btnMaximizeBox.Location.X + ofsetX, this.btnMaximizeBox.Location.Y);
                this.btnMinimizeBox.Location = new Point(this.btnMinimizeBox.Location.X + ofsetX, this.btnMinimizeBox.Location.Y);
            }
            #endregion
        }

        private void btnMinimizeBox_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }


        private void btnMaximizeBox_Click(object sender, EventArgs e)
        {
            // Toggles between maximized and normal; both the button and a title double click come
            // here.
            if (this.WindowState == FormWindowState.Maximized)
            {
                this.WindowState = FormWindowState.Normal;
            }
            else
            {
                this.WindowState = FormWindowState.Maximized;
            }
            // Forces a repaint so the frame is drawn at the new size.
            this.Invalidate();
        }

        /// <summary>
        /// 检测Grid控件数据是否合性
        /// </summary>
        /// <returns></returns>
        public bool CheckGridSubmitData()
        {
            bool result = true;
            // Validation runs only for EditBMGridBaseMsg forms that have a Grid; every other form
            // passes.
            if (this is EditBMGridBaseMsg && this.Grid != null)
            {
                // Keeps IsClickSubmit true while focus leaves the grid, then clears it again.
                _isClickSubmit = true;


                // Cleared first, so only errors set during the focus move below count.
                this.Grid.HasInputError = false;
                this.Grid.Focus();
                // Focus goes to the grid and then on to the next control. If the grid sets
                // HasInputError while that happens, submit fails.
                this.SelectNextControl(this.Grid, true, true, true, true);
                if (this.Grid.HasInputError)
                {
                    result = false;
                }
                _isClickSubmit = false;

            }
            return result;
        }

        #region 设定按钮的事件
        /// <summary>
        /// 点击确定按扭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            // Stops the submit when the grid reports an input error; the hook never runs.
            if (!CheckGridSubmitData())
            {
                return;
            }
            this.SubmitButtonClick();
        }

        /// <summary>
        /// 点击取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancelButton1_Click(object sender, EventArgs e)
        {
            // Cleared here and again in the default hook, so an override that skips the base still
            // sees it cleared.
            _isClickSubmit = false;
            this.CanclButtonClick();
        }

        /// <summary>
        /// 点击取消按钮之后的方法
        /// </summary>
        protected virtual void CanclButtonClick()
        {
            _isClickSubmit = false;
            // On a modal form, this closes it with Cancel.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 点击提交按钮
        /// </summary>
        protected virtual void SubmitButtonClick()
        {
            // On a modal form, setting DialogResult closes it and returns OK to ShowDialog.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 点击下一行按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNextRow_Click(object sender, EventArgs e)
        {
            // Unlike previous row, this leaves _isClickSubmit unchanged.
            this.NextRowButtonClick();
        }

        /// <summary>
        /// 点击下一行按钮之后的事件
        /// </summary>
        protected virtual void NextRowButtonClick()
        { }

        /// <summary>
        /// 点击上一行按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrevRow_Click(object sender, EventArgs e)
        {
            _isClickSubmit = false;
            this.PrevRowButtonClick();
        }
        /// <summary>
        /// 点击上一行按钮之后的事件
        /// </summary>
        protected virtual void PrevRowButtonClick()
        { }

        /// <summary>
        /// 点击继续按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnContinue_Click(object sender, EventArgs e)
        {
            // Set and left set, so IsClickSubmit stays true after a continue until close, cancel
            // or previous row clears it.
            _isClickSubmit = true;
            this.ContinueButtonClick();
        }

        /// <summary>
        /// 点击继续按钮之后的事件
        /// </summary>
        protected virtual void ContinueButtonClick()
        {
            if (ParentRefresh != null) ParentRefresh();
        }
        /// <summary>
        /// All three start false, matching the hides in the constructor.
        /// </summary>
        private bool _showNextRowButton = false;
        private bool _showPrevRowButton = false;
        private bool _showContinueButton = false;
        #endregion

        #region 提示框
        /// <summary>
        /// Holds the most recent reminder window only. SetRemindText and CloseRemindWindow use it
        /// directly, so CreateRemindWindow must come first.
        /// </summary>
        private PopRemindMsg _popMsg = null;

        /// <summary>
        /// 创建一个提示的窗口
        /// </summary>
        /// <param name="msg"></param>
        private void BeginCreateRemindWindow(string msg)
        {
            this._popMsg = new PopRemindMsg(msg);
            // A TopMost, owned window that takes focus back whenever it loses it.
            _popMsg.TopMost = true;
            _popMsg.LostFocus += (sender, e) => { (sender as Form).Focus(); };
            _popMsg.Show(this);
            // Placed after Show, so its size is known. Example: form at (100,100) sized 471x154
            // and pop-up 200x80 gives (235,137).
            _popMsg.Location = new Point(this.Location.X + (this.Width - this._popMsg.Width) / 2, this.Location.Y + (this.Height - this._popMsg.Height) / 2);
        }
        /// <summary>
        /// 显示提示框
        /// </summary>
        /// <param name="msg"></param>
        protected virtual void CreateRemindWindow(string msg)
        {
            // Invoke blocks the calling thread until the window has been created on the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<string>((data) =>
                {
                    this.BeginCreateRemindWindow(data);
                }), msg);
                return;
            }
            this.BeginCreateRemindWindow(msg);
        }

        /// <summary>
        /// 设置提示框信息
        /// </summary>
        /// <param name="text"></param>
        protected void SetRemindText(string text)
        {
            // Marshalled like creation, so a worker thread can update the text while it works.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<string>((data) =>
                {
                    _popMsg.SetMsg(data);
                }), text);
                return;
            }
            _popMsg.SetMsg(text);
        }
        /// <summary>
        /// 关闭提示窗体
        /// </summary>
        protected virtual void CloseRemindWindow()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    // Closed and disposed on the UI thread; the field keeps the disposed
                    // reference.
                    _popMsg.Close();
                    _popMsg.Dispose();
                }));
                return;
            }
            _popMsg.Close();
            _popMsg.Dispose();
        }
        #endregion
        /// <summary>
        /// 处理句柄被删除之后的异常
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            // Disposes the reminder only if its handle exists, so a form closed without one skips
            // it.
            if (this._popMsg!=null&& this._popMsg.IsHandleCreated)
            {
                this._popMsg.Dispose();
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// 创建句柄时出现异常的情况下，重新创建句柄
        /// </summary>
        protected override void CreateHandle()
        {
            // If base.CreateHandle throws, the exception is swallowed and the finally block tries
            // RecreateHandle once.
            if (!this.IsHandleCreated)
            {
                try
                {
                    base.CreateHandle();
                }
                catch
                { }
                finally
                {
                    if (!this.IsHandleCreated)
                    {
                        this.RecreateHandle();
                    }
                }

            }
        }

        /// <summary>
        /// 隐藏关闭按钮
        /// </summary>
        public void HideCloseButton()
        {
            // Hides both close buttons, whichever mode AllFunButtonVisible selected.
            this.btnClose.Visible = this.btnClose1.Visible = false;
        }

        /// <summary>
        /// 隐藏最小化按钮
        /// </summary>
        public void HideMinButton()
        {
            this.btnMinimizeBox.Visible = false;
        }
        /// <summary>
        /// 隐藏最大化按钮
        /// </summary>
        public void HideMaxButton()
        {
            this.btnMaximizeBox.Visible = false;
        }
    }    
}
