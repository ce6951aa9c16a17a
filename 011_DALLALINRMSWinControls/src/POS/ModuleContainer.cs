/*
 * Shows a row of module buttons inside a FlowLayoutPanel and raises ItemClick with the chosen
 * module name. The data source maps ModuleItem objects to flags. Setting it, building the control
 * or resizing it all run InitControl. InitControl works out how many 94×70 buttons fit, keeps
 * slots for LogOut and an overflow More button, builds ExImageButtons and swaps them into the
 * panel. A Function button raises ItemClick directly. A Group button (More, and Setting with three
 * fixed sub-modules) opens a popup listing its sub-modules. Popups are cached per ModuleItem; they
 * are disposed on every rebuild and when the control is disposed.
 */
using System;
using System.Drawing;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.WinControls.Base;
using DALLALIN.RMS.WinControls.POS.Forms;
using DALLALIN.RMS.Skins.ControlStyles;
using DALLALIN.RMS.Skins;
using System.Reflection;
using System.Data;
using DALLALIN.RMS.Infrastructure.Definitions;
using System.Drawing.Drawing2D;

namespace DALLALIN.RMS.WinControls.POS
{
    public class ModuleContainer : Base.RMSCtrl
    {
        private System.ComponentModel.IContainer components = null;
        protected FlowLayoutPanel fplBody;
        /// <summary>
        /// Number of ordinary module buttons that fit, less any slots kept for LogOut and More;
        /// recomputed by every InitControl.
        /// </summary>
        private int _showItemCount = 0;
        private List<ModuleButtonStyle> _styles;
        /// <summary>
        /// Keys are ModuleItem objects that the buttons also hold in Tag, so changes InitControl
        /// makes to a key, such as ModelType or SubModules, are seen by the button at click time.
        /// </summary>
        private Dictionary<ModuleItem, bool> _dataSource = null;
        /// <summary>
        /// Popup cache keyed by the group ModuleItem; emptied by DisposeSubForms.
        /// </summary>
        private readonly Dictionary<ModuleItem, BaseSelectDataWithAutoDrawItemPanel<POSModuleNames>> subForms;
        /// <summary>
        /// The popup opened most recently; frm_SelectedData hides this one, not the one that raised
        /// the event.
        /// </summary>
        private BaseSelectDataWithAutoDrawItemPanel<POSModuleNames> subForm;
        public event EventHandler<ModuleContainerItemEventArgs> ItemClick;

        /// <summary>
        /// Passed unchanged to the constructor of every new popup.
        /// </summary>
        public Action<POSButton[]> EventButtonCreated { get; set; }


