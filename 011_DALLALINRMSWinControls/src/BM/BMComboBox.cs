/*
 * A combo box built on ExComboBox that gathers text/value pairs in a private list and shows them
 * only once DataBind runs. DataBind binds Text for display and Value for SelectedValue. Pairs are
 * never removed, so each later DataBind shows every pair added so far.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 下拉框
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class BMComboBox : DALLALIN.RMS.WinControls.ExComboBox
    {
        class keyValue
        {
            public string Text { get; set; }

            public string Value { get; set; }
        }

        /// <summary>
        /// Pairs waiting for DataBind; duplicates are kept and the list is never cleared, so
        /// earlier pairs reappear on every bind.
        /// </summary>
        private List<keyValue> _itemsStrExt = new List<keyValue>();

        /// <summary>
        /// 声明
        /// </summary>
        public BMComboBox()
        {
            this.Font = DALLALIN.RMS.Infrastructure.Consts.DEFAULT_FONT_SETTING;
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="text">显示的项</param>
        /// <param name="value">对应的Value项</param>
        public void AddItemExt(string text, string value)
        {
            keyValue kv = new keyValue();
            kv.Text = text;
            kv.Value = value;

            _itemsStrExt.Add(kv);
        }

        /// <summary>
        /// 增加了AddItemExt方法后必须执行 DataBind 方法
        /// </summary>
        public void DataBind()
        {
            this.DisplayMember = "Text";
            this.ValueMember = "Value";
            // A copy of the list is bound, so pairs added afterwards stay hidden until DataBind is
            // called again.
            this.DataSource = new List<keyValue>(_itemsStrExt);
        }

        /// <summary>
        /// 选择第一项
        /// </summary>
        public void SelectFirstItem()
        {
            // On an empty list nothing happens, so index 0 is never set when there is no item.
            if (this.Items != null && this.Items.Count > 0)
            {
                this.SelectedIndex = 0;
            }
        }

    }
}
