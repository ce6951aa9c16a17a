/*
 * Base UserControl for right-hand content pages. It draws a gradient rule under the title and
 * design-time layout guides, and owns a modal loading dialog and some grid helpers.
 * StartLoadingForm shows the loading dialog, SetLoadingDataFormMsg updates it and
 * CloseLoadingDataForm dismisses it; each goes through Invoke when it is called off the UI thread.
 * OnLoad runs the virtual InitData and SetControlStyle hooks and then role checking, all before
 * the Load event fires. The grid helpers check input by moving focus, link a double-click to a
 * modify button, and export a copy of a grid to an Excel file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.WinControls.BM
{
    [ToolboxItem(false)]
    public class BaseRightForm : UserControl
    {
        /// <summary>
        /// 加载窗体
        /// </summary>
        private ProgressBarMsg loadingForm;

        /// <summary>
        /// 中断加载窗体后的方法
        /// </summary>
        private Action LoadingDataFormCanelEvent;

        #region 右侧区域设置处理
        /// <summary>
        /// 快速查询线的位置基于y轴，表示从哪一行y轴开始显示线
        /// </summary>
        private const int LINEPOSITIONY = 42;

        /// <summary>
        /// 主体左侧边距
        /// </summary>
        private const int BODY_LEFT_MARGIN = 24;

        /// <summary>
        /// 主体右侧边距
        /// </summary>
        private const int BODY_RIGHT_MARGIN = 24;

        /// <summary>
        /// 主体顶部边距
        /// </summary>
        private const int BODY_TOP_MARGIN = 20;

        /// <summary>
        /// 主体底部边距
        /// </summary>
        private const int BODY_BOTTOM_MARGIN = 15;

        /// <summary>
        /// 快速查询线的行高
        /// 为保证右侧虚线与左侧菜单的分割虚线对齐,因此不得不选择10这个值，而非常用的20值
        /// </summary>
        private const int QUERY_LINE_HEIGHT = 10;

        /// <summary>
        /// Set only while CheckGridSubmitData runs; IsClickSubmit combines it with whether a BMGrid
        /// has focus.
        /// </summary>
        private bool _isClickSubmit = false;

        /// <summary>
        /// Backing field for CloseGuides; its setter invalidates the control so the design surface
        /// repaints at once.
        /// </summary>
        private bool _closeGuides = false;
        #endregion

        private System.ComponentModel.IContainer components = null;

        private ExLabel lblBaseTitle;

        /// <summary>
        /// 现实加载窗体
        /// </summary>
        /// <param name="_loadingDataFormCanelEvent">中断加载的操作</param>
        /// <param name="initMsg">显示加载的文本内容</param>
        protected void StartLoadingForm(Action _loadingDataFormCanelEvent, string initMsg)
        {
            // The cancel callback is stored before the dialog opens, because ShowLoadingDataForm
            // reads it only after ShowDialog returns Cancel.
            LoadingDataFormCanelEvent = _loadingDataFormCanelEvent;
            // ShowLoadingDataForm disposes the dialog when it closes, so a later call builds a new
            // one instead of reusing a disposed form.
            if (loadingForm == null || loadingForm.IsDisposed)
            {
                loadingForm = new ProgressBarMsg();
            }
            loadingForm.SetMessage(initMsg);
            // ShowDialog blocks until the dialog closes, so this method does not return until
            // then. From a worker thread, Invoke blocks that thread for the same time.
            if (this.InvokeRequired)
            {//非ui线程

                this.Invoke(new Action(() =>
                {
                    loadingForm.SetMessage(initMsg);
                    this.ShowLoadingDataForm();
                }));
            }
            else
            {
                this.ShowLoadingDataForm();
            }
        }

        /// <summary>
        /// 关闭等待窗体
        /// </summary>
        protected void CloseLoadingDataForm()
        {
            // Returns when no dialog was ever created, or when the last one was already closed and
            // disposed.
            if (loadingForm == null || loadingForm.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {//如果不在ui线程调用关闭题主方法，则采用委托执行
                this.Invoke(new Action(() =>
                {
                    loadingForm.Close();
                }));
            }
            else
            {
                loadingForm.Close();
            }
        }
        /// <summary>
        /// 设置等待窗体的文本信息
        /// </summary>
        /// <param name="msg"></param>
        protected void SetLoadingDataFormMsg(string msg)
        {
            // Every exception, including one raised on the UI thread through Invoke, is swallowed,
            // so a failed progress update does not reach the caller.
            try
            {
                if (loadingForm == null || loadingForm.IsDisposed)
                {
                    return;
                }

                if (this.InvokeRequired)
                {
                    this.Invoke(new Action<string>((string messgage) =>
                    {
                        loadingForm.SetMessage(messgage);
                    }), msg);
                }
                else
                {
                    loadingForm.SetMessage(msg);
                }
            }
            catch
            { }
        }
        /// <summary>
        /// 弹出等待窗体
        /// </summary>
        private void ShowLoadingDataForm()
        {
            // The using block disposes loadingForm whenever the dialog closes. Only a Cancel
            // result runs the stored callback.
            using (loadingForm)
            {
                loadingForm.Cursor = Cursors.WaitCursor;
                if (loadingForm.ShowDialog(this.ParentForm) == DialogResult.Cancel)
                {
                    if (this.LoadingDataFormCanelEvent != null)
                    {
                        this.LoadingDataFormCanelEvent.Invoke();
                    }
                }
                loadingForm.Cursor = Cursors.Arrow;
            }

        }
        /// <summary>
        /// 好要设计
        /// </summary>
        /// <returns></returns>
        private bool IsDesignMode()
        {
            // Counts as design mode when a designer host service exists or the license manager
            // reports design time.
            if ((this.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) != null) ||
                (System.ComponentModel.LicenseManager.UsageMode == LicenseUsageMode.Designtime))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 查询参数
        /// </summary>
        public Dictionary<string, object> QueryParam { get; set; }

        /// <summary>
        /// 左侧菜单区域
        /// </summary>
        public LeftMenu LeftMenu { get; set; }

        /// <summary>
        /// Grid同一调整
        /// </summary>
        public BMGrid Grid { get; set; }

        /// <summary>
        /// Grid同一调整
        /// </summary>
        public bool IsClickSubmit
        {
            // True while CheckGridSubmitData runs, or whenever a BMGrid is the active control.
            get { return this._isClickSubmit || this.ActiveControl is BMGrid; }
            set { this._isClickSubmit = value; }
        }

        public BaseRightForm()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>
        /// 是否隐藏辅助线（设计模式下）
        /// </summary>
        [Browsable(true)]
        [Description("关闭辅助线，设置模式有效")]
        [DefaultValue("false")]
        public bool CloseGuides
        {
            get { return _closeGuides; }
            set
            {
                _closeGuides = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// 获取或设置窗体标题
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置窗体标题")]
        [DefaultValue("")]
        public string FormText
        {
            get
            {
                return this.lblBaseTitle.Text;
            }
            set
            {
                this.lblBaseTitle.Text = value;
            }
        }

        /// <summary>
        /// 检测Grid是否有输入错误
        /// </summary>
        /// <returns>true:没有错误 false:</returns>
        public bool CheckGridSubmitData()
        {
            bool boResult = true;
            // With no Grid there is nothing to check, so the result is true.
            if (null == this || null == this.Grid)
            {
                return boResult;
            }

            // HasInputError is reset first, so the result counts only errors set during the focus
            // change below; the flag is cleared again afterwards.
            this._isClickSubmit = true;
            this.Grid.HasInputError = false;
            this.Grid.Focus();
            // Focus goes to the grid and then on to the next control in tab order, wrapping round;
            // the result is read from HasInputError after that move.
            this.SelectNextControl(this.Grid, true, true, true, true);
            if (this.Grid.HasInputError)
            {//检测到Grid有错时则中断整个流程,boResult返回值：false
                boResult = false;
            }
            this._isClickSubmit = false;
            return boResult;
        }

        /// <summary>
        /// 提交时调用 检测是否有未输入完整的数据
        /// </summary>
        /// <param name="grid">当前编辑的Grid</param>
        /// <returns>true:没有错误 false:</returns>
        public bool CheckGridSubmitData(BMGrid grid)
        {
            // A null grid gives true; otherwise focus is put on the cell at 0,0.
            if (grid == null) return true;
            grid[0, 0].SetFocus();
            return true;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            // Every y position below subtracts the scroll value, so the lines move with the
            // content. Example: at scroll 10 the gradient rule is drawn at y 32; once the scroll
            // value passes 42 the rule would sit above the top edge and is not drawn.
            int vScrollValue = this.VerticalScroll.Value;
            //如果垂直滚动条可视化，为了保证绘制时会考虑滚动条，LINEPOSITIONY不用调整
            if (vScrollValue <= LINEPOSITIONY)
            {
                // The gradient runs from DarkCyan at the left margin to White at the right margin.
                Point p1 = new Point(BODY_LEFT_MARGIN, LINEPOSITIONY - vScrollValue);
                Point p1p = new Point(this.Width - BODY_RIGHT_MARGIN, LINEPOSITIONY - vScrollValue);
                LinearGradientBrush brush = new LinearGradientBrush(p1, p1p, Color.DarkCyan, Color.White);
                Pen brushPen = new Pen(brush);
                //绘制实线
                g.DrawLine(brushPen, p1, p1p);
            }

            #region 右侧区域设置处理
            // Guides are painted only on the design surface, and CloseGuides can turn them off.
            if (IsDesignMode())
            {
                if (!CloseGuides)
                {
                    Pen grayPen = new Pen(Color.FromArgb(90, 180, 180));
                    Pen redPen = new Pen(Color.FromArgb(214, 180, 180));

                    #region 左侧边框虚线
                    Pen bluePen = new Pen(Color.Red);
                    // The guide box starts BODY_TOP_MARGIN below the rule. At scroll 0 its top
                    // edge is at y 62, its bottom edge at Height minus 15, and its sides are 24 px
                    // in from the left and right.
                    int offset = BODY_TOP_MARGIN;
                    Point p1 = new Point(BODY_LEFT_MARGIN,
                        LINEPOSITIONY - vScrollValue + offset);
                    Point p1p = new Point(this.Width - BODY_RIGHT_MARGIN,
                        LINEPOSITIONY - vScrollValue + offset);
                    g.DrawLine(bluePen, p1, p1p);

                    Point p2 = new Point(BODY_LEFT_MARGIN, this.Height - BODY_BOTTOM_MARGIN);
                    g.DrawLine(bluePen, p1, p2);
                    #endregion

                    #region 下侧边框虚线
                    p1 = new Point(BODY_LEFT_MARGIN, this.Height - BODY_BOTTOM_MARGIN);
                    p2 = new Point(this.Width - BODY_RIGHT_MARGIN, this.Height - BODY_BOTTOM_MARGIN);
                    g.DrawLine(bluePen, p1, p2);
                    #endregion

                    #region 右侧边框虚线
                    p1 = new Point(this.Width - BODY_RIGHT_MARGIN,
                        LINEPOSITIONY - vScrollValue + offset);
                    p2 = new Point(this.Width - BODY_RIGHT_MARGIN, this.Height - BODY_BOTTOM_MARGIN);
                    g.DrawLine(bluePen, p1, p2);
                    #endregion

                    #region 规则虚线
                    int yInitValue = LINEPOSITIONY - vScrollValue + offset;
                    p1 = new Point(BODY_LEFT_MARGIN, yInitValue);
                    p2 = new Point(this.Width - BODY_RIGHT_MARGIN, yInitValue);
                    for (int i = 1; i < 20; i++)
                    {//用20作为线的数量，根据控件的实际需要而定，对右侧主体而言，20+OFFSET已经足够了
                        int y = yInitValue + i * QUERY_LINE_HEIGHT;
                        p1.Y = y;
                        p2.Y = y;
                        if (i % 5 == 0)
                        {
                            g.DrawLine(redPen, p1, p2);
                            continue;
                        }
                        g.DrawLine(grayPen, p1, p2);
                    }
                    #endregion
                }
            }
            #endregion

            // Base painting runs after the lines, so Paint event handlers draw over them.
            base.OnPaint(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            // These hooks run before base.OnLoad, so subclass data and styling are ready before
            // any Load event handler runs.
            InitData();
            SetControlStyle();
            InitPowerVerify();
            base.OnLoad(e);
        }
        /// <summary>
        /// 添加按钮图片等方法
        /// </summary>
        protected virtual void InitData() { }

        /// <summary>
        /// 添加按钮图片等方法
        /// </summary>
        protected virtual void SetControlStyle() { }

        private void InitPowerVerify()
        {
            // Skips role checking on the design surface, using the same test as IsDesignMode and
            // then DesignMode.
            if ((this.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) != null) ||
     (System.ComponentModel.LicenseManager.UsageMode == LicenseUsageMode.Designtime))
            {
                return;
            }
            if (this.DesignMode)
            {
                return;
            }
            if (this is IUseRoleChecking)
            {
                ((IUseRoleChecking)this).InitPowerVerify();
            }
        }

        protected bool VerifyPower(BMSystem.Operation operation)
        {
            return true;
        }


        protected override void OnScroll(ScrollEventArgs se)
        {
            // Repaints the whole control on scroll, because the rule and guides are drawn at
            // positions shifted by the scroll value.
            this.Invalidate();
            base.OnScroll(se);
        }

        /// <summary>
        /// 新增BaseRightForm(包含页面的Tab页)的Handle创建捕获异常，防止由于Handle创建失败导致程序无法运行
        /// </summary>
        protected override void CreateHandle()
        {
            // Any exception from creating the handle is swallowed; if there is still no handle
            // afterwards, RecreateHandle is asked to build one.
            if (!this.IsHandleCreated)
            {
                try
                {
                    base.CreateHandle();
                }
                catch
                {
                }
                finally
                {
                    if (!this.IsHandleCreated)  //重新创建Handle
                    {
                        this.RecreateHandle();
                    }

                }
            }
        }
        /// <summary>
        /// Tick count of the last double-click that fired the modify button. Only the difference
        /// between tick counts is used, so the system clock setting plays no part.
        /// </summary>
        private int _lastClickTick = 0;
        private bool _hasDoubleClick;

        public virtual void RegisterBMGridMouseDoubleClick(BMGrid grid, BMButton modifyBtn)
        {
            grid.CellDoubleClick += (sender, e) =>
            {
                // Rows without RowData, such as the header, are ignored.
                if (e.RowData == null)//表头不进行修改处理
                {
                    return;
                }
                // Needs a row and a column index above 0, and a modify button that is both enabled
                // and visible.
                if (e.RowIndex > 0 && e.ColumnIndex > 0
                    && modifyBtn.Enabled && modifyBtn.Visible)
                {
                    //解决双击两次的问题
                    //考虑到不同机器的系统时间可能不一致，所有取时间差进行判断
                    var span = Environment.TickCount - _lastClickTick;
                    // _hasDoubleClick is true only while PerformClick runs. A double-click raised
                    // during that click, within 2000 ms of the last one, is ignored; after 2000 ms
                    // it goes through.
                    if (!_hasDoubleClick || span > 2000)
                    {
                        _hasDoubleClick = true;
                        _lastClickTick = System.Environment.TickCount;
                        modifyBtn.PerformClick();
                        _hasDoubleClick = false;
                    }
                }
            };
        }

        protected virtual void RegisterBMGridMouseDoubleClick(DataGridView grid, BMButton modifyBtn)
        {
            grid.CellDoubleClick += (sender, e) =>
            {
                // In a DataGridView the header cells have index -1, so any index of 0 or more
                // counts as a data cell.
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && modifyBtn.Enabled && modifyBtn.Visible)//表头不进行修改处理
                {
                    modifyBtn.PerformClick();
                }
            };
        }

        /// <summary>
        /// 刷新基础数据
        /// </summary>
        public virtual void RefreshBaseData()
        {

        }

        protected virtual void ExportReport(string exportReportName, string exportSubTitleStr, BMGrid grid)
        {
            // An empty grid raises BusinessException before any dialog is shown.
            if (grid.GetRowDataCount() == 0)
            {
                throw new Evt.Framework.Common.BusinessException("没有可供导出的数据！");
            }
            using (SaveFileDialog saveDialog = new SaveFileDialog())
            {
                saveDialog.FileName = exportReportName;
                saveDialog.Filter = "Excel|.xls";
                // Cancelling the save dialog exports nothing. DoEvents lets pending window
                // messages run, such as repainting the area the dialog covered, before the export
                // starts.
                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    Application.DoEvents();
                    // The export runs on a copy, so the grid on screen is left as it is. The
                    // report name is passed twice, and a blank or whitespace subtitle is passed as
                    // null.
                    BMGrid cloneBMGrid = grid.Copy();
                    try
                    {
                        cloneBMGrid.ExportExcel(saveDialog.FileName, exportReportName, exportReportName, new string[] { string.IsNullOrWhiteSpace(exportSubTitleStr) ? null : exportSubTitleStr });
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged and then rethrown with their original stack trace.
                        DALLALIN.RMS.Infrastructure.LogUtil.Error("导出报表报错", ex);
                        throw;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The title label sits at 24,17, matching BODY_LEFT_MARGIN; FormText reads and writes its
        /// Text.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblBaseTitle = new ExLabel(this.components);
            this.SuspendLayout();
            // 
            // lblBaseTitle
            // 
            this.lblBaseTitle.AutoSize = true;
            this.lblBaseTitle.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblBaseTitle.ForeColor = System.Drawing.Color.DarkCyan;
            this.lblBaseTitle.Location = new System.Drawing.Point(24, 17);
            this.lblBaseTitle.Name = "lblBaseTitle";
            this.lblBaseTitle.Size = new System.Drawing.Size(118, 22);
            this.lblBaseTitle.TabIndex = 0;
            this.lblBaseTitle.Text = "FormTitle";
            // 
            // BaseRightForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.lblBaseTitle);
            this.Name = "BaseRightForm";
            this.Size = new System.Drawing.Size(617, 507);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