        protected virtual void OnItemClick(ModuleContainerItemEventArgs e)
        {
            ItemClick?.Invoke(this, e);
        }


        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Dictionary<ModuleItem, bool> NewDataSource
        {
            get { return _dataSource; }
            set
            {
                // Replacing the dictionary rebuilds the buttons at once. An empty dictionary makes
                // InitControl stop early, so the old buttons remain.
                _dataSource = value;
                InitControl();
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<POSModuleNames, bool> DataSource
        {
            get
            {
                // Builds a new dictionary on each read, keyed by module name; two keys with the
                // same ModuleName would make Add throw.
                Dictionary<POSModuleNames, bool> dataSource = new Dictionary<POSModuleNames, bool>();

                if (_dataSource != null)
                {
                    foreach (var key in _dataSource.Keys)
                    {
                        dataSource.Add(key.ModuleName, _dataSource[key]);
                    }
                }
                return dataSource;
            }

            set
            {
                // Each name gets a new ModuleItem whose Enable matches the flag. A null value
                // yields an empty map, so only the popups are cleared and the current buttons
                // stay.
                var models = new Dictionary<ModuleItem, bool>();
                if (value != null)
                {
                    foreach (var key in value.Keys)
                    {
                        var module = new ModuleItem { ModuleName = key };
                        module.Enable = value[key];
                        models.Add(module, value[key]);
                    }
                }
                this.NewDataSource = models;
                InitControl();
            }
        }

        /// <summary>
        /// Clears the pressed look on every top-level button without raising ItemClick.
        /// </summary>
        public void ClearSelection()
        {
            foreach (var tCtrl in fplBody.Controls)
            {
                if (tCtrl is ExImageButton)
                {
                    ((ExImageButton)tCtrl).DownState = false;
                }
            }
        }

        /// <summary>
        /// Searches only the buttons in the body, not popup entries, and returns null when none
        /// matches. Every ExImageButton in the body must have a ModuleItem in Tag, or the cast
        /// throws.
        /// </summary>
        public ExImageButton GetModuleButton(POSModuleNames moduleName)
        {
            foreach (var tCtrl in fplBody.Controls)
            {
                if (tCtrl is ExImageButton && ((ModuleItem)((ExImageButton)tCtrl).Tag).ModuleName == moduleName)
                {
                    return (ExImageButton)tCtrl;
                }
            }
            return null;
        }

        /// <summary>
        /// 模块间隔
        /// </summary>
        [Description("项目间距")]
        public Padding ItemMargion { get; set; }

        /// <summary>
        /// Fixed button size used both to build the buttons and to work out how many fit.
        /// </summary>
        private Size _itemSize = new Size(94, 70);




        public ModuleContainer()
        {
            InitializeComponent();
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            // DoubleBuffered is protected on FlowLayoutPanel, so reflection is needed to switch it
            // on for the body.
            typeof(FlowLayoutPanel).GetProperty("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fplBody, true, null);
            // The default data source lists every POSModuleNames value with flag true. Enable on
            // each ModuleItem is not set here; each button's enabled state comes from that
            // property.
            _dataSource = new Dictionary<ModuleItem, bool>();

            foreach (POSModuleNames pmn in Enum.GetValues(typeof(POSModuleNames)))
            {
                ModuleItem module = new ModuleItem { ModuleName = pmn };
                _dataSource.Add(module, true);
            }
            subForms = new Dictionary<ModuleItem, BaseSelectDataWithAutoDrawItemPanel<POSModuleNames>>();
            // ApplicationStyle.Current must already exist when the control is built.
            _styles = ApplicationStyle.Current.ModuleButtonStyles;

            // At this point the body still has its 440-pixel design width and ItemMargion is an
            // empty Padding. Example: 440 / 94 = 4 slots before any are kept back.
            InitControl();

        }

        private ExImageButton CreateButton(ModuleItem posModule)
        {
            // Modules with no matching style get a button with no bitmaps set.
            ModuleButtonStyle style = _styles.FirstOrDefault(x => x.ModuleName == posModule.ModuleName);
            ExImageButton btn = new ExImageButton();
            btn.AutoDownState = false;
            btn.EnabledDownState = true;
            btn.Size = _itemSize;
            btn.Visible = true;
            var rect = new Rectangle(0, 0, btn.Width, btn.Height);
            var path = CreateRoundedRectanglePath(rect, new int[] { 1, 50, 1, 1 });
            // The clip region is the plain rectangle; the rounded path above is not applied.
            btn.Region = new Region(rect);
            btn.MouseDown += btn_MouseDown;
            btn.Tag = posModule;
            btn.Margin = new Padding(1, 3, 1, 3);
            // A GUID keeps every button name unique across rebuilds.
            btn.Name = "module_" + Guid.NewGuid().ToString();
            btn.Enabled = posModule.Enable;
            btn.EnabledSelectable = false;
            if (style != null)
            {
                btn.SetBitmap(style.BackgroundImg, null, style.SelectedBackgroundImg, style.SelectedBackgroundImg, style.DisabledBackgroundImg);
            }
            return btn;
        }

        /// <summary>
        /// A left click first clears the pressed look on every button. A Function module is then
        /// pressed and reported. A Group opens its popup. Any other type ends with nothing pressed.
        /// </summary>
        private void btn_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            ExImageButton btn = sender as ExImageButton;
            foreach (var tCtrl in fplBody.Controls)
            {
                if (tCtrl is ExImageButton)
                {
                    ((ExImageButton)tCtrl).DownState = false;
                }
            }
            ModuleItem module = (ModuleItem)btn.Tag;
            if (module.ModelType == ModuleType.Function)
            {
                btn.DownState = true;
                this.OnItemClick(new ModuleContainerItemEventArgs(module.ModuleName));
            }
            else if (module.ModelType == ModuleType.Group)
            {
                this.moreBtn_MouseDown(sender, e);
            }
        }

        /// <summary>
        /// Rebuilds everything from _dataSource, in order: drop popups, compute capacity, build the
        /// buttons, then replace the body's contents. The resulting row is the visible modules,
        /// then More, then LogOut.
        /// </summary>
        private void InitControl()
        {
            // Cached popups are disposed and dropped. The current subForm is disposed as well.
            DisposeSubForms();
            if (subForm != null)
            {
                subForm.Dispose();
                subForm = null;
            }

            if (_dataSource == null || _dataSource.Count == 0)
            {
                return;
            }

            // More and LogOut are kept out of the ordinary list because they get their own fixed
            // slots.
            var dic = _dataSource.Where(t => t.Key.ModuleName != POSModuleNames.More && t.Key.ModuleName != POSModuleNames.LogOut).ToDictionary(k => k.Key, v => v.Value);
            // Example: body 440 wide, margins 0 → 440 / 94 = 4.
            _showItemCount = this.fplBody.Size.Width / (_itemSize.Width + ItemMargion.Left + ItemMargion.Right);

            /// 是否需要扣掉退出按钮的宽度
            bool containsExit = false;

            /// 是否需要扣掉更多按钮的宽度
            bool containsMore = false;

            // A LogOut entry in the data source reserves one slot. Example: 4 → 3.
            if (_dataSource.Keys.ToList().Exists(k => k.ModuleName == POSModuleNames.LogOut))
            {
                containsExit = true;
                _showItemCount -= 1;
            }


            // If the ordinary modules outnumber the slots, one more slot goes to More. Example: 10
            // modules, 3 slots → 2 shown, 8 moved under More.
            if (_showItemCount < dic.Count)
            {
                containsMore = true;
                _showItemCount -= 1;
            }

            // On a very narrow body the count can go negative. LINQ Take then returns nothing and
            // Skip returns everything, so all modules go to the overflow list.
            var showItemDic = dic.Take(_showItemCount).ToDictionary(k => k.Key, v => v.Value);
            var moreItemDic = dic.Skip(_showItemCount).ToDictionary(k => k.Key, v => v.Value);
            List<ExImageButton> buttons = new List<ExImageButton>();


            if (showItemDic != null && showItemDic.Count > 0)
            {
                foreach (ModuleItem item in showItemDic.Keys)
                {
                    var btn = CreateButton(item);
                    buttons.Add(btn);
                }
            }

            if (containsMore)
            {
                // The overflow list is reachable only when the data source has a More entry;
                // without one, those modules get no button.
                var more = _dataSource.FirstOrDefault(s => s.Key.ModuleName == POSModuleNames.More);
                if (more.Key != null)
                {
                    // More is turned into a group whose sub-modules are exactly the overflow
                    // items, set anew on each rebuild.
                    more.Key.ModelType = ModuleType.Group;
                    more.Key.SubModules = moreItemDic.Keys.ToList();
                    var btn = CreateButton(more.Key);
                    buttons.Add(btn);
                }
            }

            // Setting always becomes a group with three fixed sub-modules, whatever its flag. This
            // runs after its button may already exist, which still works because the button's Tag
            // is this same object.
            var setting = _dataSource.FirstOrDefault(s => s.Key.ModuleName == POSModuleNames.Setting);

            if (setting.Key != null)
            {
                setting.Key.ModelType = ModuleType.Group;

                var subs = new Dictionary<ModuleItem, bool>();
                subs.Add(new ModuleItem() { ModelType = ModuleType.Function, Enable = true, ParentModule = setting.Key, ModuleName = POSModuleNames.EditPassword}, true);
                subs.Add(new ModuleItem() { ModelType = ModuleType.Function, Enable = true, ParentModule = setting.Key, ModuleName = POSModuleNames.Sub_ServerConfig }, true);
                subs.Add(new ModuleItem() { ModelType = ModuleType.Function, Enable = true, ParentModule = setting.Key, ModuleName = POSModuleNames.Sub_POSClientSetting }, true);
                setting.Key.SubModules =subs.Keys.ToList();
            }
           
            
            // LogOut is added last and acts as a plain Function button.
            if (containsExit)
            {
                var exit = _dataSource.FirstOrDefault(s => s.Key.ModuleName == POSModuleNames.LogOut);

                if (exit.Key != null)
                {
                    exit.Key.ModelType = ModuleType.Function;
                    var btn = CreateButton(exit.Key);
                    buttons.Add(btn);
                }
            }

            ReplaceBodyButtons(buttons.ToArray());
        }

        /// <summary>
        /// Puts the given buttons in the body in place of the old ones, which are removed and then
        /// disposed.
        /// </summary>
        protected void ReplaceBodyButtons(Control[] buttons)
        {
            // The old controls are listed before Clear so they can still be disposed after
            // removal.
            var oldButtons = this.fplBody.Controls.Cast<Control>().ToList();
            this.fplBody.Controls.Clear();
            this.fplBody.Controls.AddRange(buttons);
            oldButtons.ForEach(c => c.Dispose());
        }

        /// <summary>
        /// Opens the submenu popup below the pressed button and shifts it back onto the primary
        /// screen if it would overflow the right or bottom edge. The popup is reused from the cache
        /// when one exists and has not been closed.
        /// </summary>
        private void moreBtn_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            Control ctrl = (Control)sender;
            Point location = this.GetControlPoint(ctrl);
            ModuleItem item = ctrl.Tag as ModuleItem;
            if (item == null)
            {
                return;
            }

            // A cached popup is reused unless it has been disposed. A reused popup keeps the
            // position it was first given, even if the button has moved.
            if (subForms.ContainsKey(item) && !subForms[item].IsDisposed)
            {
                this.subForm = subForms[item];
            }
            else
            {
                Dictionary<POSModuleNames, string> subs = new Dictionary<POSModuleNames, string>();
                // Sub-modules are keyed by name; two with the same name would make Add throw.
                item.SubModules.ToList().ForEach(s => { subs.Add(s.ModuleName, s.ModuleName.GetDescription()); });

                this.subForm = new BaseSelectDataWithAutoDrawItemPanel<POSModuleNames>(subs, EventButtonCreated);
                int rowCount = subs.Count;
                // Rows are the item count divided by the popup's column count, rounded up.
                // Example: 8 items in 3 columns → 3 rows.
                this.subForm.RowCount =  (int)Math.Ceiling(rowCount / (decimal)this.subForm.ColumnCount);
                // The popup is placed under the button and clamped against the primary screen's
                // bounds only. Example: screen 1024 wide, popup 300 wide, button at X 900 → X
                // becomes 724.
                Rectangle rect = Screen.PrimaryScreen.Bounds;
                int width = location.X;
                int height = location.Y + ctrl.Height;
                if (width + this.subForm.Size.Width > rect.Width)
                {
                    width = rect.Width - this.subForm.Size.Width;
                }
                if (height + this.subForm.Size.Height > rect.Height)
                {
                    height = rect.Height - this.subForm.Size.Height;
                }
                this.subForm.Location = new Point(width, height);
                this.subForm.BringToFront();
                subForms[item] = this.subForm;
            }
            // Unsubscribing first keeps a single subscription per popup, so one selection fires
            // the handler once.
            subForm.SelectedData -= frm_SelectedData;
            subForm.SelectedData += frm_SelectedData;
            // SelectData is reset to -1 on each opening, a reused popup included.
            this.subForm.SelectData = (POSModuleNames)(-1);
            this.subForm.Visible = true;
            this.subForm.Activate();
        }

        private void frm_SelectedData(POSModuleNames selData)
        {
            // Choosing More is ignored and leaves the popup open; any other choice hides it and
            // raises ItemClick.
            if (selData != POSModuleNames.More)
            {
                this.subForm.Visible = false;
                this.OnItemClick(new ModuleContainerItemEventArgs(selData));
            }
        }


        private void ModuleContainer_SizeChanged(object sender, EventArgs e)
        {
            // The body is docked to fill, so its width follows the control and the buttons are
            // rebuilt for the new capacity.
            InitControl();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // Cached popups are released with the control.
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
                subForms.Clear();
            }
        }

