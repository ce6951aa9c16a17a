/*
 * Shows a row of image buttons built from a list of FuncItem entries inside the inherited fplBody
 * flow panel. Setting NewDataSource rebuilds the row through InitControl, which creates one
 * ExImageButton per item up to a computed slot count. A left click on an item with no FuncList
 * raises ItemClick. An item that has sub-functions instead opens a pop-up selection panel, which
 * is cached per item in subForms. Choosing an entry in that panel hides it and raises ItemClick
 * with the chosen sub-item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DALLALIN.RMS.Skins;
using DALLALIN.RMS.Infrastructure.Definitions;
using DALLALIN.RMS.Skins.ControlStyles;
using DALLALIN.RMS.WinControls.POS.Forms;
using System.Reflection;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.WinControls.POS
{
    public class NewModuleContainer : ModuleContainer
    {
        /// <summary>
        /// Number of button slots computed by InitControl; data items past this count get no
        /// button.
        /// </summary>
        private int _showItemCount = 0;

        private List<FuncItemButtonStyle> _styles;

        public event EventHandler<FuncItemContainerItemEventArgs> ItemClick;

        protected virtual void OnItemClick(FuncItemContainerItemEventArgs e)
        {
            if (ItemClick != null)
                ItemClick(this, e);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<FuncItem> NewDataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                // Assigning rebuilds the row at once and disposes all cached pop-up panels. If the
                // list is non-empty, Styles must already be set, because CreateButton reads it and
                // its getter throws when it is empty.
                InitControl();
            }
        }

        private List<FuncItem> _dataSource;

        public ExImageButton GetModuleButton(FuncItem moduleName)
        {
            foreach (var item in fplBody.Controls)
            {
                // Matches by Name rather than by reference and returns the first match, or null.
                // The cast assumes every ExImageButton in the body carries a FuncItem Tag.
                if (item is ExImageButton && ((FuncItem)(((ExImageButton)item).Tag)).Name == moduleName.Name)
                {
                    return (ExImageButton)item;
                }
            }
            return null;
        }

        /// <summary>
        /// Pop-up panels cached per parent FuncItem; they are disposed whenever the row is rebuilt
        /// or the control is disposed.
        /// </summary>
        private Dictionary<FuncItem, BaseSelectDataWithAutoDrawItemPanel<FuncItem>> subForms;

        /// <summary>
        /// The panel most recently shown by DoMore; frm_SelectedData hides this one.
        /// </summary>
        private BaseSelectDataWithAutoDrawItemPanel<FuncItem> subForm;

        /// <summary>
        /// Called once per sub-item to get the text shown for it in a pop-up panel, so it must be
        /// assigned before a pop-up is built.
        /// </summary>
        private Func<FuncItem, string> _moreFuncItemDescFunc;

        public Func<FuncItem, string> MoreFuncItemDescFunc
        {
            set
            {
                _moreFuncItemDescFunc = value;
            }
            get
            {
                return _moreFuncItemDescFunc;
            }
        }

        public List<FuncItemButtonStyle> Styles
        {
            // The getter is private and throws whenever the list is null or empty. The setter
            // rejects the same input, so an assigned list always has at least one style.
            private get
            {
                if (_styles == null || _styles.Count == 0)
                {
                    throw new ArgumentNullException("请设置样式！");
                }
                return _styles;
            }
            set
            {
                if (value == null || value.Count == 0)
                {
                    throw new ArgumentNullException("请设置样式！");
                }
                _styles = value;
            }
        }

        /// <summary>
        /// Fixed button size; InitControl also uses its width to work out how many buttons fit.
        /// </summary>
        private Size _itemSize = new Size(94, 70);

        /// <summary>
        /// 按下状态
        /// </summary>
        public bool EnableItemDownState { get; set; } = true;

        public NewModuleContainer()
        {
            // Double buffering is turned on for the container, and through reflection for fplBody,
            // whose DoubleBuffered property is not public.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            //双缓冲
            typeof(FlowLayoutPanel).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).
                            SetValue(fplBody, true, null);
            _dataSource = new List<FuncItem>();
            subForms = new Dictionary<FuncItem, BaseSelectDataWithAutoDrawItemPanel<FuncItem>>();
            // The data source is empty at this point, so InitControl returns before any button or
            // style is needed.
            InitControl();
        }

        /// <summary>
        /// 创建按钮
        /// </summary>
        /// <param name="posModule"></param>
        /// <returns></returns>
        private ExImageButton CreateButton(FuncItem posModule)
        {
            // The style is matched by item Name. When no style matches, the button gets no
            // bitmaps.
            FuncItemButtonStyle style = Styles.Find(x => x.FucItemName != null && x.FucItemName.Name == posModule.Name);
            ExImageButton btn = new ExImageButton();
            // Automatic down state is off; btn_MouseDown sets DownState explicitly.
            btn.AutoDownState = false;
            btn.EnabledDownState = true;
            btn.Size = _itemSize;
            btn.Visible = true;
            Rectangle rect = new Rectangle(0, 0, btn.Width, btn.Height);
            CreateRoundedRectanglePath(rect, 1, 50, 1, 1);
            btn.Region = new Region(rect);
            
            btn.MouseDown += btn_MouseDown;
            btn.Tag = posModule;
            btn.Margin = new Padding(1, 3, 1, 3);
            // A GUID makes every button name unique, even for items with the same Name.
            btn.Name = string.Format("{0}_{1}", "module", Guid.NewGuid().ToString());
            btn.Enabled = posModule.IsEnable;
            btn.EnabledSelectable = false;
            // Items named -1 still take a slot in the row but stay hidden.
            if (posModule.Name == -1)
            {
                btn.Visible = false;
            }

            if (style != null)
            {
                btn.SetBitmap
                (
                    style.BackgroundImg,
                    null,
                    style.SelectedBackgroundImg,
                    style.SelectedBackgroundImg,
                    style.DisabledBackgroundImg
                );
            }

            return btn;
        }

        private void btn_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button reacts; other clicks leave all down states untouched.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            ExImageButton selectedbtn = sender as ExImageButton;
            // Every button is released first, so at most one stays pressed after the click.
            foreach (var item in fplBody.Controls)
            {
                if (item is ExImageButton)
                    ((ExImageButton)item).DownState = false;
            }

            FuncItem selectedModule = (FuncItem)selectedbtn.Tag;
            // An item with no sub-functions is treated as a leaf: it is pressed (if allowed) and
            // reported through ItemClick. Any other item opens its pop-up without staying pressed.
            if (selectedModule.FuncList == null || selectedModule.FuncList.Count == 0)
            {
                if (EnableItemDownState)
                {
                    selectedbtn.DownState = true;
                }
                OnItemClick(new FuncItemContainerItemEventArgs(selectedModule));
            }
            else//有子功能，弹出子功能面板
            {
                if (selectedModule.FuncList != null && selectedModule.FuncList.Count > 0)
                {
                    moreBtn_MouseDown(sender, e);
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole row; cached pop-up panels and the current one are disposed, so
        /// panels are recreated after any data or size change.
        /// </summary>
        private void InitControl()
        {
            DisposeSubForms();

            if (subForm != null)
            {
                subForm.Dispose();
                subForm = null;
            }
            // With no data, ReplaceBodyButtons is not called, so buttons from an earlier data
            // source remain in the body.
            if (_dataSource == null || _dataSource.Count == 0)
            {
                return;
            }
            // When the first item has no Parent, the count is taken from the body width below.
            _showItemCount = _dataSource[0].Parent != null ? _dataSource[0].Parent.ItemCount : 0;
            //如果未设置显示个数按界面宽算
            if (_showItemCount <= 0)
            {
                // For example, a 600-pixel body with margins adding 2 gives 600/96 = 6 slots.
                _showItemCount = fplBody.Size.Width / (_itemSize.Width + ItemMargion.Left + ItemMargion.Right);
            }

            // Counts of six or fewer get one extra slot, so 6 becomes 7 while 8 stays 8.
            if (_showItemCount <= 6)
            {
                _showItemCount++;
            }
            List<ExImageButton> list = new List<ExImageButton>();
            for (int i = 0; i < _showItemCount; i++)
            {
                // Creates a button only while a data item exists at this index; with 5 items and
                // a count of 7, items 0–4 are shown.
                if (_dataSource.Count > i)
                {
                    ExImageButton btn = CreateButton(_dataSource[i]);
                    list.Add(btn);
                }
            }
            ReplaceBodyButtons(list.ToArray());
        }

        /// <summary>
        /// 弹出下级功能面板
        /// </summary>
        /// <param name="func"></param>
        public void DoShowPopPanel(FuncItem func)
        {
            Control selBtn = null;
            // Finds the first body control whose Tag is a FuncItem with the same Name. If none
            // matches, nothing is shown.
            foreach (Control item in fplBody.Controls)
            {
                FuncItem fc = item.Tag as FuncItem;
                if (fc != null && fc.Name == func.Name)
                {
                    selBtn = item;
                    break;
                }
            }
            if (selBtn != null)
            {
                DoMore(selBtn);
            }
        }

        private void DoMore(Control c)
        {

            Control selectedbtn = c;
            Point p = GetControlPoint(selectedbtn);
            var funcItems = selectedbtn.Tag as FuncItem;
            if (funcItems == null)
            {
                return;
            }
            // A cached panel that has not been disposed is reused as is, keeping the location it
            // was first given.
            if (subForms.ContainsKey(funcItems) && !subForms[funcItems].IsDisposed)
            {
                subForm = subForms[funcItems];
            }
            else
            {
                Dictionary<FuncItem, string> subs = new Dictionary<FuncItem, string>();
                // Dictionary.Add throws ArgumentException if FuncList holds the same FuncItem
                // twice.
                funcItems.FuncList.ForEach(s =>
                {
                    subs.Add
                    (
                        s,
                        MoreFuncItemDescFunc(s)
                    );
                });
                subForm = new BaseSelectDataWithAutoDrawItemPanel<FuncItem>(subs, EventButtonCreated);
                // Disabled sub-items are passed in RightData, each mapped to false.
                var dataKeys = subs.Keys.ToList().FindAll(k => !k.IsEnable);
                subForm.RightData = dataKeys.ToDictionary(k => k, v => false);
                int count = subs.Count;
                // Rows are rounded up: 7 sub-items in 4 columns give 2 rows.
                subForm.RowCount = Math.Ceiling(count / (decimal)subForm.ColumnCount).ToInt();
                //如果超出屏幕高度,向上移动
                Rectangle rect = POSGlobalConfig.ScreenPixel;
                int x = p.X;
                int y = p.Y + selectedbtn.Height;

                // If the panel would run past the bottom of the screen, it is moved up to sit on
                // the bottom edge. For example, with a 768-pixel screen, a 300-pixel panel and
                // y=600, y becomes 468. The x position is not adjusted.
                if (y + subForm.Size.Height > rect.Height)
                    y = rect.Height - subForm.Size.Height;
                subForm.Location = new Point(x, y);
                subForm.BringToFront();
                subForms[funcItems] = subForm;
            }

            // Unsubscribing first keeps a single subscription per panel.
            subForm.SelectedData -= frm_SelectedData;
            subForm.SelectedData += frm_SelectedData;
            subForm.SelectData = null;
            subForm.Visible = true;
            subForm.Activate();
        }

        private void moreBtn_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            Control selectedbtn = (Control)sender;
            DoMore(selectedbtn);
        }

        private void frm_SelectedData(FuncItem selData)
        {
            // This hides the panel last shown by DoMore, which is the one that raised the event.
            subForm.Visible = false;
            OnItemClick(new FuncItemContainerItemEventArgs(selData));
        }

        private void ModuleContainer_SizeChanged(object sender, EventArgs e)
        {
            InitControl();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the cached panels are disposed here; subForm is one of them whenever it was
                // built by DoMore.
                DisposeSubForms();
            }
            base.Dispose(disposing);
        }

        private void DisposeSubForms()
        {
            if (subForms != null)
            {
                foreach (var form in subForms.Values)
                {
                    form.Dispose();
                }
                // The cache is emptied after disposal so that a rebuilt row starts with no stale
                // panels.
                subForms.Clear();
            }
        }
    }
}
