/*
 * A preset date-range combo that drives two date pickers supplied from outside through
 * DtpStartDate and DtpEndDate. Choosing any preset but the first writes its range into both
 * pickers. A picker edit sends the combo back to the first, custom entry, and IsCustom keeps the
 * two event paths apart. Until both pickers are assigned, selections do nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DALLALIN.SOLRITRA.WinControls.BM
{
    /// <summary>
    /// 时间选择控件
    /// </summary>
    public partial class ChooseTheDate : UserControl
    {
        public ChooseTheDate()
        {
            this.InitializeComponent();
            InitCurrentDate();
            // The handler is attached after InitCurrentDate, so binding the presets during
            // construction doesn't run it.
            bmComboBox1.SelectedIndexChanged += new EventHandler(this.cmbDate_SelectedIndexChanged);
            bmComboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        public void InitCurrentDate()
        {
            // The ranges follow the same week, month and quarter rules as BusinessDateSelection.
            // The custom entry holds curDate but is recognised by its index, not its value.
            DateTime curDate = DALLALIN.RMS.Infrastructure.RMSDateTime.Now;
            dicDate.Clear();
            dicDate.Add("自定义日期", Tuple.Create(curDate, curDate));
            dicDate.Add("昨天", Tuple.Create(curDate.AddDays(-1), curDate.AddDays(-1)));
            dicDate.Add("一周", Tuple.Create(curDate.AddDays(-7), curDate));
            dicDate.Add("半月", Tuple.Create(curDate.AddDays(-15), curDate));
            dicDate.Add("一月", Tuple.Create(curDate.AddMonths(-1), curDate));
            dicDate.Add("半年", Tuple.Create(curDate.AddMonths(-6), curDate));
            dicDate.Add("一年", Tuple.Create(curDate.AddYears(-1), curDate));
            dicDate.Add("本周", Tuple.Create(curDate.AddDays(-(curDate.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)curDate.DayOfWeek) + 1), curDate));
            dicDate.Add("本月", Tuple.Create(curDate.AddDays(-curDate.Day + 1), curDate));
            dicDate.Add("本季度", Tuple.Create(curDate.AddDays(1 - curDate.Day).AddMonths(0 - (curDate.Month - 1) % 3), curDate));
            dicDate.Add("本年", Tuple.Create(new DateTime(curDate.Year, 1, 1), curDate));
            var source = new BindingSource();
            source.DataSource = dicDate;
            bmComboBox1.DisplayMember = "Key";
            bmComboBox1.ValueMember = "Value";
            bmComboBox1.DataSource = source;
        }
        /// <summary>
        /// Starts false and is set true only after a preset has been applied, so picker edits
        /// before that leave the combo as it is.
        /// </summary>
        private bool IsCustom;
        private Dictionary<string, Tuple<DateTime, DateTime>> dicDate = new Dictionary<string, Tuple<DateTime, DateTime>>();
        [System.ComponentModel.Browsable(true)]
        public DateTimePicker DtpStartDate
        {
            get { return _dtpStartDate; }
            set
            {
                if (value == null)
                {
                    return;
                }
                _dtpStartDate = value;
                // Removing the handler before adding it stops it from being attached twice when
                // the same picker is assigned again.
                _dtpStartDate.ValueChanged -= new EventHandler(this.dtpDate_ValueChanged);
                _dtpStartDate.ValueChanged += new EventHandler(this.dtpDate_ValueChanged);
            }
        }

        [System.ComponentModel.Browsable(true)]
        public DateTimePicker DtpEndDate
        {
            get { return _dtpEndDate; }
            set
            {
                if (value == null)
                {
                    return;
                }
                _dtpEndDate = value;
                _dtpEndDate.ValueChanged -= new EventHandler(this.dtpDate_ValueChanged);
                _dtpEndDate.ValueChanged += new EventHandler(this.dtpDate_ValueChanged);
            }
        }

        #region Private



        private void cmbDate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (DtpStartDate == null || DtpEndDate == null)
            {
                return;
            }
            var date = (KeyValuePair<string, Tuple<DateTime, DateTime>>)bmComboBox1.SelectedItem;
            // Index 0 is the custom entry, which leaves the pickers as the user set them.
            if (bmComboBox1.SelectedIndex == 0)
            {
                return;
            }
            // Writes made here must not send the combo back to index 0. The finally block restores
            // IsCustom even if a picker rejects a value.
            IsCustom = false;
            try
            {
                _dtpEndDate.Value = date.Value.Item2;
                _dtpStartDate.Value = date.Value.Item1;
            }
            finally
            {
                IsCustom = true;
            }
        }

        private void dtpDate_ValueChanged(object sender, EventArgs e)
        {
            if (IsCustom)
            {
                bmComboBox1.SelectedIndex = 0;
            }
        }

        #endregion

    }
}
