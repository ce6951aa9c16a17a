/*
 * Shows a horizontal strip of clickable tab labels built from a list of string key/text pairs,
 * highlights one as selected and reports clicks through ItemClick. Setting DataSource or a styled
 * TabType rebuilds the labels through InitControls, which creates one Label per pair with the key
 * in Tag and the text as its caption. Colors and font live in one SelectedControlStyle that the
 * Tab* and Selected* properties read and write, and that a matching skin can overwrite. Selection
 * by click, SeletedIndex or SetSelectedByKey all goes through tabBtn_Click, which recolors every
 * label and records the index. Borders are drawn in Paint handlers with widths that InitControls
 * resets on each rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using DALLALIN.RMS.Skins;
using DALLALIN.RMS.Skins.ControlStyles;

namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 界面左侧的选项按钮
    /// </summary>
    public partial class TabButton : DALLALIN.RMS.WinControls.Base.RMSCtrl
    {
        /// <summary>
        /// Position of the highlighted label in pnlBody.Controls; written by SeletedIndex and by
        /// tabBtn_Click, and never checked against the tab count.
        /// </summary>
        private int _seletedIndex;
        /// <summary>
        /// Expected to hold KeyValuePair&lt;string, string&gt; items; any IList is accepted, but
        /// the foreach cast in InitControls throws for other element types.
        /// </summary>
        private IList _dataSource;
        private int _recordCount;
        /// <summary>
        /// Only the width is used for every label; InitControls overwrites the height from the
        /// panel height.
        /// </summary>
        private Size _tabButtonSize = new Size(100, 20);
        private string _itemTextProperty = string.Empty;

        /// <summary>
        /// Per-tab border widths used by tabBtn_Paint; InitControls sets all four to zero on each
        /// rebuild.
        /// </summary>
        private int _tabLeftBorderWidth = 0;
        private int _tabTopBorderWidth = 0;
        private int _tabRightBorderWidth = 0;
        private int _tabBottomBorderWidth = 0;
        /// <summary>
        /// Panel border widths used by pnlBody_Paint; only the bottom one can become nonzero, 2 for
        /// RptButtonTab.
        /// </summary>
        private int _leftBorderWidth = 0;
        private int _topBorderWidth = 0;
        private int _rightBorderWidth = 0;
        private int _bottomBorderWidth = 0;
        /// <summary>
        /// Backing store for all Tab*, Selected* and Font properties, so it must exist before any
        /// of them is read; the constructor creates it.
        /// </summary>
        private SelectedControlStyle _itemStyle ;

        private DALLALIN.RMS.Skins.ControlStyles.TabStyle _skinStyle;
        private TabStyle.TabControlType _tabType;

        /// <summary>
        /// 选项默认前景色
        /// </summary>
        [Browsable(true)]
        [Description("选项默认前景色")]
        public Color TabForeColor
        {
            get { return _itemStyle.ForeColor; }
            set { _itemStyle.ForeColor = value; }
        }

        /// <summary>
        /// 选项默认背景色
        /// </summary>
        [Browsable(true)]
        [Description("选项默认背景色")]
        public Color TabBackColor
        {
            get { return _itemStyle.BackColor; }
            set { _itemStyle.BackColor = value; }
        }

        /// <summary>
        /// 选项卡边框颜色
        /// </summary>
        [Browsable(true)]
        [Description("选项卡边框颜色")]
        public Color TabBorderColor
        {
            get { return _itemStyle.BorderColor; }
            set { _itemStyle.BorderColor = value; }
        }

        /// <summary>
        /// 选中项前景色
        /// </summary>
        [Browsable(true)]
        [Description("选中项前景色")]
        public Color SelectedTabForeColor
        {
            get { return _itemStyle.SelectedForeColor; }
            set { _itemStyle.SelectedForeColor = value; }
        }

        /// <summary>
        ///  选中项背景色
        /// </summary>
        [Browsable(true)]
        [Description("选中项背景色")]
        public Color  SeletedTabBackColor
        {
            get { return _itemStyle.SelectedBackColor; }
            set { _itemStyle.SelectedBackColor = value; }
        }

        /// <summary>
        /// 字体
        /// </summary>
        [Browsable(true)]
        [Description("字体")]
        public Font Font
        {
            // Because this property hides the inherited Font, every use of Font inside this class
            // reads the item style font, which CreateTabItem gives to each label.
            get { return _itemStyle.Font; }
            set { _itemStyle.Font = value; }
        }


        /// <summary>
        /// 获取或设置选项卡类型
        /// </summary>
        [Description("获取或设置选项卡类型")]
        public TabStyle.TabControlType TabType
        {
            get { return _tabType; }
            set
            {
                _tabType = value;
                // FirstOrDefault gives null when the current application style has no entry of
                // this type; ApplyStyle then does nothing, but the new type is still kept and
                // shapes the next rebuild.
                _skinStyle = ApplicationStyle.Current.TabStyles.FirstOrDefault(t => t.TabType == _tabType);
                ApplyStyle();
            }
        }

        /// <summary>
        /// Copies the skin's colors and font into the item style, and only when the type is not
        /// None and a skin was found. The control background and the unselected tab background both
        /// come from the skin's BackColor, while the selected colors come from its ItemStyle.
        /// </summary>
        private void ApplyStyle()
        {
            if (_tabType != TabStyle.TabControlType.None && _skinStyle != null)
            {
                BackColor = _skinStyle.BackColor;
                TabForeColor = _skinStyle.ForeColor;
                TabBackColor = _skinStyle.BackColor;
                TabBorderColor = _skinStyle.BorderColor;

                SeletedTabBackColor = _skinStyle.ItemStyle.SelectedBackColor;
                SelectedTabForeColor = _skinStyle.ItemStyle.SelectedForeColor;
                Font = _skinStyle.Font;

                // A rebuild is needed because existing labels keep the colors and font they were
                // created with.
                RefreshBody();
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
        }



        /// <summary>
        /// 选项卡按钮大小
        /// </summary>
        public Size TabButtonSize
        {
            get
            {
                return _tabButtonSize;
            }
            set
            {
                _tabButtonSize = value;
            }
        }

        /// <summary>
        /// 数据源
        /// </summary>
        [Browsable(false)]
        public object DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                if (value != null && value is IList)
                {
                    _dataSource = value as IList;
                    _recordCount = _dataSource.Count;

                    //如果数据集里边没有数据，则清空区域
                    if (_recordCount == 0)
                    {
                        // An empty list is kept as the source, and InitControls is skipped because
                        // it only fills the panel when items exist.
                        pnlBody.Controls.Clear();
                        return;
                    }

                    InitControls();
                }
                else
                {
                    // Null and any value that is not an IList are handled alike: no source and no
                    // tabs.
                    _dataSource = null;
                    pnlBody.Controls.Clear();
                    return;
                }
            }
        }

        /// <summary>
        /// 选中的索引位置
        /// </summary>
        public int SeletedIndex
        {
            get
            {
                return _seletedIndex;
            }
            set
            {
                // Stored first, so the value stands even when there are no tabs. With tabs, an
                // index outside 0..Count-1 throws from the indexers below. The TabEventArgs passed
                // here is ignored, because tabBtn_Click builds its own from the label's Tag.
                _seletedIndex = value;

                if (_dataSource != null && _dataSource.Count > 0)
                {
                    tabBtn_Click(pnlBody.Controls[_seletedIndex], new TabEventArgs(_dataSource[_seletedIndex].ToString()));
                }
            }
        }

        public void SetSelectedByKey(object key)
        {
            foreach (Control c in pnlBody.Controls)
            {
                if (object.Equals(c.Tag, key))
                {
                    // The key is matched against Tag by object.Equals, so a string key never
                    // matches a non-string Tag with the same text. The first match wins; with no
                    // match nothing is highlighted and no event is raised. Selecting here also
                    // updates _seletedIndex.
                    tabBtn_Click(c, new TabEventArgs(null));
                    break;
                }
            }
        }

        /// <summary>
        /// 返回当前选中的项目，返回值为tag
        /// </summary>
        public object SelectedTag
        {
            get
            {
                // Reads the tab at the stored index, which clicks also update; throws when the
                // panel has no tabs or the index is out of range.
                return pnlBody.Controls[_seletedIndex].Tag;
            }
        }

        /// <summary>
        /// 选项卡按钮的Click事件
        /// </summary>
        public event EventHandler<TabEventArgs> ItemClick;

        /// <summary>
        /// 引发选项按钮点击时间
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnItemClick(TabEventArgs e)
        {
            if (ItemClick != null)
            {
                ItemClick(this, e);
            }
        }

        /// <summary>
        /// 初始化选项卡类
        /// </summary>
        public TabButton()
           : base()
        {
            InitializeComponent();

            SetStyle(ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer, true);
            // DoubleBuffered is protected on Control, so it is set on the child panel through
            // reflection to cut flicker when the panel repaints.
            typeof(FlowLayoutPanel).GetProperty("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pnlBody, true, null);

            // Must come before the design-mode DataSource assignment, because InitControls reads
            // TabBackColor and the other style properties through _itemStyle.
            _itemStyle = new SelectedControlStyle();

            if (IsDesignMode())
            {
                // The designer preview gets two tabs, keys "1" and "2" with captions "tab1" and
                // "tab2".
                DataSource = GetTestData();
            }

            pnlBody.Paint += pnlBody_Paint;
            // At run time DataSource is still null here, so this only sets the panel's padding,
            // color and docking.
            InitControls();
        }

        private void InitControls()
        {
            _tabLeftBorderWidth = 0;
            _tabTopBorderWidth = 0;
            _tabRightBorderWidth = 0;
            _tabBottomBorderWidth = 0;

            _leftBorderWidth = 0;
            _topBorderWidth = 0;
            _rightBorderWidth = 0;

            // RptButtonTab tabs draw no label border. Instead they get a 2 pixel bottom line drawn
            // by pnlBody_Paint.
            if (_tabType == TabStyle.TabControlType.RptButtonTab)
            {
                _bottomBorderWidth = 2;
            }
            else
            {
                _bottomBorderWidth = 0;
            }

            // Tabs fill the panel height minus the bottom border strip, e.g. a 30 pixel panel with
            // RptButtonTab gives 28 pixel tabs so the 2 pixel line stays visible.
            _tabButtonSize.Height = pnlBody.Height - _bottomBorderWidth;

            pnlBody.Padding = new Padding(0, 0, 0, 0);
            // The panel background uses the unselected tab color, so the area after the last tab
            // matches the tabs.
            pnlBody.BackColor = TabBackColor;
            pnlBody.Dock = DockStyle.Fill;

            //添加选项卡
            if (_dataSource != null && _dataSource.Count > 0)
            {
                // Tabs is replaced on each rebuild, not appended to. Labels go into the panel in
                // list order, so a label's index in pnlBody.Controls equals its item's index in
                // the data source, which SeletedIndex relies on.
                Tabs = new List<Control>();
                foreach (KeyValuePair<string, string> item in _dataSource)
                {
                    Control ctl = CreateTabItem(item.Key, item.Value);
                    Tabs.Add(ctl);
                }
                // Old labels are removed only after the new set is built, so a failing cast leaves
                // the previous tabs in place.
                pnlBody.Controls.Clear();
                pnlBody.Controls.AddRange(Tabs.ToArray());
            }
        }

        public List<Control> Tabs { get; private set; }
        /// <summary>
        /// Builds one tab label from the current style values. Later style changes reach it only
        /// through recoloring in tabBtn_Click or through a rebuild. With the default width of 100
        /// and a 30 pixel panel it is 100×30, or 100×28 with RptButtonTab.
        /// </summary>
        private Control CreateTabItem(object key, object value)
        {
            Label ctl = new Label();
            ctl.Font = Font;
            ctl.BackColor = TabBackColor;
            ctl.ForeColor = TabForeColor;
            ctl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            ctl.Text = value.ToString();
            ctl.Click += tabBtn_Click;
            ctl.Paint += tabBtn_Paint;
            ctl.Tag = key;
            ctl.Margin = new Padding(0);
            ctl.Padding = new Padding(0);
            ctl.TextAlign = ContentAlignment.MiddleCenter;
            ctl.Size = new Size(_tabButtonSize.Width, pnlBody.Height - _bottomBorderWidth);
            ctl.Visible = true;
            // All other tab types get the standard single-line label border.
            if (_tabType != TabStyle.TabControlType.RptButtonTab)
            {
                ctl.BorderStyle = BorderStyle.FixedSingle;
            }
            return ctl;
        }

        /// <summary>
        /// 选项按钮点击时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabBtn_Click(object sender, EventArgs e)
        {
            // A sender that is not a Label leaves sctl null, so no label is highlighted and the
            // Tag read at the end throws.
            Label sctl = sender as Label;
            foreach (Control c in pnlBody.Controls)
            {
                if (c is Label)
                {
                    if (c.Equals(sctl))
                    {
                        sctl.BackColor = SeletedTabBackColor;
                        sctl.ForeColor = SelectedTabForeColor;
                        // The index is taken from the panel, so it matches what SelectedTag and
                        // SeletedIndex use.
                        _seletedIndex = pnlBody.Controls.IndexOf(sctl);
                    }
                    else
                    {
                        ((Label)c).ForeColor = TabForeColor;
                        ((Label)c).BackColor = TabBackColor;
                    }
                    // Invalidate makes each label repaint, so its new colors show and tabBtn_Paint
                    // runs again.
                    c.Invalidate();
                }
            }

            // The event always carries the Tag converted to a string, whatever arguments reached
            // this handler; a null Tag throws here.
            OnItemClick(new TabEventArgs(sctl.Tag.ToString()));
        }

        #region 绘制边框

        /// <summary>
        /// 绘制选项按钮边框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tabBtn_Paint(object sender, PaintEventArgs e)
        {
            // Draws around the clip rectangle in TabBorderColor, with the four _tab* widths for
            // the sides.
            ControlPaint.DrawBorder(e.Graphics,
              e.ClipRectangle,
              TabBorderColor,
              _tabLeftBorderWidth,
              ButtonBorderStyle.Solid,
              TabBorderColor,
              _tabTopBorderWidth,
              ButtonBorderStyle.Solid,
              TabBorderColor,
              _tabRightBorderWidth,
              ButtonBorderStyle.Solid,
              TabBorderColor,
              _tabBottomBorderWidth,
              ButtonBorderStyle.Solid);
        }

        private void pnlBody_Paint(object sender, PaintEventArgs e)
        {
            // With RptButtonTab only the bottom width is 2, giving a 2 pixel TabBorderColor line
            // along the bottom of the painted region; other types use zero on every side.
            ControlPaint.DrawBorder(e.Graphics,
                e.ClipRectangle,
                TabBorderColor,
                _leftBorderWidth,
                ButtonBorderStyle.Solid,
                TabBorderColor,
                _topBorderWidth,
                ButtonBorderStyle.Solid,
                TabBorderColor,
                _rightBorderWidth,
                ButtonBorderStyle.Solid,
                TabBorderColor,
                _bottomBorderWidth,
                ButtonBorderStyle.Solid);
        }

        #endregion

        /// <summary>
        /// 创建圆角矩形路径
        /// </summary>
        protected GraphicsPath CreateRoundedRectanglePath(Rectangle rect, params int[] cornerRadius)
        {
            // The number of radii given picks the corner mapping below. Negatives are clamped to
            // zero in the passed array itself.
            int cStyleCount = cornerRadius.Length;

            for (int i = 0; i < cornerRadius.Length; i++)
            {
                if (cornerRadius[i] <= 0)
                {
                    cornerRadius[i] = 0;
                }
            }

            // The corners stay 1 when no values or more than four are given. The bottom-right
            // corner also stays 1 when three values are given.
            int lefttopcr = 1, righttopcr = 1, righbottomcr = 1, leftbottomcr = 1;
            if (1 == cStyleCount)
            {
                int nValue = cornerRadius[0];
                leftbottomcr = nValue;
                righbottomcr = nValue;
                righttopcr = nValue;
                lefttopcr = nValue;
            }
            else if (2 == cStyleCount)
            {
                // With two values, the first is used for both top corners and the second for both
                // bottom corners.
                lefttopcr = righttopcr = cornerRadius[0];
                righbottomcr = leftbottomcr = cornerRadius[1];
            }
            else if (3 == cStyleCount)
            {
                lefttopcr = cornerRadius[0];
                righttopcr = cornerRadius[1];
                leftbottomcr = cornerRadius[2];
            }
            else if (4 == cStyleCount)
            {
                lefttopcr = cornerRadius[0];
                righttopcr = cornerRadius[1];
                leftbottomcr = cornerRadius[2];
                righbottomcr = cornerRadius[3];
            }

            // Each radius is used as the width and height of the arc's bounding square, so it acts
            // as a diameter. For example, rect (0,0,100,30) with 6 puts the top-right arc in
            // (94,0,6,6) starting at 270 degrees. Consecutive arcs are joined by straight lines,
            // and CloseFigure adds the left edge back to the start.
            GraphicsPath roundedRect = new GraphicsPath();

            roundedRect.AddArc(rect.X, rect.Y, lefttopcr, lefttopcr, 180, 90);
            roundedRect.AddArc(rect.X + rect.Width - righttopcr, rect.Y, righttopcr, righttopcr, 270, 90);
            roundedRect.AddArc(rect.X + rect.Width - righbottomcr, rect.Y + rect.Height - righbottomcr, righbottomcr, righbottomcr, 0, 90);
            roundedRect.AddArc(rect.X, rect.Y + rect.Height - leftbottomcr, leftbottomcr, leftbottomcr, 90, 90);
            roundedRect.CloseFigure();

            return roundedRect;
        }

        private void TabButton_SizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 测试数据
        /// </summary>
        /// <returns></returns>
        private static List<KeyValuePair<string, string>> GetTestData()
        {
            List<KeyValuePair<string, string>> lst = new List<KeyValuePair<string, string>>();
            // The loop runs for i = 1 and i = 2 only.
            for (int i = 1; i < 3; i++)
            {
                lst.Add(new KeyValuePair<string, string>(i.ToString(), string.Format("tab{0}", i)));
            }

            return lst;
        }

        /// <summary>
        /// 刷新选项卡界面
        /// </summary>
        private void RefreshBody()
        {
            // Clearing first empties the panel even when the source is null or empty, a case where
            // InitControls adds and clears nothing.
            pnlBody.Controls.Clear();
            InitControls();
        }
    }

    /// <summary>
    /// 选项卡参数
    /// </summary>
    public class TabEventArgs : EventArgs
    {
        /// <summary>
        /// 选项名称
        /// </summary>
        public object TabName
        {
            // tabBtn_Click sets this to the clicked tab's Tag as a string.
            get;
            set;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TabEventArgs() : base()
        { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tabName"></param>
        public TabEventArgs(object tabName) : base()
        {
            TabName = tabName;
        }
    }
}
