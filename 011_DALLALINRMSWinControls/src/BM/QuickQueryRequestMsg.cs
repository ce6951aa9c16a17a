/*
 * Dialog that lists cooking requests in a grid, filters them as the user types, and returns the
 * chosen one in SelectedRequest. The constructor uses the caller's list or fetches one, sorts it
 * by RequestSerial, and loads the request types for the type-name column; the full list is bound
 * on Load. The search box shows a grey hint while empty, and TextChanged treats that hint like an
 * empty key. Double-clicking a row sets SelectedRequest and DialogResult OK, while the submit
 * button takes the grid's last selected row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 选择做法快捷查询
    /// </summary>
    public partial class QuickQueryRequestMsg : BaseMsg
    {
        /// <summary>
        /// 所有做法
        /// </summary>
        public List<RequestInfo> AllRequestList { get; private set; }

        /// <summary>
        /// 做法类别 
        /// </summary>
        public List<RequestTypeInfo> AllRequestTypeList { get; private set; }

        /// <summary>
        /// 所选择的做法
        /// </summary>
        public RequestInfo SelectedRequest { get; private set; }

        /// <summary>
        /// Hint text for the search box; it matches the designer's initial text and is never used
        /// as a filter key.
        /// </summary>
        private string _emptyQueryKey = "编号/名称/助记码";
        /// <summary>
        /// 构造函数
        /// </summary>
        public QuickQueryRequestMsg(List<RequestInfo> dishList)
        {
            InitializeComponent();
            this.AllRequestList = dishList;
            this.txtQueryKey.Text = _emptyQueryKey;
            this.txtQueryKey.ForeColor = Color.Silver;
            // InitData runs before the columns are created because the type-name column looks up
            // names in AllRequestTypeList.
            this.InitData();
            this.CreateGridColumn();
            this.txtQueryKey.Focus();
        }

        #region 创建表格列
        /// <summary>
        /// 创建表格列
        /// </summary>
        private void CreateGridColumn()
        {
            this.bmGrid1.AddColumn(new BMGridColumn("RequestSerial", "做法编号", d => ((RequestInfo)d).RequestSerial, false));
            this.bmGrid1.AddColumn(new BMGridColumn("RequestName", "做法名称", d => ((RequestInfo)d).RequestName, false));
            this.bmGrid1.AddColumn(new BMGridColumn("MnemonicCode", "助记码", d => ((RequestInfo)d).MnemonicCode, false));
            // The type name is resolved from the request-type list for each row; an unknown id
            // shows an empty cell.
            this.bmGrid1.AddColumn(new BMGridColumn("RequestTypeName", "做法类型", d => this.GetRequestTypeName(((RequestInfo)d).RequestTypeId), false));
            this.bmGrid1.CellDoubleClick += new EventHandler<GridCellClickEventArgs>(bmGrid1_CellDoubleClick);
            this.bmGrid1.IsActiveCellUseSectionBgColor = true;
            // The grid stays empty here; the full list is bound in the Load handler.
            this.bmGrid1.SetDataSource(null);
            this.bmGrid1.IsAllowSort = true;
        }
        #endregion

        #region 绑定数据
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void InitData()
        {
            if (this.AllRequestList == null)
            {
                // A fetch happens only when the caller passed null; a caller's list, even an empty
                // one, is used as is.
                this.AllRequestList = DishPracticeBiz.Instance.FindRequestInfoList();
            }
            if (AllRequestList != null && AllRequestList.Count > 0)
            {
                // OrderBy builds a new list, so the caller's list object is not reordered.
                this.AllRequestList = this.AllRequestList.OrderBy(t => t.RequestSerial).ToList();
            }

            if (AllRequestTypeList == null)
            {
                AllRequestTypeList = DishPracticeCategoryBiz.Instance.FindRequestTypeList();
            }
        }

        /// <summary>
        /// 获取类型名称
        /// </summary>
        /// <param name="requestTypeId"></param>
        /// <returns></returns>
        private string GetRequestTypeName(int requestTypeId)
        {
            var name = string.Empty;
            if (this.AllRequestTypeList != null && this.AllRequestTypeList.Count > 0)
            {
                var t = this.AllRequestTypeList.FirstOrDefault(t1 => t1.RequestTypeId == requestTypeId);
                if (t != null)
                {
                    name = t.Name;
                }
            }

            return name;
        }
        #endregion

        #region 实现快捷查询功能
        /// <summary>
        /// 控制栏文本发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtQueryKey_TextChanged(object sender, EventArgs e)
        {
            if (this.AllRequestList == null) return;
            var key = this.txtQueryKey.Text.Trim();

            List<RequestInfo> dishList = null;
            if (!string.IsNullOrEmpty(key) && !this._emptyQueryKey.Equals(key))
            {

                // Case-insensitive substring match on serial, name or mnemonic code; for example,
                // key "ab" matches serial "AB01". Results keep RequestSerial order. A
                // whitespace-only key trims to empty and shows every request.
                dishList = this.AllRequestList.Where(o => o.RequestSerial.IndexOf(key, StringComparison.CurrentCultureIgnoreCase) > -1 ||
                                                        o.RequestName.IndexOf(key, StringComparison.CurrentCultureIgnoreCase) > -1 ||
                                                        o.MnemonicCode.IndexOf(key, StringComparison.CurrentCultureIgnoreCase) > -1)
                                                        .OrderBy(o => o.RequestSerial).ToList();
            }
            else
            {
                dishList = this.AllRequestList.OrderBy(o => o.RequestSerial).ToList();
            }

            // Rebinds the grid with the result list, passing its count.
            this.bmGrid1.SetDataSource(1, dishList.Count, dishList);
        }
        #endregion

        #region 选择所双击的数据
        /// <summary>
        /// 双击选择所双击的行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void bmGrid1_CellDoubleClick(object sender, GridCellClickEventArgs e)
        {
            var selectedDish = e.RowData as RequestInfo;
            if (selectedDish != null)
            {
                this.SelectedRequest = selectedDish;
                // Setting DialogResult closes the dialog when it is shown modally, which hands
                // SelectedRequest back to the caller.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }
        #endregion

        #region 操作查询文本框时的事件处理
        /// <summary>
        /// 文本框获得焦点时去掉默认提示文本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtQueryKey_Enter(object sender, EventArgs e)
        {
            // Only the hint is cleared, so text the user typed is kept when the box is entered
            // again.
            if (this._emptyQueryKey.Equals(this.txtQueryKey.Text))
            {
                this.txtQueryKey.Text = "";
                this.txtQueryKey.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// 失去焦点时，如果值为空则显示提示信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtQueryKey_Leave(object sender, EventArgs e)
        {
            // Whitespace-only input is replaced by the hint, which TextChanged then treats as
            // empty, so the full list is shown.
            if (string.IsNullOrWhiteSpace(this.txtQueryKey.Text))
            {
                this.txtQueryKey.Text = this._emptyQueryKey;
                this.txtQueryKey.ForeColor = Color.Silver;
            }
        }
        #endregion

        /// <summary>
        /// 窗体加载时绑定数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void QuickQueryDishMsg_Load(object sender, EventArgs e)
        {
            this.bmGrid1.SetDataSource(AllRequestList);
            //设置焦点
            this.txtQueryKey.Select();

        }

        /// <summary>
        /// 提交按钮点击事件，选择已填数据
        /// </summary>
        protected override void SubmitButtonClick()
        {
            // This is null when the last selected row is not a RequestInfo, since the as-cast
            // fails; the base class then handles the submit.
            this.SelectedRequest = this.bmGrid1.LastSelectionRowData as RequestInfo;
            base.SubmitButtonClick();
        }
    }
}
