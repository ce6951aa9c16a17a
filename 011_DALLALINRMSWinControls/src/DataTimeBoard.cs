/*
 * A pop-up date and time picker that edits an ExDateTimeTextBox, offering a grid of 42 day
 * buttons, six hour buttons paged four ways and six minute buttons paged two ways in five-minute
 * steps. Each click handler builds a new value and assigns it to CurrentSelDate. That setter
 * rounds the minute, picks the hour and minute pages and redraws all three button groups through
 * RefreshDateInfo. Button Tag values carry the date, hour or minute each button stands for and are
 * rewritten on every redraw. OK copies the selection into InputControl and hides the form, and
 * while the form is visible a background task hides it once focus leaves both the form and the
 * input control.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls {
    public partial class DataTimeBoard : Form {

        private IContainer components;
        private ExButton btnKey7;
        private ExButton exButton1;
        private ExButton exButton2;
        private ExButton exButton3;
        private ExButton exButton4;
        private ExButton exButton5;
        private ExButton exButton6;
        /// <summary>
        /// Day buttons are named btnDate plus a row digit 1 to 6 and a column digit 0 to 6; the
        /// constructor finds them by that name.
        /// </summary>
        private ExButton btnDate10;
        private ExButton btnDate11;
        private ExButton btnDate12;
        private ExButton btnDate13;
        private ExButton btnDate14;
        private ExButton btnDate15;
        private ExButton btnDate16;
        private ExButton btnDate20;
        private ExButton btnDate21;
        private ExButton btnDate22;
        private ExButton btnDate23;
        private ExButton btnDate24;
        private ExButton btnDate25;
        private ExButton btnDate26;
        private ExButton btnDate30;
        private ExButton btnDate31;
        private ExButton btnDate32;
        private ExButton btnDate33;
        private ExButton btnDate34;
        private ExButton btnDate35;
        private ExButton btnDate36;
        private ExButton btnDate40;
        private ExButton btnDate41;
        private ExButton btnDate42;
        private ExButton btnDate43;
        private ExButton btnDate44;
        private ExButton btnDate45;
        private ExButton btnDate46;
        private ExButton btnDate50;
        private ExButton btnDate51;
        private ExButton btnDate52;
        private ExButton btnDate53;
        private ExButton btnDate54;
        private ExButton btnDate55;
        private ExButton btnDate56;
        private ExButton btnDate60;
        private ExButton btnDate61;
        private ExButton btnDate62;
        private ExButton btnDate63;
        private ExButton btnDate64;
        private ExButton btnDate65;
        private ExButton btnDateText;
        private ExButton btnNext;
        private ExButton btnPre;
        private ExButton btnHour;
        private ExButton btnHour2;
        private ExButton btnHour3;
        private ExButton btnHour4;
        private ExButton btnHour5;
        private ExButton btnHour6;
        private ExButton btnHour1;
        /// <summary>
        /// Minute buttons btnMin0 to btnMin5 are found by name in the constructor; ShowMinUI sets
        /// their text and Tag.
        /// </summary>
        private ExButton btnMin0;
        private ExButton btnMin1;
        private ExButton exButton68;
        private ExButton btnMin2;
        private ExButton btnMin3;
        private ExButton btnMin4;
        private Panel pnlMins;
        private Panel pnlHours;
        private Panel pnlDate;
        private ExButton btnOK;
        private ExButton btnNextHour;
        private ExButton btnPreHour;
        private ExButton btnDate66;
        private ExButton btnNextMin;
        private ExButton benPreMin;
        private ExButton btnMin5;

        /// <summary>
        /// Returns one shared form, creating a new one when none exists yet or the previous one was
        /// disposed.
        /// </summary>
        public static DataTimeBoard Instance {
            get {
                if (_dateTimeBoard == null || _dateTimeBoard.IsDisposed) {
                    _dateTimeBoard = new DataTimeBoard();
                }
                return _dateTimeBoard;
            }
        }

        public DateTime CurrentSelDate {
            get {
                return _currentSelDate;
            }
            set {
                // Rounds down to a five-minute step so the value matches a minute button: 14:37
                // loses 2 minutes and becomes 14:35. Seconds are kept.
                _currentSelDate = value.AddMinutes(-value.Minute % 5);
                // Minutes 0 to 25 are on page 1 and 30 to 55 on page 2; the test uses the
                // unrounded minute, so 40 picks page 2.
                _minPageIndex = value.Minute > 25 ? 2 : 1;
                // Midnight is shown as hour 24, so hour 0 lands on ceil(24 / 6) = 4, the last
                // page, while hour 13 gives ceil(13 / 6) = 3, the page showing 13 to 18.
                var h = value.Hour == 0 ? 24 : value.Hour;
                _hourPageIndex = (int)Math.Ceiling((decimal)h / _hourPageCount);
                // Every assignment redraws the whole board, so setting this property is all that
                // is needed to update the buttons.
                RefreshDateInfo();
            }
        }
        /// <summary>
        /// The box that OK writes into and whose focus the background check watches; assigning a
        /// box moves focus to it.
        /// </summary>
        public ExDateTimeTextBox InputControl {
            get {
                return _inputControl;
            }
            set {
                lock (this) {
                    _inputControl = value;
                    if (_inputControl != null) {
                        _inputControl.Focus();
                    }
                }
            }
        }
        /// <summary>
        /// Day buttons keyed by their name suffix, row * 10 + column, with 42 entries when all are
        /// found.
        /// </summary>
        private Dictionary<int, ExButton> _dicDateBtn = new Dictionary<int, ExButton>();
        /// <summary>
        /// Hour buttons in display order; index i shows hour (page - 1) * 6 + i + 1.
        /// </summary>
        private List<ExButton> _listHourBtn = new List<ExButton>();
        private Dictionary<int, ExButton> _dicMinBtn = new Dictionary<int, ExButton>();
        /// <summary>
        /// Hour page, kept between 1 and 4 by the page buttons; four pages of six cover hours 1 to
        /// 24.
        /// </summary>
        private int _hourPageIndex = 1;
        private int _hourPageCount = 6;
        /// <summary>
        /// ShowMinUI uses this to offset page 2 by 5 * 5 = 25 minutes before adding a further 5.
        /// </summary>
        private int _minPageCount = 5;

        public DataTimeBoard() {
            InitializeComponent();
            _dicDateBtn.Clear();
            // Only keys whose last digit is 0 to 6 are used, giving six rows of seven columns.
            for (var i = 10; i <= 66; i++) {
                if (i % 10 <= 6) {
                    var btns = this.pnlDate.Controls.Find("btnDate" + i.ToString(), true);
                    // Controls.Find also searches nested controls; a name that is not found is
                    // skipped and leaves no key.
                    if (btns != null && btns.Length > 0) {
                        var btn = btns[0] as ExButton;
                        _dicDateBtn.Add(i, btn);
                    }
                }
            }
            _listHourBtn.Clear();
            _listHourBtn.Add(this.btnHour1);
            _listHourBtn.Add(this.btnHour2);
            _listHourBtn.Add(this.btnHour3);
            _listHourBtn.Add(this.btnHour4);
            _listHourBtn.Add(this.btnHour5);
            _listHourBtn.Add(this.btnHour6);
            _dicMinBtn.Clear();
            for (var i = 0; i < 6; i++) {
                var btns = this.pnlMins.Controls.Find("btnMin" + i.ToString(), true);
                if (btns != null && btns.Length > 0) {
                    _dicMinBtn.Add(i, btns[0] as ExButton);
                }
            }
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
        }

        private void btnPre_Click(object sender, EventArgs e) {
            var date = this.CurrentSelDate.AddMonths(-1);
            // Rebuilding from year and month alone gives day 1 at 00:00, so a move from the 31st
            // never lands on a clamped last day.
            date = DateTime.ParseExact(date.Year.ToString() + date.Month.ToString().PadLeft(2, '0') + "01", "yyyyMMdd", null);
            this.CurrentSelDate = date;
        }

        private void btnNext_Click(object sender, EventArgs e) {
            var date = this.CurrentSelDate.AddMonths(1);
            // Same as the previous-month handler, moving to day 1 of the next month at 00:00.
            date = DateTime.ParseExact(date.Year.ToString() + date.Month.ToString().PadLeft(2, '0') + "01", "yyyyMMdd", null);
            this.CurrentSelDate = date;
        }

        private void btnOK_Click(object sender, EventArgs e) {
            if (_inputControl != null) {
                // The value is written only if an input control is attached, but the form is
                // hidden either way.
                _inputControl.Value = this.CurrentSelDate;
            }
            HideForm();
        }

        private void btnMin_Click(object sender, EventArgs e) {
            // The Tag holds the minute that ShowMinUI set; a Tag that cannot be converted gives 0.
            var min = TryConvertUtil.ToInt((sender as ExButton).Tag, 0);
            var dt = this.CurrentSelDate;
            // Shifts by the difference so only the minute changes: at 14:35 a Tag of 50 adds 15
            // minutes, giving 14:50.
            this.CurrentSelDate = dt.AddMinutes(min - this.CurrentSelDate.Minute);
        }

        private void btnHour_Click(object sender, EventArgs e) {
            var hour = TryConvertUtil.ToInt((sender as ExButton).Tag, 0);
            // Hour buttons show 1 to 24, so 24 and any other out-of-range value become 0.
            if (hour < 0 || hour >= 24) { hour = 0; }
            // Formats the date and minute, appends the two-digit hour and parses the result back,
            // which sets the hour, keeps the day and minute and drops seconds; picking 24 at 14:35
            // gives 00:35 on the same day.
            this.CurrentSelDate = DateTime.ParseExact(this.CurrentSelDate.ToString("yyyyMMddmm") + hour.ToString().PadLeft(2, '0'), "yyyyMMddmmHH", null);
        }

        private void btnDate_Click(object sender, EventArgs e) {
            // The Tag holds the cell's date from RefreshDateInfo; RMSDateTime.Now is used when it
            // cannot be converted.
            var date = TryConvertUtil.ToDateTime((sender as ExButton).Tag, RMSDateTime.Now);
            // Joins the clicked day with the current hour and minute, so a day click never changes
            // the time.
            this.CurrentSelDate = DateTime.ParseExact(date.ToString("yyyyMMdd") + this.CurrentSelDate.ToString("HHmm"), "yyyyMMddHHmm", null);
        }

        public void RefreshDateInfo() {
            var selDate = this.CurrentSelDate.Date;
            this.btnDateText.Text = selDate.ToString("yyyy年MM月");
            var year = selDate.Year;
            var month = selDate.Month;
            var firstDate = DateTime.ParseExact(year.ToString() + month.ToString().PadLeft(2, '0') + "01", "yyyyMMdd", null);
            // Last day of the month; together with firstDate it marks which cells belong to
            // neighbouring months.
            var lastDate = firstDate.AddDays(DateTime.DaysInMonth(firstDate.Year, firstDate.Month) - 1);
            var day = (int)firstDate.DayOfWeek;
            // Sunday counts as 7, so the grid always starts on a Sunday with at least one earlier
            // day: a month starting on Wednesday (3) begins three days before, and one starting on
            // Sunday begins a full week before.
            if (day == 0) { day = 7; }
            var indexDate = firstDate.AddDays(-day);
            for (var i = 10; i <= 66; i++) {
                if (i % 10 <= 6) {
                    var btn = _dicDateBtn[i];
                    if (btn != null) {
                        // Each cell's Tag gets its own date, which the day click handler reads
                        // back.
                        btn.Tag = indexDate;
                        btn.Text = indexDate.ToString("dd");
                        // Days outside the month are grey and disabled, so they cannot be clicked.
                        if (DateTime.Compare(indexDate, firstDate) < 0 || DateTime.Compare(indexDate, lastDate) > 0) {
                            btn.ForeColor = Color.Gray;
                            btn.Enabled = false;
                        } else {
                            btn.ForeColor = Color.White;
                            btn.Enabled = true;
                        }
                        // The selected day uses green for normal, click and hover states, while
                        // other days use teal with a lighter teal on click and hover.
                        if (DateTime.Compare(indexDate, this.CurrentSelDate.Date) == 0) {
                            btn.MyBackColor = new Color[] { Color.FromArgb(150, 200, 20), Color.FromArgb(150, 200, 20) };
                            btn.MyClickBackColor = new Color[] { Color.FromArgb(150, 200, 20), Color.FromArgb(150, 200, 20) };
                            btn.MyHoverBackColor = new Color[] { Color.FromArgb(150, 200, 20), Color.FromArgb(150, 200, 20) };
                        } else {
                            btn.MyBackColor = new Color[] { Color.FromArgb(1, 128, 117), Color.FromArgb(1, 128, 117) };
                            btn.MyClickBackColor = new Color[] { Color.FromArgb(0, 150, 150), Color.FromArgb(0, 150, 150) };
                            btn.MyHoverBackColor = new Color[] { Color.FromArgb(0, 150, 150), Color.FromArgb(0, 150, 150) };
                        }
                    }
                    // Advances once per grid key, so the cells cover six consecutive weeks.
                    indexDate = indexDate.AddDays(1);
                }
            }
            ShowHourUI();
            ShowMinUI();
        }
        DateTime _currentSelDate;
        ExDateTimeTextBox _inputControl;

        /// <summary>
        /// Hides rather than closes, so the shared Instance stays usable for the next opening.
        /// </summary>
        public void HideForm() {
            lock (this) {
                this.Hide();
            }
        }

        /// <summary>
        /// Polls every 200 ms while the form is visible, running the focus test on the UI thread
        /// through Invoke. When neither the input control nor the form holds focus, it detaches the
        /// input control and hides the form. The loop ends once Visible is false.
        /// </summary>
        private void CheckFormHide() {
            while (true) {
                if (!this.Visible) {
                    break;
                }
                System.Threading.Thread.Sleep(200);
                // Any exception from the wait, Invoke or the focus test is swallowed, and polling
                // continues.
                try {
                    if (_inputControl != null) {
                        this.Invoke(new Action(() => {
                            if (!_inputControl.ContainsFocus && !this.ContainsFocus) {
                                lock (this) {
                                    this.InputControl = null;
                                }
                                this.HideForm();
                            }
                        }));
                    }
                } catch {
                }
            }
        }

        /// <summary>
        /// Starts a polling task on every visibility change; after a hide, the task sees Visible as
        /// false and ends at once.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e) {
            base.OnVisibleChanged(e);
            lock (this) {
                var t = new System.Threading.Tasks.Task(new Action(CheckFormHide));
                t.Start();
            }
        }

        /// <summary>
        /// Changes only which hours are listed; the selected time stays the same until an hour
        /// button is clicked.
        /// </summary>
        private void btnPreHour_Click(object sender, EventArgs e) {
            _hourPageIndex--;
            if (_hourPageIndex < 1) { _hourPageIndex = 1; }
            ShowHourUI();
        }

        private void btnNextHour_Click(object sender, EventArgs e) {
            _hourPageIndex++;
            if (_hourPageIndex > 4) { _hourPageIndex = 4; }
            ShowHourUI();
        }

        /// <summary>
        /// Labels the six hour buttons for the current page and highlights the selected hour,
        /// treating midnight as 24.
        /// </summary>
        private void ShowHourUI() {
            var curHour = this.CurrentSelDate.Hour;
            if (curHour == 0) { curHour = 24; }
            for (var i = 0; i < _listHourBtn.Count; i++) {
                // Page 1 gives 1 to 6 and page 4 gives 19 to 24.
                var h = (_hourPageIndex - 1) * _hourPageCount + i + 1;
                _listHourBtn[i].Text = h.ToString();
                _listHourBtn[i].Tag = h;
                if (curHour == h) {
                    _listHourBtn[i].MyBackColor = new Color[] { Color.FromArgb(150, 200, 20), Color.FromArgb(150, 200, 20) };
                    _listHourBtn[i].MyClickBackColor = new Color[] { Color.FromArgb(150, 200, 20), Color.FromArgb(150, 200, 20) };
                    _listHourBtn[i].MyHoverBackColor = new Color[] { Color.FromArgb(150, 200, 20), Color.FromArgb(150, 200, 20) };
                } else {
                    _listHourBtn[i].MyBackColor = new Color[] { Color.FromArgb(1, 128, 117), Color.FromArgb(1, 128, 117) };
                    _listHourBtn[i].MyClickBackColor = new Color[] { Color.FromArgb(0, 150, 150), Color.FromArgb(0, 150, 150) };
                    _listHourBtn[i].MyHoverBackColor = new Color[] { Color.FromArgb(0, 150, 150), Color.FromArgb(0, 150, 150) };
                }
            }
        }

        /// <summary>
        /// Changes only which minutes are listed; the selected minute changes on a minute button
        /// click.
        /// </summary>
        private void benPreMin_Click(object sender, EventArgs e) {
            _minPageIndex--;
            if (_minPageIndex < 1) { _minPageIndex = 1; }
            ShowMinUI();
        }

        private void btnNextMin_Click(object sender, EventArgs e) {
            _minPageIndex++;
            if (_minPageIndex > 2) { _minPageIndex = 2; }
            ShowMinUI();
        }

        /// <summary>
        /// Minute page, 1 or 2, set by CurrentSelDate before the first redraw and kept in range by
        /// the page buttons.
        /// </summary>
        private int _minPageIndex;

        /// <summary>
        /// Highlights an exact match, which works because the setter always rounds minutes to a
        /// multiple of 5.
        /// </summary>
        private void ShowMinUI() {
            var curMin = this.CurrentSelDate.Minute;
            for (var i = 0; i < _dicMinBtn.Count; i++) {
                // Page 1 gives 0 * 25 + i * 5, which is 0 to 25. Page 2 gives 25 + i * 5 plus the
                // 5 added below, which is 30 to 55, so no minute appears on both pages.
                var m = (_minPageIndex - 1) * _minPageCount * 5 + i * 5;
                m = _minPageIndex > 1 ? m + 5 : m;
                _dicMinBtn[i].Text = m.ToString();
                _dicMinBtn[i].Tag = m;
                if (curMin == m) {
                    _dicMinBtn[i].MyBackColor = new Color[] { Color.FromArgb(150, 200, 20), Color.FromArgb(150, 200, 20) };
                    _dicMinBtn[i].MyClickBackColor = new Color[] { Color.FromArgb(150, 200, 20), Color.FromArgb(150, 200, 20) };
                    _dicMinBtn[i].MyHoverBackColor = new Color[] { Color.FromArgb(150, 200, 20), Color.FromArgb(150, 200, 20) };
                } else {
                    _dicMinBtn[i].MyBackColor = new Color[] { Color.FromArgb(1, 128, 117), Color.FromArgb(1, 128, 117) };
                    _dicMinBtn[i].MyClickBackColor = new Color[] { Color.FromArgb(0, 150, 150), Color.FromArgb(0, 150, 150) };
                    _dicMinBtn[i].MyHoverBackColor = new Color[] { Color.FromArgb(0, 150, 150), Color.FromArgb(0, 150, 150) };
                }
            }
        }

        /// <summary>
        /// Disposes the designer components before the base form's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
