/*
 * Shows one clickable tile per module in a flow layout, keeps at most one tile pressed and raises
 * ItemClick with the clicked tile's module. The constructor fills DataSource with every
 * BMModuleNames value set to true and reads the button styles. InitControl then builds one
 * ExImageButton per true entry through CreateButton, swapping in the new tiles and disposing the
 * old ones. Setting DataSource, calling Reload or resizing the control rebuilds every tile, so new
 * tiles do not inherit the old pressed state until SetItemSelected is called again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Definitions;
using DALLALIN.RMS.Skins;
using DALLALIN.RMS.Skins.ControlStyles;
using DALLALIN.RMS.WinControls.Base;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 模块小方块容器
    /// </summary>
    public class BMModuleContainer : RMSCtrl
    {
        /// <summary>
        /// 模块按钮样式
        /// </summary>
        private List<BMModuleButtonStyle> _styles = null;
        /// <summary>
        /// 菜单方块
        /// </summary>
        public event EventHandler<BMModuleContainerItemEventArgs> ItemClick;
        /// <summary>
        /// 点击方块
        /// </summary>
        protected virtual void OnItemClick(BMModuleContainerItemEventArgs e)
        {
            // Raises ItemClick only when a handler is attached; btn_Click calls this after it has
            // marked the clicked tile as pressed.
            if (ItemClick != null)
            {
                ItemClick(this, e);
            }
        }

        /// <summary>
        /// 设置方块选中状态
        /// </summary>
        public void SetItemSelected(BMModuleNames model)
        {
            // Clears DownState on every tile first so that at most one stays pressed; if no tile
            // carries the given module, all tiles end up released.
            foreach (var item in fplBody.Controls)
            {
                if (item is ExImageButton)
                {
                    ((ExImageButton)item).DownState = false;
                }
            }

            foreach (var item in fplBody.Controls)
            {
                // Tag holds the boxed BMModuleNames value set in CreateButton, so Equals compares
                // enum values; the method returns at the first match.
                if (item is ExImageButton && model.Equals(((Control)item).Tag))
                {
                    ((ExImageButton)item).DownState = true;
                    return;
                }
            }
        }

        /// <summary>
        /// 数据源
        /// </summary>
        private Dictionary<BMModuleNames, bool> _dataSource = null;
        /// <summary>
        /// 数据源
        /// </summary>
        [Browsable(false)]
        public Dictionary<BMModuleNames, bool> DataSource
        {
            get
            {
                return this._dataSource;
            }
            set
            {
                // Assigning rebuilds the tiles at once, and only keys mapped to true get a tile; a
                // null or empty dictionary leaves the current tiles in place because InitControl
                // returns early.
                this._dataSource = value;
                this.InitControl();
            }
        }

        /// <summary>
        /// Default tile size read by CreateButton, so a change made through ItemSize appears only
        /// after the next rebuild (DataSource, Reload or a resize).
        /// </summary>
        private Size _itemSize = new Size(94, 68);

        /// <summary>
        /// 构造函数
        /// </summary>
        public BMModuleContainer()
            : base()
        {
            InitializeComponent();
            // Turns on user painting with double buffering for the container; the reflection call
            // below does the same for fplBody, whose DoubleBuffered property is not public.
            this.SetStyle(ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer, true);
            //双缓冲
            typeof(FlowLayoutPanel).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this.fplBody, true, null);
            //初始化数据
            _dataSource = new Dictionary<BMModuleNames, bool>();
            // Every enum value starts as true, so a newly built container shows a tile for each
            // module.
            foreach (BMModuleNames name in Enum.GetValues(typeof(BMModuleNames)))
            {
                _dataSource.Add(name, true);
            }
            //样式
            _styles = ApplicationStyle.Current.BMModuleButtonStyles;
            // _styles must already be assigned here, because CreateButton looks up each module's
            // style in it.
            InitControl();
        }

        /// <summary>
        /// 项目间距
        /// </summary>
        [Description("项目间距")]
        public Padding ItemMargion { get; set; }
        /// <summary>
        /// 项大小
        /// </summary>
        [Description("项大小")]
        public Size ItemSize
        {
            get
            {
                return this._itemSize;
            }
            set
            {
                // Stores the size without rebuilding; existing tiles keep their old size until
                // InitControl runs again.
                this._itemSize = value;
            }
        }

        /// <summary>
        /// 重新加载
        /// </summary>
        public void Reload()
        {
            // Rebuilds from the current DataSource and ItemSize; the pressed tile is not carried
            // over.
            this.InitControl();
        }

        #region Private method
        /// <summary>
        /// 创建按钮
        /// </summary>
        private ExImageButton CreateButton(BMModuleNames name)
        {
            //布局
            var style = _styles.FirstOrDefault(x => x.ModuleName == name);
            ExImageButton btn = new ExImageButton();
            // The container sets DownState itself, in btn_Click and SetItemSelected.
            btn.AutoDownState = false;
            btn.EnabledDownState = true;
            btn.Size = _itemSize;
            btn.Visible = true;
            // With the default size this rectangle is (0, 0, 94, 68), and the tile's Region is
            // created from it.
            Rectangle rect = new Rectangle(0, 0, btn.Width, btn.Height);
            CreateRoundedRectanglePath(rect, new int[] { 1, 50, 1, 1 });
            btn.Region = new Region(rect);
            //事件
            btn.Click += new EventHandler(btn_Click);
            // Tag maps a tile back to its module for btn_Click and SetItemSelected.
            btn.Tag = name;
            btn.Margin = new Padding(1);
            // A fresh Guid per tile keeps control names distinct across rebuilds.
            btn.Name = "module_" + Guid.NewGuid().ToString();
            btn.Enabled = _dataSource[name];
            //样式
            if (style != null)
            {
                // SelectedBackgroundImg is passed as both the third and the fourth image.
                btn.SetBitmap(style.BackgroundImg, style.HoverBackgroundImg, style.SelectedBackgroundImg, style.SelectedBackgroundImg, style.DisabledBackgroundImg);
            }
            else
            {
                // A module with no matching style shows its enum description as plain text instead
                // of images.
                btn.Text = EnumDescriptionAttribute.GetDescription(name);
            }
            return btn;
        }

        /// <summary>
        /// 初始化空间
        /// </summary>
        private void InitControl()
        {
            // With nothing to show, the existing tiles are kept rather than cleared.
            if (this._dataSource == null || this._dataSource.Count == 0)
            {
                return;
            }
            List<ExImageButton> btnList = new List<ExImageButton>();
            if (_dataSource != null && _dataSource.Count > 0)
            {
                foreach (BMModuleNames key in _dataSource.Keys)
                {
                    if (_dataSource[key])
                    {
                        ExImageButton btn = CreateButton(key);
                        btnList.Add(btn);
                    }
                }
            }
            // The old tiles are captured before Clear because Clear empties the collection, and
            // removing controls that way does not dispose them.
            var oldControls = fplBody.Controls.Cast<Control>().ToList();
            fplBody.Controls.Clear();
            this.fplBody.Controls.AddRange(btnList.ToArray());
            foreach (var old in oldControls)
            {
                // Region is read before Dispose and then freed on its own.
                var region = old.Region;
                old.Dispose();
                if (region != null)
                {
                    region.Dispose();
                }
            }
        }

        /// <summary>
        /// 点击时更改按钮为按下状态
        /// </summary>
        private void btn_Click(object sender, EventArgs e)
        {
            // Releases every tile, presses the clicked one, then raises ItemClick with the module
            // taken from its Tag.
            var btn = sender as ExImageButton;
            foreach (var obj in fplBody.Controls)
            {
                if (obj is ExImageButton)
                {
                    ((ExImageButton)obj).DownState = false;
                }
            }

            var modelName = (BMModuleNames)btn.Tag;
            btn.DownState = true;

            this.OnItemClick(new BMModuleContainerItemEventArgs(modelName));
        }
        #endregion

        /// <summary>
        /// Any resize rebuilds every tile from DataSource.
        /// </summary>
        private void ModuleContainer_SizeChanged(object sender, EventArgs e)
        {
            this.InitControl();
        }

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
            this.fplBody = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // fplBody
            // 
            this.fplBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fplBody.Location = new System.Drawing.Point(0, 0);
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

        #region 控件定义区域
        private IContainer components = null;
        /// <summary>
        /// Flow layout that hosts the tiles; it is docked to fill the control and is
        /// double-buffered in the constructor.
        /// </summary>
        private FlowLayoutPanel fplBody;
        #endregion
    }
}
