/*
 * Holds the skin for the whole process. A static skin name decides which ApplicationStyle subclass
 * to build, and the static Current property creates that instance once, on first read, under a
 * lock. LoadCurrentStyle turns the name into a type in the DALLALIN.RMS.Skins namespace by
 * reflection. It falls back to PeacockBlueApplicationStyle when the application runtime is not
 * running or the type cannot be created. Each instance fills its style properties through
 * InitStyles, which calls the abstract Init methods that subclasses implement, one after another,
 * and callers can also register extra styles by id on an instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Runtimes;
using DALLALIN.RMS.Skins;
using DALLALIN.RMS.Skins.ControlStyles;
using System.IO;

namespace DALLALIN.RMS.Skins
{
    /// <summary>
    /// A subclass supplies SkinName, SkinTitle and the Init methods, and InitStyles calls them; the
    /// public style properties stay null until something assigns them.
    /// </summary>
    public abstract class ApplicationStyle
    {
        /// <summary>
        /// Backing field for CurrentSkinName; it is null until the first read or write, and it is
        /// read through the getter so that callers never see a blank name.
        /// </summary>
        private static string _currentSkinName;

        /// <summary>
        /// Skin built by LoadCurrentStyle; once set, it is returned on every later read of Current.
        /// </summary>
        private static ApplicationStyle _current;
        /// <summary>
        /// Lock object for the double-checked creation of _current.
        /// </summary>
        private static object sync = new object();
        /// <summary>
        /// Fallback name used when no name has been set, and when a custom skin's Skin.skn file is
        /// missing.
        /// </summary>
        public static readonly string DefaultSkinName = "EnergyYellowApplicationStyle";
        public abstract string SkinTitle { get; }

        public abstract string SkinName { get; }

        protected abstract void InitOrderDishGridStyles();

        protected abstract void InitDishDataStyles();

        protected abstract void InitDishCookStyles();

        protected abstract void InitPackageDoneDishStyles();

        protected abstract void InitDiningTableStyle();

        protected abstract void InitRegionStyle();

        protected abstract void InitPagingContainerStyle();

        protected abstract void InitGridStyles();

        protected abstract void InitButtonStyles();

        protected abstract void InitModuleStyle();

        protected abstract void InitFloorFuncItemStyle();

        protected abstract void InitCashFuncItemStyle();

        protected abstract void InitCrossDishFuncItemStyle();

        protected abstract void InitTableStateButtonStyle();

        protected abstract void InitTextBoxStyles();

        protected abstract void InitPopPanelStyles();

        protected abstract void InitKeyboardStyles();

        protected abstract void InitComboxPopButtonStyles();

        protected abstract void InitLabelStyles();

        protected abstract void InitDateTimePickerStyles();

        protected abstract void InitTabStyles();

        protected abstract void InitDefaultCollectionControlStyles();

        protected abstract void InitImgResources();

        protected abstract void InitBMLeftMenuStyle();

        protected abstract void InitBMModuleStyle();
        /// <summary>
        /// Folder name under Skins in the application base directory for a custom skin, taken from
        /// the text after the "CustomApplicationStyle|" prefix; in this class only the
        /// CurrentSkinName setter writes it.
        /// </summary>
        protected static string SkinNameTag { get; set; }

        public static string CurrentSkinName
        {
            get
            {
                // A null or blank stored name is replaced by DefaultSkinName on read, so the
                // getter always returns a non-blank name.
                if (string.IsNullOrWhiteSpace(_currentSkinName))
                {
                    _currentSkinName = DefaultSkinName;
                }

                return _currentSkinName;
            }
            set
            {
                // Blank values are ignored, and a value equal to the stored name (ordinal,
                // case-sensitive) does nothing. A custom value is stored as the bare
                // "CustomApplicationStyle", so assigning the same "CustomApplicationStyle|..."
                // string again repeats the work below.
                if (!string.IsNullOrWhiteSpace(value) && !string.Equals(value, _currentSkinName))
                {
                    // The prefix match ignores case, and the length test rejects the bare prefix
                    // with nothing after the bar; such a value falls through to the else branch
                    // and is stored as given.
                    if (value.StartsWith("CustomApplicationStyle|", StringComparison.CurrentCultureIgnoreCase)
                        && value.Length > "CustomApplicationStyle|".Length)
                    {
                        _currentSkinName = "CustomApplicationStyle";
                        // Example: "CustomApplicationStyle|Night" gives SkinNameTag "Night", and
                        // the file checked below is Skins/Night/Skin.skn under the application
                        // base directory.
                        SkinNameTag = value.Substring("CustomApplicationStyle|".Length);
                        if (!File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Skins", SkinNameTag,
                            "Skin.skn")))
                        {
                            // Without the skin file the name falls back to the default, while
                            // SkinNameTag keeps the requested folder name.
                            _currentSkinName = DefaultSkinName;
                        }
                    }
                    else
                    {
                        // Stored as given. It must be the simple class name of an ApplicationStyle
                        // subclass in the DALLALIN.RMS.Skins namespace for LoadCurrentStyle to
                        // create it.
                        _currentSkinName = value;
                    }
                    // Reading Current makes LoadCurrentStyle run when no style has been built yet;
                    // a style that already exists stays cached and is not rebuilt by this setter.
                    var temp = Current;
                }
            }
        }

        /// <summary>
        /// Built from CurrentSkinName at the first read, then shared by every later caller.
        /// </summary>
        public static ApplicationStyle Current
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once a style exists, and
                // the inner test stops two threads that both saw null from building it twice.
                if (_current == null)
                {
                    lock (sync)
                    {
                        if (_current == null)
                        {
                            _current = LoadCurrentStyle();
                        }
                    }
                }
                return _current;
            }
        }

        /// <summary>
        /// 应用主题色 
        /// </summary>
        public Color MainThemeColor { get; set; }

        /// <summary>
        /// TabControl的内置样式
        /// </summary>
        public List<TabStyle> TabStyles { get; set; }

        /// <summary>
        /// Grid的内置样式
        /// </summary>
        public List<GridStyle> GridStyles { get; set; }
        /// <summary>
        /// 点单界面已点列表样式
        /// </summary>
        public List<OrderDishGridStyle> OrderDishGridStyles { get; set; }

        /// <summary>
        /// 点单界面点单容器样式
        /// </summary>
        public List<DishDataStyle> DishDataStyles { get; set; }

        /// <summary>
        /// 点单界面做法界面样式
        /// </summary>
        public List<PackageDoneDishStyle> PackageDoneDishStyles { get; set; }

        /// <summary>
        /// 点单界面商品做法样式
        /// </summary>
        public List<DishCookStyle> DishCookStyles { get; set; }

        /// <summary>
        /// 弹出窗体样式
        /// </summary>
        public List<PopPanelStyle> PopPanelStyles { get; set; }

        /// <summary>
        /// 按钮内置样式
        /// </summary>
        public List<ButtonStyle> ButtonStyles { get; set; }

        /// <summary>
        /// 输入框样式
        /// </summary>
        public List<TextBoxStyle> TextBoxStyles { get; set; }

        /// <summary>
        /// 内置集合控件样式
        /// </summary>
        public List<DefaultCollectionControlStyle> DefaultCollectionControlStyles { get; set; }

        /// <summary>
        /// 点餐界面餐台模块样式
        /// </summary>
        public List<DiningTableStyle> DiningTableStyles { get; set; }

        /// <summary>
        /// 常规区域样式
        /// </summary>
        public List<ControlStyle> RegionStyles { get; set; }

        /// <summary>
        /// 常规分页容器样式
        /// </summary>
        public List<PagingContainerStyle> PagingContainerStyles { get; set; }

        /// <summary>
        /// 按钮模块样式
        /// </summary>
        public List<ModuleButtonStyle> ModuleButtonStyles { get; set; }

        /// <summary>
        /// 楼面模块
        /// </summary>
        public List<FuncItemButtonStyle> FloorFuncItemButtonStyles { get; set; }

        /// <summary>
        /// 收银模式
        /// </summary>
        public List<FuncItemButtonStyle> CashFuncItemButtonStyles { get; set; }

        /// <summary>
        /// 跨品项模式
        /// </summary>
        public List<FuncItemButtonStyle> CrossDishFuncItemButtonStyles { get; set; }

        /// <summary>
        /// 后台主界面模块样式
        /// </summary>
        public List<BMModuleButtonStyle> BMModuleButtonStyles { get; set; }

        /// <summary>
        /// 点餐模式－氛围
        /// </summary>
        public List<TableStateButtonStyle> TableStateButtonStyles { get; set; }

        /// <summary>
        /// 文本框弹出输入键盘点击按钮样式
        /// </summary>
        public List<SelectedControlStyle> ComboxPopButtonStyles { get; set; }

        /// <summary>
        /// POS默认Label颜色
        /// </summary>
        public Color POSDefaultLabelColor { get; set; }

        /// <summary>
        /// Label样式 +CheckBox样式
        /// </summary>
        public List<LabelStyle> LabelOrCheckBoxStyles { get; set; }
        /// <summary>
        /// DateTimePicker样式
        /// </summary>
        public List<DateTimePickerStyle> DateTimePickerStyles { get; set; }

        /// <summary>
        /// 图片资源
        /// </summary>
        public ImgResource ImgResources { get; set; }
        /// <summary>
        /// 键盘样式
        /// </summary>
        public List<SelectedControlStyle> KeyboardStyles { get; set; }
        /// <summary>
        /// 后台主界面左侧菜单样式
        /// </summary>
        public BMLeftMenuStyle BMLeftMenuStyle { get; set; }
        /// <summary>
        /// 自定义样式
        /// </summary>
        private Dictionary<string, ControlStyle> _customerStyles = new Dictionary<string, ControlStyle>();

        /// <summary>
        /// 注册自定义样式
        /// </summary>
        public void RegisterCustomerStyle(string styleId, ControlStyle style)
        {
            // A null or whitespace id throws ArgumentNullException before anything is stored, and
            // a null style does the same below.
            if (string.IsNullOrWhiteSpace(styleId))
            {
                throw new ArgumentNullException("styleId");
            }

            if (style == null)
            {
                throw new ArgumentNullException("style");
            }

            // A repeated id replaces the earlier style instead of throwing, so the last
            // registration wins; ids use the dictionary's default case-sensitive string
            // comparison.
            if (_customerStyles.ContainsKey(styleId))
            {
                _customerStyles[styleId] = style;
            }
            else
            {
                _customerStyles.Add(styleId, style);
            }
        }

        /// <summary>
        /// 获取自定义样式
        /// </summary>
        public ControlStyle GetCustomerStyle(string styleId)
        {
            if (string.IsNullOrWhiteSpace(styleId))
            {
                throw new ArgumentNullException("styleId");
            }

            // Returns null for an id that was never registered on this instance, because
            // registrations belong to each ApplicationStyle object and not to a skin name.
            return _customerStyles.ContainsKey(styleId) ? _customerStyles[styleId] : null;
        }

        /// <summary>
        /// Does no work: every style property keeps its default (null lists, Color.Empty) until
        /// InitStyles or a caller sets it.
        /// </summary>
        protected ApplicationStyle()
        {

        }

        /// <summary>
        /// 加载当前样式
        /// </summary>
        static ApplicationStyle LoadCurrentStyle()
        {
            ApplicationStyle skin = null;
            // When AppRuntimes.IsRuning is false, PeacockBlueApplicationStyle is used whatever
            // name is configured.
            if (!AppRuntimes.IsRuning)
            {
                skin = new PeacockBlueApplicationStyle();
                skin.InitStyles();
                return skin;
            }

            if (string.IsNullOrWhiteSpace(CurrentSkinName))
            {
                skin = new EnergyYellowApplicationStyle();
                skin.InitStyles();
                return skin;
            }
            try
            {
                // The name has no assembly qualifier, so Type.GetType searches only the calling
                // assembly and mscorlib, and the type needs a parameterless constructor. An
                // unknown name makes GetType return null and CreateInstance throw. A type that is
                // not an ApplicationStyle makes the as-cast null and InitStyles throw. Both cases
                // land in the catch. For a custom skin the name looked up is
                // DALLALIN.RMS.Skins.CustomApplicationStyle.
                skin =
                    Activator.CreateInstance(Type.GetType(string.Format("DALLALIN.RMS.Skins.{0}", CurrentSkinName))) as
                        ApplicationStyle;
                skin.InitStyles();
            }
            catch
            {
                // Any failure to resolve, construct or cast the type falls back to
                // PeacockBlueApplicationStyle. InitStyles catches the failures of its own steps,
                // so errors inside Init methods are logged and do not reach this catch.
                skin = new PeacockBlueApplicationStyle();
                skin.InitStyles();
            }
            if (skin == null)
            {
                skin = new PeacockBlueApplicationStyle();
                skin.InitStyles();
            }
            return skin;
        }

        /// <summary>
        /// 初始化所有样式
        /// </summary>
        public virtual void InitStyles()
        {
            // Each group runs in its own try/catch, in the fixed order below. A failing Init
            // method is logged through LogUtil.Error and the remaining groups still run, so only
            // that group's properties stay as they were.
            try
            {
                this.InitOrderDishGridStyles();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化点单界面已点列表样式失败", ex);
            }

            try
            {
                this.InitDishDataStyles();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化点单界面点单容器样式失败", ex);
            }

            try
            {
                this.InitDishCookStyles();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化点单界面商品做法样式失败", ex);
            }

            try
            {
                this.InitPackageDoneDishStyles();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化点单界面,套餐样式失败", ex);
            }

            try
            {
                this.InitDiningTableStyle();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化餐台界面样式失败", ex);
            }

            try
            {
                this.InitRegionStyle();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化常规区域样式失败", ex);
            }

            try
            {
                this.InitPagingContainerStyle();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化常规分页容器样式失败", ex);
            }

            try
            {
                this.InitGridStyles();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化Grid样式失败", ex);
            }



            try
            {
                this.InitButtonStyles();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化Button样式失败", ex);
            }

            try
            {
                this.InitModuleStyle();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化Module样式失败", ex);
            }
            try
            {
                this.InitFloorFuncItemStyle();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化楼面FuncItem样式失败", ex);
            }
            try
            {
                this.InitCashFuncItemStyle();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化收银FuncItem样式失败", ex);
            }
            try
            {
                this.InitCrossDishFuncItemStyle();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始划单FuncItem样式失败", ex);
            }
            try
            {
                this.InitTableStateButtonStyle();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化餐台状态样式失败", ex);
            }

            try
            {
                this.InitTextBoxStyles();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化TextBox样式失败", ex);
            }
            try
            {
                this.InitPopPanelStyles();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化PopPanel样式失败", ex);
            }

            try
            {
                this.InitKeyboardStyles();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化键盘样式失败", ex);
            }
            try
            {
                this.InitComboxPopButtonStyles();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化ComboxPopButton样式失败", ex);
            }
            try
            {
                InitLabelStyles();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化Lable样式失败", ex);
            }
            try
            {
                InitDateTimePickerStyles();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化DateTimePicker样式失败", ex);
            }
            try
            {
                InitTabStyles();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化Tab样式失败", ex);
            }
            try
            {
                InitDefaultCollectionControlStyles();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化DefaultCollection样式失败", ex);
            }
            try
            {
                InitImgResources();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化Img样式失败", ex);
            }

            try
            {
                this.InitBMLeftMenuStyle();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化BMLeftMenu样式失败", ex);
            }
            try
            {
                // Last step; by now InitStyles has tried all 25 abstract Init methods once each.
                this.InitBMModuleStyle();
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化BMModule样式失败", ex);
            }
        }
    }
}
