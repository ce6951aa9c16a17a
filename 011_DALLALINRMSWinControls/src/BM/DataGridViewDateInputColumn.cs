/*
 * A DataGridView column whose cells hold dates as plain strings and edit them in a masked text box
 * laid out as 0000-00-00. The column uses a date input cell as its template. The cell records its
 * painted width, and when editing starts it fills the grid's editing control with the cell value
 * or an empty string, sizes it to that width and centers its text box vertically in the row. The
 * editing control marks the grid's current cell dirty on every text change and returns its text as
 * the formatted value. The cell also has a calendar handler that writes a chosen date into the
 * text box.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using DALLALIN.RMS.WinControls;

namespace DALLALIN.RMS.WinControls.BM
{
    public class DataGridViewDateInputColumn : DataGridViewColumn
    {
        public DataGridViewDateInputColumn()
            : base(new DataGridViewDateInputCell()) {
        }
        public override DataGridViewCell CellTemplate {
            get {
                return base.CellTemplate;
            }
            set {
                base.CellTemplate = value;
            }
        }
    }
    public class DataGridViewDateInputCell : DataGridViewTextBoxCell
    {
        private const string CalendarName = "__datagridview_calendar";
        /// <summary>
        /// Width of this cell as last painted, used to size the editing control; it stays 0 until
        /// Paint has run on this cell instance.
        /// </summary>
        private int boxWidth;

        /// <summary>
        /// Assigned at the end of InitializeEditingControl and null before that, which is why
        /// OnMouseClick checks it.
        /// </summary>
        private TextBoxDateInputEditingControl DateInputTextBox {
            get;
            set;
        }
        private readonly MonthCalendar calendar = new MonthCalendar();
        public DataGridViewDateInputCell()
            : base() {
        }
        /// <summary>
        /// Formats the start date as a four-digit year and two-digit month and day with hyphens,
        /// matching the text box mask, then passes that text to SetValue.
        /// </summary>
        private void calendar_DateSelected(object sender, DateRangeEventArgs e) {
            DateInputTextBox.DateTextBox.Text = e.Start.ToString("yyyy-MM-dd");
            this.SetValue(this.ColumnIndex, DateInputTextBox.DateTextBox.Text);
        }

        #region DataGridViewCell members
        protected override void Paint(Graphics graphics,
                                      Rectangle clipBounds,
                                      Rectangle cellBounds,
                                      int rowIndex,
                                      DataGridViewElementStates cellState,
                                      object value,
                                      object formattedValue,
                                      string errorText,
                                      DataGridViewCellStyle cellStyle,
                                      DataGridViewAdvancedBorderStyle advancedBorderStyle,
                                      DataGridViewPaintParts paintParts) {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState,
                           value, formattedValue, errorText, cellStyle,
                           advancedBorderStyle, paintParts);
            // Captured after base painting so the next edit session can match the cell's current
            // width.
            boxWidth = cellBounds.Width;
        }
        protected override void OnLeave(int rowIndex, bool throughMouseClick) {
            calendar.Visible = false;
            base.OnLeave(rowIndex, throughMouseClick);
        }
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue,
            DataGridViewCellStyle dataGridViewCellStyle) {
            // The grid creates its editing control from EditType, so this cast normally yields the
            // hosted panel.
            TextBoxDateInputEditingControl ctl = this.DataGridView.EditingControl as TextBoxDateInputEditingControl;
            ctl.Width = boxWidth;
            // A null value shows DefaultNewRowValue, which is an empty string, instead of the text
            // "null".
            if (this.Value == null) {
                ctl.DateTextBox.Text = (string)DefaultNewRowValue;
            }
            else {
                ctl.DateTextBox.Text = this.Value.ToString();
            }
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // Center the date text box vertically in the row
            int vpy = (this.DataGridView.Rows[rowIndex].Height - ctl.DateTextBox.Height) / 2;
            // With a row height of 22 and a text box height of 16, vpy is (22 - 16) / 2 = 3.
            ctl.SetTextBoxRange(new Point(0, vpy), boxWidth);
            // Kept so the click and calendar handlers can reach the text box after editing starts.
            DateInputTextBox = ctl;
        }
        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e) {
            // Only an editable cell with an active editing control gets focus and a full
            // selection, so typing replaces the whole date.
            if (this.DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly == false && DateInputTextBox != null)
            {
                DateInputTextBox.DateTextBox.Focus();
                DateInputTextBox.DateTextBox.SelectAll();
            }
            base.OnMouseClick(e);
        }
        #endregion
        #region Overriden Properties
        public override Type EditType {
            get {
                // Return the type of the editing contol that this cell uses.
                return typeof(TextBoxDateInputEditingControl);
            }
        }
        /// <summary>
        /// Values stay strings, so the text is never parsed into a DateTime.
        /// </summary>
        public override Type ValueType {
            get {
                return typeof(string);
            }
        }
        /// <summary>
        /// Also used by InitializeEditingControl when the cell value is null.
        /// </summary>
        public override object DefaultNewRowValue {
            get {
                return string.Empty;
            }
        }
        #endregion
    }
    /// <summary>
    /// Editing control hosted by the date input cell.
    /// </summary>
    public class TextBoxDateInputEditingControl : Panel, IDataGridViewEditingControl
    {
        #region  Members
        private DataGridView dataGridView;
        /// <summary>
        /// Set by every text change and read by the grid through EditingControlValueChanged.
        /// </summary>
        private bool valueChanged = false;
        private int _rowIndex;

        #endregion
        #region IDataGridViewEditingControl implementation
        public MaskedTextBox DateTextBox {
            get;
            set;
        }
        public TextBoxDateInputEditingControl() {
            DateTextBox = CreateTextBox();
            DateTextBox.Location = new Point(0, 0);
            this.Controls.Add(DateTextBox);

        }
        private MaskedTextBox CreateTextBox() {
            MaskedTextBox textBox = new MaskedTextBox();
            textBox.TextAlign = HorizontalAlignment.Left;
            // Each 0 requires a digit and the hyphens are fixed literals.
            textBox.Mask = "0000-00-00";
            textBox.BorderStyle = BorderStyle.None;
            textBox.TextChanged += new EventHandler(Txt_TextChanged);
            textBox.Enter += new EventHandler(DateTextBox_Enter);
            textBox.Click += new EventHandler(DateTextBox_Enter);
            return textBox;
        }
        /// <summary>
        /// Moves the panel and the text box to the same point and gives both width w.
        /// </summary>
        public void SetTextBoxRange(Point p, int w) {
            this.Location = p;
            this.Width = w;
            DateTextBox.Width = w;
            DateTextBox.Location = p;
            
        }
        private void DateTextBox_Enter(object sender, EventArgs e) {
            if (DateTextBox.Focused)
            {
            }
        }
        /// <summary>
        /// Raises the panel's own TextChanged, then tells the grid the current cell is dirty so the
        /// edit can be committed; it needs EditingControlDataGridView to be set already.
        /// </summary>
        void Txt_TextChanged(object sender, EventArgs e) { 
            OnTextChanged(e);
			valueChanged = true;
			this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
        }
        #region IDataGridViewEditingControl Members
        public object EditingControlFormattedValue {
            get {
                return DateTextBox.Text;
            }
            // A value that is not a string fails the cast and clears the text instead of throwing.
            set {
                try
                {
                    DateTextBox.Text = (string)value;
                }
                catch
                {
                    DateTextBox.Text = string.Empty;
                }
            }
        }
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts
        context) {
            return EditingControlFormattedValue;
        }
        /// <summary>
        /// Only the font is taken from the cell style; colors and alignment are left unchanged.
        /// </summary>
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
            this.Font = dataGridViewCellStyle.Font;
        }
        public int EditingControlRowIndex {
            get {
                return _rowIndex;
            }
            set {
                _rowIndex = value;
            }
        }
        /// <summary>
        /// Navigation keys always stay with the control for moving in the text. Any other key goes
        /// to the control only when the grid does not want it, so Tab is left to the grid when the
        /// grid asks for it.
        /// </summary>
        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey) {
            Keys k = (key & Keys.KeyCode);
            switch (k) { 
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Down:
                case Keys.Up:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                    return true;
            }
            return !dataGridViewWantsInputKey;
        }
        public void PrepareEditingControlForEdit(bool selectAll) {
            // No preparation needs to be done.
        }
        /// <summary>
        /// True asks the grid to reposition the control whenever the value changes.
        /// </summary>
        public bool RepositionEditingControlOnValueChange {
            get {
                return true;
            }
        }
        public DataGridView EditingControlDataGridView {
            get {
                return dataGridView;
            }
            set {
                dataGridView = value;
            }
        }
        public bool EditingControlValueChanged {
            get {
                return valueChanged;
            }
            set {
                valueChanged = value;
            }
        }
        /// <summary>
        /// The panel's own cursor is the cursor shown over the editing area.
        /// </summary>
        public Cursor EditingPanelCursor {
            get {
                return base.Cursor;
            }
        }
        #endregion
        #endregion
    }
}
