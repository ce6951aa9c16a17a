/*
 * Shows a borderless, topmost popup month calendar that draws a 7-by-6 day grid with Chinese lunar
 * text under each day and reports a clicked date through a callback. A caller sets OnInputCallback
 * and InputControl; setting InputControl focuses that control and places the popup next to it.
 * Each paint of the panel works out the month layout, draws every day and stores its date string
 * in _dateArray, and the click handler reads that array back to find the chosen date. A background
 * thread checks focus every 100 ms and hides the popup once neither the input control nor the
 * popup holds it, while WndProc keeps clicks from activating the popup.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls
{
    public class VirtualChineseCalendar : Form
    {
        /// <summary>
        /// Win32 message identifiers and result codes compared against in WndProc.
        /// </summary>
        private const int WM_ACTIVATE = 0x0006;
        private const int WM_ACTIVATEAPP = 0x001C;
        private const int WM_NCACTIVATE = 0x86;
        private const int WA_INACTIVE = 0;
        private const int WM_MOUSEACTIVATE = 0x0021;
        private const int MA_NOACTIVATE = 0x0003;


        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern IntPtr SetActiveWindow(IntPtr handle);

        public OnInputDefine OnInputCallback
        {
            get { return _onInputCallback; }
            // Locks on the shared singleton so that callback changes are serialized with the
            // InputControl setter and HideForm.
            set { lock (_instance) _onInputCallback = value; }
        }

        //获取设置日期
        public string SelectedDateTime
        {
            // A value that parses moves the view to its month and stores the date in
            // btnDateText.Tag, which DrawDateNum uses to highlight that day. A value that does not
            // parse shows the current month and clears Tag, so no day is highlighted.
            set
            {
                DateTime dtTemp = DateTime.Now;
                if (DateTime.TryParse(value, out dtTemp))
                {
                    _dtSelect = dtTemp;
                    panMonthInfo.Invalidate();
                    this.btnDateText.Text = _dtSelect.ToString("yyyy-MM");
                    this.btnDateText.Tag = dtTemp;
                }
                else
                {
                    _dtSelect = DateTime.Now;
                    panMonthInfo.Invalidate();
                    this.btnDateText.Text = _dtSelect.ToString("yyyy-MM");
                    this.btnDateText.Tag = null;
                }
               
            }
        }



        // 单例 
        public static VirtualChineseCalendar Instance
        {
            get
            {
                // Builds a fresh form only after the previous one was disposed, because the static
                // initializer already supplies the first instance.
                if (_instance == null || _instance.IsDisposed)
                {
                    _instance = new VirtualChineseCalendar();
                }
                return _instance;
            }
        }

        
        #region 变量

        DateTime _dtNow = DateTime.Now;
        //一月中的天数
        int _daysOfMonth = 30;
        //月份第一天是周几
        int _weekOfFirstDay = 1;
        //所显示月份
        DateTime _dtSelect = DateTime.Now;
        //最后选择日期
        DateTime _dtInfo = DateTime.Now;
        /// <summary>
        /// Drawing of day cells is gated on this flag; it starts true.
        /// </summary>
        bool _flag = true;

        #endregion

        #region 日期

        int _cellWidth = 44;
        int _cellHeight = 44;
        //头部高度
        int _headHeight = 25;
        int _columnCount = 7;
        int _rowCount = 6;
        //初始位置x y坐标
        int _x = 0;
        int _y = 0;

        /// <summary>
        /// Indexed [column, row]; each cell holds the short date string of the day drawn there, or
        /// null for blank cells, and is rebuilt on every paint.
        /// </summary>
        string[,] _dateArray;
        #endregion

        #region 窗体

        public VirtualChineseCalendar()
        {
            InitializeComponent();
            _dateArray = new string[_columnCount, _rowCount];

            this.btnDateText.Text = _dtSelect.ToString("yyyy-MM");
            TopMost = true;
        }

        /// <summary>
        /// Answering WM_MOUSEACTIVATE with MA_NOACTIVATE lets the popup take clicks without
        /// becoming the active window, so the input control keeps focus. For WM_NCACTIVATE with a
        /// nonzero low word, lParam is passed unchanged to SetActiveWindow before default handling.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_MOUSEACTIVATE)
            {
                m.Result = (IntPtr)MA_NOACTIVATE;
                return;
            }
            else if (m.Msg == WM_NCACTIVATE && ((int)m.WParam & 0xFFFF) != 0)
            {
                if (m.LParam != IntPtr.Zero)
                {
                    SetActiveWindow(m.LParam);
                }
                else
                {
                    SetActiveWindow(IntPtr.Zero);
                }
            }
            base.WndProc(ref m);
        }

        public void HideForm()
        {
            // Monitor locks are reentrant, so a call from the focus watcher that already holds
            // this lock does not block here.
            lock (_instance)
                this.Hide();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        #endregion

        #region 绘制日期信息

        /// <summary>
        /// The grid spans 7 × 44 = 308 px across and 25 + 6 × 44 = 289 px down, which fits the 309
        /// × 290 panel. Grid lines use _x and _y, while the weekday captions and DrawDateNum use
        /// fixed offsets.
        /// </summary>
        private void MonthInfoPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Pen p = new Pen(Color.FromArgb(0, 150, 150), 1);
            //绘制横纵坐标

            g.DrawLine(p, _x, _y, _x + _columnCount * _cellWidth, _y);

            g.DrawLine(p, _x, _y + _headHeight, _x + _columnCount * _cellWidth, _y + _headHeight);



            for (int i = 1; i <= _rowCount; i++)
            {
                g.DrawLine(p,
                 _x, _y + _headHeight + _cellHeight * i,
                  _x + _columnCount * _cellWidth, _y + _headHeight + _cellHeight * i);
            }

            for (int i = 0; i <= _columnCount; i++)
            {
                g.DrawLine(p,
                 _x + _cellWidth * i, _y,
                  _x + _cellWidth * i, _y + _rowCount * _cellHeight + _headHeight);
            }

            //根据日期画

            int x = 14;
            int y = 5;
            SolidBrush sb = new SolidBrush(Color.Gray);
            SolidBrush sbred = new SolidBrush(Color.Chocolate);

            // The Sunday and Saturday captions use the chocolate brush, matching the weekend
            // columns 0 and 6 in DrawDateNum.
            g.DrawString("日", new Font("微软雅黑", 10), sbred, x, y);
            g.DrawString("一", new Font("微软雅黑", 10), sb, x + _cellWidth, y);
            g.DrawString("二", new Font("微软雅黑", 10), sb, x + _cellWidth * 2, y);
            g.DrawString("三", new Font("微软雅黑", 10), sb, x + _cellWidth * 3, y);
            g.DrawString("四", new Font("微软雅黑", 10), sb, x + _cellWidth * 4, y);
            g.DrawString("五", new Font("微软雅黑", 10), sb, x + _cellWidth * 5, y);
            g.DrawString("六", new Font("微软雅黑", 10), sbred, x + _cellWidth * 6, y);

            if (_flag)
            {
                // Recomputed on each paint so that month navigation and SelectedDateTime take
                // effect when they invalidate the panel.
                GetWeekInfo(ref this._weekOfFirstDay, ref this._daysOfMonth, _dtSelect.Year, _dtSelect.Month, 1);
                DrawDateNum(_weekOfFirstDay, _daysOfMonth, _dtSelect.Year, _dtSelect.Month);
            }
        }

        /// <summary>
        /// Walks the cells row by row and leaves blank any first-row column before firstDayofWeek,
        /// and every cell after endMonthDay. For example, a 31-day month starting on a Wednesday
        /// (3) puts day 1 at column 3 of row 0 and day 31 at row 4, column 5. The worst case, a
        /// Saturday start with 31 days, ends at row 5, column 1, so six rows always suffice.
        /// </summary>
        private void DrawDateNum(int firstDayofWeek, int endMonthDay, int year, int month)
        {
            // Today is taken at midnight so that the span to each midnight-based showDate is
            // exactly zero days for today only.
            DateTime dtToday = DateTime.Parse(DateTime.Now.ToShortDateString());
            //所显示选择的时间
            DateTime dtSellcted = this.btnDateText.Tag is DateTime ? (DateTime)this.btnDateText.Tag : DateTime.MinValue;
            Font font = new Font("", 10);
            Font font2 = new Font("", 8);
            SolidBrush sb = new SolidBrush(Color.Gray);
            SolidBrush sbred = new SolidBrush(Color.Chocolate);
            SolidBrush sbborrow = new SolidBrush(Color.BurlyWood);
            SolidBrush sbbwhite = new SolidBrush(Color.White);

            Graphics g = panMonthInfo.CreateGraphics();
            int day = 1;
            int wtemp = 0;

            for (int y = 0; y < _rowCount; y++)
            {
                for (int x = 0; x < _columnCount; x++)
                {
                    //对于第一行
                    if (y == 0 && x < firstDayofWeek)
                    {
                        _dateArray[x, y] = null;
                        continue;
                    }
                    else if (day > endMonthDay)
                    {
                        _dateArray[x, y] = null;
                        continue;
                    }
                    else
                    {
                        //判断当前日期周六日
                        SolidBrush s = x > 0 && x < 6 ? sb : sbred;
                        SolidBrush s2 = sbborrow;
                        DateTime showDate = DateTime.Parse(year.ToString() + "-" + month.ToString() + "-" + day.ToString());
                        _dateArray[x, y] = showDate.ToShortDateString();
                        //判断是否为今天以及 所选择的天
                        TimeSpan ts = showDate - dtSellcted;
                        // The Tag check keeps the highlight off when no date has been selected. A
                        // highlighted cell switches both text brushes to white.
                        if (ts.Days == 0 && this.btnDateText.Tag != null)
                        {
                            g.FillRectangle(new SolidBrush(Color.FromArgb(0, 150, 150)),
                                    _cellWidth * x, 25 + _cellHeight * y, _cellWidth, _cellHeight);
                            s = s2 = sbbwhite;
                        }
                        ts = showDate - dtToday;
                        if (ts.Days == 0)
                        {
                            g.DrawEllipse(new Pen(Color.Chocolate, 3),
                                5 + _cellWidth * x, 40 + _cellHeight * y, 30, 15);
                        }
                        //计算时间
                        string strZHMonth = ChineseDate.GetMonth(showDate);
                        string strZHDay = ChineseDate.GetDay(showDate);
                        string strZHHoliday = ChineseDate.GetHoliday(showDate);
                        string strZHChinaHoliday = ChineseDate.GetChinaHoliday(showDate);
                        
                        //是否有节日
                        if (strZHHoliday != "")
                        {
                           
                            // Strings longer than two characters shift 6 px left to stay inside
                            // the 44 px cell, and holiday names are cut to three characters.
                            wtemp = strZHHoliday.Length > 2 ? 6 : 0;
                            g.DrawString(strZHHoliday.Length>3 ? strZHHoliday.Substring(0, 3):strZHHoliday, font2, s2, 10 + _cellWidth * x - wtemp, 50 + _cellHeight * y);
                        }
                        else if (strZHChinaHoliday != "")
                        {
                            wtemp = strZHChinaHoliday.Length > 2 ? 6 : 0;
                            g.DrawString(strZHChinaHoliday, font2, s2, 10 + _cellWidth * x - wtemp, 50 + _cellHeight * y);
                        }
                        else
                        {
                            // When the lunar day equals "初一", the lunar month string is drawn in
                            // its place. Holidays take precedence over the lunar text, checked in
                            // the order above.
                            wtemp = (strZHDay == "初一" ? strZHMonth : strZHDay).Length > 2 ? 6 : 0;
                            g.DrawString(strZHDay == "初一" ? strZHMonth : strZHDay, font2, s, 10 + _cellWidth * x - wtemp, 50 + _cellHeight * y);
                        }
                        // Two-digit day numbers shift 5 px left so they stay roughly centred over
                        // the lunar text.
                        wtemp = day.ToString(CultureInfo.InvariantCulture).Length > 1 ? 5 : 0;
                        g.DrawString(day.ToString(CultureInfo.InvariantCulture), font, s, 17 + _cellWidth * x - wtemp, 35 + _cellHeight * y);
                        day++;
                    }
                }
            }

        }

        /// <summary>
        /// 获取一个月中天数和月份的第一天是周几
        /// </summary>
        /// <param name="weekOfFirstDay">月份第一天为周几</param>
        /// <param name="daysOfMonth">一个月中有多少天</param>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <param name="day">日期</param>
        private void GetWeekInfo(ref int weekOfFirstDay, ref int daysOfMonth, int year = 1900, int month = 2, int day = 1)
        {
            DateTime dt = DateTime.Parse(year.ToString(CultureInfo.InvariantCulture) + "-" +
                                         month.ToString(CultureInfo.InvariantCulture) + "-" +
                                         day.ToString(CultureInfo.InvariantCulture));
            // DayOfWeek counts Sunday as 0, which matches column 0 and the Sunday caption drawn
            // first.
            weekOfFirstDay = (int)dt.DayOfWeek;
            daysOfMonth = DateTime.DaysInMonth(year, month);
        }

        #endregion

        #region 事件处理程序

        protected override void OnResize(EventArgs e)
        {
            // Invalidates the whole form so that it repaints at its new size.
            this.Invalidate();
            base.OnResize(e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Starts one watcher thread for each handle creation; as a background thread it does
            // not keep the process alive.
            _thread = new System.Threading.Thread(ScanParentStatusBody);
            _thread.IsBackground = true;
            _thread.Start();
        }

        System.Threading.Thread _thread;  // 负责检查父窗口的状态
        Control _inputControl;
        public Control InputControl
        {
            get { return _inputControl; }
            // The popup goes 1 px below the control. If its bottom would pass the primary screen
            // height it moves above the control instead. For example, a control at Y 700 that is
            // 30 px tall gives 731; 731 + 326 > 1024, so Y becomes 731 − 30 − 2 − 326 = 373, one
            // pixel above the control. If the right edge would overflow, the popup is
            // right-aligned with the control.
            set
            {
                lock (_instance)
                {
                    _inputControl = value;
                    if (_inputControl != null)
                    {
                        _inputControl.Focus();

                        // GetControlPoint maps Location through the parent to screen
                        // coordinates, so the top-level form's position is included in the result.
                        Point pointTemp = POS.Forms.SimpleKeyboard.GetControlPoint(_inputControl);
                        pointTemp.Y = pointTemp.Y + _inputControl.Height+1;
                        if (pointTemp.Y + this.Height > Screen.PrimaryScreen.Bounds.Height)
                            pointTemp.Y = pointTemp.Y - _inputControl.Height - 2 - this.Height;
                        if (pointTemp.X + this.Width > Screen.PrimaryScreen.Bounds.Width)
                            pointTemp.X = pointTemp.X - this.Width + _inputControl.Width;
                        this.Location = pointTemp;
                    }
                }
            }
        }

        // 子窗体的 监听 任务
        private void ScanParentStatusBody(object param)
        {
            // The check runs on the UI thread through Invoke. Any exception from it is discarded
            // and polling continues.
            while (true)
            {
                System.Threading.Thread.Sleep(100);
                try
                {
                    if (_inputControl != null)
                    {
                        this.Invoke(new Action(() => {

                            if (!_inputControl.ContainsFocus && !this.ContainsFocus)
                            {
                                lock (_instance)
                                    InputControl = null;

                                this.HideForm();
                            }
                        }));

                    }
                }
                catch { }
            }
        }
        private void btnNext_Click(object sender, EventArgs e)
        {
            // Only the displayed month changes; the selected date in Tag stays, so its highlight
            // shows again when that month is revisited.
            _dtSelect = _dtSelect.AddMonths(1);
            panMonthInfo.Invalidate();
            this.btnDateText.Text = _dtSelect.ToString("yyyy-MM");
        }

        private void btnPre_Click(object sender, EventArgs e)
        {
            _dtSelect = _dtSelect.AddMonths(-1);
            panMonthInfo.Invalidate();
            this.btnDateText.Text = _dtSelect.ToString("yyyy-MM");
        }
        public  delegate void OnInputDefine(DateTime input);
        private OnInputDefine _onInputCallback;
        // 输出选择
        private void panMonthInfo_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks outside the grid or in the caption row are ignored. Otherwise the cell index
            // is the offset divided by the cell size; for example, X 100 and Y 80 give column 100
            // / 44 = 2 and row (80 − 25) / 44 = 1.
            if (e.Button == MouseButtons.Left)
            {
                if (e.X < _x || e.X >= (_x + _columnCount * _cellWidth))
                    return;
                //判断y是否对象

                if (e.Y < (_y + _headHeight) || e.Y >= (_y + _headHeight + _rowCount * _cellHeight))
                    return;
                //找到数组对应索引
                int _tempX = (e.X - _x) / _cellWidth;

                int _tempY = (e.Y - (_y + _headHeight)) / _cellHeight;


                // Blank cells outside the month hold null and produce no selection.
                if (_dateArray[_tempX, _tempY] == null)
                    return;

                DateTime _temp = DateTime.Parse(_dateArray[_tempX, _tempY]);

                _dtInfo = _temp; ;
                // OnInputCallback must be assigned before a day is clicked, since it is invoked
                // without a null check.
                _onInputCallback(_temp);
            }
        }

        private void panMonthInfo_Paint(object sender, PaintEventArgs e)
        {
            MonthInfoPaint(e);
        }
        #endregion

        #region 设计器

        private System.ComponentModel.IContainer components;
        private ExButton btnPre;
        private ExButton btnNext;
        private ExButton btnDateText;
        private System.Windows.Forms.Panel panMonthInfo;
        private ExButton exButton1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the header with btnPre at 0, btnDateText at 35, btnNext at 166 and a disabled
        /// filler button at 201. The panel starts at Y 36, so the 309 × 326 client area holds the
        /// 36 px header plus the 290 px grid panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnPre = new ExButton(this.components);
            this.btnNext = new ExButton(this.components);
            this.btnDateText = new ExButton(this.components);
            this.panMonthInfo = new System.Windows.Forms.Panel();
            this.exButton1 = new ExButton(this.components);
            this.SuspendLayout();
            // 
            // btnPre
            // 
            this.btnPre.Arc = 0;
            this.btnPre.AutoEllipsis = true;
            this.btnPre.AutoSizeNewline = false;
            this.btnPre.BackColor = System.Drawing.Color.FromArgb(0, 150, 150);
            this.btnPre.Border = new bool[] { true, true, true, true };
            this.btnPre.BorderColor = System.Drawing.Color.White;
            this.btnPre.ClickForeColor = System.Drawing.Color.White;
            this.btnPre.DisabledBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.btnPre.DisabledForeColor = System.Drawing.Color.White;
            this.btnPre.EnabledLineDraw = false;
            this.btnPre.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.btnPre.ForeColor = System.Drawing.Color.White;
            this.btnPre.HoverForeColor = System.Drawing.Color.White;
            this.btnPre.Location = new System.Drawing.Point(0, 0);
            this.btnPre.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnPre.MyBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.btnPre.MyClickBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.btnPre.MyHoverBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.btnPre.Name = "btnPre";
            this.btnPre.PressEffect = 1;
            this.btnPre.Size = new System.Drawing.Size(36, 36);
            this.btnPre.TabIndex = 23;
            this.btnPre.Tag = "7";
            this.btnPre.Text = "<";
            this.btnPre.UseVisualStyleBackColor = false;
            this.btnPre.Click += new System.EventHandler(this.btnPre_Click);
            // 
            // btnNext
            // 
            this.btnNext.Arc = 0;
            this.btnNext.AutoEllipsis = true;
            this.btnNext.AutoSizeNewline = false;
            this.btnNext.BackColor = System.Drawing.Color.FromArgb(0, 150, 150);
            this.btnNext.Border = new bool[] { true, true, true, true };
            this.btnNext.BorderColor = System.Drawing.Color.White;
            this.btnNext.ClickForeColor = System.Drawing.Color.White;
            this.btnNext.DisabledBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.btnNext.DisabledForeColor = System.Drawing.Color.White;
            this.btnNext.EnabledLineDraw = false;
            this.btnNext.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.btnNext.ForeColor = System.Drawing.Color.White;
            this.btnNext.HoverForeColor = System.Drawing.Color.White;
            this.btnNext.Location = new System.Drawing.Point(166, 0);
            this.btnNext.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnNext.MyBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.btnNext.MyClickBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.btnNext.MyHoverBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.btnNext.Name = "btnNext";
            this.btnNext.PressEffect = 1;
            this.btnNext.Size = new System.Drawing.Size(36, 36);
            this.btnNext.TabIndex = 22;
            this.btnNext.Tag = "7";
            this.btnNext.Text = ">";
            this.btnNext.UseVisualStyleBackColor = false;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnDateText
            // 
            this.btnDateText.Arc = 0;
            this.btnDateText.AutoEllipsis = true;
            this.btnDateText.AutoSizeNewline = false;
            this.btnDateText.BackColor = System.Drawing.Color.FromArgb(0, 150, 150);
            this.btnDateText.Border = new bool[] { true, true, true, true };
            this.btnDateText.BorderColor = System.Drawing.Color.White;
            this.btnDateText.ClickForeColor = System.Drawing.Color.White;
            this.btnDateText.DisabledBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.btnDateText.DisabledForeColor = System.Drawing.Color.White;
            this.btnDateText.Enabled = false;
            this.btnDateText.EnabledLineDraw = false;
            this.btnDateText.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.btnDateText.ForeColor = System.Drawing.Color.White;
            this.btnDateText.HoverForeColor = System.Drawing.Color.White;
            this.btnDateText.Location = new System.Drawing.Point(35, 0);
            this.btnDateText.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnDateText.MyBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.btnDateText.MyClickBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.btnDateText.MyHoverBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.btnDateText.Name = "btnDateText";
            this.btnDateText.PressEffect = 1;
            this.btnDateText.Size = new System.Drawing.Size(132, 36);
            this.btnDateText.TabIndex = 21;
            this.btnDateText.Tag = "7";
            this.btnDateText.Text = "2013年10月";
            this.btnDateText.UseVisualStyleBackColor = false;
            // 
            // panMonthInfo
            // 
            this.panMonthInfo.Location = new System.Drawing.Point(0, 36);
            this.panMonthInfo.Name = "panMonthInfo";
            this.panMonthInfo.Size = new System.Drawing.Size(309, 290);
            this.panMonthInfo.TabIndex = 24;
            this.panMonthInfo.Paint += new System.Windows.Forms.PaintEventHandler(this.panMonthInfo_Paint);
            this.panMonthInfo.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panMonthInfo_MouseClick);
            // 
            // exButton1
            // 
            this.exButton1.Arc = 0;
            this.exButton1.AutoEllipsis = true;
            this.exButton1.AutoSizeNewline = false;
            this.exButton1.BackColor = System.Drawing.Color.FromArgb(0, 150, 150);
            this.exButton1.Border = new bool[] { true, true, true, true };
            this.exButton1.BorderColor = System.Drawing.Color.White;
            this.exButton1.ClickForeColor = System.Drawing.Color.White;
            this.exButton1.DisabledBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.exButton1.DisabledForeColor = System.Drawing.Color.White;
            this.exButton1.Enabled = false;
            this.exButton1.EnabledLineDraw = false;
            this.exButton1.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.exButton1.ForeColor = System.Drawing.Color.White;
            this.exButton1.HoverForeColor = System.Drawing.Color.White;
            this.exButton1.Location = new System.Drawing.Point(201, 0);
            this.exButton1.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.exButton1.MyBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.exButton1.MyClickBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.exButton1.MyHoverBackColor = new System.Drawing.Color[] { System.Drawing.Color.FromArgb(0, 150, 150), System.Drawing.Color.FromArgb(0, 150, 150) };
            this.exButton1.Name = "exButton1";
            this.exButton1.PressEffect = 1;
            this.exButton1.Size = new System.Drawing.Size(108, 36);
            this.exButton1.TabIndex = 25;
            this.exButton1.Tag = "7";
            this.exButton1.UseVisualStyleBackColor = false;
            // 
            // VirtualChineseCalendar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(309, 326);
            this.Controls.Add(this.exButton1);
            this.Controls.Add(this.panMonthInfo);
            this.Controls.Add(this.btnPre);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnDateText);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "VirtualChineseCalendar";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "VirtualChineseCalendar";
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Creates the first instance when the type initializes, so lock(_instance) and the
        /// Instance getter can rely on this field being set.
        /// </summary>
        static VirtualChineseCalendar _instance = new VirtualChineseCalendar();
    }
}
