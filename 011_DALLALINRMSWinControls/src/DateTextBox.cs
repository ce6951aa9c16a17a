/*
 * Date entry box that shows text in DateFormat, "yyyy-MM-dd" by default, and offers two ways to
 * fill it. Clicking the box adds a MonthCalendar to the owning form, places it under the box, and
 * a picked date is written back as text. Typed characters are filtered in WndProc, and IsMatch
 * rewrites the text after each accepted key. It checks the year range, the month range and then
 * the whole date, and adds the dashes itself. When the box loses focus, text that does not parse
 * exactly in DateFormat is cleared, and the calendar is hidden unless the calendar itself has
 * focus.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Evt.Framework.Common;

namespace DALLALIN.RMS.WinControls
{
    public class DateTextBox : TextBox
    {
        /// <summary>
        /// One calendar per box, added to the form on the first click and afterwards only moved,
        /// shown and hidden.
        /// </summary>
        MonthCalendar _Calendar = new MonthCalendar();

        private const int WM_CHAR = 0x102;

        // 处理粘贴相关的消息常数
        private const int WM_COPY = 0x0301;

        private const int WM_PASTE = 0x0302;

        private DateTime _Value;

        private DefaultDateValueType _ValueType;

        private string _DateFormat = "yyyy-MM-dd";

        public DateTextBox()
        {
            // A unique name keeps the calendars of several DateTextBoxes on one form from sharing
            // a name in the form's Controls.
            _Calendar.Name = Guid.NewGuid().ToString("n");
            this.Click += new EventHandler(DataTimeTextBox_Click);
            _Calendar.LostFocus += new EventHandler(_Calendar_LostFocus);
            this.LostFocus += new EventHandler(DataTimeTextBox_LostFocus);
            this._Calendar.DateSelected += new DateRangeEventHandler(this._Calendar_DateSelected);
        }

        private void DataTimeTextBox_LostFocus(object sender, EventArgs e)
        {
            if (!IsDateTime())
            {
                this.Text = string.Empty;
            }
            // Focus moving from the box into its own calendar must not hide the calendar, or no
            // date could be picked.
            if (this._Calendar.Focused)
            {
                return;
            }
            this._Calendar.Visible = false;
        }

        private bool IsDateTime()
        {
            try
            {
                DateTime t = DateTime.ParseExact(this.Text.Trim(), _DateFormat, null);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void _Calendar_LostFocus(object sender, EventArgs e)
        {
            this._Calendar.Visible = false;
        }

        private void DataTimeTextBox_Click(object sender, EventArgs e)
        {
            // Contains also looks through nested containers, so the calendar is added to the form
            // only once.
            if (!this.FindForm().Contains(_Calendar))
            {
                this.FindForm().Controls.Add(_Calendar);
                this._Calendar.BringToFront();
            }
            int left = this.Location.X;
            int top = this.Location.Y;
            Control lord;
            // Sums the Locations of the box and its parents up to, but not including, the form,
            // which gives form-client coordinates: a box at (10,20) inside a panel at (100,50)
            // gives left 110 and top 70.
            for (lord = this.Parent; lord != null && !(lord is Form); lord = lord.Parent)
            {
                left += lord.Location.X;
                top += lord.Location.Y;
            }
            this._Calendar.Top = top + this.Height;
            this._Calendar.Left = left;

            // If the calendar would reach past 28 pixels short of the form height, it opens above
            // the box instead: the net top becomes the box top minus the calendar height.
            if (this._Calendar.Top + this._Calendar.Height > this.FindForm().Height - 28)
            {
                this._Calendar.Top = this._Calendar.Top - this._Calendar.Height - this.Height;
            }
            // If the calendar would pass the form's right edge, it shifts left so its right edge
            // lines up with the box's right edge.
            if (this._Calendar.Left + this._Calendar.Width > this.FindForm().Width)
            {
                this._Calendar.Left = this._Calendar.Left - this._Calendar.Width + this.Width;
            }
            this._Calendar.Visible = true;
        }

        private void _Calendar_DateSelected(object sender, DateRangeEventArgs e)
        {
            // SelectionStart is formatted with DateFormat, so the text always matches the format
            // IsDateTime later parses with.
            this.Text = this._Calendar.SelectionStart.ToString(this.DateFormat);
            this._Calendar.Visible = false;
            this.Select();
            this.FindForm().Focus();
        }

        protected override void WndProc(ref Message m)
        {
            // Only WM_CHAR is filtered. A character matching none of the branches, such as a
            // letter, dash or space, never reaches base.WndProc and is dropped. Focus is taken
            // back after every WM_CHAR.
            if (m.Msg == WM_CHAR)
            {
                if ((int)m.WParam == (int)Keys.Back || (int)m.WParam == (int)Keys.Delete)
                {
                    IsMatch(m, true);
                }
                else if ((int)m.WParam == (int)Keys.Enter)
                {
                    base.WndProc(ref m);
                }
                else if ((int)m.WParam == 0x18 || (int)m.WParam == 22
                    || (int)m.WParam == 26 || (int)m.WParam == 3)
                {
                    base.WndProc(ref m);
                }
                else if ((int)m.WParam >= 48
                     && (int)m.WParam <= 57)
                {
                    this.IsMatch(m, false);
                }
                this.Focus();
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// The message is processed first, so the text already holds the new character. Every
        /// length check below is then made against the edited text, and the caret is finally put at
        /// the end.
        /// </summary>
        private void IsMatch(Message m, bool flag)
        {
            base.WndProc(ref m);
            // Backspacing "2024-05-" leaves "2024-05", and the length-7 rule would add the dash
            // straight back. Trimming to "2024-0" lets the key take effect; likewise "2024-"
            // becomes "202".
            if (flag && this.Text.Length == 7)
            {
                this.Text = this.Text.Substring(0, 6);
            }
            if (flag && this.Text.Length == 4)
            {
                this.Text = this.Text.Substring(0, 3);
            }
            // Four digits are accepted as a year only in 1000..2999 and then get a trailing dash;
            // any other value empties the box.
            if (this.Text.Length == 4)
            {
                if (ConvertUtil.ToInt(this.Text) < 1000 || ConvertUtil.ToInt(this.Text) > 2999 || this.Text.Contains("-"))
                {
                    this.Text = "";
                }
                else
                {
                    this.Text = this.Text + "-";
                }
            }
            if (this.Text.Length == 7)
            {
                // A month outside 1..12 is dropped back to "yyyy-", e.g. "2024-13" becomes
                // "2024-", while "2024-05" becomes "2024-05-".
                if (ConvertUtil.ToInt(this.Text.Split('-')[1]) < 1 || ConvertUtil.ToInt(this.Text.Split('-')[1]) > 12)
                {
                    this.Text = this.Text.Split('-')[0] + "-";
                }
                else
                {
                    this.Text = this.Text + "-";
                }
            }
            // A full-length string that is not a real date keeps its year and month: "2024-02-30"
            // becomes "2024-02-".
            if (this.Text.Length == 10 && !IsDateTime())
            {
                this.Text = this.Text.Split('-')[0] + "-" + this.Text.Split('-')[1] + "-";
            }
            if (this.Text.Length > 10)
            {
                this.Text = this.Text.Substring(0, 10);
            }
            this.SelectionStart = this.Text.Length;
        }

        //
        // Summary:
        //     获取或设置时间格式.
        [Browsable(true)]
        [Category("apparent")]
        [Description("日期格式")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        public string DateFormat
        {
            get
            {
                return _DateFormat;
            }
            set
            {
                _DateFormat = value;
            }
        }

        //
        // Summary:
        //     获取或设置缺省时间.
        [Browsable(true)]
        [Category("apparent")]
        [Description("值")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        public DateTime Value
        {
            get
            {
                return _Value;
            }
            set
            {
                // Only the Customer type stores the given value; any other type ignores it and
                // stores DateTime.Now at the moment of the set.
                if (_ValueType == DefaultDateValueType.Customer)
                {
                    _Value = value;
                }
                else _Value = DateTime.Now;
            }
        }

        //
        // Summary:
        //     获取或设置时间类型.
        [Browsable(true)]
        [Category("apparent")]
        [Description("值类型")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(DefaultDateValueType), "CurrentDate")]
        public DefaultDateValueType ValueType
        {
            get
            {
                return _ValueType;
            }
            set
            {
                _ValueType = value;
            }
        }
    }
}
