/*
 * Lets the user pick a birthday range by month and day only, either from a preset list (custom,
 * today, tomorrow, within 7 days, within 1 month) or by editing two MM-dd pickers. Every date is
 * moved into year 1900, the only year the pickers accept, so birthdays compare regardless of birth
 * year. Choosing a preset writes its pair into the pickers. Editing a picker looks the pair up
 * among the presets and reselects the matching entry, or the custom one, with the combo handler
 * detached so the two never loop. Reading StartDate or EndDate checks the range first.
 */
using System.Windows.Forms;
using System;
using System.Linq;
using System.Collections.Generic;
using Evt.Framework.Common;
using DALLALIN.SOLRITRA.WinControls.BM;

namespace DALLALIN.RMS.WinControls.BM
{
    public partial class BirthDayDateSelection : UserControl
    {
        [System.ComponentModel.Browsable(true)]
        public DateTime StartDate
        {
            get
            {
                // Throws when the start is after the end, so callers never get an inverted range;
                // the format-and-parse round trip then drops the time of day.
                VerifyDate();
                return DateTime.Parse(dtpStartDate.Value.ToString("yyyy-MM-dd"));
            }
            set
            {
                // The incoming year is replaced by 1900 so the value fits the picker's MinDate and
                // MaxDate.
                var dt = value;
                dt = SetYear(dt);
                dtpStartDate.Value = dt;
            }
        }

        [System.ComponentModel.Browsable(true)]
        public DateTime EndDate
        {
            get
            {
                VerifyDate();
                return DateTime.Parse(dtpEndDate.Value.ToString("yyyy-MM-dd"));
            }
            set
            {
                var dt = value;
                dt = SetYear(dt);
                dtpEndDate.Value = dt;
            }
        }

        private DateTime SetYear(DateTime dt)
        {
            // A year of 2024 gives AddYears(-124); because 1900 is not a leap year, AddYears turns
            // February 29 into February 28.
            if (dt.Year != 1900)
                dt = dt.AddYears(1900 - dt.Year);

            return dt;
        }

