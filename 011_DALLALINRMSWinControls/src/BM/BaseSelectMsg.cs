/*
 * A generic selection dialog: a tree on the left picks a category, a search box filters, and a
 * grid lists rows of T that the user ticks and returns. Subclasses fill the tree during
 * construction, define the grid columns, and supply rows through FindDataSource and
 * FindConditionData, which can read TreeSelected and Key as set here. On Load the grid is
 * configured and filled with all data. After that, tree clicks and search-text edits rerun the
 * conditional query. OK gathers ListSelected and closes with DialogResult.OK, while Apply passes
 * the selection to ApplyAction and clears the ticks so the dialog stays open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.Common;

namespace DALLALIN.RMS.WinControls.BM {
    /// <summary>
    /// 选择对话框基类
    /// </summary>
    /// <typeparam name="T">选择的实体类型</typeparam>
    public abstract class BaseSelectMsg<T> : EditBMGridBaseMsg where T : class,new() {
        #region 字段 属性      

        /// <summary>
        /// 右部标题
        /// </summary>
        public string Title {
            // Only InitUI reads this, during Load, so a value set after the dialog has loaded
            // leaves the caption unchanged.
            get { return _title;  }
            set { _title = value; }
        }
        /// <summary>
        /// 是否显示应用按钮
        /// </summary>
        public bool IsShowApply {
            get { return _isShowApply; }
            // Takes effect at once because btnApply already exists once the constructor has run
            // InitializeComponent.
            set {
                _isShowApply = value;
                btnApply.Visible = _isShowApply;
                this.Refresh();
            }        
        }
        /// <summary>
        /// 默认搜索值
        /// </summary>
        public string DefaultSearchText {
            // The same string serves as the grey placeholder, as the value the Leave handler
            // restores, and as the text Search treats as an empty key.
            get { return _defaultSearchText; }
            set { _defaultSearchText = value; }
        }        

        /// <summary>
        /// 是否显示选择
        /// </summary>
        public bool IsShowCheckBox {
            // Read by InitGird at Load and by SetListSelected and Apply later, so it must be set
            // before the dialog loads to change the grid layout.
            get { return _isShowCheckBox; }
            set { _isShowCheckBox = value; }
        }

        /// <summary>
        /// 是否显示行号
        /// </summary>
        public bool IsShowRowNum {
            // Copied to the grid only in InitGird at Load.
            get { return _isShowRowNum; }
            set { _isShowRowNum = value; }
        }

        /// <summary>
        /// 左部选择框的值
        /// </summary>
        public object TreeSelected { get; private set; }
        /// <summary>
        /// 查询关键字
        /// </summary>
        public string Key { get; private set; }
        /// <summary>
        /// 数据源
        /// </summary>
        public List<T> DataSource { get; private set; }

        /// <summary>
        /// 选择的结果数据
        /// </summary>
        public List<T> ListSelected {
            // Created lazily so callers never get null; each call to SetListSelected replaces the
            // list with a new instance.
            get {
                if (_listSelected == null) {
                    _listSelected = new List<T>();
                }
                return _listSelected;
            }
            set {
                _listSelected = value;
            }
        }

        /// <summary>
        /// Called by Apply with the current selection; when it is null, Apply only gathers the
        /// selection and does nothing else.
        /// </summary>
        public Action<List<T>> ApplyAction;

        #endregion

        #region [字段]
        //右部标题        
        private string _title = "查询条件：";
        //显示应用按钮
        private bool _isShowApply = true;
        //默认搜索值
        private string _defaultSearchText = "编号，名称，助记码";
        //选择列
        private bool _isShowCheckBox = true;
        private List<T> _listSelected;

        /// <summary>
        /// 是否显示行号
        /// </summary>
        private bool _isShowRowNum;

        #endregion

        #region 控件
        private IContainer components;
        private BMButton btnApply;
        private ExTreeView treeView;
        private BMLabel lSearch;
        private BMTextBox txtSearch;
        private BMButton btnSelectAll;
        private BMButton btnReverseSelect;
        private BMGrid grid;
        #endregion

        #region  构造
        public BaseSelectMsg() {
            //
            //必须有此行
            InitializeComponent();
            // Created before InitTreeView runs, so an override may already refer to the list.
            DataSource = new List<T>();
            //查询框变成灰色
            txtSearch.ForeColor = TryConvertUtil.ToColor("#CCCCCC");

            //初始化左边树状图
            InitTreeView(treeView);
            //确保左边treeView不为空
            if (treeView.Nodes.Count == 0) {
                // An empty tree aborts construction because TreeSelected needs a node's Tag.
                throw new MessageException("树节点不能为空！");
            }
            //如果左边树有选中节点
            if (treeView.SelectedNode != null) {
                // Starting with the selected node, or else the first root, gives FindConditionData
                // a category before any click happens.
                TreeSelected = treeView.SelectedNode.Tag;
            } 
            //如果没有选中节点
            else {
                TreeSelected = treeView.Nodes[0].Tag;
            }

            //输入控件获取焦点时清除默认文字
            txtSearch.Enter += (obj, e) => {
                if (_defaultSearchText.Equals(txtSearch.Text.Trim())) {
                    txtSearch.Text = string.Empty;
                    txtSearch.ForeColor = System.Drawing.SystemColors.WindowText;
                }

            };
            // Putting the placeholder back fires TextChanged, which greys it and does not search.
            txtSearch.Leave += (obj, e) => {
                if (string.IsNullOrWhiteSpace(txtSearch.Text.Trim())) {
                    txtSearch.Text = _defaultSearchText;
                }
            };

            //文字变化时查询
            txtSearch.TextChanged += (obj, e) => {
                //如果默认文字等于grid搜索文本=》文字变灰色
                if (_defaultSearchText.Equals(txtSearch.Text.Trim())) {
                    // At Load, InitUI writes the placeholder into the box, so this branch runs
                    // then and no search is triggered.
                    txtSearch.ForeColor = TryConvertUtil.ToColor("#CCCCCC");
                } 
                //否则 => 重新搜索 且 选中搜索框
                else {
                    // Every edit reruns the query and then returns focus to the box after the grid
                    // is rebound.
                    Search();
                    txtSearch.Focus();
                }
            };

            //框加载后初始化，然后显示
            this.Load += (obj, e) => {
                // InitUI must come first because InitGird defines the columns that SearchAll's
                // rows are bound against.
                InitUI();
                SearchAll();
            };

            //画树图的时候
            treeView.DrawMode = TreeViewDrawMode.OwnerDrawText;
            treeView.DrawNode += new DrawTreeNodeEventHandler(treeView_DrawNode);
            //鼠标点击左边树图的时候
            treeView.NodeMouseClick += (obj, e) => {
                // TreeSelected is updated before Search so FindConditionData sees the clicked
                // node; only mouse clicks reach this path.
                TreeSelected = e.Node.Tag;
                Search();
            };

        }
        #endregion

        #region 数据处理
        /// <summary>
        /// 负责初始化TreeView
        /// </summary>
        /// <param name="treeView">被初始化控件</param>
        protected abstract void InitTreeView(ExTreeView treeView);

        /// <summary>
        /// 负责初始化表格，不需要处理表格状态栏[继承的类负责Grid的列定义]
        /// </summary>
        /// <param name="grid">被初始化控件</param>
        protected abstract void InitGridColumns(BMGrid grid);

        /// <summary>
        /// 提供搜索的所有数据
        /// </summary>
        /// <returns>所有数据</returns>
        protected abstract List<T> FindDataSource();

        /// <summary>
        /// 根据条件获得符合条件的查询
        /// </summary>
        /// <returns>条件查询数据</returns>
        protected abstract List<T> FindConditionData();
        #endregion

        #region 界面处理
        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitUI() {
            //标题
            this.Text = Title;
            //查询框
            txtSearch.Text = DefaultSearchText;
            //表格信息列
            InitGird();
        }

        private void treeView_DrawNode(object sender, DrawTreeNodeEventArgs e) {
            //默认画节点
            e.DrawDefault = true;
        }

        /// <summary>
        /// 初始化表格【继承的类负责Grid的列定义】
        /// </summary>
        private void InitGird() {
            // Designer values such as PageSize 20, IsReadOnly true and IsAllowSort false are
            // overwritten here at Load.
            grid.ColumnDic.Clear();
            //pageSize
            grid.PageSize = int.MaxValue;
            //是否显示行号
            grid.IsShowRowNum = this._isShowRowNum;
            //是否允许排序
            grid.IsAllowSort = true;
            grid.IsReadOnly = false;

            //是否显示勾选
            if (_isShowCheckBox) {
                // Select all, reverse, SetListSelected and SetSelectDishUnSelect all look this
                // column up by the name IsSelected and read the cell text "1" as ticked.
                BMGridCheckBoxColumn selectColumn = new BMGridCheckBoxColumn {
                    Name = "IsSelected", //不可修改哦
                    HeaderText = "选择",
                    Width = 50,
                    IsReadOnly = false
                };

                grid.AddColumn(selectColumn);
            }
            //如果不显示，就不显示全选等框了
            else {
                // The grid moves into the buttons' place and grows by the button height plus
                // margins; for example, from the designer values it moves from (155,130) to
                // (151,101), and its height grows from 317 to 343 plus the button's bottom margin,
                // since the grid margin is 0.
                btnSelectAll.Visible = btnReverseSelect.Visible = false;
                grid.Location = btnSelectAll.Location;
                grid.Size = new Size(grid.Size.Width, grid.Size.Height + btnSelectAll.Size.Height + grid.Margin.Top + btnSelectAll.Margin.Bottom);

            }
            //继承类负责定义column
            InitGridColumns(grid);//必须在下一行前！！
            //对表格进行初始化行定义+数据为null
            grid.SetDataSource(null);
        }

        #endregion

        #region 事件处理
        /// <summary>
        /// 加载搜索所有数据
        /// </summary>
        private void SearchAll() {
            // The same DataSource instance is cleared and refilled rather than replaced.
            this.DataSource.Clear();

            //获得所有数据
            List<T> items = FindDataSource();

            this.DataSource.AddRange(items);

            SetDataSource(this.DataSource);//显示出来
        }

        /// <summary>
        /// 条件查询处理
        /// </summary>
        private void Search() {
            // The key is lowercased so subclasses can compare case-insensitively; for example, "
            // ABC " becomes "abc", and the placeholder becomes an empty key.
            this.Key = txtSearch.Text.Trim();
            if (Key == _defaultSearchText)
                Key = string.Empty;
            else
                Key = Key.ToLower();

            SetDataSource(FindConditionData());
        }

        /// <summary>
        /// 绑定数据源并设置Total行
        /// </summary>
        /// <param name="list">数据源</param>
        protected void SetDataSource(List<T> list) {
            // The grid receives its own copy, so a later Clear of DataSource in SearchAll does not
            // empty the bound rows; a null list makes AddRange throw ArgumentNullException.
            List<T> items = new List<T>();
            items.AddRange(list);
            grid.SetDataSource(items);
            grid.ReSelectRow();
        }

        /// <summary>
        /// 确定
        /// </summary>
        protected override void SubmitButtonClick() {
            // The selection is gathered before the result is set, because setting DialogResult on
            // a modal form closes it.
            SetListSelected();
            //重要！！要让框知道要返回OK！
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 全选
        /// </summary>
        private void btnSelectAll_Click(object sender, EventArgs e) {
            //获取IsSelected对应的列
            var selectedColIndex = grid.GetColumnIndex("IsSelected");
            //更改每行选择的列值
            for (int i = 1; i < grid.grid1.Rows; i++) {

                // Every loop over grid1 here starts at row 1, and locked cells are never changed.
                if (!grid[i, selectedColIndex].Locked) {
                    grid[i, selectedColIndex].Text = "1";
                }
            }
        }

        /// <summary>
        /// 反选
        /// </summary>
        private void btnReverseSelect_Click(object sender, EventArgs e) {
            //获取选择列
            var selectedColIndex = grid.GetColumnIndex("IsSelected");
            //反选，也就是原来是1是0
            for (int i = 1; i < grid.grid1.Rows; i++) {
                if (!grid[i, selectedColIndex].Locked) {
                   // Any text other than "1", including empty text, becomes "1".
                   grid[i, selectedColIndex].Text = grid[i, selectedColIndex].Text.Trim().Equals("1") ? "0" : "1";
                }
            }
        }

        /// <summary>
        /// 应用
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e) {
            //获取选中数据
            SetListSelected();
            // With nothing selected, ApplyAction is not called.
            if (ListSelected == null || ListSelected.Count == 0) {
                return;
            }

            if (ApplyAction != null) {
                ApplyAction(ListSelected);
                // Ticks are cleared only in checkbox mode; in single-row mode the selected row
                // stays selected.
                if (_isShowCheckBox) {
                    SetSelectDishUnSelect();
                }
            }
        }

        #endregion

        #region 辅助方法
        /// <summary>
        /// 重新设置列表选中的数据
        /// </summary>
        private void SetListSelected() {
            // A new list is made on each call, so a list that a caller obtained earlier is not
            // altered.
            _listSelected = new List<T>();

            if (_isShowCheckBox) {
                var selectedColIndex = grid.GetColumnIndex("IsSelected");
                for (int i = 1; i < grid.grid1.Rows; i++) {
                    if (!grid[i, selectedColIndex].Locked) {
                        // Locked rows are left out even if ticked.
                        T item = grid.GetRowData<T>(i);


                        if (grid[i, selectedColIndex].Text == "1") {
                            _listSelected.Add(item);
                        }
                    }
                }
            }
            else {
                // Without the checkbox column, only the first selected row is kept.
                var selectedList = grid.GetSelectRowData<T>();
                if (selectedList.Count > 0) {
                    _listSelected.Add(selectedList[0]);
                }
            }
        }

        /// <summary>
        /// 设置已经应用的菜取消选中，会把选中数据清空
        /// </summary>
        private void SetSelectDishUnSelect() {
            // Unlike the select and reverse loops, this one also clears ticks on locked rows.
            var selectedColIndex = grid.GetColumnIndex("IsSelected");
            for (int i = 1; i < grid.grid1.Rows; i++) {
                if (grid[i, selectedColIndex].Text == "1") {
                    grid[i, selectedColIndex].Text = "0";
                }
            }
            if (_listSelected != null) {
                // This is the same list instance that was just passed to ApplyAction, so a handler
                // that keeps the selection must copy it.
                _listSelected.Clear();
            }
        }

        #endregion

        #region 窗体设计
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the grid settings made here are replaced by InitGird at Load.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.btnApply = new BMButton();
            this.treeView = new ExTreeView();
            this.lSearch = new BMLabel();
            this.txtSearch = new BMTextBox(this.components);
            this.btnSelectAll = new BMButton();
            this.btnReverseSelect = new BMButton();
            this.grid = new BMGrid();
            this.SuspendLayout();
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnApply.Location = new System.Drawing.Point(371, 456);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(74, 26);
            this.btnApply.TabIndex = 101;
            this.btnApply.Text = "应用(&U)";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // treeView
            // 
            this.treeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.treeView.Font = new System.Drawing.Font("宋体", 9.75F);
            this.treeView.HideSelection = false;
            this.treeView.Location = new System.Drawing.Point(25, 53);
            this.treeView.Name = "treeView";
            this.treeView.Size = new System.Drawing.Size(121, 397);
            this.treeView.TabIndex = 102;
            // 
            // lSearch
            // 
            this.lSearch.AutoSize = true;
            this.lSearch.BackColor = System.Drawing.Color.Transparent;
            this.lSearch.Font = new System.Drawing.Font("宋体", 9.75F);
            this.lSearch.Location = new System.Drawing.Point(148, 62);
            this.lSearch.Name = "lSearch";
            this.lSearch.RegionType = DALLALIN.RMS.Skins.ControlStyles.LabelRegionType.Body;
            this.lSearch.Size = new System.Drawing.Size(72, 13);
            this.lSearch.TabIndex = 103;
            this.lSearch.Text = "查询条件：";
            // 
            // txtSearch
            // 
            this.txtSearch.ExAutoFillText = true;
            this.txtSearch.ExDefaultMessage = "";
            this.txtSearch.ExHideVirtualKey = true;
            this.txtSearch.ExPattern = "^.*$";
            this.txtSearch.Font = new System.Drawing.Font("宋体", 9.75F);
            this.txtSearch.Location = new System.Drawing.Point(226, 57);
            this.txtSearch.MaxValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.txtSearch.MinValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.RegionType = DALLALIN.RMS.Skins.ControlStyles.BodyOrDialogRegionType.Body;
            this.txtSearch.Size = new System.Drawing.Size(181, 22);
            this.txtSearch.TabIndex = 104;
            this.txtSearch.Text = "编号，名称，助记码";
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnSelectAll.Location = new System.Drawing.Point(151, 101);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(74, 26);
            this.btnSelectAll.TabIndex = 105;
            this.btnSelectAll.Text = "全选(&A)";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // btnReverseSelect
            // 
            this.btnReverseSelect.Font = new System.Drawing.Font("宋体", 9.75F);
            this.btnReverseSelect.Location = new System.Drawing.Point(231, 101);
            this.btnReverseSelect.Name = "btnReverseSelect";
            this.btnReverseSelect.Size = new System.Drawing.Size(74, 26);
            this.btnReverseSelect.TabIndex = 105;
            this.btnReverseSelect.Text = "反选(&Z)";
            this.btnReverseSelect.UseVisualStyleBackColor = true;
            this.btnReverseSelect.Click += new System.EventHandler(this.btnReverseSelect_Click);
            // 
            // grid
            // 
            this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.grid.BackColor = System.Drawing.Color.Transparent;
            this.grid.BeginRowNum = 1;
            this.grid.CheckedRowIndexs = new int[0];
            this.grid.CurrentPageIndex = 1;
            this.grid.DataSourceBindFlag = null;
            this.grid.DisplaySubtotalColName = "";
            this.grid.DisplaySubtotalString = "合计";
            this.grid.HasInputError = false;
            this.grid.IgnoreFunData = false;
            this.grid.IsActiveCellUseSectionBgColor = false;
            this.grid.IsAddEndEmptyColumn = true;
            this.grid.IsAddRowWhenEditEndRow = true;
            this.grid.IsAllowSort = false;
            this.grid.IsReadOnly = true;
            this.grid.IsShowCheckBox = false;
            this.grid.IsShowCheckBoxHeader = false;
            this.grid.IsShowPagingBar = false;
            this.grid.IsShowRowNum = true;
            this.grid.Location = new System.Drawing.Point(155, 130);
            this.grid.Margin = new System.Windows.Forms.Padding(0);
            this.grid.MergeGroupColumn = "";
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            this.grid.PageSize = 20;
            this.grid.RowHeight = 26;
            this.grid.SectionMode = DgvSectionMode.FullRowSelect;
            this.grid.Size = new System.Drawing.Size(451, 317);
            this.grid.TabIndex = 106;
            this.grid.TotalRecords = 0;
            // 
            // BaseSelectMsg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(635, 493);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.btnReverseSelect);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.txtSearch);
            this.Controls.Add(this.lSearch);
            this.Controls.Add(this.treeView);
            this.Controls.Add(this.btnApply);
            this.Name = "BaseSelectMsg";
            this.Text = "查询条件：";
            this.Controls.SetChildIndex(this.btnApply, 0);
            this.Controls.SetChildIndex(this.treeView, 0);
            this.Controls.SetChildIndex(this.lSearch, 0);
            this.Controls.SetChildIndex(this.txtSearch, 0);
            this.Controls.SetChildIndex(this.btnSelectAll, 0);
            this.Controls.SetChildIndex(this.btnReverseSelect, 0);
            this.Controls.SetChildIndex(this.grid, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