        #region Windows 窗体设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.fplBody = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // fplBody
            // 
            this.fplBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fplBody.Location = new System.Drawing.Point(0, 0);
            this.fplBody.Margin = new System.Windows.Forms.Padding(0);
            this.fplBody.Name = "fplBody";
            this.fplBody.Size = new System.Drawing.Size(440, 81);
            this.fplBody.TabIndex = 0;
            // 
            // ModuleContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.fplBody);
            this.Name = "ModuleContainer";
            this.Size = new System.Drawing.Size(440, 81);
            this.SizeChanged += new System.EventHandler(this.ModuleContainer_SizeChanged);
            this.ResumeLayout(false);
        }

        #endregion


    }

    /// <summary>
    /// Carries the chosen module name to ItemClick handlers.
    /// </summary>
    public class ModuleContainerItemEventArgs : EventArgs
    {
        public POSModuleNames ModuleName { get; set; }

        public ModuleContainerItemEventArgs()
        {
        }

        public ModuleContainerItemEventArgs(POSModuleNames name)
        {
            this.ModuleName = name;
        }
    }

    /// <summary>
    /// Carries a FuncItem value to handlers of a function-item container.
    /// </summary>
    public class FuncItemContainerItemEventArgs : EventArgs
    {
        public FuncItem FuncItemName { get; set; }

        public FuncItemContainerItemEventArgs()
        {
        }

        public FuncItemContainerItemEventArgs(FuncItem name)
        {
            this.FuncItemName = name;
        }
    }



}
