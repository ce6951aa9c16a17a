/*
 * A user control for choosing a business date range: a combo of named presets plus start and end
 * pickers. Picking a preset copies its range into the pickers, and a later edit in either picker
 * moves the combo back to the first, custom entry. The IsCustom flag keeps these two event paths
 * from undoing each other. StartDate and EndDate read the pickers back as whole days after
 * checking their order, and ConsolArray lays the six child controls out in one row.
 */
using Evt.Framework.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DALLALIN.SOLRITRA.WinControls.BM
{
    /// <summary>
    /// 营业日期选择
    /// </summary>
    public partial class BusinessDateSelection : UserControl
    {
        public BusinessDateSelection()
        {
            this.InitializeComponent();
            // minDate must be set before InitCurrentDate because the custom entry stores it as the
            // sentinel that cmbDate_SelectedIndexChanged looks for. IsCustom is turned on last, so
            // picker changes before that leave the combo alone.
            minDate = new DateTime(1900, 1, 1); InitCurrentDate(DateTime.Now);
            IsCustom = true;
        }
        /// <summary>
        /// Rebuilds the presets from curDate and binds them to the combo again, so it can be called
        /// with another day. Clear stops the fixed keys from being added twice. Ranges keep
        /// curDate's time of day, except that 本年 starts at midnight.
        /// </summary>
        public void InitCurrentDate(DateTime curDate)
        {
            dicDate.Clear();
            dicDate.Add("自定义日期", Tuple.Create(minDate, minDate));
            dicDate.Add("昨天", Tuple.Create(curDate.AddDays(-1), curDate.AddDays(-1)));
            dicDate.Add("一周", Tuple.Create(curDate.AddDays(-7), curDate));
            dicDate.Add("半月", Tuple.Create(curDate.AddDays(-15), curDate));
            dicDate.Add("一月", Tuple.Create(curDate.AddMonths(-1), curDate));
            dicDate.Add("半年", Tuple.Create(curDate.AddMonths(-6), curDate));
            dicDate.Add("一年", Tuple.Create(curDate.AddYears(-1), curDate));
            // Counts Monday as the first day by treating Sunday as 7: a Wednesday (3) moves back 2
            // days and a Sunday back 6, both landing on Monday.
            dicDate.Add("本周", Tuple.Create(curDate.AddDays(-(curDate.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)curDate.DayOfWeek) + 1), curDate));
            // Day 18 moves back 17 days to day 1 of the same month.
            dicDate.Add("本月", Tuple.Create(curDate.AddDays(-curDate.Day + 1), curDate));
            // August gives (8 - 1) % 3 = 1, so it moves to day 1, then steps back one month to July 1.
            dicDate.Add("本季度", Tuple.Create(curDate.AddDays(1 - curDate.Day).AddMonths(0 - (curDate.Month - 1) % 3), curDate));
            dicDate.Add("本年", Tuple.Create(new DateTime(curDate.Year, 1, 1), curDate));
            var bindingSource = new BindingSource();
            bindingSource.DataSource = dicDate;
            cmbDate.DataSource = bindingSource;
        }
        private bool IsCustom;
        private Dictionary<string, Tuple<DateTime, DateTime>> dicDate = new Dictionary<string, Tuple<DateTime, DateTime>>();
        private DateTime minDate;

        /// <summary>
        /// 开始日期
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public DateTime StartDate
        {
            get
            {
                VerifyDate();
                // Throws MessageException when start falls after end; otherwise the start day is
                // returned at midnight by formatting it and parsing it again.
                return DateTime.Parse(dtpStartDate.Value.ToString("yyyy-MM-dd 00:00:00"));
            }
            // Setting a picker fires its ValueChanged, which sends the combo back to the custom
            // entry once IsCustom is on.
            set { dtpStartDate.Value = value; }
        }

        /// <summary>
        /// 截止日期
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public DateTime EndDate
        {
            get
            {
                VerifyDate();
                // A day D gives D at 23:59:59, so callers include the whole end day.
                return dtpendDate.Value.Date.AddDays(1).AddSeconds(-1);
            }
            set
            {
                dtpendDate.Value = value;
            }
        }

        int[] controlsSpacing = null;
        /// <summary>
        /// Changing the index runs cmbDate_SelectedIndexChanged, which copies that preset into the
        /// pickers.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return cmbDate.SelectedIndex;
            }
            set
            {
                cmbDate.SelectedIndex = value;
            }
        }
        /// <summary>
        /// 选择日期文本
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("选择日期文本")]
        [System.ComponentModel.DefaultValue("选择日期")]
        public string LableSelectDate
        {
            get { return bmLabel1.Text; }
            set
            {
                bmLabel1.Text = value;
                // The label auto-sizes, so the row is laid out again with the fixed gaps {0, 2, 2,
                // 2, 2}, replacing any spacing set through ControlsSpacing.
                changeControlWidth();
            }
        }
        /// <summary>
        /// 营业日期文本
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("营业日期文本")]
        [System.ComponentModel.DefaultValue("营业日期")]
        public string LableBusinessDate
        {
            get { return bmLabel2.Text; }
            set
            {
                bmLabel2.Text = value;
                changeControlWidth();
            }
        }
        public int[] ControlsSpacing
        {
            get { return controlsSpacing; }
            set
            {
                // Null is ignored, and the previous spacing and layout stay.
                if (value == null)
                {
                    return;
                }
                if (value.Length != 5)
                {
                    throw new ArgumentException("数组长度错误");
                }
                controlsSpacing = value;
                this.SetControlsSpacing();
            }
        }
        /// <summary>
        /// Places the six controls left to right with the stored gaps and widens this control to
        /// the last picker's right edge.
        /// </summary>
        private void SetControlsSpacing()
        {
            ConsolArray conr = new ConsolArray(new List<Control>()
            {
                this.bmLabel1, this.cmbDate, this.bmLabel2, this.dtpStartDate, this.bmLabel7, this.dtpendDate
            },
            this.controlsSpacing);
            conr.SetControl();
            this.Width = conr.GetLastControlRightX();
        }

        private void cmbDate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The custom entry is recognised by its start being equal to minDate, and it leaves
            // the pickers unchanged.
            var date = (KeyValuePair<string, Tuple<DateTime, DateTime>>)cmbDate.SelectedItem;
            if (date.Value.Item1 == minDate)
            {
                return;
            }
            // With IsCustom off, the two writes below don't reset the combo to index 0. The
            // finally block turns IsCustom back on even if a picker rejects a value outside its
            // MinDate or MaxDate.
            IsCustom = false;
            try
            {
                dtpendDate.Value = date.Value.Item2;
                dtpStartDate.Value = date.Value.Item1;
            }
            finally
            {
                IsCustom = true;
            }
        }

        /// <summary>
        /// A user edit made while IsCustom is on marks the range as custom. The resulting selection
        /// change returns early on the minDate sentinel.
        /// </summary>
        private void dtpDate_ValueChanged(object sender, EventArgs e)
        {
            if (IsCustom)
            {
                cmbDate.SelectedIndex = 0;
            }
        }
        /// <summary>
        ///此方法用于验证日期是否合法
        /// </summary>
        private void VerifyDate()
        {
            // Compares date parts only, so a start and end on the same day pass whatever their
            // times.
            if (this.dtpStartDate.Value.Date > this.dtpendDate.Value.Date)
            {
                throw new Evt.Framework.Common.MessageException("开始时间不能大于结束时间");
            }
        }

        /// <summary>
        /// 此方法用于改变 ComBox 的大小以及 Label 大小
        /// </summary>
        private void changeControlWidth()
        {
            ConsolArray conr = new ConsolArray(new List<Control>()
            {
                this.bmLabel1, this.cmbDate, this.bmLabel2, this.dtpStartDate, this.bmLabel7, this.dtpendDate
            },
            new[] { 0, 2, 2, 2, 2 });
            conr.SetControl();
            this.Width = conr.GetLastControlRightX();
        }
    }


    /// <summary>
    /// desc:此类为内部使用
    /// 此方法用于给 Control 设置位置 只适用于 Left 或者 Right
    /// </summary>
    internal class ConsolArray
    {
        /// <summary>
        /// 控件集合
        /// </summary>
        private List<Control> _controls;
        /// <summary>
        /// 控件间距 数组长度应为 控件数 - 1
        /// </summary>
        private int[] _controlsSpacing;
        public ConsolArray(List<Control> Controls, int[] controlsSpacing)
        {
            // n controls need n - 1 gaps, so an empty list asks for -1 and always throws.
            if (controlsSpacing.Length != (Controls.Count - 1))
            {
                throw new ArgumentException("数组长度错误");
            }
            this._controls = Controls;
            this._controlsSpacing = controlsSpacing;
        }
        public void SetControl()
        {
            this._controls[0].Left = 0;  //设置第一个控件起始位置为0的位置， 后面的全部根据前面的link获得。
            for (int i = 0; i < _controls.Count - 1; i++)
            {
                // A 72-wide label at 0 puts the combo at 72 with gap 0. The combo's width of 121
                // plus gap 2 then puts the next label at 195.
                _controls[i + 1].Left = ControlsRightX(_controls[i]) + _controlsSpacing[i];
            }

        }
        /// <summary>
        /// 获得 控件 右侧起始位置preControl
        /// </summary>
        private int ControlsRightX(Control con)
        {
            return con.Location.X + con.Width;
        }
        public int GetLastControlRightX()
        {
            return ControlsRightX(_controls[_controls.Count - 1]);
        }
    }
}
