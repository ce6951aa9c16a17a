/*
 * Shows an IList data source one page at a time as generated item controls in a FlowLayoutPanel,
 * followed by cached paging buttons and extra buttons. Setting the data source or any layout
 * property runs InitControls. It resets the page index and the cached delegates, buttons and item
 * type, then has InitPageAndItemSize work out rows, columns, item size, page size and page count,
 * or per-page index spans in FixedSizeAndAutoNum mode. RefreshBody then builds fresh item controls
 * for the current page through the item creator, adds the buttons, swaps everything into Controls
 * and disposes controls that are not reused. Item clicks update two parallel selection lists, one
 * of controls and one of names, and raise ItemSelected, then ItemClick or ItemDoubleClick. Paging
 * buttons move _pageIndex and go through handlePage, which raises BeforePage and AfterPaged around
 * the refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using DALLALIN.RMS.Skins;
using DALLALIN.RMS.Skins.ControlStyles;

namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// Inherits FlowLayoutPanel, so item controls are placed by the panel's flow layout.
    /// RefreshBody only decides their order, their margins and whether they wrap.
    /// </summary>
    [ToolboxItem(true)]
    public class PagingContainer : FlowLayoutPanel
    {
        #region 这些属性是对象化后，工具箱里面不需要显示出来的，所以给他们加上了Browsable(false)标记

        /// <summary>
        /// 项是否可以多行显示，true能允许多行显示，false:不允许
        /// </summary>
        private bool _isMultiRow = false;

        /// <summary>
        /// 控制项的缩放类型（1:项固定，项每行个数随空间大小变化;2:每行固定个数，合理缩放项的宽度;3:项的大小固定，不能缩放 ,每行个数固定，多余的显示滚动条）
        /// </summary>
        private PagingContainerItemZoomType _itemZoomType;

        /// <summary>
        /// 获得内容项显示的内容
        /// </summary>
        /// <param name="itemData"></param>
        /// <returns></returns>
        private System.Func<object, string> _getItemTextFunc;

        /// <summary>
        /// 获得内容项名称标识
        /// </summary>
        /// <param name="itemData"></param>
        /// <returns></returns>
        public System.Func<object, string> _getItemNameFunc;

        /// <summary>
        /// Delegate set through ItemText; GetItemTextFunc prefers it over ItemTextProperty and
        /// copies it into _getItemTextFunc the first time it is used.
        /// </summary>
        private System.Func<object, string> _itemText;

        /// <summary>
        /// Delegate set through ItemName; GetItemNameFunc prefers it over ItemNameProperty and
        /// copies it into _getItemNameFunc the first time it is used.
        /// </summary>
        private System.Func<object, string> _itemName;

        /// <summary>
        /// 保存数据源项的类型
        /// </summary>
        private Type _itemSourceDataType;

        /// <summary>
        /// 分页控制类型
        /// </summary>
        private PagingContainerPageControlType _pageControlType;

        /// <summary>
        /// 获取或设置当前的页面
        /// </summary>
        private int _pageIndex;

        /// <summary>
        /// 最近一次刷新时显示的页面
        /// </summary>
        private int _shownPageIndex;

        /// <summary>
        /// 获取或设置当前显示的记录数量
        /// </summary>
        private int _recordCount;

        /// <summary>
        /// 获取或设置总页数
        /// </summary>
        private int _pageCount;

        /// <summary>
        /// 获取或设置页大小,当ItemZoomType为FixedSize或AutoSize的时候起作用
        /// 当为FixedSize的时候，会根据DisplayCount自动计算行列数
        /// </summary>
        private int _pageSize;

        /// <summary>
        /// 内容项显示大小,当ItemZoomType为FixedNum...的时候起作用
        /// </summary>
        private Size _itemDisplaySize = new Size(20, 20);

        /// <summary>
        /// 当ItemZoomType为FixedSizeAndAutoNum的时候起作用
        /// </summary>
        private Dictionary<int, PagingBodyItemIndexSpan> _pgItemCountDic = new Dictionary<int, PagingBodyItemIndexSpan>();

        /// <summary>
        /// Holds one page's range of data indices in FixedSizeAndAutoNum mode. EndIndex is
        /// inclusive, and RefreshBody adds 1 to it. For example, 10 records at 4 per page give
        /// spans 0-3, 4-7 and 8-9, and the last span has EmptyItemCount 2.
        /// </summary>
        private class PagingBodyItemIndexSpan
        {
            /// <summary>
            /// Index into the data source of the first record shown on this page.
            /// </summary>
            public int BeginIndex
            {
                get;
                set;
            }
            /// <summary>
            /// Inclusive index of the last record on this page. It is -1 when the single all-in-one
            /// span is built for zero records.
            /// </summary>
            public int EndIndex
            {
                get;
                set;

            }
            /// <summary>
            /// Same value as the span's key in _pgItemCountDic.
            /// </summary>
            public int PageIndex
            {
                get;
                set;
            }

            /// <summary>
            /// Every span built by InitPage4AutoNum sets this to true, so RefreshBody always adds
            /// the paging and extra buttons in this mode.
            /// </summary>
            public bool ShowPgBtns { get; set; }

            /// <summary>
            /// Number of blank placeholder controls RefreshBody adds before the buttons on a short
            /// page when the alignment is AfterBodyItemAndFixed.
            /// </summary>
            public int EmptyItemCount { get; set; }

            public PagingBodyItemIndexSpan()
            {

            }

            /// <summary>
            /// The argument order is page index, button flag, begin, end, then empty count, which
            /// differs from the property order.
            /// </summary>
            public PagingBodyItemIndexSpan(int pgIndex, bool showPgBtns, int bgIndex, int edIndex, int emptyCount)
            {
                BeginIndex = bgIndex;
                EndIndex = edIndex;
                PageIndex = pgIndex;
                EmptyItemCount = emptyCount;
                ShowPgBtns = showPgBtns;
            }
        }

        /// <summary>
        /// 内容项显示样式类型，当ItemType非Custmoer的时候设置该字段值即可
        /// </summary>
        private PagingContainerItemStyle _itemStyle = null;

        /// <summary>
        /// 分页按钮样式，仅当 ShowPgBtns==true在该设置才生效
        /// </summary>
        private PageBtnStyle _pageBtnStyle = null;

        /// <summary>
        /// 数据源
        /// </summary>
        private IList _dataSource = null;

        /// <summary>
        /// 保存分页控制按钮 列表
        /// </summary>
        private List<Control> _pgBtnsAndExBtns = null;

        /// <summary>
        /// 最近一次点击的按钮
        /// </summary>
        private Control _lastClickExbtn;

        /// <summary>
        /// 是否允许多选
        /// </summary>
        private bool _isMultiSelect;

        /// <summary>
        /// 单选的时候，可再次点击已选中项，取消选择
        /// </summary>
        private bool _singelSelectCanCancel = false;

        /// <summary>
        /// 内容项字体
        /// </summary>
        private Font _itemFont = ControlStyle.CreateDefaultFont(11);

        /// <summary>
        /// 当前界面的区域标识
        /// </summary>
        private RegionType _regionType;

        /// <summary>
        /// 获取或设置所有的皮肤样式
        /// </summary>
        private PagingContainerStyle _skinStyle;
        #endregion

        #region 这些属性是对象化后，工具箱里面需要显示出来的

        /// <summary>
        /// 保存当前分页的控件集合
        /// </summary>
        private List<Control> _currentPgItemControls = new List<Control>();

        /// <summary>
        /// 每项的实际大小
        /// </summary>
        private Size _itemSize = new Size(20, 20);

        /// <summary>
        /// 使用绘制项操作器
        /// </summary>
        private bool _useSimpleDrawOperator = false;

        /// <summary>
        /// 保存当前的绘制项操作器
        /// </summary>
        private IPagingContainerDrawItemOperator _drawItemOperator;

        /// <summary>
        /// 保存当前的绘制项操作器
        /// </summary>
        private IPagingContainerDrawItemOperator _currentdrawItemOperator;

        #region 几个文本、名称属性
        /// <summary>
        /// 保存名称标记固定
        /// </summary>
        private readonly string _itemNameFlag = Guid.NewGuid().ToString();


        /// <summary>
        /// 自定义项创建接口类
        /// </summary>
        private IPagingContainerCreateItem _itemCreator = null;

        /// <summary>
        /// Name of the property read by reflection on the type of the first created data item to
        /// produce each item's text.
        /// </summary>
        private string _itemTextProperty = string.Empty;

        /// <summary>
        /// Name of the property read by reflection to produce each item's name. The name also
        /// identifies the item in the selection name list and in the string indexer.
        /// </summary>
        private string _itemNameProperty = string.Empty;

        #endregion

        /// <summary>
        /// 记录最近一次点击的控件
        /// </summary>
        private Control _lastClickCtrl;

        /// <summary>
        /// 获取或设置显示行数
        /// </summary>
        private int _rowCount = 1;

        /// <summary>
        /// 获取或设置显示的列数
        /// </summary>
        private int _columnCount = 5;

        /// <summary>
        /// 获取或设置显示的行数
        /// </summary>
        private int _displayRowCount = 1;

        /// <summary>
        /// 获取或设置返回显示的列数
        /// </summary>
        private int _displayColumnCount = 5;

        /// <summary>
        /// 保存选择项
        /// </summary>
        private List<Control> _selectContrlList = new List<Control>();

        /// <summary>
        /// 保存选择项名称
        /// </summary>
        private List<string> _selectContrlNameList = new List<string>();

        /// <summary>
        /// 获取或设置内容项按钮的类型
        /// </summary>
        private PagingContainerItemType _itemType = PagingContainerItemType.SimpleButton;

        /// <summary>
        /// 保存最近两次点击时间毫秒数
        /// </summary>
        private int previousClick = SystemInformation.DoubleClickTime;

        /// <summary>
        /// 获取或设置是否显示练习模式效果
        /// </summary>
        private Boolean _isShowTestModeImg = false;

        /// <summary>
        /// 仅测试使用的数据源标示值
        /// </summary>
        private string _testSourceEndFlag = Guid.NewGuid().ToString();

        /// <summary>
        /// 是否在.翻页的时候，清空所选择的项。默认为true
        /// </summary>
        private bool _isClearSelectionWhenPaged = true;

        /// <summary>
        /// 是否已经分了页 ，当带分页的按钮
        /// </summary>
        private bool _isRegisterPageBtn_PaintPage = false;
        #endregion 

        /// <summary>
        /// The control gets its defaults before InitControls runs, because InitControls reads
        /// _itemStyle and InitPage4AutoNum reads _pageBtnStyle and ExBtns.
        /// </summary>
        public PagingContainer()
        {
            // User painting with double buffering, so that repainting many item controls does not
            // flicker the panel background.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            _itemStyle = new PagingContainerItemStyle();
            _pageBtnStyle = new PageBtnStyle();
            ExBtns = new ExBtns4BtnPagingCtrlCollection();
            // Items are created through this default creator until ItemType or ItemCreator
            // replaces it.
            _itemCreator = new DefaultPagingContainerCreateItemWithPOSButton();

            InitControls();

            if (IsDesignMode())
            {
                // In the designer the control shows 100 sample strings. The list ends with
                // _testSourceEndFlag, and RefreashDataSourceWithCurrentPageIndex checks for that
                // value to force a full reset.
                DataSource = GetTestData();
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string DebugFlag
        {
            get;
            set;
        }

        #region 样式属性
        /// <summary>
        /// 内容项背景图片.当该背景改变的时候，可以修改pageBtn的背景图片
        /// </summary>
        [Browsable(true), Description("默认背景图片")]
        public Image ItemBackgroundImg
        {
            // Each style property here only reads or writes _itemStyle and does not repaint. New
            // values reach the controls the next time RefreshBody or paging-button creation reads
            // the style.
            get
            {
                return _itemStyle.BackgroundImg;
            }
            set
            {
                _itemStyle.BackgroundImg = value;
            }
        }

        /// <summary>
        /// Passed to the item creator through _itemStyle and copied into the single page button by
        /// CreateSinglePageButton.
        /// </summary>
        [Browsable(true), Description("鼠标移动上去背景图片")]
        public Image ItemHoverBackgroundImage
        {
            get
            {
                return _itemStyle.HoverBackgroundImage;
            }
            set
            {
                _itemStyle.HoverBackgroundImage = value;
            }
        }

        /// <summary>
        /// 内容项点击状态背景.当该背景图片改变的时候，可以修改pageBtn的背景图片
        /// </summary>
        [Browsable(true), Description("点击背景图片")]
        public Image ItemClickBackgroundImage
        {
            get
            {
                return _itemStyle.ClickBackgroundImage;
            }
            set
            {
                _itemStyle.ClickBackgroundImage = value;
            }
        }

        /// <summary>
        /// 获取或设置项的字体
        /// </summary>
        [Browsable(true), Description("每项的字体")]
        public Font ItemFont
        {
            // CreateDataItem applies this font to every item and paging button it creates when it
            // is not null. The single page button always uses a size-11 default font instead.
            get
            {
                return _itemFont;
            }
            set
            {
                _itemFont = value;
            }

        }

        /// <summary>
        /// 内容项禁用状态的背景图片.当该设置改变的时候，可以修改pageBtn的背景图片
        /// </summary>
        [Browsable(true), Description("禁用状态背景图片")]
        public Image ItemDisabledBackgroundImage
        {
            get
            {
                return _itemStyle.DisabledBackgroundImage;
            }
            set
            {
                _itemStyle.DisabledBackgroundImage = value;
            }
        }

        /// <summary>
        /// 内容项按下状态的背景图片.当该设置改变的时候，可以修改pageBtn的背景图片
        /// </summary>
        [Browsable(true), Description("按下状态背景图片")]
        public Image ItemDownStateImage
        {
            // RegionType copies the skin's selected background image both here and into
            // ItemClickBackgroundImage.
            get
            {
                return _itemStyle.DownStateImage;
            }
            set
            {
                _itemStyle.DownStateImage = value;
            }
        }

        /// <summary>
        /// 获取或设置内容项在鼠标移上去后的前景色.当该设置改变的时候，可以修改pageBtn的前景色
        /// </summary>
        [Browsable(true), Description("鼠标移上去的前景色")]
        public Color ItemHoverForeColor
        {
            // RegionType sets this to the skin's selected fore color, the same value it uses for
            // ItemClickForeColor.
            get
            {
                return _itemStyle.HoverForeColor;
            }
            set
            {
                _itemStyle.HoverForeColor = value;
            }
        }

        /// <summary>
        /// 获取或设置ITEM项的前景色
        /// </summary>
        [Browsable(true), Description("内容项默认前景色")]
        public Color ItemForeColor
        {
            get
            {
                return _itemStyle.ItemForeColor;
            }
            set
            {
                _itemStyle.ItemForeColor = value;
            }
        }

        /// <summary>
        /// 获取或设置内容项在鼠标按下去后的前景色.当该设置改变的时候，可以修改pageBtn的前景色
        /// </summary>
        [Browsable(true), Description("鼠标按下去的前景色")]
        public Color ItemClickForeColor
        {
            get
            {
                return _itemStyle.ClickForeColor;
            }
            set
            {
                _itemStyle.ClickForeColor = value;
            }
        }

        /// <summary>
        /// 获取或设置内容项在鼠标按下去后的背景色.当该设置改变的时候，可以修改pageBtn的背景色
        /// </summary>
        [Browsable(true), Description("鼠标按下去的背景色")]
        public Color ItemClickBackColor
        {
            get
            {
                return _itemStyle.ClickBackColor;
            }
            set
            {
                _itemStyle.ClickBackColor = value;
            }
        }

        /// <summary>
        /// 内容项禁用状态的前景色.当该设置改变的时候，可以修改pageBtn的背景图片
        /// </summary>
        [Browsable(true), Description("禁用状态前景色")]
        public Color ItemDisabledForeColor
        {
            get
            {
                return _itemStyle.DisabledForeColor;
            }
            set
            {
                _itemStyle.DisabledForeColor = value;
            }
        }

        /// <summary>
        /// 获取或设置内容项的背景色.当该设置改变的时候，可以修改pageBtn的背景色
        /// </summary>
        [Browsable(true), Description("项背景色")]
        public Color ItemBackgroundColor
        {
            get
            {
                return _itemStyle.BackgroundColor;
            }
            set
            {
                _itemStyle.BackgroundColor = value;
            }
        }

        /// <summary>
        /// 获取或设置当选中状态的时候，是否绘制边框
        /// </summary>
        [Browsable(true), Description("设置当项为选中状态时候,是否绘制边框")]
        public bool IsItemSelectedBorderWhenDownState
        {
            // Read from _itemStyle by whatever creator or draw operator draws the pressed state.
            get
            {
                return _itemStyle.IsDrawBorderWhenDownState;
            }
            set
            {
                _itemStyle.IsDrawBorderWhenDownState = value;
            }
        }

        /// <summary>
        /// 获取或设置选中状态边框颜色
        /// </summary>
        [Browsable(true), Description("设置当项为选中状态时候,是否绘制边框")]
        public Color ItemSelectedStateBorderColor
        {
            get
            {
                return _itemStyle.DownStateBorderColor;
            }
            set
            {
                _itemStyle.DownStateBorderColor = value;
            }
        }

        /// <summary>
        /// 获取或设置项之间的外边距
        /// </summary>
        [Browsable(true), Description("内容项间距")]
        public Padding ItemMargin
        {
            // RefreshBody sets this margin on every shown control, and InitControls also uses it
            // as the container Padding. Changing it alone does not redo the layout; the next
            // InitControls and RefreshBody pick it up.
            get
            {
                return _itemStyle.Margin;
            }
            set
            {
                _itemStyle.Margin = value;
            }
        }

        #endregion

        [Browsable(false)]
        public int RecordCount
        {
            // Count of the data source when it was last assigned or refreshed, and 0 when there is
            // no list.
            get
            {
                return _recordCount;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public int PageIndex
        {
            get
            {
                return _pageIndex;
            }
            // Moves to a page without going through handlePage, so BeforePage and AfterPaged are
            // not raised and the selection is not cleared.
            set
            {
                // The comparison uses the raw value before clamping. With 3 pages and the view on
                // page 2, setting 5 clamps to 2 and still runs RefreshBody.
                if (_pageIndex != value)
                {
                    int temp = value;
                    if (temp < 0)
                    {
                        temp = 0;
                    }
                    if (temp > _pageCount - 1)
                    {
                        temp = _pageCount - 1;
                    }
                    _pageIndex = temp;
                    RefreshBody();
                }
            }
        }

        [Browsable(false)]
        public int PageCount
        {
            get
            {
                return _pageCount;
            }
        }

        /// <summary>
        /// 获取或设置当翻页的时候，是否自动清空已选项 ,如果不设置ItemSelectedEvent事件的时候，该属性无法生效
        /// </summary>
        [Description("当翻页的时候,是否自动清理已经选中的数据")]
        public bool ClearSelectionWhenPaged
        {
            get
            {
                return _isClearSelectionWhenPaged;
            }
            set
            {
                _isClearSelectionWhenPaged = value;
            }
        }

        /// <summary>
        /// 获取或设置当前的区域标识
        /// </summary>
        [Description("获取或设置当前的区域标识")]
        public RegionType RegionType
        {
            get
            {
                return _regionType;
            }
            // Picks the first skin style whose RegionType matches. When the region is None or no
            // style matches, only the fields change and nothing is repainted.
            set
            {
                _regionType = value;
                // _skinStyle is stored even for None, and may be null when no skin style matches.
                _skinStyle = ApplicationStyle.Current.PagingContainerStyles.FirstOrDefault(t => t.RegionType == _regionType);

                if (_regionType != RegionType.None)
                {
                    if (_skinStyle != null)
                    {
                        // The skin's item settings are copied into _itemStyle through the public
                        // setters. The hover and click fore colors both take the selected fore
                        // color, and the disabled image is cleared.
                        BackColor = _skinStyle.BackColor;

                        this.ItemBackgroundImg = _skinStyle.ItemStyle.BackgroundImg;
                        this.ItemClickBackgroundImage = _skinStyle.ItemStyle.SelectedBackgroundImg;
                        this.ItemClickForeColor = _skinStyle.ItemStyle.SelectedForeColor;
                        this.ItemDisabledBackgroundImage = null;
                        this.ItemDownStateImage = _skinStyle.ItemStyle.SelectedBackgroundImg;
                        this.ItemForeColor = _skinStyle.ItemStyle.ForeColor;
                        this.ItemHoverForeColor = _skinStyle.ItemStyle.SelectedForeColor;
                        this.ItemBackgroundColor = _skinStyle.ItemStyle.BackColor;
                        this.ItemClickBackColor = _skinStyle.ItemStyle.SelectedBackColor;
                        this.IsItemSelectedBorderWhenDownState = _skinStyle.ItemStyle.DrawBorderWhenSeleced;
                        this.ItemSelectedStateBorderColor = _skinStyle.ItemStyle.BorderColorWhenSeleced;
                        this.ItemFont = _skinStyle.ItemStyle.Font;

                        // Item controls are rebuilt so they pick up the new style. Paging buttons
                        // are cached in _pgBtnsAndExBtns and are only recreated after InitControls
                        // clears that cache.
                        RefreshBody();
                    }
                }
            }
        }

        /// <summary>
        /// 获取或设置内容项按钮的类型
        /// </summary>
        [Description("获取或设置内容项按钮的类型")]
        public PagingContainerItemType ItemType
        {
            get
            {
                return _itemType;
            }
            // Changing the type only swaps the creator and invalidates. The new creator is used
            // the next time RefreshBody builds controls. Customer falls back to the POS button
            // creator here; assigning ItemCreator directly is what stores a custom creator.
            set
            {
                _itemType = value;
                switch (_itemType)
                {
                    case PagingContainerItemType.SimpleButton:
                        _itemCreator = new DefaultPagingContainerCreateItemWithPOSButton();
                        break;
                    case PagingContainerItemType.ImageButton:
                        _itemCreator = new DefaultPagingContainerCreateItemWithImgButton();
                        break;
                    case PagingContainerItemType.Customer:
                        _itemCreator = new DefaultPagingContainerCreateItemWithPOSButton();
                        break;
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// 获取或设置分页控制类型
        /// </summary>
        [Description("分页控制类型")]
        [Browsable(true)]
        public PagingContainerPageControlType PageControlType
        {
            get { return _pageControlType; }
            // Read by the next, previous and single page handlers to decide whether paging wraps
            // around at either end. InitControls resets the page to 0 but does not refresh the
            // body.
            set
            {
                _pageControlType = value;
                InitControls();
            }
        }

        /// <summary>
         /// 获取或设置显示行数,当IsMultiRow=true及ItemZoomType=FixedNumXX时候生效
         /// </summary>
        [Description("显示行数,当IsMultiRow=true及ItemZoomType=FixedNumXX时候生效")]
        [Browsable(true)]
        public int DisplayRowCount
        {
            get
            {
                return _displayRowCount;
            }
            // Values below 1 are ignored without error. InitControls recomputes the layout, but
            // the shown controls stay as they are until the next RefreshBody, for example on a
            // resize or a new DataSource.
            set
            {
                if (value < 1)
                {
                    return;
                }
                _displayRowCount = value;
                InitControls();
            }
        }

        /// <summary>
        /// 获取或设置显示列数,当ItemZoomType=FixedNumXX时候生效
        /// </summary>
        [Description("显示列数量,当ItemZoomType=FixedNumXX时候生效")]
        [Browsable(true)]
        public int DisplayColumnCount
        {
            get
            {
                return _displayColumnCount;
            }
            set
            {
                // Values below 1 are ignored without error. The column count is used as given in
                // FixedNum modes and ignored in FixedSizeAndAutoNum mode.
                if (value < 1)
                {
                    return;
                }
                _displayColumnCount = value;
                InitControls();
            }
        }

        /// <summary>
        /// 获取或设置项是否可以多行显示
        /// true:允许多行
        /// false:仅单行
        /// </summary>
        [Description("是否显示多行")]
        [Browsable(true)]
        public bool IsMultiRow
        {
            get
            {
                return _isMultiRow;
            }
            // Controls whether RefreshBody turns WrapContents on. In FixedSizeAndAutoNum mode it
            // also decides whether the row count comes from the height or stays at 1.
            set
            {
                _isMultiRow = value;
                InitControls();
            }
        }

        /// <summary>
        /// 是否允许多选
        /// </summary>
        [Browsable(true), Description("是否允许多选")]
        public bool IsMultiSelect
        {
            get
            {
                return _isMultiSelect;
            }
            // Switching modes leaves the current selection as it is. A multi-item selection stays
            // until the next click or ClearSelection in single mode.
            set
            {
                _isMultiSelect = value;
            }
        }

        /// <summary>
        /// 获取或设置当单选的时候，可再次点击已选中的项，取消选择
        /// </summary>
        [Description("单选的时候，是否可取消选择")]
        public bool SingelSelectCanCancel
        {
            get
            {
                return _singelSelectCanCancel;
            }
            // Only read by AddOrRemoveSelection in single-select mode. There it lets a click on
            // the already selected item empty the selection.
            set
            {
                _singelSelectCanCancel = value;
            }
        }

        /// <summary>
        /// 获取或设置每项显示大小,当ItemZoomType为FixedSizeAndAutoNum或FixedNumAndFixedSize时候生效
        /// </summary>
        [Description("每项大小, 当ItemZoomType=FixedSizeAndAutoNum或FixedNumAndFixedSize时候生效")]
        [Browsable(true)]
        public Size ItemDisplaySize
        {
            get
            {
                return _itemDisplaySize;
            }
            // Used as the exact item size in FixedSizeAndAutoNum and FixedNumAndFixedSize modes.
            // The FixedNum modes that scale derive the size from the panel instead.
            set
            {
                _itemDisplaySize = value;
                InitControls();
            }
        }

        #region 各种属性
        /// <summary>
        /// 获取或设置内容缩放类型
        /// </summary>
        [Description("内容缩放类型")]
        [Browsable(true)]
        public PagingContainerItemZoomType ItemZoomType
        {
            get
            {
                return _itemZoomType;
            }
            // Each zoom type takes a different branch in InitPageAndItemSize, and only
            // FixedSizeAndAutoNum fills _pgItemCountDic.
            set
            {
                _itemZoomType = value;
                InitControls();
            }
        }

        /// <summary>
        /// 是否需要显示练习模式效果
        /// </summary>
        [Description("是否需要显示练习模式效果")]
        [Browsable(true)]
        public Boolean ShowTestModeImg
        {
            get
            {
                return _isShowTestModeImg;
            }
            // Invalidates only when the value actually changes.
            set
            {
                if (_isShowTestModeImg != value)
                {
                    _isShowTestModeImg = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 分页按钮样式设置
        /// </summary>
        [Description("获取或设置分页按钮样式")]
        [Browsable(true)]
        [Editor(typeof(PagingContainerPageButtonStyleEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(PagingContainerPageButtonStyleBuilder))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PageBtnStyle PageBtnStyle
        {
            get
            {
                return _pageBtnStyle;
            }
            // InitControls drops the cached paging buttons, so the RefreshBody that follows
            // rebuilds them with the new text, type and alignment.
            set
            {
                _pageBtnStyle = value;
                InitControls();
                RefreshBody();
            }
        }

        /// <summary>
        /// 获取或设置数据源
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DataSource
        {
            get
            {
                //1.用于当使用工具箱拉取该控件的时候的数据源
                return _dataSource;
            }
            // Anything other than a non-null IList clears the list, the counts and the shown
            // controls. A non-empty list resets paging and the cached delegates and item type
            // through InitControls, so a list of a different element type gets fresh reflection
            // lookups. The selection lists are not touched here.
            set
            {
                if (value != null && value is IList)
                {
                    _dataSource = value as IList;
                    _recordCount = _dataSource.Count;
                    _pageIndex = 0;
                    _pageCount = 0;
                    // An empty list removes the controls and returns before InitControls. The
                    // delegates and item type cached for the previous list stay in place.
                    if (_recordCount == 0)
                    {
                        this.Controls.Clear();
                        return;
                    }

                    InitControls();
                    RefreshBody();
                }
                else
                {
                    _dataSource = null;
                    _recordCount = 0;
                    _pageIndex = 0;
                    _pageCount = 0;
                    this.Controls.Clear();
                }
            }
        }

        /// <summary>
        /// 获取或设置每项显示的文本.可以通过该委托属性获取每项显示的文本
        /// 优先级:ItemText>ItemTextProperty
        /// </summary>
        [Browsable(false)]
        public Func<object, string> ItemText//(仅用于在设计时如果不能修改源的属性时)
        {
            // Clearing the cached function makes GetItemTextFunc choose again on its next call.
            // Only controls created after this use the new text.
            set
            {
                _itemText = value;
                _getItemTextFunc = null;
            }
            get
            {
                return _itemText;
            }
        }

        /// <summary>
        /// 获取或设置扩展按钮
        /// </summary>
        [Browsable(false)]
        public ExBtns4BtnPagingCtrlCollection ExBtns
        {
            // Created once in the constructor. InitPgBtnsAndExBtns turns each entry into a control
            // with its text and optional click handler. In FixedSizeAndAutoNum mode each entry
            // also takes one item slot per page.
            get;
            private set;
        }

        /// <summary>
        /// 获取或设置每项显示的文本属性名.通过Location[ItemTextProperty]可以获取项对象的第一个文本标识属性作为每项的显示内容
        /// 优先级:ItemText>ItemTextProperty
        /// </summary>
        [Description("获取或设置用于展示每项文本的属性字段")]
        [Browsable(true)]
        public string ItemTextProperty
        {
            // Clears both the ItemText delegate and the cached function, so the property path wins
            // until ItemText is set again.
            set
            {
                _itemText = null;
                _getItemTextFunc = null;
                _itemTextProperty = value;
            }
            get
            {
                return _itemTextProperty;
            }
        }

        /// <summary>
        /// 获取或设置内容项的名称属性
        /// 优先级:ItemName>ItemNameProperty
        /// </summary>
        [Browsable(false)]
        public Func<object, string> ItemName
        {
            // Names decide selection state. Painting checks whether a control's name is in the
            // name list, so two items with the same name draw as selected together.
            set
            {
                _itemName = value;
                _getItemNameFunc = null;
            }
            get
            {
                return _itemName;
            }

        }

        /// <summary>
        /// 获取或设置项名称属性
        /// 优先级:ItemName>ItemNameProperty
        /// </summary>
        [Description("获取或设置用于每项的名称标识属性字段")]
        [Browsable(true)]
        public string ItemNameProperty
        {
            // Clears both the ItemName delegate and the cached function, so the next created item
            // is named by reflection on this property.
            set
            {
                _itemName = null;
                _getItemNameFunc = null;
                _itemNameProperty = value;
            }
            get
            {
                return _itemNameProperty;
            }

        }
        #endregion

        #region 自定义事件
        /// <summary>
        /// 内容项点击事件
        /// </summary>
        [Description("内容项点击事件")]
        [Browsable(true)]
        public event EventHandler<PagingContainerItemEventArgs> ItemClick;

        /// <summary>
        /// 内容项双击事件
        /// </summary>
        [Description("内容项双击事件")]
        [Browsable(true)]
        public event EventHandler<PagingContainerItemEventArgs> ItemDoubleClick;

        /// <summary>
        /// 内容项选择事件
        /// </summary>
        [Description("内容项选择事件")]
        [Browsable(true)]
        public event EventHandler<PagingContainerItemEventArgs> ItemSelected;

        /// <summary>
        /// 绘制项事件
        /// </summary>
        [Description("绘制项事件")]
        [Browsable(true)]
        public event EventHandler<PagingContainerItemPaintEventArgs> DrawItem;

        /// <summary>
        /// 翻页结束事件
        /// </summary>
        [Description("翻页结束事件")]
        [Browsable(true)]
        public event EventHandler<PagingContainerPagingEventArgs> AfterPaged;

        /// <summary>
        /// 翻页前事件
        /// </summary>
        [Description("翻页前事件")]
        [Browsable(true)]
        public event EventHandler<PagingContainerBeforePagingEventArgs> BeforePage;

        /// <summary>
        /// 内容项点击要触发的事件
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnItemClick(PagingContainerItemEventArgs e)
        {
            // The handler is copied to a local so that a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            var temp = ItemClick;
            if (temp != null)
            {
                temp(this, e);
            }
        }

        /// <summary>
        /// 内容项双击要触发的事件
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnItemDoubleClick(PagingContainerItemEventArgs e)
        {
            var temp = ItemDoubleClick;
            if (temp != null)
            {
                temp(this, e);
            }
        }

        /// <summary>
        /// 内容项选择要触发的事件
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnItemSelected(PagingContainerItemEventArgs e)
        {
            var temp = ItemSelected;
            if (temp != null)
            {
                temp(this, e);
            }
        }

        /// <summary>
        /// 绘制项事件
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDrawItem(PagingContainerItemPaintEventArgs e)
        {
            var temp = DrawItem;
            if (temp != null)
            {
                temp(this, e);
            }
        }

        /// <summary>
        /// 翻页结束事件
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAfterPaged(PagingContainerPagingEventArgs e)
        {
            var temp = AfterPaged;
            if (temp != null)
            {
                temp(this, e);
            }
        }

        /// <summary>
        /// 翻页前事件
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnBeforePage(PagingContainerBeforePagingEventArgs e)
        {
            var temp = BeforePage;
            if (temp != null)
            {
                temp(this, e);
            }
        }

        /// <summary>
        /// The current draw operator paints first and DrawItem subscribers paint afterwards, so
        /// event handlers draw on top of the operator's output.
        /// </summary>
        private void OnItemPaint(Control c, PagingContainerItemPaintEventArgs e)
        {
            if (_currentdrawItemOperator != null)
            {
                _currentdrawItemOperator.DrawItem(c, e);
            }
            OnDrawItem(e);

        }

        #endregion 自定义事件

        #region 绘制项控制
        /// <summary>
        /// 设置或获取内容项绘制操作器
        /// </summary>
        [Browsable(false)]
        public IPagingContainerDrawItemOperator DrawItemOperator
        {
            // A custom operator takes effect only while UseSimpleDrawOperator is false; otherwise
            // it is kept until that flag is turned off. No repaint happens here.
            set
            {
                _drawItemOperator = value;
                if (!_useSimpleDrawOperator)
                {
                    _currentdrawItemOperator = _drawItemOperator;
                }
            }
            get
            {
                return _drawItemOperator;
            }
        }

        /// <summary>
        /// 设置或获取当前是否使用简单的绘制处理器
        /// </summary>
        [Description("设置获取当前是否使用默认的绘制处理器")]
        [Browsable(true)]
        public bool UseSimpleDrawOperator
        {
            get
            {
                return _useSimpleDrawOperator;
            }
            // Turning the flag on creates a new simple operator each time. Turning it off restores
            // the custom operator, which may be null, and then only DrawItem subscribers paint.
            // The body is rebuilt either way.
            set
            {
                _useSimpleDrawOperator = value;

                if (value)
                {
                    _currentdrawItemOperator = new SimpleDefaultPagingContainerDrawItemOperator();
                }
                else
                {
                    _currentdrawItemOperator = _drawItemOperator;
                }
                RefreshBody();
            }
        }

        #endregion

        #region 自定义用户支持类
        /// <summary>
        /// 内容项样式创建类 
        /// </summary>
        [Browsable(false)]
        public IPagingContainerCreateItem ItemCreator
        {
            // The item type is derived from the creator's runtime type with an is test, so
            // subclasses of the two default creators count as those types and anything else is
            // Customer. The shown controls are not rebuilt.
            set
            {
                _itemCreator = value;
                if (_itemCreator is DefaultPagingContainerCreateItemWithImgButton)
                {
                    _itemType = PagingContainerItemType.ImageButton;
                    return;
                }
                if (_itemCreator is DefaultPagingContainerCreateItemWithPOSButton)
                {
                    _itemType = PagingContainerItemType.SimpleButton;
                    return;
                }
                _itemType = PagingContainerItemType.Customer;
            }
            get
            {
                return _itemCreator;
            }
        }
        #endregion

        /// <summary>
        /// 重写WrapContents属性,将当前界面所有的按钮设置成不自动换行显示
        /// </summary>
        [Browsable(false)]
        public new bool WrapContents
        {
            get
            {
                return base.WrapContents;
            }
            // RefreshBody overwrites this with IsMultiRow on every refresh, so a value set from
            // outside only lasts until the next refresh.
            set
            {
                base.WrapContents = value;
            }
        }

        #region 控件查询
        /// <summary>
        /// 重写FlowLayoutpanel的Item[int]属性,如果index有效,则返回当前的按钮,否则返回NULL
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Control this[int index]
        {
            // The index counts over everything in Controls in display order, including paging
            // buttons, extra buttons and empty placeholders, not only data items.
            get
            {
                return this.Controls[index];
            }
        }

        /// <summary>
        /// 根据name属性，返回按钮
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Control this[string itemName]
        {
            // Item names are stored with the per-instance _itemNameFlag prefix, so the prefix is
            // added before looking up the key. Only controls currently in Controls, which means
            // the shown page, can be found.
            get
            {
                string testName = _itemNameFlag + itemName;
                return this.Controls[testName];
            }
        }

        /// <summary>
        ///  重写FlowLayoutpanel的control属性,获取当前内容所有项
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Control.ControlCollection ItemControls
        {
            get
            {
                return this.Controls;
            }
        }

        /// <summary>
        /// 返回已选控件
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Control[] SelecedControls
        {
            get
            {
                // Returns a copy. When ClearSelectionWhenPaged is false, entries can refer to
                // controls of an earlier page that RefreshBody has already removed and disposed.
                return _selectContrlList.ToArray();
            }
        }

        /// <summary>
        /// 获取选中的数据集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T[] GetSelecedItemDatas<T>()
        {
            // Each selected control's Tag is cast to T, so T must match the data item type or the
            // cast throws.
            return (from t in _selectContrlList
                    select (T)t.Tag).ToArray();
        }

        /// <summary>
        /// 设置按钮为选中状态
        /// </summary>
        /// <param name="index">内容项索引</param>
        public void SetItemSelectdByIndex(int index)
        {
            //1.单选的时候,清空所有项
            if (!_isMultiSelect)
            {
                // In single-select mode the old selection is cleared before the index is checked,
                // so an out-of-range index still empties the selection.
                ClearSelection();
            }

            // The method finds the page that holds the index and switches to it. It then finds the
            // control whose Tag equals the data item and selects it through the same path a click
            // uses, which raises ItemSelected and updates DownState.
            if (this._dataSource == null || this._dataSource.Count == 0 || index < 0 || index >= _recordCount)
            {
                return;
            }

            object selData = this._dataSource[index];
            int pgIndex = 0;
            int totalCountInPage = 0;
            if (_itemZoomType == PagingContainerItemZoomType.FixedSizeAndAutoNum)
            {
                if (_pgItemCountDic != null && _pgItemCountDic.Count > 0)
                {
                    // Finds the span whose inclusive range covers the index. With spans 0-3, 4-7
                    // and 8-9, index 9 maps to page 2. An index outside every span returns without
                    // selecting anything.
                    var temp = _pgItemCountDic.FirstOrDefault(k => (k.Value.BeginIndex <= index && (!(k.Value.EndIndex < index))));
                    if (temp.Value != null)
                    {
                        pgIndex = temp.Key;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else
            {
                //1.计算每页的显示个数
                totalCountInPage = this.Controls.Count;
                // Counts the shown controls other than paging and extra buttons. Empty
                // placeholders are included in this count.
                if (_pgBtnsAndExBtns != null && _pgBtnsAndExBtns.Count > 0)
                {
                    totalCountInPage -= _pgBtnsAndExBtns.Count;
                }

                // With at most one such control, only index 0 is handled, by adding the first item
                // directly without raising events, and the page stays at 0. Otherwise the page is
                // index / _pageSize, for example index 23 with page size 10 gives page 2.
                if (totalCountInPage <= 1)
                {
                    //少于两个，则为不分页的情况
                    if (index == 0 && _currentPgItemControls.Count > 0)
                    {
                        Control temp = _currentPgItemControls[0];
                        _selectContrlList.Add(temp);
                        _selectContrlNameList.Add(temp.Name);
                        temp.Invalidate();
                    }
                }
                else
                {
                    //2.计算搜索数据项所在页索引
                    pgIndex = index / _pageSize;
                }
            }

            //3.当选中的内容项不在当前页则自动跳转到其目标索引
            if (pgIndex > _pageCount - 1)
            {
                // Clamps to the last page. This can matter when _pageSize and the record count no
                // longer agree with _pageCount.
                pgIndex = _pageCount - 1;
            }

            // The page change here calls RefreshBody directly, so BeforePage and AfterPaged are
            // not raised and ClearSelectionWhenPaged does not apply.
            if (_pageIndex != pgIndex)
            {
                _pageIndex = pgIndex;
                RefreshBody();
            }

            //4.改变搜索项按钮为选中项
            Control targetCtrl = this._currentPgItemControls.FirstOrDefault(t => selData.Equals(t.Tag));
            // Matches with Equals on each control's Tag, so the first control whose data equals
            // the record is chosen. A control that is already selected is not toggled off.
            if (targetCtrl != null && (!this._selectContrlList.Contains(targetCtrl)))
            {
                // A zero location is passed because no mouse position exists for a programmatic
                // selection.
                CreateItemEventArgsAndSetSelected(targetCtrl, new Point(0, 0));
            }
        }

        /// <summary>
        /// 选定项
        /// </summary>
        /// <param name="itemData"></param>
        public void SetItemSelectedByData(object itemData)
        {
            // With no comparer, the given object itself is looked up in the list with IndexOf.
            SetItemSelectedByData(itemData, null);
        }

        /// <summary>
        /// 选定项
        /// </summary>
        /// <param name="itemName"></param>
        public void SetItemSelectedByName(string itemName)
        {
            // Works only on controls of the shown page. It changes the lists and invalidates, but
            // does not raise ItemSelected or set DownState, so the new look comes only from
            // painting, which checks the name list.
            string tempName = _itemNameFlag + itemName;
            Control ctrl = ItemControls[tempName];
            if (ctrl != null)
            {
                // A name already in the list is not added again; the control is still invalidated.
                if (!_selectContrlNameList.Contains(tempName))
                {
                    if (!_isMultiSelect)
                    {
                        _selectContrlList.Clear();
                        _selectContrlNameList.Clear();

                        _selectContrlNameList.Add(tempName);
                        _selectContrlList.Add(ctrl);
                    }
                    else
                    {
                        if (!_selectContrlList.Contains(ctrl))
                        {
                            _selectContrlList.Add(ctrl);
                        }
                        _selectContrlNameList.Add(tempName);
                    }
                }
                ctrl.Invalidate();
            }
        }

        /// <summary>
        /// 选定项
        /// </summary>
        /// <param name="itemData"></param>
        public void SetItemSelectedByData(object itemData, Func<object, bool> equalFunc)
        {
            // With a comparer, itemData is only checked for null, and the record used is the first
            // list element the comparer accepts.
            if (itemData == null || this._dataSource == null || this._dataSource.Count == 0)
            {
                return;
            }

            object tempData = null;
            if (equalFunc != null)
            {
                tempData = _dataSource.Cast<object>().FirstOrDefault(equalFunc);
            }
            else
            {
                tempData = itemData;
            }

            // The index comes from the list's own IndexOf, so the list's equality decides which
            // duplicate is selected.
            int index = this._dataSource.IndexOf(tempData);
            if (index < 0)
            {
                return;
            }

            SetItemSelectdByIndex(index);
        }

        /// <summary>
        /// 清空选定项 
        /// </summary>
        public void ClearSelection()
        {
            // The public overload always resets the pressed state and repaints the previously
            // selected controls.
            ClearSelection(true);
        }

        /// <summary>
        /// 清空选定项 
        /// </summary>
        private void ClearSelection(bool refreshUI)
        {
            // The name list is emptied even when the control list is already empty, so the two
            // lists end up consistent in either case.
            if (_selectContrlNameList != null)
            {
                _selectContrlNameList.Clear();
            }

            if (_selectContrlList == null || _selectContrlList.Count == 0)
            {
                return;
            }

            // With refreshUI, the lists are emptied before the old controls are invalidated, so
            // their repaint already sees the empty name list. The paging handlers pass false
            // because RefreshBody is about to replace and dispose those controls.
            if (refreshUI)
            {
                var tempList = _selectContrlList.ToList();
                _selectContrlList.Clear();
                tempList.ForEach(t =>
                {
                    if (t != null)
                    {
                        // ExButton controls keep their own DownState, so it must be reset as well
                        // as repainted to lose the pressed look.
                        if (t is ExButton)
                        {
                            ((ExButton)t).DownState = false;
                        }
                        t.Invalidate();
                    }
                });
                tempList.Clear();
            }
            else
            {
                _selectContrlList.Clear();
            }
        }

        /// <summary>
        /// 如果已选择了的内容项则清除
        /// </summary>
        /// <param name="itemName"></param>
        public void ClearSelectionByName(string itemName)
        {
            // Only a control on the shown page can be found, because the lookup goes through
            // Controls. The pressed state of an ExButton is not reset here.
            string tempName = _itemNameFlag + itemName;
            Control ctrl = ItemControls[tempName];
            if (ctrl != null)
            {
                _selectContrlNameList.Remove(tempName);
                _selectContrlList.Remove(ctrl);

                ctrl.Invalidate();
            }
        }

        /// <summary>
        /// 如果已选择了的内容项则清除
        /// </summary>
        /// <param name="itemData"></param>
        public void ClearSelectionByData(object itemData)
        {
            // The data is matched by reference on Tag, unlike SetItemSelectdByIndex, which uses
            // Equals. The control is then looked up again by name in Controls, so a selected
            // control that is no longer shown stays in the lists.
            Control selectCtrl = _selectContrlList.FirstOrDefault(t => t.Tag == itemData);
            if (selectCtrl != null)
            {
                string name = selectCtrl.Name;
                Control ctrl = ItemControls[name];
                if (ctrl != null)
                {
                    _selectContrlNameList.Remove(name);
                    _selectContrlList.Remove(ctrl);
                    ctrl.Invalidate();
                }
            }
        }

        #endregion
        /// <summary>
        /// 刷新数据源保持当前页功能
        /// 注意:
        /// 1.该方法必须要在调用多次DataSource赋值后才可使用.确保当前是对象已经对完成了数据源设置
        /// 2.该方法仅支持IList类型
        /// </summary>
        /// <param name="dataSource"></param>
        public void RefreashDataSourceWithCurrentPageIndex(object dataSource)
        {
            // Keeps the current page only when the same non-empty list instance is passed back. It
            // must not be the designer test data, and its first element must have the type cached
            // from the first created item. Any other case falls back to a full DataSource
            // assignment, which returns to page 0.
            var oldList = this._dataSource;
            var newList = dataSource as IList;

            if (oldList == null || oldList.Count == 0 ||
                (newList == null || newList.Count == 0) ||
                (!object.ReferenceEquals(oldList, newList)) ||
                object.Equals(_testSourceEndFlag, oldList[oldList.Count - 1]) ||
                this._itemSourceDataType == null ||
                (!(this._itemSourceDataType.Equals(oldList[0].GetType()))))
            {
                this.DataSource = newList;
                return;
            }

            #region

            // Unlike InitControls, this keeps the cached delegates, item type and paging buttons,
            // and only recomputes counts and pages.
            this._dataSource = newList;
            this._recordCount = this._dataSource.Count;

            // The page count is recomputed for the current zoom type from the current layout.
            InitPageAndItemSize();
            // Pulls the page back when items were removed. With 25 records at 10 per page on page
            // 2, removing 6 records leaves 19 records and 2 pages, so the index becomes 1.
            if (_pageIndex >= _pageCount - 1)
            {
                this._pageIndex = _pageCount - 1;
            }
            // When the page count has dropped to 0 the clamp above gives -1, and this resets it to
            // 0.
            if (_pageIndex < 0)
            {
                this._pageIndex = 0;
            }

            RefreshBody();

            #endregion
        }

        /// <summary>
        /// 判断是否是设计时
        /// </summary>
        /// <returns></returns>
        protected bool IsDesignMode()
        {
            // Design time is detected either by a designer host service or by the license
            // manager's design-time usage mode. The constructor can run before the control is
            // sited, and then only the second check can succeed.
            return (GetService(typeof(IDesignerHost)) != null || (LicenseManager.UsageMode == LicenseUsageMode.Designtime));
        }

        public static SizeF GetStringLength(string str, Font font)
        {
            // Static helper that forwards to Base.RMSCtrl.GetStringLength.
            return Base.RMSCtrl.GetStringLength(str, font);
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitControls()
        {
            // The page goes back to the first one. The cached paging buttons, the text and name
            // delegates and the detected item type are dropped and rebuilt lazily on the next refresh.
            this._pageIndex = 0;
            this._pgBtnsAndExBtns = null;
            this._getItemTextFunc = null;
            this._getItemNameFunc = null;

            this._itemSourceDataType = null;
            // When _itemStyle is null the sizes are left unchanged. The constructor sets it before
            // its first call, so the null case is not reached from there.
            if (_itemStyle != null)
            {
                // The container padding equals the item margin, and RefreshBody subtracts this
                // padding when it spreads out the last row.
                this.Padding = _itemStyle.Margin;
                InitPageAndItemSize();
            }
        }

        /// <summary>
        /// 初始化页面大小、行列、每项大小
        /// </summary>
        private void InitPageAndItemSize()
        {
            //1.初始化每项的行列数和项大小
            switch (_itemZoomType)
            {
                // Cell size comes from splitting the panel by the configured rows and columns. For
                // example, width 500, 5 columns and left margin 3 give width 97; height 120, 2
                // rows and top margin 3 give height 57. Both values are at least 1.
                case PagingContainerItemZoomType.None:
                case PagingContainerItemZoomType.FixedNumAndAutoSize:
                    {
                        _rowCount = _displayRowCount;
                        _columnCount = _displayColumnCount;

                        int tempWidth = (this.Size.Width / _columnCount) - _itemStyle.Margin.Left;
                        int tempHeight = (this.Size.Height / _rowCount) - _itemStyle.Margin.Top;

                        _itemSize.Width = tempWidth < 1 ? 1 : tempWidth;
                        _itemSize.Height = tempHeight < 1 ? 1 : tempHeight;
                    }
                    break;
                // Columns are the number of fixed-size items plus side margins that fit across.
                // For example, width 500, item width 90 and margins 3+3 give 5 columns. Rows fit
                // the height only in multi-row mode, and InitPage4AutoNum sets the page count.
                case PagingContainerItemZoomType.FixedSizeAndAutoNum:
                    {
                        _itemSize = _itemDisplaySize;

                        _rowCount = 1;
                        _columnCount = this.Size.Width / (_itemSize.Width + _itemStyle.Margin.Left + _itemStyle.Margin.Right);

                        //当允许显示多行的时候
                        if (_isMultiRow)
                        {
                            _rowCount = this.Size.Height / (_itemSize.Height + _itemStyle.Margin.Top);
                        }

                        _rowCount = _rowCount < 1 ? 1 : _rowCount;
                        _columnCount = _columnCount < 1 ? 1 : _columnCount;

                        //1.初始化页索引段集合和当前页数量
                        InitPage4AutoNum();
                    }
                    break;
                // Items keep their fixed size and the configured grid, and AutoScroll lets content
                // beyond the panel be scrolled.
                case PagingContainerItemZoomType.FixedNumAndFixedSize:
                    {
                        _itemSize = _itemDisplaySize;
                        _rowCount = _displayRowCount;
                        _columnCount = _displayColumnCount;
                        this.AutoScroll = true;
                    }
                    break;
            }

            //2.确认行列数
            if (_itemZoomType == PagingContainerItemZoomType.None || _itemZoomType == PagingContainerItemZoomType.FixedNumAndAutoSize || _itemZoomType == PagingContainerItemZoomType.FixedNumAndFixedSize)
            {
                // The FixedNum modes and None share one page-size rule: rows times columns.
                _rowCount = _rowCount < 1 ? 1 : _rowCount;
                _columnCount = _columnCount < 1 ? 1 : _columnCount;

                //3.计算每页的大小
                _pageSize = _rowCount * _columnCount;

                //4.计算页数
                if (_pageSize > 0 && _recordCount > 0)
                {
                    // Page count is a ceiling division. For example, 23 records at page size 10
                    // give 2 pages, and the remainder adds a third.
                    this._pageCount = this._recordCount / this._pageSize;
                    if ((this._recordCount % this._pageSize) != 0)
                    {
                        this._pageCount++;
                    }
                }
                else
                {
                    // With no records, or a page size of 0, there are no pages.
                    this._pageCount = 0;
                }
            }
        }

        /// <summary>
        /// 仅当ItemZoomType=PagingContainerItemZoomType.FixedSizeAndAutoNum时候生效
        /// 初始化页和记录项之间的对应关系
        /// </summary>
        private void InitPage4AutoNum()
        {
            //1.确定每页的项数量
            this._pgItemCountDic.Clear();
            // _pageSize is not updated in this mode. Page membership comes only from the spans
            // built here.
            int tempTotalItemCount = _rowCount * _columnCount;

            #region 方式1:根据每项的大小算出 从左至右从上到下能放下的数量
            // Paging happens when the records overflow the slots or the buttons must always show.
            // The button and extra-button slots are then taken out of each page. For example, 5
            // slots with PreviousAndNext and no extra buttons leave 3 items per page.
            if (_recordCount > tempTotalItemCount || _pageBtnStyle.PageBtnShowType == PagingContainerPageBtnShowType.Alway)
            {
                //1.计算除了项显示或按钮显示的项个数
                int showItemCountInPage = tempTotalItemCount;
                showItemCountInPage = showItemCountInPage
                    //减去翻页按钮个数
                    - (this._pageBtnStyle.PageBtnType == POSPageBtnType.OnlyPageBtn ? 1 : 2)
                    //减去右侧扩展按钮的个数
                    - this.ExBtns.Count;
                if (showItemCountInPage < 1)
                {
                    showItemCountInPage = 1;
                }

                //2.需要自动计算页的数目
                if (this._recordCount > 0)
                {
                    // Continuing that example, 10 records give 3 full pages covering 0-2, 3-5 and
                    // 6-8. The remaining record becomes a fourth page covering 9-9 with 2 empty
                    // slots, so the page count ends at 4.
                    this._pageCount = this._recordCount / showItemCountInPage;
                    //1.)创建满足要求的页索引范围
                    for (int index = 0; index < this._pageCount; index++)
                    {
                        this._pgItemCountDic.Add(index, new PagingBodyItemIndexSpan(index, true, index * showItemCountInPage, (index + 1) * showItemCountInPage - 1, 0));
                    }

                    //2.)计算出现一个不满页的情况
                    if ((this._recordCount % showItemCountInPage) != 0)
                    {
                        //确认编号
                        int tempCount = this._recordCount - this._pageCount * showItemCountInPage;
                        int tempEmptyCount = showItemCountInPage - tempCount;

                        this._pgItemCountDic.Add(_pageCount, new PagingBodyItemIndexSpan(_pageCount, true, _pageCount * showItemCountInPage, _recordCount - 1, tempEmptyCount));
                        this._pageCount += 1;
                    }
                }
            }
            #endregion
            #region 方式2:全部放下
            else
            {
                // Everything fits, so one span covers all records. For 0 records EndIndex is -1,
                // and RefreshBody returns early before using it.
                this._pgItemCountDic.Add(0, new PagingBodyItemIndexSpan(0, true, 0, _recordCount - 1, 0));
                this._pageCount = 1;
            }
            #endregion
        }

        /// <summary>
        /// 初始化分页按钮
        /// 1.POSPageBtnType.PreviousAndNext的时候初始化两个个分页按钮
        /// 2.POSPageBtnType.OnlyPageBtn的时候初始化一个分页按钮
        /// </summary>
        private void InitPgBtnsAndExBtns()
        {
            // Built once and kept until InitControls sets the cache to null. Whether paging
            // buttons exist is decided by the page count at build time: they are made only when
            // shown always or when there is more than one page.
            if (this._pgBtnsAndExBtns == null)
            {
                this._pgBtnsAndExBtns = new List<Control>();
                if (this._pageBtnStyle == null)
                {
                    this._pageBtnStyle = new PageBtnStyle();
                }

                // In Auto or Fixed modes with a single page and no Alway setting, only the extra
                // buttons are created.
                if ((this._pageBtnStyle.PageBtnShowType == PagingContainerPageBtnShowType.Alway) || this._pageCount > 1)
                {
                    switch (this._pageBtnStyle.PageBtnType)
                    {
                        case POSPageBtnType.OnlyPageBtn:
                            {
                                Control button;
                                // The single page button either shows a page-number text or is a
                                // plain item control created with the configured page button text.
                                if (this._pageBtnStyle.ShowPagesWhenOnlyPageBtn)
                                {
                                    button = CreateSinglePageButton();
                                    ((PagingContainerSinglePageButton)button).SetOffset(9, 3, 8, 3);
                                }
                                else
                                {
                                    // Created with null data, so GetItemName gives the button a
                                    // fresh GUID-based name and its Tag starts as null.
                                    button = CreateDataItem(this._pageBtnStyle.PageBtnText, null, -1);
                                }
                                button.MouseDown += new MouseEventHandler(singleBtn_MouseDown);

                                if (this._pageBtnStyle.ShowPagesWhenOnlyPageBtn && !_isRegisterPageBtn_PaintPage)
                                {
                                    this._isRegisterPageBtn_PaintPage = true;
                                }

                                this._pgBtnsAndExBtns.Add(button);
                                break;
                            }
                        case POSPageBtnType.PreviousAndNext:
                            {
                                // Both buttons are ordinary item controls, told apart only by the
                                // MouseDown handler attached to each.
                                Control preBtn = CreateDataItem(this._pageBtnStyle.PreviousBtnText, null, -1);
                                preBtn.MouseDown += new MouseEventHandler(preBtn_MouseDown);

                                Control nextBtn = CreateDataItem(this._pageBtnStyle.NextBtnText, null, -1);
                                nextBtn.MouseDown += new MouseEventHandler(nextBtn_MouseDown);

                                this._pgBtnsAndExBtns.Add(preBtn);
                                this._pgBtnsAndExBtns.Add(nextBtn);
                                break;
                            }
                    }
                }

                #region 处理额外按钮
                if (ExBtns.Count > 0)
                {
                    List<Control> tempBtns = new List<Control>();
                    ExBtns.ForEach(t =>
                    {
                        Control exBtn = CreateDataItem(t.Text, null, -1);
                        if (t.ClickHandler != null)
                        {
                            // Only a left press runs the handler. The selection is cleared first
                            // and the button is marked as last clicked, which gives it the pressed
                            // look until mouse up or leave.
                            exBtn.MouseDown += (sender, e) =>
                            {
                                if (e.Button == MouseButtons.Left)
                                {
                                    this.ClearSelection();
                                    this._lastClickExbtn = exBtn;
                                    t.ClickHandler();
                                }
                            };
                        }
                        tempBtns.Add(exBtn);
                    });

                    // Extra buttons go before the paging buttons only for BeforePageBtn; every
                    // other location appends them after.
                    if (this.ExBtns.LocationType == ExBtns4PagingContainerLocationType.BeforePageBtn)
                    {
                        this._pgBtnsAndExBtns.InsertRange(0, tempBtns);
                    }
                    else
                    {
                        //默认在后面
                        this._pgBtnsAndExBtns.AddRange(tempBtns);
                    }
                }

                #endregion
                _pgBtnsAndExBtns.ForEach(b =>
                {
                    b.Paint += (sender, e) =>
                    {
                        // Buttons are never drawn as selected items. Their pressed look depends
                        // only on being _lastClickExbtn.
                        OnItemPaint(sender as Control, new PagingContainerItemPaintEventArgs(e.Graphics, e.ClipRectangle, b, false, sender.Equals(this._lastClickExbtn)));
                    };

                    b.MouseUp += (sender, e) =>
                    {
                        // Releasing or leaving the button ends the pressed look set when it was
                        // clicked.
                        if (sender.Equals(this._lastClickExbtn))
                        {
                            this._lastClickExbtn = null;
                        }
                    };

                    b.MouseLeave += (sender, e) =>
                    {
                        if (sender.Equals(this._lastClickExbtn))
                        {
                            this._lastClickExbtn = null;
                        }
                    };
                });
            }
        }

        /// <summary>
        /// 处理下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nextBtn_MouseDown(object sender, MouseEventArgs e)
        {
            // Moves forward. At the last page it wraps to page 0 only when the view is past page 0
            // and the control type is neither Fixed nor Auto with PreviousAndNext. For example,
            // with 3 pages in Auto mode with OnlyPageBtn, page 2 wraps to 0, and a single page
            // does nothing.
            if (_pageIndex < _pageCount - 1)
            {
                _pageIndex += 1;
            }
            else
            {
                if (_pageIndex > 0 && _pageControlType != PagingContainerPageControlType.Fixed &&
                    (!(_pageControlType == PagingContainerPageControlType.Auto &&
                    this._pageBtnStyle.PageBtnType == POSPageBtnType.PreviousAndNext)))
                {
                    //跳转到首页
                    _pageIndex = 0;
                }
                else
                {
                    return;
                }
            }
            handlePage(sender);
        }

        /// <summary>
        /// 处理上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void preBtn_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button pages back.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            if (this._pageIndex > 0)
            {
                this._pageIndex -= 1;
            }
            else
            {
                // At page 0 it wraps to the last page under the same control-type rule as the next
                // button, and only when there is more than one page.
                if (this._pageIndex < _pageCount - 1 && _pageControlType != PagingContainerPageControlType.Fixed && (!(_pageControlType == PagingContainerPageControlType.Auto &&
                    this._pageBtnStyle.PageBtnType == POSPageBtnType.PreviousAndNext)))
                {
                    //转到最后页
                    _pageIndex = _pageCount - 1;
                }
                else
                {
                    return;
                }
            }
            handlePage(sender);
        }

        /// <summary>
        /// 处理翻页按钮
        /// </summary>
        /// <param name="pgControl"></param>
        private void handlePage(object pgControl)
        {
            //1.如果事件没有被处理，则继续翻页
            PagingContainerBeforePagingEventArgs beforePageEventArgs = new PagingContainerBeforePagingEventArgs(this._pageIndex);
            // Subscribers see the already advanced index. If they cancel, the index goes back to
            // _shownPageIndex, the page RefreshBody last drew, and nothing is repainted.
            this.OnBeforePage(beforePageEventArgs);
            if (beforePageEventArgs.Cancel)
            {
                this._pageIndex = this._shownPageIndex;
                return;
            }
            
            // The selection lists are emptied without repainting, because RefreshBody replaces the
            // item controls right after.
            if (this._isClearSelectionWhenPaged)
            {
                ClearSelection(false);
            }

            Control ctrl = pgControl as Control;
            // The clicked paging control keeps its pressed look across the refresh, because it is
            // cached and reused rather than recreated.
            this._lastClickExbtn = ctrl;
            ctrl.Invalidate();

            RefreshBody();
            this.OnAfterPaged(new PagingContainerPagingEventArgs(this._pageIndex));
        }

        /// <summary>
        /// 处理分页按钮
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void singleBtn_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // This button clears the selection before BeforePage is raised, so a cancelled page
            // change still loses the selection.
            if (this._isClearSelectionWhenPaged)
            {
                this.ClearSelection(false);
            }

            Control ctrl = sender as Control;
            this._lastClickExbtn = ctrl;
            if (_pageIndex < _pageCount - 1)
            {
                _pageIndex += 1;
            }
            else
            {
                // Uses the same wrap rule as the next button. When no move is possible, the
                // pressed mark is cleared and the button is repainted before returning.
                if (_pageIndex > 0 && _pageControlType != PagingContainerPageControlType.Fixed &&
                    (!(_pageControlType == PagingContainerPageControlType.Auto &&
                    this._pageBtnStyle.PageBtnType == POSPageBtnType.PreviousAndNext)))
                {
                    //跳转到首页
                    _pageIndex = 0;
                }
                else
                {
                    this._lastClickExbtn = null;
                    ctrl.Invalidate();
                    return;
                }
            }
            handlePage(sender);
        }

        /// <summary>
        /// 设置按钮的选择状态
        /// </summary>
        /// <param name="c"></param>
        private void AddOrRemoveSelection(Control c)
        {
            // Single-select without cancel always replaces the selection. Single-select with
            // cancel empties it when the same name is clicked again and otherwise replaces it.
            // Multi-select toggles the clicked control. Names are compared, so a rebuilt control
            // with the same name counts as already selected.
            if (c == null)
            {
                return;
            }

            if (!_isMultiSelect)
            {
                if (!_singelSelectCanCancel)
                {
                    _selectContrlNameList.Clear();
                    _selectContrlList.Clear();
                    _selectContrlList.Add(c);
                    _selectContrlNameList.Add(c.Name);
                }
                else
                {
                    if (_selectContrlNameList.Contains(c.Name))
                    {
                        _selectContrlNameList.Clear();
                        _selectContrlList.Clear();
                    }
                    else
                    {
                        _selectContrlNameList.Clear();
                        _selectContrlList.Clear();
                        _selectContrlList.Add(c);
                        _selectContrlNameList.Add(c.Name);
                    }
                }

            }
            else
            {
                if (_selectContrlNameList.Contains(c.Name))
                {
                    _selectContrlNameList.Remove(c.Name);
                    _selectContrlList.Remove(c);
                }
                else
                {
                    _selectContrlList.Add(c);
                    _selectContrlNameList.Add(c.Name);
                }
            }
        }

        /// <summary>
        /// 刷新当前页界面
        /// </summary>
        private void RefreshBody()
        {
            //记录当前分页的项集合
            _currentPgItemControls.Clear();

            // _currentPgItemControls is emptied before the data check. With no data the method
            // returns and leaves whatever is in Controls on screen.
            if (_dataSource == null || _recordCount <= 0)
            {
                return;
            }

            // Records the page being drawn, which handlePage restores when BeforePage is
            // cancelled.
            _shownPageIndex = this._pageIndex;
            List<Control> tempToShowList = new List<Control>();
            int pageSize = _pageSize;
            int beginIndex = 0, endIndex = 0;
            int emptyCount = 0;
            PagingBodyItemIndexSpan indexSpan = null;
            if (this._itemZoomType == PagingContainerItemZoomType.FixedSizeAndAutoNum)
            {
                // The exclusive end is EndIndex + 1, because spans store inclusive ends.
                indexSpan = _pgItemCountDic[this._pageIndex];
                beginIndex = indexSpan.BeginIndex;
                endIndex = indexSpan.EndIndex + 1;
                emptyCount = indexSpan.EmptyItemCount;
            }
            else
            {
                //1.确定页大小
                beginIndex = this._pageIndex * pageSize;
                // For example, page size 10, page 2 and 23 records give begin 20 and end 30,
                // clamped to 23, which leaves 7 empty slots.
                endIndex = beginIndex + pageSize;
                if (endIndex > _recordCount)
                {
                    endIndex = _recordCount;
                }
                emptyCount = pageSize - (endIndex - beginIndex);
            }
            //2.生产数据目标显示按钮列表
            for (int index = beginIndex; index < endIndex; index++)
            {
                Control btn = CreateDataItem(index);
                // Item clicks are wired to MouseClick; only paging and extra buttons use
                // MouseDown.
                btn.MouseClick += new MouseEventHandler(btn_MouseDown);
                btn.Paint += (sender, e) =>
                {
                    // The selected look is decided at paint time from the name list, so selection
                    // survives a rebuild only when names stay the same.
                    OnItemPaint(sender as Control, new PagingContainerItemPaintEventArgs(e.Graphics, e.ClipRectangle, btn, _selectContrlNameList.Contains(btn.Name)));
                };
                btn.Refresh();
                _currentPgItemControls.Add(btn);
            }
            tempToShowList.AddRange(_currentPgItemControls);

            // Outside FixedSizeAndAutoNum mode there is no span, so the buttons are always added.
            if (indexSpan == null || indexSpan.ShowPgBtns)
            {
                //3.创建分页按钮列表
                if (this._pgBtnsAndExBtns == null)
                {
                    InitPgBtnsAndExBtns();
                }

                //4.控制按钮的位置
                switch (this._pageBtnStyle.PageBtnAlignment)
                {
                    case PagingContainerPageButtonLocationType.BeforeBodyIetm:
                        tempToShowList.InsertRange(0, this._pgBtnsAndExBtns);
                        break;
                    case PagingContainerPageButtonLocationType.AfterBodyItem:
                        tempToShowList.AddRange(this._pgBtnsAndExBtns);
                        break;
                    // Placeholders sized like the first shown control fill the unused slots, so
                    // the buttons sit after the full page width even on a short page.
                    case PagingContainerPageButtonLocationType.AfterBodyItemAndFixed:
                        {
                            for (int index = 0; index < emptyCount; index++)
                            {
                                tempToShowList.Add(CreateEmptyItem(tempToShowList[0].Size));
                            }
                            tempToShowList.AddRange(this._pgBtnsAndExBtns);
                        }
                        break;
                }
            }
            tempToShowList.ForEach(c =>
            {
                // Resets every margin, including the first paging button's margin that was widened
                // by the previous refresh.
                c.Margin = this._itemStyle.Margin;

                //5.设置按钮的 页码 显示文本
                if (_pgBtnsAndExBtns.Contains(c))
                {
                    // Buttons display the page as current/total, for example 2/5. The same text is
                    // stored in each button's Tag.
                    string pgStr = string.Format("{0}/{1}", this._pageIndex + 1, this._pageCount);
                    if (this._pageBtnStyle.ShowPagesWhenOnlyPageBtn && c is PagingContainerSinglePageButton)
                    {
                        ((PagingContainerSinglePageButton)c).PageNumText = pgStr;
                    }
                    c.Tag = pgStr;
                }
            });

            //6.处理流式最右侧右碎片
            if (!_isMultiRow && this._pageBtnStyle.PageBtnAlignment == PagingContainerPageButtonLocationType.AfterBodyItemAndFixed && this._pgBtnsAndExBtns.Count > 0)
            {
                // On a single row with fixed buttons, the leftover width becomes the first
                // button's left margin, pushing the buttons to the right edge. For example, width
                // 600, five controls taking 3+100+3 each (530) and padding 3+3 leave 64, which is
                // used because it is larger than the current margin of 3.
                int pgBtnLeftMargin = this.Width - tempToShowList.Sum(t => t.Margin.Left + t.Width + t.Margin.Right) - this.Padding.Left - this.Padding.Right;
                Control firstPgCtrl = this._pgBtnsAndExBtns[0];
                if (pgBtnLeftMargin > firstPgCtrl.Margin.Left)
                {
                    firstPgCtrl.Margin = new Padding(pgBtnLeftMargin, firstPgCtrl.Margin.Top, firstPgCtrl.Margin.Right, firstPgCtrl.Margin.Bottom);
                }
            }

            //7.切换按钮
            this.SuspendLayout();
            // The old controls are copied before clearing, so those not reused can be disposed.
            // The cached paging buttons are re-added and survive, while item controls are new on
            // every refresh.
            Control[] oldControls = new Control[this.Controls.Count];
            this.Controls.CopyTo(oldControls, 0);
            this.Controls.Clear();
            // Wrapping follows IsMultiRow, so a single-row page never wraps into a second line.
            this.WrapContents = this._isMultiRow;
            this.Controls.AddRange(tempToShowList.ToArray());
            // Layout is suspended during the swap and resumed afterwards, so the panel lays out
            // the new set once.
            this.ResumeLayout(true);
            foreach (Control oldControl in oldControls)
            {
                if (!tempToShowList.Contains(oldControl))
                {
                    oldControl.Dispose();
                }
            }
        }

        /// <summary>
        /// 设置内容项的选中状态并创建事件参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="mouseLocal"></param>
        private PagingContainerItemEventArgs CreateItemEventArgsAndSetSelected(object sender, Point mouseLocal)
        {
            // The selection toggles even for a disabled control. Only an enabled control raises
            // ItemSelected and syncs DownState.
            Control control = sender as Control;
            AddOrRemoveSelection(control);

            PagingContainerItemEventArgs args = new PagingContainerItemEventArgs(control);
            args.Local = mouseLocal;
            if (control.Enabled)
            {
                OnItemSelected(args);

                // DownState is synced only on controls of the same kind as the clicked one, so
                // each shown button's pressed state matches the name list.
                if (control is ExImageButton)
                {
                    foreach (Control ctrl in this.Controls)
                    {
                        ExImageButton temp = (ctrl as ExImageButton);
                        if (temp != null)
                        {
                            temp.DownState = this._selectContrlNameList.Contains(ctrl.Name);
                        }
                    }
                }
                else if (control is ExButton)
                {
                    foreach (Control ctrl in this.Controls)
                    {
                        ExButton temp = (ctrl as ExButton);
                        if (temp != null)
                        {
                            temp.DownState = this._selectContrlNameList.Contains(ctrl.Name);
                        }
                    }
                }
            }
            // The args are always returned and never null, so the caller's null check always
            // passes.
            return args;
        }

        /// <summary>
        /// 控制按钮的单机处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_MouseDown(object sender, MouseEventArgs e)
        {
            // Any click on an item ends the pressed look of the last clicked paging or extra
            // button.
            _lastClickExbtn = null;
            //1.记录点击时间
            int thisClick = Environment.TickCount;

            //2.判断是否是左键
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            //3.处理选择项
            PagingContainerItemEventArgs args = CreateItemEventArgsAndSetSelected(sender, e.Location);

            if (args != null)
            {
                // 4.判断单击还是双击
                if ((_lastClickCtrl == sender) && (thisClick - previousClick) <= SystemInformation.DoubleClickTime)
                {
                    OnItemDoubleClick(args);
                }
                else
                {
                    OnItemClick(args);
                }
            }

            //5.记录点击时间和控件
            _lastClickCtrl = sender as Control;
            // Right clicks return before this point, so they do not reset the double-click timing.
            previousClick = thisClick;
        }

        /// <summary>
        /// 创建内容项按钮
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private Control CreateDataItem(int index)
        {
            // Only valid record indices are accepted, and a null record throws, because each item
            // needs real data for its Tag and its text.
            if (index < 0 || index >= this._recordCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            object data = this._dataSource[index];
            if (data == null)
            {
                throw new ArgumentNullException("DataSource");
            }

            // The first created record sets the type used for reflection lookups. It must be set
            // before GetItemText, because GetItemTextFunc needs it to find ItemTextProperty.
            if (this._itemSourceDataType == null)
            {
                this._itemSourceDataType = data.GetType();
            }

            string itemText = GetItemText(data);
            return this.CreateDataItem(itemText, data, index);
        }

        /// <summary>
        /// 创建空项
        /// </summary>
        /// <returns></returns>
        private Control CreateEmptyItem(Size btnSize)
        {
            // The placeholder comes from the current creator and is sized by the caller to match a
            // real item.
            Control temp = this.ItemCreator.CreateEmptyItemControl();
            temp.Size = btnSize;
            return temp;
        }

        private Control CreateDataItem(string itemText, object data, int dataIndex)
        {
            // The creator builds the control from the text, the computed _itemSize and _itemStyle.
            // Name and Tag are then set here, so every creator's controls take part in selection
            // the same way.
            Control target = this.ItemCreator.CreateDataItemControl(itemText, this._itemSize, this._itemStyle);
            if (_itemFont != null)
            {
                target.Font = _itemFont;
            }

            //创建名称标识
            target.Name = GetItemName(data);
            target.Tag = data;

            return target;
        }

        private Control CreateSinglePageButton()
        {
            // The single page button is built directly rather than through the creator. It takes
            // the item size and colours from _itemStyle but not ItemFont, and it cannot be
            // selected.
            PagingContainerSinglePageButton target = new PagingContainerSinglePageButton
            {
                AutoDownState = false,
                EnabledDownState = true,
                Size = this._itemSize
            };
            //创建名称标识
            target.Name = this._itemNameFlag + Guid.NewGuid().ToString();
            // The Name carries the same prefix as item names, followed by a fresh GUID, so it
            // never equals a data item's name.
            target.Text = this._pageBtnStyle.PageBtnText;
            target.Tag = null;
            target.SetBitmap(this._itemStyle.BackgroundImg, this._itemStyle.HoverBackgroundImage, this._itemStyle.ClickBackgroundImage,
                                       this._itemStyle.DownStateImage, this._itemStyle.DisabledBackgroundImage);

            target.Visible = true;
            target.Font = ControlStyle.CreateDefaultFont(11);
            target.ForeColor = this._itemStyle.ItemForeColor;
            target.ClickForeColor = this._itemStyle.ClickForeColor;
            target.ClickBackgroundColor = this._itemStyle.ClickBackColor;
            target.BackColor = this._itemStyle.BackgroundColor;
            target.EnabledSelectable = false;
            return target;
        }


        /// <summary>
        /// 获取一项名称,通过设置的 Item_Name属性源获取
        /// 如果数据为空，则直接采用guid
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string GetItemName(object data)
        {
            // Controls without data, which means paging and extra buttons, get a new GUID on every
            // call.
            if (data == null)
            {
                return _itemNameFlag + Guid.NewGuid().ToString();
            }

            var getNameFunc = GetItemNameFunc();
            // The prefix keeps names unique to this instance. The string indexer and the by-name
            // methods add the same prefix before looking up a name.
            return _itemNameFlag + getNameFunc(data);
        }

        /// <summary>
        /// 获取用于显示的文本属性
        /// 优先级:ItemGetTextFunc>ItemTextField>ItemTextProperty
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string GetItemText(object data)
        {
            // Null data gives empty text.
            if (data == null)
            {
                return string.Empty;
            }

            return GetItemTextFunc()(data);
        }

        /// <summary>
        /// 获取用于设置ItemName属性
        /// 优先级:ItemGetTextFunc>ItemTextField>ItemTextProperty
        /// </summary>
        /// <returns></returns>
        private Func<object, string> GetItemNameFunc()
        {
            //1.构建 项名称属性 的获取方式
            if (_getItemNameFunc != null)
            {
                // The choice is made once and cached until InitControls or a text or name setter
                // clears it. The order is the ItemName delegate, then reflection on
                // ItemNameProperty, then a new GUID for each item.
                return _getItemNameFunc;
            }

            //2.将委托赋值到_getItemNameFunc
            if (ItemName != null)
            {
                _getItemNameFunc = ItemName;
                return _getItemNameFunc;
            }

            //3.构建通过 ItemNameProperty的 项名称属性获取方式
            if ((!string.IsNullOrWhiteSpace(ItemNameProperty)) && _itemSourceDataType != null)
            {
                PropertyInfo p = _itemSourceDataType.GetProperty(ItemNameProperty);
                if (p == null)
                {
                    // A property name that does not exist gives every item the same prefix-only
                    // name, so selecting one item makes all of them draw as selected.
                    _getItemNameFunc = t => string.Empty;
                }
                else
                {
                    _getItemNameFunc = t => GetItemTextByProperty(t, p);
                }
                return _getItemNameFunc;
            }

            //4.不设置，则采用guid
            _getItemNameFunc = t => t != null ? Guid.NewGuid().ToString() : string.Empty;
            return _getItemNameFunc;
        }

        /// <summary>
        /// 获取用于显示的文本属性
        /// 优先级:ItemGetTextFunc>ItemTextField>ItemTextProperty
        /// </summary>
        /// <returns></returns>
        private Func<object, string> GetItemTextFunc()
        {
            //1.构建 项文本属性 的获取方式
            if (_getItemTextFunc != null)
            {
                // Same order as for names: the ItemText delegate, then reflection on
                // ItemTextProperty, then ToString. The choice is cached the same way.
                return _getItemTextFunc;
            }

            //2.将委托赋值到_getItemTextFunc
            if (ItemText != null)
            {
                _getItemTextFunc = ItemText;
                return _getItemTextFunc;
            }

            //3.构建通过 ItemTextProperty的 项文本属性获取方式
            if ((!string.IsNullOrWhiteSpace(ItemTextProperty)) && _itemSourceDataType != null)
            {
                PropertyInfo p = _itemSourceDataType.GetProperty(ItemTextProperty);
                if (p == null)
                {
                    // A property name that does not exist gives every item empty text instead of
                    // throwing.
                    _getItemTextFunc = t => string.Empty;
                }
                else
                {
                    _getItemTextFunc = t => GetItemTextByProperty(t, p);
                }
                return _getItemTextFunc;
            }

            //4.不设置，则采用默认的ToString()方式
            _getItemTextFunc = t => t == null ? string.Empty : t.ToString();
            return _getItemTextFunc;
        }

        /// <summary>
        /// 通过反射的方式的属性获取文本. 本项目不使用反射，因此不推荐使用该方法
        /// </summary>
        /// <param name="data"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        private string GetItemTextByProperty(object data, PropertyInfo p)
        {
            if (data == null || p == null)
            {
                return string.Empty;
            }
            // A null property value becomes an empty string through Convert.ToString.
            return Convert.ToString(p.GetValue(data, null));
        }

        /// <summary>
        /// 仅测试使用，用于在设计时测试使用
        /// </summary>
        private List<string> GetTestData()
        {
            // Produces 100 sample strings plus the end marker, so designer previews have enough
            // data to show paging.
            List<string> temp = new List<string>();
            for (int index = 1; index < 101; index++)
            {
                temp.Add("Test-" + index.ToString());
            }
            temp.Add(_testSourceEndFlag);
            return temp;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Every resize recomputes the layout for the new size and rebuilds the page, which
            // also resets the page to 0. The base call comes last, so SizeChanged subscribers see
            // the new layout.
            InitControls();
            RefreshBody();
            base.OnSizeChanged(e);
        }

    }
}
