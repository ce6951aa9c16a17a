/*
 * Popup picker that turns a dictionary of keys and captions into pages of item buttons.
 * RefreshSelItems discards the previous page's buttons and lays out the slice chosen by PageIndex
 * and PageSize in a grid of ColumnCount columns. It then resizes the panel, runs the optional
 * callback, and finally calls the base refresh. Each button keeps its key in Tag; a click stores
 * that key in SelectData and raises SelectedData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.POS.Forms
{
    /// <summary>
    /// 弹出选择面板：按页自动生成每个数据项的按钮，点击按钮即选中该数据
    /// </summary>
    public class BaseSelectDataWithAutoDrawItemPanel<T> : BaseSelectPanel
    {
        private const int ITEM_SPACE = 10;
        private readonly Dictionary<T, string> _data;
        private readonly Action<POSButton[]> _buttonCreated;
        private readonly List<POSButton> _itemButtons = new List<POSButton>();

        /// <summary>
        /// 选中数据时触发
        /// </summary>
        public event Action<T> SelectedData;

        /// <summary>
        /// 当前选中的数据
        /// </summary>
        public T SelectData { get; set; }

        /// <summary>
        /// 数据项是否可用，值为false的项显示为禁用
        /// </summary>
        public Dictionary<T, bool> RightData { get; set; }

        public BaseSelectDataWithAutoDrawItemPanel(Dictionary<T, string> data, Action<POSButton[]> buttonCreated)
        {
            // A null dictionary is treated as empty, so the record count is 0 and no buttons are
            // drawn.
            _data = data ?? new Dictionary<T, string>();
            _buttonCreated = buttonCreated;
            this.RecordCount = _data.Count;
        }

        public override void RefreshSelItems()
        {
            // Old buttons are removed and disposed before the new page is built, so changing pages
            // does not pile up controls.
            _itemButtons.ForEach(b =>
            {
                this.Controls.Remove(b);
                b.Dispose();
            });
            _itemButtons.Clear();

            // Items start below the 40-pixel title when a title is painted, plus one gap.
            int top = (this.IsPaintTitle ? 40 : 0) + ITEM_SPACE;
            int index = 0;
            foreach (var item in _data.Skip(this.PageIndex * this.PageSize).Take(this.PageSize))
            {
                // Example: with 3 columns, an item size of 100×50 and no title, the fifth item
                // (index 4) falls in row 1, column 1, at x = 10 + 110 = 120 and y = 10 + 60 = 70.
                int row = index / this.ColumnCount;
                int column = index % this.ColumnCount;
                POSButton btn = new POSButton
                {
                    Arc = 0,
                    Text = item.Value,
                    Tag = item.Key,
                    Size = this.ItemSize,
                    Location = new Point(ITEM_SPACE + column * (this.ItemSize.Width + ITEM_SPACE), top + row * (this.ItemSize.Height + ITEM_SPACE)),
                    Font = Skins.ControlStyles.ControlStyle.CreateDefaultFont(11F),
                    ForeColor = Color.White,
                    BorderColor = Color.FromArgb(167, 133, 88),
                    MyBackColor = new Color[] { Color.FromArgb(167, 133, 88), Color.FromArgb(167, 133, 88) },
                    MyHoverBackColor = new Color[] { Color.FromArgb(134, 107, 70), Color.FromArgb(134, 107, 70) },
                    MyClickBackColor = new Color[] { Color.FromArgb(134, 107, 70), Color.FromArgb(134, 107, 70) }
                };
                bool enabled;
                // When RightData is null or has no entry for the key, the button stays enabled.
                if (RightData != null && RightData.TryGetValue(item.Key, out enabled))
                {
                    btn.Enabled = enabled;
                }
                btn.SetNoSelectable();
                btn.Click += itemButton_Click;
                _itemButtons.Add(btn);
                index++;
            }

            // The panel grows or shrinks to RowCount rows; the paging and close buttons are
            // anchored to the bottom and follow.
            this.ClientSize = new Size(ITEM_SPACE + this.ColumnCount * (this.ItemSize.Width + ITEM_SPACE),
                top + this.RowCount * (this.ItemSize.Height + ITEM_SPACE) + 35 + 2 * ITEM_SPACE);
            this.Controls.AddRange(_itemButtons.ToArray());
            if (_buttonCreated != null)
            {
                // The callback receives the buttons after they have been placed on the panel, as a
                // separate array.
                _buttonCreated(_itemButtons.ToArray());
            }
            base.RefreshSelItems();
        }

        private void itemButton_Click(object sender, EventArgs e)
        {
            T data = (T)((Control)sender).Tag;
            this.SelectData = data;
            // The handler is copied first, so a subscriber leaving between the check and the call
            // cannot lead to a call on null.
            var temp = SelectedData;
            if (temp != null)
            {
                temp(data);
            }
        }
    }
}
