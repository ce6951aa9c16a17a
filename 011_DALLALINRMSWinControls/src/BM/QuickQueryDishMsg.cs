/*
 * Lets the user search dishes by serial, name or pinyin short code and pick one. The constructor
 * stores the given list. InitData fetches the list from DishBiz when it is null, keeps only
 * package dishes when IsOnlyPackage is set, sorts by DishSerial and loads the dish types.
 * CreateGridColumn then defines the columns, and Load shows the whole list. Each text change
 * refilters the grid, treating the placeholder as empty input. A double-click on a row, or the
 * submit button, stores SelectedDish; the double-click also sets DialogResult to OK.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.Definitions;
using DALLALIN.RMS.WinControls.Base;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 商品简单查询信息框
    /// </summary>
    public class QuickQueryDishMsg : BaseMsg
    {
        /// <summary>
        /// 所有可查询商品列表
        /// </summary>
        public List<DishInfo> AllDishList { get; private set; }

        /// <summary>
        /// 所有商品种类列表
        /// </summary>
        public List<DishTypeInfo> AllDishTypeList { get; private set; }

        /// <summary>
        /// 查询到的商品
        /// </summary>
        public DishInfo SelectedDish { get; private set; }

        /// <summary>
        /// 是否只显示套餐信息
        /// </summary>
        public bool IsOnlyPackage { get; set; }

        /// <summary>
        /// 处理输入商品key值（编号、简码）
        /// </summary>
        /// <param name="dishList"></param>
        public QuickQueryDishMsg(List<DishInfo> dishList)
            : this(dishList, false)
        {

        }

        /// <summary>
        /// 空输入框提示信息
        /// </summary>
        private string _emptyQueryKey = "编号/名称/简码";

        /// <summary>
        /// 处理输入商品key值（编号、简码）
        /// </summary>
        /// <param name="dishList"></param>
        /// <param name="isOnlyPackage">套餐信息</param>
        public QuickQueryDishMsg(List<DishInfo> dishList, bool isOnlyPackage)
        {
            InitializeComponent();
            AllDishList = dishList;
            // The designer text is the placeholder, so the box starts out grey.
            txtQueryKey.ForeColor = Color.Silver;
            // Must be set before InitData, which applies the package filter once; changing
            // IsOnlyPackage later does not refilter AllDishList.
            IsOnlyPackage = isOnlyPackage;
            InitData();
            CreateGridColumn();
            txtQueryKey.Focus();
        }

        #region private function
        private void CreateGridColumn()
        {
            // Each column reads its value from the row object cast to DishInfo; the two type
            // columns resolve names through AllDishTypeList.
            this.bmGrid1.AddColumn(new BMGridColumn("DishSerial", "商品编号", (d) => { return ((DishInfo)d).DishSerial; }));
            this.bmGrid1.AddColumn(new BMGridColumn("DishName", "商品名称", (d) => { return ((DishInfo)d).DishName; }));
            this.bmGrid1.AddColumn(new BMGridColumn("DishSpell", "拼音简码", (d) => { return ((DishInfo)d).DishSpell; }));
            this.bmGrid1.AddColumn(new BMGridColumn("SubDishTypeName", "小类", (d) => { return this.GetDishSubTypeName(((DishInfo)d).DishTypeId); }));
            this.bmGrid1.AddColumn(new BMGridColumn("DishTypeName", "大类", (d) => { return this.GetDishTypeName(((DishInfo)d).DishTypeId); }));

            this.bmGrid1.CellDoubleClick += new EventHandler<GridCellClickEventArgs>(this.bmGrid1_CellDoubleClick);

            bmGrid1.IsActiveCellUseSectionBgColor = true;
            // The grid starts empty; QuickQueryDishMsg_Load binds the full list.
            this.bmGrid1.SetDataSource(null);
            bmGrid1.IsAllowSort = true;
        }

        private void InitData()
        {
            if (AllDishList == null)
            {
                // Only a null list triggers a fetch; an empty list passed in stays empty.
                AllDishList = DishBiz.Instance.FindAllDishList();
            }

            if (AllDishList != null && AllDishList.Count > 0)
            {
                if (IsOnlyPackage)
                {
                    // Package dishes are those with PackageCategory above zero; the result is
                    // sorted by serial like the unfiltered branch.
                    AllDishList = AllDishList.Where(t => t.PackageCategory > 0).OrderBy(t => t.DishSerial).ToList();
                }
                else
                {
                    AllDishList = AllDishList.OrderBy(t => t.DishSerial).ToList();
                }
            }

            if (AllDishTypeList == null)
            {
                // Loaded once and used only by the two type-name columns.
                AllDishTypeList = DishCategoryBiz.Instance.FindDishTypesList();
            }
        }

        /// <summary>
        /// Returns the name of the parent of the dish's type. For example, a dish with DishTypeId
        /// 12 whose type has ParentId 3 shows the name of type 3. A missing type or missing parent
        /// gives an empty string.
        /// </summary>
        private string GetDishTypeName(int dishTypeId)
        {
            var retStr = string.Empty;
            if (AllDishTypeList != null && AllDishTypeList.Count > 0)
            {
                var dishType = AllDishTypeList.FirstOrDefault(t => t.DishTypeId == dishTypeId);
                if (dishType != null)
                {
                    var parentType = AllDishTypeList.FirstOrDefault(t => t.DishTypeId == dishType.ParentId);
                    if (parentType != null)
                    {
                        retStr = parentType.DishTypeName;
                    }
                }
            }

            return retStr;
        }

        /// <summary>
        /// Returns the name of the dish's own type, or an empty string when the id is not in the
        /// list.
        /// </summary>
        private string GetDishSubTypeName(int dishTypeId)
        {
            var retStr = string.Empty;
            if (AllDishTypeList != null && AllDishTypeList.Count > 0)
            {
                var temp = AllDishTypeList.FirstOrDefault(t => t.DishTypeId == dishTypeId);
                if (temp != null)
                {
                    retStr = temp.DishTypeName;
                }
            }
            return retStr;
        }
        #endregion

        #region event
        private void txtQueryKey_TextChanged(object sender, EventArgs e)
        {
            // With no list there is nothing to filter, and the grid is left as it is.
            if (AllDishList == null) return;

            var tempStr = txtQueryKey.Text.Trim();

            List<DishInfo> dishes = null;
            // The placeholder counts as empty input, so putting it back on Leave shows the full
            // list again.
            if (!string.IsNullOrEmpty(tempStr) && !(_emptyQueryKey.Equals(tempStr)))
            {
                // A dish matches when the trimmed input occurs anywhere in its serial, name or
                // short code, ignoring case under the current culture; for example "ab" matches a
                // short code "XABC".
                dishes = AllDishList.Where(o =>
                    o.DishSerial.IndexOf(tempStr, StringComparison.CurrentCultureIgnoreCase) > -1
                    || o.DishName.IndexOf(tempStr, StringComparison.CurrentCultureIgnoreCase) > -1
                    || o.DishSpell.IndexOf(tempStr, StringComparison.CurrentCultureIgnoreCase) > -1)
                    .OrderBy(o => o.DishSerial)
                    .ToList();
            }
            else
            {
                dishes = AllDishList.OrderBy(o => o.DishSerial).ToList();
            }

            // Rebinds the grid on every text change, passing 1 and the match count with the list.
            this.bmGrid1.SetDataSource(1, dishes.Count, dishes);
        }

        private void bmGrid1_CellDoubleClick(object sender, GridCellClickEventArgs e)
        {
            // Rows that are not DishInfo are ignored; a DishInfo row becomes SelectedDish and the
            // dialog closes with OK.
            var selectedModel = e.RowData as DishInfo;
            if (selectedModel != null)
            {
                SelectedDish = selectedModel;
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void txtQueryKey_Enter(object sender, EventArgs e)
        {
            // Clears the box only while it still holds the exact placeholder, so typed input is
            // never erased; clearing it triggers TextChanged, which shows the full list.
            if (_emptyQueryKey.Equals(txtQueryKey.Text))
            {
                this.txtQueryKey.Text = "";
                this.txtQueryKey.ForeColor = Color.Black;
            }
        }

        private void txtQueryKey_Leave(object sender, EventArgs e)
        {
            // Empty or whitespace-only text is replaced by the grey placeholder.
            if (string.IsNullOrWhiteSpace(this.txtQueryKey.Text))
            {
                this.txtQueryKey.Text = _emptyQueryKey;
                this.txtQueryKey.ForeColor = Color.Silver;
            }
        }

        private void QuickQueryDishMsg_Load(object sender, EventArgs e)
        {
            // Binds AllDishList as InitData left it (filtered and sorted) and puts the caret in
            // the search box.
            bmGrid1.SetDataSource(AllDishList);
            txtQueryKey.Select();
        }
        #endregion

        #region BaseMsg
        protected override void SubmitButtonClick()
        {
            // Takes the grid's last selected row; anything other than a DishInfo leaves
            // SelectedDish null before BaseMsg handles the click.
            SelectedDish = bmGrid1.LastSelectionRowData as DishInfo;
            base.SubmitButtonClick();
        }
        #endregion

        #region 界面设计自动生成
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bmGrid1 = new BMGrid();
            this.panelNoData = new GradientPanel(this.components);
            this.bmLabel1 = new BMLabel();
            this.txtQueryKey = new BMTextBox(this.components);
            this.bmGrid1.SuspendLayout();
            this.SuspendLayout();
            // 
            // bmGrid1
            // 
            this.bmGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bmGrid1.BackColor = System.Drawing.Color.Transparent;
            this.bmGrid1.BeginRowNum = 1;
            this.bmGrid1.CheckedRowIndexs = new int[0];
            this.bmGrid1.Controls.Add(this.panelNoData);
            this.bmGrid1.CurrentPageIndex = 1;
            this.bmGrid1.DisplaySubtotalColName = "";
            this.bmGrid1.DisplaySubtotalString = "合计";
            this.bmGrid1.HasInputError = false;
            this.bmGrid1.IsActiveCellUseSectionBgColor = false;
            this.bmGrid1.IsAddEndEmptyColumn = true;
            this.bmGrid1.IsReadOnly = true;
            this.bmGrid1.IsShowCheckBox = false;
            this.bmGrid1.IsShowCheckBoxHeader = false;
            this.bmGrid1.IsShowPagingBar = false;
            this.bmGrid1.IsShowRowNum = true;
            this.bmGrid1.Location = new System.Drawing.Point(7, 70);
            this.bmGrid1.Margin = new System.Windows.Forms.Padding(0);
            this.bmGrid1.MergeGroupColumn = "";
            this.bmGrid1.MultiSelect = true;
            this.bmGrid1.Name = "bmGrid1";
            this.bmGrid1.PageSize = 20;
            this.bmGrid1.RowHeight = 26;
            this.bmGrid1.SectionMode = DgvSectionMode.FullRowSelect;
            this.bmGrid1.Size = new System.Drawing.Size(721, 396);
            this.bmGrid1.TabIndex = 103;
            this.bmGrid1.TotalRecords = 0;
            // 
            // panelNoData
            // 
            this.panelNoData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelNoData.BackColor = System.Drawing.Color.White;
            this.panelNoData.BorderColor = System.Drawing.Color.FromArgb(160, 160, 160);
            this.panelNoData.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.panelNoData.BottomBorder = true;
            this.panelNoData.EndColor = System.Drawing.Color.Transparent;
            this.panelNoData.LeftBorder = true;
            this.panelNoData.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelNoData.Location = new System.Drawing.Point(0, 23);
            this.panelNoData.Name = "panelNoData";
            this.panelNoData.RightBorder = true;
            this.panelNoData.Size = new System.Drawing.Size(921, 28);
            this.panelNoData.StartColor = System.Drawing.Color.Transparent;
            this.panelNoData.TabIndex = 62;
            this.panelNoData.TopBorder = true;
            this.panelNoData.Visible = false;
            // 
            // bmLabel1
            // 
            this.bmLabel1.AutoSize = true;
            this.bmLabel1.BackColor = System.Drawing.Color.Transparent;
            this.bmLabel1.Font = new System.Drawing.Font("宋体", 9.75F);
            this.bmLabel1.Location = new System.Drawing.Point(11, 48);
            this.bmLabel1.Name = "bmLabel1";
            this.bmLabel1.Size = new System.Drawing.Size(40, 13);
            this.bmLabel1.TabIndex = 104;
            this.bmLabel1.Text = "商品:";
            // 
            // txtQueryKey
            // 
            this.txtQueryKey.ExAutoFillText = true;
            this.txtQueryKey.ExDefaultMessage = "";
            this.txtQueryKey.ExHideVirtualKey = true;
            this.txtQueryKey.ExPattern = "^.*$";
            this.txtQueryKey.Font = new System.Drawing.Font("宋体", 9.75F);
            this.txtQueryKey.ForeColor = System.Drawing.Color.Black;
            this.txtQueryKey.Location = new System.Drawing.Point(52, 44);
            this.txtQueryKey.MaxValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.txtQueryKey.MinValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.txtQueryKey.Name = "txtQueryKey";
            this.txtQueryKey.Size = new System.Drawing.Size(269, 22);
            this.txtQueryKey.TabIndex = 105;
            this.txtQueryKey.Text = "编号/名称/简码";
            this.txtQueryKey.TextChanged += new System.EventHandler(this.txtQueryKey_TextChanged);
            this.txtQueryKey.Enter += new System.EventHandler(this.txtQueryKey_Enter);
            this.txtQueryKey.Leave += new System.EventHandler(this.txtQueryKey_Leave);
            // 
            // QuickQueryDishMsg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(734, 512);
            this.Controls.Add(this.bmGrid1);
            this.Controls.Add(this.bmLabel1);
            this.Controls.Add(this.txtQueryKey);
            this.Name = "QuickQueryDishMsg";
            this.Text = "商品查询";
            this.Load += new System.EventHandler(this.QuickQueryDishMsg_Load);
            this.Controls.SetChildIndex(this.txtQueryKey, 0);
            this.Controls.SetChildIndex(this.bmLabel1, 0);
            this.Controls.SetChildIndex(this.bmGrid1, 0);
            this.bmGrid1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region 控件定义区域
        private IContainer components = null;
        /// <summary>
        /// Read-only, full-row-select result grid whose row objects are DishInfo.
        /// </summary>
        private BMGrid bmGrid1;
        private GradientPanel panelNoData;
        private BMLabel bmLabel1;
        /// <summary>
        /// Search box whose TextChanged, Enter and Leave handlers drive filtering and the
        /// placeholder.
        /// </summary>
        private BMTextBox txtQueryKey;
        #endregion
    }
}