        /// <summary>
        /// 日期选择选择下标
        /// </summary>
        public int SelectedIndex
        {
            get { return cmbDate.SelectedIndex; }
            set { cmbDate.SelectedIndex = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("选择日期文本")]
        [System.ComponentModel.DefaultValue("选择日期")]
        public string LableSelectDate
        {
            get
            {
                return bmLabel1.Text;
            }
            set
            {
                bmLabel1.Text = value;
                changeControlWidth();
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("营业日期文本")]
        [System.ComponentModel.DefaultValue("营业日期")]
        public string LableBusinessDate
        {
            get
            {
                return bmLabel2.Text;
            }
            set
            {
                bmLabel2.Text = value;
                changeControlWidth();
            }
        }

        private int[] controlsSpacing;
        /// <summary>
        /// 自定义控件间距
        /// </summary>
        public int[] ControlsSpacing
        {
            get
            {
                return controlsSpacing;
            }
            set
            {
                // Null is ignored and the previous spacing stays; five values match the five gaps
                // between the six controls.
                if (value == null)
                    return;
                if (value.Length != 5)
                    throw new ArgumentException("数组长度错误");
                controlsSpacing = value;
                SetControlsSpacing();
            }
        }

        private void SetControlsSpacing()
        {
            // The controls are listed in their left-to-right order, and the control width is then
            // taken from the right edge of the last one.
            ConsolArray consolArray = new ConsolArray(
                                   new List<Control>() { bmLabel1, cmbDate, bmLabel2, dtpStartDate, bmLabel7, dtpEndDate },
                                   controlsSpacing);
            consolArray.SetControl();
            this.Width = consolArray.GetLastControlRightX();
        }

        private Dictionary<string, Tuple<DateTime, DateTime>> dicDate = new Dictionary<string, Tuple<DateTime, DateTime>>();

        public BirthDayDateSelection()
        {
            InitializeComponent();
            // This must be set before InitCurrentDate, because the custom entry is built from it.
            minDate = new System.DateTime(1900, 1, 1);
            InitCurrentDate(DateTime.Now);
            IsCustom = true;
            // Subscribed after InitCurrentDate, so any picker writes made while the combo is first
            // bound do not reach this handler.
            dtpStartDate.TextChanged += dtpDate_TextChanged;
            dtpEndDate.TextChanged += dtpDate_TextChanged;
        }

        /// <summary>
        /// 日期时间改变备案
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dtpDate_TextChanged(object sender, EventArgs e)
        {
           // The custom entry is the fallback; it always exists because InitCurrentDate adds it.
           var tData = dicDate["自定义日期"];
           DateTime dateStart = dtpStartDate.Value;
           DateTime dateEnd = dtpEndDate.Value;

            // When no preset matches, Find returns a default pair whose Key is null, so the check
            // below keeps the fallback.
            var findData = dicDate.ToList().Find(o => o.Value.Item1.CompareTo(dateStart) == 0
                                                    && o.Value.Item2.CompareTo(dateEnd) == 0);

            if(!string.IsNullOrWhiteSpace(findData.Key))
            {
                tData = findData.Value;
            }


            if (cmbDate.Items.Count > 0)
            {
                // Detaching the handler stops the selection change from writing the preset back
                // into the pickers while they are being edited.
                cmbDate.SelectedIndexChanged -= new System.EventHandler(this.cmbDate_SelectedIndexChanged);
                cmbDate.SelectedValue = tData;
                cmbDate.SelectedIndexChanged += new System.EventHandler(this.cmbDate_SelectedIndexChanged);
            }
        }


        /// <summary>
        /// 初始化当前日期
        /// </summary>
        public void InitCurrentDate(DateTime curDate)
        {
            curDate = SetYear(curDate);
            // Clearing first lets this be called again without duplicate-key errors.
            dicDate.Clear();
            dicDate.Add("自定义日期", Tuple.Create(minDate, minDate));
            dicDate.Add("今天", Tuple.Create(curDate, curDate));
            dicDate.Add("明天", Tuple.Create(curDate.AddDays(1), curDate.AddDays(1)));
            // The preset ranges start from the year-1900 date, so they compare directly against
            // picker values.
            dicDate.Add("7天内", Tuple.Create(curDate, curDate.AddDays(7)));
            dicDate.Add("1月内", Tuple.Create(curDate, curDate.AddMonths(1)));

            System.Windows.Forms.BindingSource bs = new BindingSource();
            bs.DataSource = dicDate;
            this.cmbDate.DataSource = bs;
            this.dtpStartDate.CustomFormat = this.dtpEndDate.CustomFormat = "MM-dd";
        }

        /// <summary>
        /// 日期选择改变
        /// </summary>
        private void cmbDate_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectItem = (KeyValuePair<string, Tuple<DateTime, DateTime>>)cmbDate.SelectedItem;
            // The flag is cleared while the pickers are written and restored in the finally block,
            // even if a write throws.
            IsCustom = false;
            try
            {
                // Each write raises TextChanged, which recomputes the combo selection from the
                // picker pair; once both are written, the pair matches the chosen entry, so it
                // stays selected.
                dtpEndDate.Value = selectItem.Value.Item2;
                dtpStartDate.Value = selectItem.Value.Item1;
            }
            finally
            {
                IsCustom = true;
            }
        }

        /// <summary>
        /// 日期改变事件
        /// </summary>
        private void dtpDate_ValueChanged(object sender, EventArgs e)
        {
            if (IsCustom)
                cmbDate.SelectedIndex = 0;
        }

        /// <summary>
        /// 自定义日期
        /// </summary>
        private bool IsCustom;
        /// <summary>
        /// 最小日期
        /// </summary>
        private DateTime minDate;

        /// <summary>
        /// 校验日期是否正确
        /// </summary>
        private void VerifyDate()
        {
            // Only the date parts are compared, so time-of-day differences carried over from
            // presets are ignored.
            if (dtpStartDate.Value.Date > dtpEndDate.Value.Date)
            {
                throw new MessageException("开始时间不能大于结束时间");
            }
        }

        private void changeControlWidth()
        {
            // This uses a fixed spacing rather than ControlsSpacing, so a label text change lays
            // the controls out with these gaps.
            ConsolArray consolArray = new ConsolArray(
                                  new List<Control>() { bmLabel1, cmbDate, bmLabel2, dtpStartDate, bmLabel7, dtpEndDate },
                                  new int[] { 0, 2, 2, 2, 2 });
            consolArray.SetControl();
            this.Width = consolArray.GetLastControlRightX();
        }
    }
}
