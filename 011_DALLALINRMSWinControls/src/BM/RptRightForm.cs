/*
 * Base user control for report screens. It wraps a BMGrid assigned through CurrentGrid and
 * supplies print, export, filter and column-settings buttons that all act on that grid. Assigning
 * CurrentGrid enables sorting and column reordering, hooks a rebinding handler, and loads saved
 * column settings through RptSetMsg; each button calls Verify first and then rebuilds those
 * settings before it does its work. SetRptDetailQuery fills a grid page by page on a background
 * task and marshals every grid update back to the UI thread with Invoke. The DataSource getter
 * flattens computed column values into a plain table, which the filter dialog and RowFilter then
 * read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.Common;
using DALLALIN.RMS.WinControls.Properties;
using System.Threading.Tasks;
using DALLALIN.RMS.Business;

namespace DALLALIN.RMS.WinControls.BM
{
    public partial class RptRightForm : BaseRightForm
    {
        public RptRightForm()
        {
            // The designer must create the buttons before anything else touches them, and
            // PrintSubTitleStr starts as an empty list rather than null.
            InitializeComponent();
            PrintSubTitleStr = new List<string>();
        }

        
        /// <summary>
        /// Running total of rows loaded by the current SetRptDetailQuery call; it is reset at the
        /// start of each call, written from the background task, and shown in the loading messages.
        /// </summary>
        int HasLoadDataRowCounts = 0;
        /// <summary>
        /// 设置详情查询方法
        /// </summary>
        /// <param name="dgvDetails"></param>
        /// <param name="func"></param>
        public void SetRptDetailQuery(Func<int, int, DataTable> func, BMGrid dgvDetails, int queryNum = 100000000)
        {
            //如果没有创建控件句柄则不继续加载数据
            if (!IsHandleCreated)
            {
                // Without a window handle, Invoke cannot marshal to the UI thread, so the grid is
                // only cleared and no query runs; a null grid is tolerated on this path.
                if (dgvDetails != null)
                {
                    dgvDetails.SetDataSource(null);
                }

                return;
            }
            // Each call restarts the row count. isCancel is captured both by the task and by the
            // cancel callback passed to StartLoadingForm, so setting it stops the paging loop at
            // its next check.
            HasLoadDataRowCounts = 0;
            bool isCancel = false;
            Task task = new Task(() =>
            {
                // Pages are read by offset and size: func(startIndex, select) is asked for up to
                // select rows starting at startIndex and may return null.
                int startIndex = 0;
                int select = queryNum;
                DataTable table = null;
                //清空控件数据源设置
                this.Invoke((Action)(() =>
                {
                    dgvDetails.SetDataSource(null);
                }));

                // The first page is fetched on the worker thread and then bound with
                // SetDataSource, which replaces whatever the grid showed; later pages are appended
                // instead.
                table = func(startIndex, select);
                HasLoadDataRowCounts = table == null ? 0 : table.Rows.Count;

                this.Invoke((Action)(() =>
                {
                    //绑定数据
                    dgvDetails.SetDataSource(table);
                }));

                // A full first page means more rows may follow. Example with queryNum 100 and
                // pages of 100, 100 and 40 rows: bind 100, append 100 at offset 100 (total 200),
                // then append 40 at offset 200 (total 240); since 40 < 100, the loop ends.
                if (table != null && table.Rows.Count >= select)
                {
                    startIndex += select;

                    LogUtil.Debug("正在加载第" + (startIndex - select) + "至" + startIndex + "条数据");

                    // The loop stops on cancel, on a null page, or on a page shorter than select,
                    // and an empty page counts as short. A cancel returns without closing the
                    // loading form; the other two exits close it.
                    while (true)
                    {
                        //前台关闭loading窗口时将取消后台任务
                        if (isCancel) { return; }

                        table = func(startIndex, select);
                        HasLoadDataRowCounts += table == null ? 0 : table.Rows.Count;
                        if (table == null) { break; }

                        {
                            //如果查询出的数据大于0追加到原数据集中
                            if (table.Rows.Count > 0)
                            {
                                this.Invoke((Action)(() =>
                                {
                                    dgvDetails.AppendDataSource(table);
                                }));
                            }
                            //调用全局loading窗口中更新方法
                            this.Invoke((Action)(() =>
                            {
                                // The message is updated after every extra page, even an empty
                                // one, and shows the cumulative count.
                                this.SetLoadingDataFormMsg(string.Format("正在查询数据，已装载{0}条数据", HasLoadDataRowCounts));
                            }));
                            //如果查询出的行数小于查询参数中的一次查询行数，则认为查询完毕，跳出循环
                            if (table.Rows.Count < select)
                            {
                                this.Invoke((Action)(() =>
                                {
                                    this.SetLoadingDataFormMsg(string.Format("数据查询完毕，共装载{0}条数据", HasLoadDataRowCounts));
                                }));
                                break;
                            }
                        }
                        //继续查询
                        startIndex += select;
                    }

                    //关闭全局loading窗口
                    this.Invoke((Action)(() => { this.CloseLoadingDataForm(); }));
                }
                else
                {
                    //关闭全局loading窗口
                    this.Invoke((Action)(() => { this.CloseLoadingDataForm(); }));
                }
            });

            // The task starts before the loading form is shown. Every grid change inside the task
            // goes through Invoke, which waits until the UI thread has run it.
            task.Start();
            // While IsFirstLoadData is true, no loading form is shown, so no cancel callback
            // exists and the task runs to its end.
            if (!IsFirstLoadData)
            {
                //显示全局loading窗口，并传入回调用于取消后台任务
                StartLoadingForm(new Action(() => { isCancel = true; }), string.Format("正在查询数据,请稍候", HasLoadDataRowCounts));
            }
        }

        /// <summary>
        /// Builds a fresh list from the ColumnDic values on every read. It needs _CurrentGrid to be
        /// set, which callers ensure through Verify or the CurrentGrid setter.
        /// </summary>
        private List<BMGridColumn> Columns
        {
            get
            {
                return _CurrentGrid.ColumnDic.Select(t => t.Value).ToList();
            }
        }

        private BMGrid _CurrentGrid;
        public BMGrid CurrentGrid
        {
            get
            {
                return _CurrentGrid;
            }
            set
            {
                _CurrentGrid = value;
                if (_CurrentGrid != null)
                {
                    _CurrentGrid.IsAllowSort = true;
                    _CurrentGrid.grid1.AllowUserReorderColumn = true;
                    _CurrentGrid.IsActiveCellUseSectionBgColor = true;

                    // An empty DataSourceBindFlag marks a grid not yet hooked, so the
                    // BindingSource handler is attached only once per grid, even if the same grid
                    // is assigned again.
                    if (string.IsNullOrWhiteSpace(_CurrentGrid.DataSourceBindFlag))
                    {
                        _CurrentGrid.DataSourceBindFlag = binding;
                        // After each rebinding the flag returns to binding. A rebinding made by
                        // the filter button keeps the filter text, while any other rebinding
                        // resets FilterControl to 无.
                        _CurrentGrid.BindingSource += (sender, e) =>
                        {
                            _CurrentGrid.DataSourceBindFlag = binding;
                            if (e.BindSourceFlag == filter)
                            {
                                return;
                            }

                            if (_filterControl != null)
                            {
                                _filterControl.Text = "无";
                            }
                        };
                    }

                    // Loads the saved column settings for this form and grid and applies their
                    // visible columns.
                    InitRptSetMsg();
                }


            }
        }

        /// <summary>
        /// Last table built by the DataSource getter; it is returned again when the grid already
        /// holds data derived from it.
        /// </summary>
        private DataTable _scourceTable;
        public object DataSource
        {
            get
            {
                if (_CurrentGrid == null)
                {
                    return null;
                }
                // The getter works on a copy (ToTable or Copy), so the columns added below never
                // touch the grid's bound data; a source of any other type gives an empty table.
                DataTable table = new DataTable();

                if (_CurrentGrid.DataSource is DataView)
                {
                    table = (_CurrentGrid.DataSource as DataView).ToTable();
                }
                else if (_CurrentGrid.DataSource is DataTable)
                {
                    table = (_CurrentGrid.DataSource as DataTable).Copy();
                }
                else
                {
                    return table;
                }

                // The __isFilter marker shows that the grid holds a filter result built from an
                // earlier converted table. That earlier, unfiltered table is returned, so a new
                // filter starts from the full data rather than from the filtered rows.
                if (table.Columns.Contains("__isFilter"))
                {
                    return _scourceTable;
                }

                //添加isfilter列
                table.Columns.Add("__isFilter");

                //复制内存数据
                Columns.ForEach(t =>
                {
                    // Each column with a Data function gets a companion column named Name__str,
                    // typed decimal for numeric columns and string otherwise.
                    if (t.Data != null)
                    {
                        table.Columns.Add(t.Name + "__str",
                                          t.ColumnType == BMGridColumnType.Numeric
                                              ? typeof(decimal)
                                              : typeof(string));
                    }
                });
                foreach (DataRow row in table.Rows)
                {
                    Columns.ForEach(t =>
                    {
                        if (t.Data != null)
                        {
                            // Stores the value that the column's Data function computes for this
                            // row.
                            row[t.Name + "__str"] = t.Data(row);
                        }
                    });
                }
                //删除内存数据
                Columns.ForEach(t =>
                {
                    // Swaps the raw column for its computed one under the original name. For
                    // example, a column Amount keeps its name but now holds Data(row) values, so
                    // the filter dialog and RowFilter work on the computed values.
                    if (t.Data != null && table.Columns.Contains(t.Name))
                    {
                        table.Columns.Remove(t.Name);
                        table.Columns[t.Name + "__str"].ColumnName = t.Name;
                    }
                });
                _scourceTable = table;
                return table;
            }
        }

        private DataView DataSourceDataView
        {
            get
            {
                // Reads DataSource, which rebuilds the converted table on each access. With no
                // grid the result is null, and a MessageException (没有数据) is thrown.
                if (DataSource is DataTable)
                {
                    return (DataSource as DataTable).DefaultView;
                }
                if (DataSource is DataView)
                {
                    return DataSource as DataView;
                }
                throw new MessageException("没有数据");
            }
        }


        public bool IsShowSet
        {
            get { return btnSet.Visible; }
            set { btnSet.Visible = value; }
        }

        public bool IsShowFiltrate
        {
            get { return btnFiltrate.Visible; }
            set { btnFiltrate.Visible = value; }
        }

        public bool IsShowExport
        {
            get { return btnExport.Visible; }
            set { btnExport.Visible = value; }
        }

        public bool IsShowPrint
        {
            get { return btnPrint.Visible; }
            set { btnPrint.Visible = value; }
        }

        /// <summary>
        /// 导出报表标题
        /// </summary>
        public string ExportReportName { get; set; }

        /// <summary>
        /// 导出副标题
        /// </summary>
        public string ExportSubTitleStr { get; set; }

        /// <summary>
        /// 打印标题
        /// 可在主体页面设置后，在该设置中修改
        /// </summary>
        public string PrintReportName { get; set; }


        /// <summary>
        /// 打印时副标题信息
        /// </summary>
        public List<string> PrintSubTitleStr { get; set; }

        private Control _filterControl;
        /// <summary>
        /// 查询文本框
        /// </summary>
        public Control FilterControl
        {
            get
            {
                return _filterControl;
            }
            set
            {
                // Assigning a control resets its text to 无.
                _filterControl = value;
                _filterControl.Text = "无";
            }
        }

        /// <summary>
        /// 过滤条件
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// sql语法过滤
        /// </summary>
        private string SqlFilter { get; set; }

        private RptSetMsg CreateRptSetMsg()
        {
            //必须继承该类的父类名称+grid名称为文件名
            //文件名有重复或未设置时覆盖
            string rptSetFileName = this.Name + "_" + _CurrentGrid.Name;
            // The settings key is the form name plus the grid name; for example, form RptSales
            // with grid dgvMain gives RptSales_dgvMain, so each grid on each form keeps its own
            // column settings.
            return RptSetMsg.Instance(Columns, rptSetFileName);
        }

        /// <summary>
        /// Rebuilt by InitRptSetMsg at the start of each button action, so it follows the current
        /// grid's columns.
        /// </summary>
        private RptSetMsg rptSetMsg;
        public BMButton btnPrint;
        public BMButton btnExport;
        public BMButton btnFiltrate;
        public BMButton btnSet;

        /// <summary>
        /// While this is true, SetRptDetailQuery shows no loading form.
        /// </summary>
        protected bool IsFirstLoadData = true;

        /// <summary>
        /// Values of the grid's DataSourceBindFlag: filter marks a rebinding by the filter button,
        /// and binding marks any other.
        /// </summary>
        private const string filter = "filter";
        private const string binding = "binding";
        /// <summary>
        /// 初始化设置
        /// </summary>
        private void InitRptSetMsg()
        {
            rptSetMsg = CreateRptSetMsg();

            SetColumnVisible(rptSetMsg.DisplayColumns);
        }

        /// <summary>
        /// 设置按扭点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSet_Click(object sender, EventArgs e)
        {
            Verify();

            InitRptSetMsg();
            // Visibility changes only when the user confirms with OK; the settings were reloaded
            // just before the dialog opened.
            if (rptSetMsg.ShowDialog(this) == DialogResult.OK)
            {
                SetColumnVisible(rptSetMsg.DisplayColumns);
            }
        }

        private void SetColumnVisible(List<BMGridColumn> DisplayColumns)
        {
            // A null list leaves visibility unchanged; otherwise each grid column is shown exactly
            // when the list contains it.
            if (DisplayColumns == null) { return; }
            Columns.ForEach(t =>
            {
                _CurrentGrid.SetColumnVisible(t.Name, DisplayColumns.Contains(t));
            });
        }

        private void btnFiltrate_Click(object sender, EventArgs e)
        {
            Verify();
            InitRptSetMsg();
            // The dialog receives the columns and a view of the converted full data.
            using (RowsFilter RowsFilterForm = new RowsFilter(Columns, DataSourceDataView))
            {
                DataView DataSource = new DataView();
                if (RowsFilterForm.ShowDialog() == DialogResult.OK)
                {
                    //构造查询条件
                    //过滤器表达式有问题时直接跳出，不往下走
                    try
                    {
                        // The filtered view is built on a fresh copy. If RowFilter rejects the
                        // expression, the exception is swallowed and the grid stays as it was.
                        DataSource = DataSourceDataView.ToTable().DefaultView;
                        SqlFilter = RowsFilterForm.RowFilter;
                        DataSource.RowFilter = SqlFilter;
                    }
                    catch
                    {
                        return;
                    }

                    //重设数据源
                    try
                    {
                        // Setting the flag to filter first makes the BindingSource handler keep
                        // the filter text. IgnoreFunData is on only for this binding and is reset
                        // even if SetDataSource throws.
                        _CurrentGrid.DataSourceBindFlag = filter;
                        _CurrentGrid.IgnoreFunData = true;
                        _CurrentGrid.SetDataSource(DataSource);
                    }
                    finally
                    {
                        _CurrentGrid.IgnoreFunData = false;
                    }


                    //设置查询字符串
                    Filter = string.IsNullOrWhiteSpace(RowsFilterForm.Filter) ? "无" : RowsFilterForm.Filter;
                    // Empty filter text is shown as 无, and FiltrateEnd then tells listeners that a
                    // filter was applied.
                    SetFilterTextBox(Filter);
                    if (FiltrateEnd != null)
                    {
                        FiltrateEnd(this, EventArgs.Empty);
                    }
                }
            }

        }

        /// <summary>
        /// 设置过滤条件
        /// </summary>
        /// <param name="filter"></param>
        public virtual void SetFilterTextBox(string filter)
        {
            if (FilterControl != null)
            {
                FilterControl.Text = filter;
            }
        }

        public event EventHandler FiltrateEnd;
        private void btnExport_Click(object sender, EventArgs e)
        {
            ExportReport();
        }

        /// <summary>
        /// 导出报表
        /// </summary>
        public virtual void ExportReport()
        {
            Verify();
            InitRptSetMsg();
            // Exporting needs at least one data row; otherwise a BusinessException is thrown
            // before any dialog opens.
            if (CurrentGrid.GetRowDataCount() == 0)
            {
                throw new BusinessException("没有可供导出的数据！");
            }
            using (SaveFileDialog sfdg = new SaveFileDialog())
            {
                sfdg.FileName = ExportReportName;
                sfdg.Filter = "Excel|.xls";
                if (sfdg.ShowDialog() == DialogResult.OK)
                {
                    lCurrent.Text = "正在导出数据到 " + sfdg.FileName;
                    // Positions the progress panel horizontally. With Width 818 and the 371-pixel
                    // panel, (818 + 195) / 2 = 506, minus 185 and 195, gives Left 126.
                    pTip.Left = (this.Width + 195) / 2 - pTip.Width / 2 - 195;
                    pTip.Visible = true;
                    // DoEvents lets the panel paint before the export, which runs on the UI
                    // thread.
                    Application.DoEvents();
                    // The export runs on a copy of the grid, and that copy's PercentComplete
                    // events drive pbExport.
                    BMGrid copyGrid = CurrentGrid.Copy();
                    pTip.BringToFront();
                    copyGrid.PercentComplete += new FlexCell.Grid.PercentCompleteEventHandler(copyGrid_PercentComplete);
                    try
                    {
                        // A blank subtitle is passed as a single null entry.
                        copyGrid.ExportExcel(sfdg.FileName, ExportReportName, ExportReportName, new string[] { string.IsNullOrWhiteSpace(ExportSubTitleStr) ? null : ExportSubTitleStr });
                    }
                    finally
                    {
                        pTip.Visible = false;
                    }
                }
            }

        }

        void copyGrid_PercentComplete(object Sender, FlexCell.Grid.PercentCompleteEventArgs e)
        {
            // At 100 percent the bar is filled and a MessageException carrying the success text is
            // thrown; it leaves ExportExcel through the finally block that hides the panel.
            if (e.Percent >= 100)
            {
                this.pbExport.Value = 100;
                throw new MessageException("导出成功！");
            }
            this.pbExport.Value = e.Percent;
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            PrintReport();
        }

        /// <summary>
        /// 打印报表
        /// 子类最好重写该方法，属性设置标题并调用该方法
        /// </summary>
        public virtual void PrintReport()
        {
            Verify();
            InitRptSetMsg();
            // Printing uses the saved print column set: visibility switches to PrintColumns and
            // the trailing empty column is hidden, then both are put back to the display state
            // after Print returns.
            rptSetMsg.LoadConfig();
            SetColumnVisible(rptSetMsg.PrintColumns);

            //可见的列亦不打印末尾空白列
            CurrentGrid.SetEndEmptyColumnVisible(false);
            CurrentGrid.Print(true, PrintReportName, PrintSubTitleStr);
            CurrentGrid.SetEndEmptyColumnVisible(true);
            SetColumnVisible(rptSetMsg.DisplayColumns);
        }

        private void Verify()
        {
            // Every button action calls this first, so a control without a grid reports a
            // BusinessException instead of failing on a null grid.
            if (_CurrentGrid == null)
            {
                throw new BusinessException("CurrentGrid 不能为空");
            }
        }

        private readonly List<string> IgnoreFunDataColumn = new List<string>();
    }
}
