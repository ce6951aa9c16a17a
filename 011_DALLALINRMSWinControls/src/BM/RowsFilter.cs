/*
 * Shows the visible grid columns in a list and lets the user turn them into condition rows in the
 * grid, each with a column, an operator, a value and an 并且/或者 link. The two-argument constructor
 * is the one that fills the column list and the data column types used later. Clicking a row's "…"
 * button collects that column's current values from the DataView and offers them in
 * SelectTheField. Submitting turns the rows into two strings: RowFilter, in DataView filter syntax
 * using column Name, and Filter, a readable form using header text. It then sets DialogResult to
 * OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Evt.Framework.Common;
using DALLALIN.RMS.WinControls.BM;

namespace DALLALIN.RMS.WinControls.BM
{
    public partial class RowsFilter : BaseMsg
    {
        public RowsFilter()
        {
            InitializeComponent();

        }

        /// <param name="allColumns">可有选择的列</param>
        /// <param name="DataSourceTable">原数据</param>
        public RowsFilter(List<BMGridColumn> allColumns, DataView DataSourceTable)
        {
            InitializeComponent();

            // Columns marked IsHideForever never reach the list, so they can't be filtered on.
            _allColumn = allColumns.FindAll(a => !a.IsHideForever);
            _DataSourceTable = DataSourceTable;

            // Types are keyed by data column name; submit and the value picker look them up by
            // BMGridColumn.Name.
            foreach (DataColumn dColumn in _DataSourceTable.Table.Columns)
            {
                Type typeColumn = dColumn.DataType;
                ColumnTypes.Add(dColumn.ColumnName, dColumn.DataType);

            }


        }

        private DataView _DataSourceTable;

        public string RowFilter { get; set; }
        public string Filter { get; set; }

        List<BMGridColumn> _allColumn;
        /// <summary>
        /// A grid column whose Name is not a key here produces no condition on submit and no value
        /// list in the picker.
        /// </summary>
        public Dictionary<string, Type> ColumnTypes = new Dictionary<string, Type>();

        protected override void OnLoad(EventArgs e)
        {
            // Binding before base.OnLoad means the list is already filled when Load handlers run.
            InitData();
            base.OnLoad(e);
        }


        public void InitData()
        {
            ListBox.DataSource = _allColumn;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (ListBox.SelectedItems.Count > 0)
            {
                // Only SelectedItem is added, even when several items are selected; adding the
                // same column again makes another row.
                GridAddRow(ListBox.SelectedItem as BMGridColumn);

            }
        }


        private void btnAddAll_Click(object sender, EventArgs e)
        {
            // Every list item is added, including columns already in the grid; the list itself is
            // not changed.
            foreach (var Item in ListBox.Items)
            {
                GridAddRow(Item as BMGridColumn);
            }
        }

        private void GridAddRow(BMGridColumn column)
        {
            // Each new row starts as "=", an empty value and 并且. The row Tag keeps the
            // BMGridColumn for submit and the picker.
            int index = dgvMain.Rows.Add();
            dgvMain["ColumnName", index].Value = column.HeaderText;
            dgvMain["Operators", index].Value = "=";
            dgvMain["Range", index].Value = string.Empty;
            dgvMain["Dialog", index].Value = "…";
            dgvMain["Condition", index].Value = "并且";
            dgvMain.Rows[index].Tag = column;
        }


        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (dgvMain.SelectedCells.Count > 0)
            {
                // Only the row of the first selected cell is removed.
                dgvMain.Rows.RemoveAt(dgvMain.SelectedCells[0].RowIndex);
            }
        }

        private void btnRemoveAll_Click(object sender, EventArgs e)
        {
            dgvMain.Rows.Clear();
        }

        protected override void SubmitButtonClick()
        {
            #region 校验数据
            // Both strings are reset so a repeated submit does not append to old text.
            RowFilter = string.Empty;
            Filter = string.Empty;
            foreach (DataGridViewRow item in dgvMain.Rows)
            {
                BMGridColumn column = item.Tag as BMGridColumn;
                String vaule = Convert.ToString(item.Cells["Range"].Value);
                // Doubling single quotes escapes them inside quoted filter literals, e.g. O'Neil
                // becomes O''Neil.
                vaule = vaule.Replace("'", "''");


                if (ColumnTypes.Keys.Contains(column.Name))
                {
                    bool IsNumber = false;
                    if (ColumnTypes[column.Name] == typeof(decimal)
                        || ColumnTypes[column.Name] == typeof(int)
                        || ColumnTypes[column.Name] == typeof(long)
                        || ColumnTypes[column.Name] == typeof(double)
                        || ColumnTypes[column.Name] == typeof(float))
                    {
                        IsNumber = true;

                        ///检查数字数得长度
                        if (vaule.Length > 18)
                        {
                            throw new MessageException($"“{column.HeaderText}”输入过长");
                        }

                        decimal r = 0;
                        // Parsing uses the current culture, and an empty value fails, so every
                        // numeric row needs a number.
                        if (!decimal.TryParse(vaule, out r))
                        {
                            throw new MessageException($"“{column.HeaderText}”只能输入有效数字");
                        }
                        // The invariant form puts a "." decimal point into RowFilter whatever the
                        // user's culture, e.g. 1,5 typed under a comma culture becomes 1.5.
                        vaule = r.ToString(CultureInfo.InvariantCulture);

                    }

                    if (IsNumber)
                    {
                        // Each row's link follows its own condition, e.g. Qty>=10 and , so it
                        // joins that row to the next one and the last row leaves a trailing link.
                        RowFilter += string.Format("{0}{1}{2}{3}",
                              column.Name,
                                item.Cells["Operators"].Value,
                                vaule,
                                Convert.ToString(item.Cells["Condition"].Value) == "并且" ? " and " : " or ");


                        Filter += string.Format("{0}{1}{2} {3} ",
                            item.Cells["ColumnName"].Value,
                             item.Cells["Operators"].Value,
                             vaule,
                             item.Cells["Condition"].Value);
                    }
                    else
                    {
                        // Non-numeric values are quoted, e.g. Name='abc' or .
                        RowFilter += string.Format("{0}{1}'{2}'{3}",
                              column.Name,
                                item.Cells["Operators"].Value,
                                vaule,
                                Convert.ToString(item.Cells["Condition"].Value) == "并且" ? " and " : " or ");


                        Filter += string.Format("{0}{1}'{2}' {3} ",
                            item.Cells["ColumnName"].Value,
                             item.Cells["Operators"].Value,
                             vaule,
                             item.Cells["Condition"].Value);
                    }



                }


            }

            // Only the final trailing link is cut; with no usable rows both strings stay empty.
            if (RowFilter.EndsWith(" and "))
            {
                RowFilter = RowFilter.Substring(0, RowFilter.Length - " and ".Length);
            }
            else if (RowFilter.EndsWith(" or "))
            {
                RowFilter = RowFilter.Substring(0, RowFilter.Length - " or ".Length);
            }


            // Filter pieces end in " 并且 " or " 或者 " because of the "{2} {3} " format, so those
            // exact forms are trimmed.
            if (Filter.EndsWith(" 并且 "))
            {
                Filter = Filter.Substring(0, Filter.Length - " 并且 ".Length);
            }
            else if (Filter.EndsWith(" 或者 "))
            {
                Filter = Filter.Substring(0, Filter.Length - " 或者 ".Length);
            }




            // A MessageException thrown above stops before this line, so DialogResult is not set.
            DialogResult = DialogResult.OK;
            #endregion



        }

        private void dataGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

            // Only clicks in the "…" button column open the picker.
            if (dgvMain.Columns[e.ColumnIndex].Name.Equals("Dialog"))
            {
                var column = (dgvMain.Rows[e.RowIndex].Tag as BMGridColumn);
                string columnName = column.Name;
                if (!ColumnTypes.ContainsKey(columnName))
                    return;
                List<string> list = new List<string>();
                int DecimalLength = 0;

                // Values come from the DataView, so only rows that pass its current filter are
                // offered, and repeated values stay repeated.
                for (int i = 0; i < _DataSourceTable.Count; i++)
                {
                    var value = Convert.ToString(_DataSourceTable[i][columnName]);

                    if (ColumnTypes[column.Name] == typeof(decimal)
                        || ColumnTypes[column.Name] == typeof(int)
                        || ColumnTypes[column.Name] == typeof(long)
                        || ColumnTypes[column.Name] == typeof(double)
                        || ColumnTypes[column.Name] == typeof(float))
                    {
                        double VAR = 0;
                        // Numeric values that don't parse, such as an empty value, are skipped.
                        // The rest get fixed decimals: the column's DecimalLength for a
                        // BMGridNumericColumn, otherwise 2, so 3 becomes 3.00.
                        if (double.TryParse(value, out VAR))
                        {
                            DecimalLength = 2;
                            if (column is BMGridNumericColumn)
                                DecimalLength = (column as BMGridNumericColumn).DecimalLength;
                            list.Add(VAR.ToString("f" + DecimalLength));
                        }

                    }
                    else
                    {
                        list.Add(value);
                    }

                }

                // The chosen text only fills the value cell and is still checked and escaped on
                // submit.
                SelectTheField selecter = new SelectTheField(Convert.ToString(dgvMain["ColumnName", e.RowIndex].Value), list);
                if (selecter.ShowDialog() == DialogResult.OK)
                {
                    dgvMain["Range", e.RowIndex].Value = selecter.SelectText;
                }
            }
        }

        private void ListBox_DoubleClick(object sender, EventArgs e)
        {
            if (ListBox.SelectedItems.Count > 0)
            {
                // Works like the ">" button, but reads the item from the list that raised the
                // event.
                GridAddRow((sender as BMListBox).SelectedItem as BMGridColumn);
            }
        }
    }
}
