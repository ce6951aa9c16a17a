/*
 * A paged pop-up form for choosing from items laid out in a grid of ColumnCount by RowCount cells,
 * 4 by 3 with 98 by 54 items by default. Derived forms set RecordCount and override
 * RefreshSelItems to show the page at PageIndex. The base RefreshSelItems only updates the
 * previous and next buttons through SetPgBtnStatus. Init and both page buttons move PageIndex and
 * then call RefreshSelItems, so the button state keeps pace only while an override still calls the
 * base. The form's Text is copied into the title label, which shows only when IsPaintTitle is
 * true.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DALLALIN.RMS.WinControls.POS.Forms
{
    /// <summary>
    /// 基础选择框
    /// </summary>
    public partial class BaseSelectPanel : BasePopMenuForm
    {
        #region 属性

        /// <summary>
        /// 选项列数
        /// </summary>
        public int ColumnCount { get; set; }

        /// <summary>
        /// 选项行数
        /// </summary>
        public int RowCount { get; set; }

        /// <summary>
        /// 当前页索引
        /// </summary>
        protected int PageIndex { get; set; }

        /// <summary>
        /// 记录总数
        /// </summary>
        protected int RecordCount { get; set; }

        /// <summary>
        /// 标题字体
        /// </summary>
        protected Font TitleFont
        {
            get
            {
                return this.lblText.Font;
            }
            set
            {
                this.lblText.Font = value;
            }
        }
        /// <summary>
        /// 总页数
        /// </summary>
        protected int TotalPageCount
        {
            get
            {
                // With no records there are zero pages, so IsEndPage compares against -1 and
                // SetPgBtnStatus hides both buttons.
                if (this.RecordCount == 0) return 0;

                // Rounds up: 25 records at 12 per page gives 2 full pages plus 1 for the remaining
                // 1 record, so 3.
                int count = RecordCount / PageSize;
                if (RecordCount % PageSize != 0)
                    count++;
                return count;
            }
        }

        /// <summary>
        /// 每页数量
        /// </summary>
        protected int PageSize
        {
            get
            {
                // Items per page is the number of grid cells, so the default 4 columns by 3 rows
                // gives 12.
                return ColumnCount * RowCount;
            }
        }

        /// <summary>
        /// 首页
        /// </summary>
        protected bool IsFirstPage
        {
            get
            {
                return (PageIndex <= 0);
            }
        }

        /// <summary>
        /// 末页
        /// </summary>
        protected bool IsEndPage
        {
            get
            {
                // PageIndex is zero-based, so with 3 pages only index 2 counts as the end page.
                return (PageIndex == (TotalPageCount - 1));
            }
        }

        /// <summary>
        /// 选项大小
        /// </summary>
        public Size ItemSize { get; set; }
        #endregion

        #region 方法

        /// <summary>
        /// 设置分页按钮状态
        /// </summary>
        protected void SetPgBtnStatus()
        {
            // The paging buttons show only with more than one page, so 12 records at 12 per page
            // hide them.
            bool visible = TotalPageCount > 1;
            
            btnPgNext.SetNoSelectable();
            btnPgPrev.SetNoSelectable();

            btnPgNext.Visible = visible;
            btnPgPrev.Visible = visible;
            
            // Both buttons are re-enabled before the check, so hidden buttons stay enabled. When
            // they are visible, prev is disabled on the first page and next on the last.
            btnPgPrev.Enabled = true;
            btnPgNext.Enabled = true;

            if (visible)
            {
                btnPgPrev.Enabled = !IsFirstPage;
                btnPgNext.Enabled = !IsEndPage;
            }
        }

        /// <summary>
        /// 刷新选项
        /// </summary>
        public virtual void RefreshSelItems()
        {
            SetPgBtnStatus();
        }
        #endregion
        protected Color BORDER_COLOR = Color.FromArgb(144, 131, 113);
        private Color _backColor = Color.FromArgb(255, 182, 104);
        public BaseSelectPanel()
        {
            InitializeComponent();
            BORDER_COLOR = Color.FromArgb(144, 131, 113);
            _backColor = Color.FromArgb(255, 182, 104);
            // Starts on the first page of a 4 by 3 grid.
            this.ColumnCount = 4;
            this.RowCount = 3;
            this.PageIndex = 0;
            this.BackColor = _backColor;

            this.ItemSize = new System.Drawing.Size(98, 54);
        }

        #region 重载方法
        protected override void Init()
        {
            base.Init();
            // Runs after the base initialisation, so the first page and the button state are set
            // up once it is done.
            RefreshSelItems();
        }
        #endregion

        #region 事件

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnPgNext_Click(object sender, EventArgs e)
        {
            // A negative index is pulled back to 0 before the end-page check, so next then moves
            // to page 1.
            if (this.PageIndex < 0)
                this.PageIndex = 0;

            if (!IsEndPage)
            {
                PageIndex++;
                RefreshSelItems();
            }
        }

        private void btnPgPrev_Click(object sender, EventArgs e)
        {
            // Does nothing on page 0, so this button never takes PageIndex below zero.
            if (!IsFirstPage)
            {
                PageIndex--;
                RefreshSelItems();
            }
        }

        #endregion

        private bool _isPaintTitle;
        public virtual bool IsPaintTitle
        {
            get { return _isPaintTitle; }
            set
            {
                _isPaintTitle = value;
                // Only switches the title panel, which the designer hides by default.
                if (_isPaintTitle)
                {
                    pnlTitle.Visible = true;
                }
                else
                {
                    pnlTitle.Visible = false;
                }
            }
        }
        protected override void OnTextChanged(EventArgs e)
        {
            // Skips copying the text while lblText has not been created yet.
            if (this.lblText != null)
            {
                this.lblText.Text = this.Text;
            }
            base.OnTextChanged(e);
        }
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
        }
    }
}
