/*
 * Shows one shared dialog where the user ticks, for each report column, whether it is displayed
 * and whether it is printed, and saves that choice under the report name. Instance filters the
 * passed columns and calls InitData. InitData fills the grid with default ticks, then overlays the
 * saved choice that LoadConfig reads through RptSetColumns. The two header check boxes and the
 * grid keep each other in step through SetHeadCheckBoks. SubmitButtonClick rebuilds DisplayColumns
 * and PrintColumns from the grid and saves them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.BM
{
    public partial class RptSetMsg : BaseMsg
    {
        /// <summary>
        /// Private, so the form can only be obtained through Instance.
        /// </summary>
        private RptSetMsg()
        {
            InitializeComponent();
        }
        public string RptFormName { get; private set; }
        private List<BMGridColumn> _allColumn;
        public List<BMGridColumn> PrintColumns { get; set; }
        /// <summary>
        /// 显示的列
        /// </summary>
        public List<BMGridColumn> DisplayColumns { get; set; }
        public RptSetColumns sets { get; private set; }
        private static RptSetMsg _instance;
        /// <summary>
        /// Creates the shared dialog on the first call only. Every call replaces the column set
        /// with the given columns minus those with IsHideForever and rebuilds the grid for the new
        /// report name, so ticks left from an earlier call are discarded.
        /// </summary>
        public static RptSetMsg Instance(List<BMGridColumn> allColumns, string rptFormName)
        {
            if (_instance == null)
            {
                _instance = new RptSetMsg();
                _instance.DisplayColumns = new List<BMGridColumn>();
                _instance.PrintColumns = new List<BMGridColumn>();
            }
            _instance._allColumn = allColumns.FindAll(a => !a.IsHideForever);
            _instance.RptFormName = rptFormName;
            _instance.InitData();
            return _instance;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }


        /// <summary>
        /// Clears the grid. Only when RptFormName has text does it add one row per column, with
        /// both boxes ticked unless IsHideDefault is set, and it stores the column in the row's Tag
        /// so submit can map ticks back to columns.
        /// </summary>
        public void InitData()
        {
            if (_allColumn == null)
            {
                throw new ArgumentNullException("_allColumn");
            }

            dgMain.Rows.Clear();
            //如果报表名不为空
            if (!string.IsNullOrWhiteSpace(RptFormName))
            {
                _allColumn.ForEach(t =>
                {
                    int i = dgMain.Rows.Add();
                    dgMain["ColumnName", i].Value = t.HeaderText;

                    dgMain["IsDisplay", i].Value = !t.IsHideDefault;
                    dgMain["IsPrintf", i].Value = !t.IsHideDefault;

                    dgMain.Rows[i].Tag = t;
                    dgMain.Rows[i].Cells[0].ReadOnly = true;
                });

                // Width resets to 339 and grows by 17 when there are more than 17 rows; for
                // example, 20 rows give 356.
                Width = 339;
                if (dgMain.RowCount > 17)
                {
                    Width += 17;
                }

                //读取已保存的设置，设置是否显示和打印
                if (LoadConfig())
                {
                    // Reached only when saved settings existed. Ticks then follow membership in
                    // the loaded lists, and the loop stops at the first row whose name cell is
                    // null.
                    foreach (DataGridViewRow dr in dgMain.Rows)
                    {
                        if (dr.Cells[0].Value == null)
                        {
                            break;
                        }

                        BMGridColumn item = dr.Tag as BMGridColumn;
                        if (item != null)
                        {
                            dr.Cells["IsDisplay"].Value = DisplayColumns.Contains(item);
                            dr.Cells["IsPrintf"].Value = PrintColumns.Contains(item);
                        }
                    }
                }
                // Header boxes are synced after the row ticks are final, whether they came from
                // saved settings or defaults.
                SetHeadCheckBoks();

            }
        }

        /// <summary>
        /// Reads saved settings for RptFormName. If they exist, it keeps the columns whose Name
        /// they list; otherwise it falls back to every column without IsHideDefault. Both lists are
        /// replaced with new lists, and it returns true only in the saved case.
        /// </summary>
        public bool LoadConfig()
        {
            sets = RptSetColumns.Load(RptFormName);
            if (sets != null)
            {
                DisplayColumns = _allColumn.Where(t => sets.DisplayColumnNames.Contains(t.Name)).ToList();
                PrintColumns = _allColumn.Where(t => sets.PrintColumnNames.Contains(t.Name)).ToList();
                return true;
            }
            else
            {
                DisplayColumns = _allColumn.Where(a => !a.IsHideDefault).ToList();
                PrintColumns =  _allColumn.Where(a => !a.IsHideDefault).ToList();
                return false;
            }
        }


        protected override void SubmitButtonClick()
        {
            // This local hides the sets property, which keeps the value from the last LoadConfig.
            RptSetColumns sets = new RptSetColumns();
            sets.RptFormName = RptFormName;
            // The lists are cleared and refilled in place, so a caller holding them sees the new
            // selection.
            DisplayColumns.Clear();
            PrintColumns.Clear();
            foreach (DataGridViewRow dr in dgMain.Rows)
            {
                if (dr.Cells[0].Value == null)
                {
                    break;
                }

                BMGridColumn item = dr.Tag as BMGridColumn;
                if (item != null)
                {
                    if ((Boolean)dr.Cells["IsDisplay"].Value)
                    {
                        DisplayColumns.Add(item);
                        sets.DisplayColumnNames.Add(item.Name);
                    }
                    if ((Boolean)dr.Cells["IsPrintf"].Value)
                    {
                        PrintColumns.Add(item);
                        sets.PrintColumnNames.Add(item.Name);
                    }
                }

            }

            sets.Save();
            this.DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Copies the header box state onto every row's display cell; the print handler below does
        /// the same for print cells.
        /// </summary>
        private void chkDisplayAll_CheckedChanged(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dr in dgMain.Rows)
            {
                dr.Cells["IsDisplay"].Value = chkDisplayAll.Checked;
            }
        }

        private void chkPrintfAll_CheckedChanged(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dr in dgMain.Rows)
            {
                dr.Cells["IsPrintf"].Value = chkPrintfAll.Checked;
            }
        }

        /// <summary>
        /// Ignores header clicks and empty grids. CommitEdit first pushes the clicked check box's
        /// new value into the cell, because with edit-on-enter the value would otherwise still be
        /// pending when SetHeadCheckBoks reads it.
        /// </summary>
        private void dgMain_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0 || dgMain.Rows.Count < 1)
            {
                return;
            }
            dgMain.CommitEdit(DataGridViewDataErrorContexts.Commit);
            SetHeadCheckBoks();
        }


        /// <summary>
        /// Ticks each header box only if every row has that box ticked, so an empty grid leaves
        /// both ticked. For example, one unticked display cell among ten rows clears chkDisplayAll
        /// but leaves chkPrintfAll as it is.
        /// </summary>
        void SetHeadCheckBoks()
        {
            bool blDispaly = true;
            bool blPrint = true;

            foreach (DataGridViewRow dr in dgMain.Rows)
            {
                if (blDispaly && !((Boolean)dr.Cells["IsDisplay"].Value))
                {
                    blDispaly = false;
                }
                if (blPrint && !((Boolean)dr.Cells["IsPrintf"].Value))
                {
                    blPrint = false;
                }
            }

            // Handlers are detached around each assignment so that setting the header state does
            // not push it back onto every row.
            chkDisplayAll.CheckedChanged -= chkDisplayAll_CheckedChanged;
            chkDisplayAll.Checked = blDispaly;
            chkDisplayAll.CheckedChanged += chkDisplayAll_CheckedChanged;
            chkPrintfAll.CheckedChanged -= chkPrintfAll_CheckedChanged;
            chkPrintfAll.Checked = blPrint;
            chkPrintfAll.CheckedChanged += chkPrintfAll_CheckedChanged;
        }


    }
}
