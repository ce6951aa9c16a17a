/*
 * Lists distinct values in a grid and returns the one the user picks in SelectText. Rows are
 * filled when the form loads. The submit button and a double-click both end the dialog with OK
 * through SelectedRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.BM
{
    public partial class SelectTheField : BaseMsg
    {
        public string SelectText { get; set; }
        private string _HeaderText;
        private List<string> _RowValue;
        public SelectTheField(string headerText, List<string> rowValue)
        {
            InitializeComponent();
            _HeaderText = headerText;
            // Distinct keeps first occurrences in their original order.
            _RowValue = rowValue.Distinct().ToList();
        }
        protected override void OnLoad(EventArgs e)
        {
            InitData();
            base.OnLoad(e);
        }

        public void InitData()
        {
            dgvMain.Columns["Range"].HeaderText = _HeaderText;
            _RowValue.ForEach(t =>
            {
                int RowQty = dgvMain.Rows.Add();
                // Shown numbers are one-based: the row at index 0 shows 1.
                dgvMain["RowIndex", RowQty].Value = RowQty + 1;
                dgvMain["Range", RowQty].Value = t;
            });
        }

        protected override void SubmitButtonClick()
        {
            SelectedRow();
        }

        private void SelectedRow()
        {
            // With no selected row, SelectText keeps its previous value, yet the result is still
            // OK.
            if (dgvMain.SelectedRows.Count > 0)
            {
                SelectText = Convert.ToString(dgvMain.SelectedRows[0].Cells["Range"].Value);
            }
            this.DialogResult = DialogResult.OK;
        }

        private void dgvMain_DoubleClick(object sender, EventArgs e)
        {
            SelectedRow();
        }
    }
}
