/*
 * Defines the main-menu functions, a ShortcutAttribute that attaches a key string to each enum
 * member, and the default flat menu built from them. InitFunc creates one FuncItem per
 * MenuFuncType member, storing the enum number in Name and asking ShortcutAttribute.GetShortcut
 * for the key. GetShortcut reads the attribute once by reflection and then serves it from a static
 * cache shared by all enum types. Unlike the floor pages, no item here has children, groups or a
 * forced enabled state.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// Settings for the main menu page; adds the IsFromManager flag and supplies the default item
    /// list through InitFunc.
    /// </summary>
    public class MenuPageFuncSelfSetting : BasePageFuncSelfSetting
    {
        // 本机菜单
        [Serializable]
        [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
        public class ShortcutAttribute : Attribute
        {
            /// <summary>
            /// Process-wide cache from enum type plus member name to the shortcut found, shared by
            /// every enum queried; entries are never removed.
            /// </summary>
            private static Dictionary<string, string> enumShortcut = new Dictionary<string, string>();
            /// <summary>
            /// Taken only around the insert into enumShortcut.
            /// </summary>
            private static Object locker = new object();
            public string Shortcut { get; set; }

            /// <summary>
            /// Null is accepted here, and it is what every MenuFuncType member passes.
            /// </summary>
            public ShortcutAttribute(string shortcut)
            {
                this.Shortcut = shortcut;
            }
            /// <summary>
            /// Overload that takes the enum type from the value itself.
            /// </summary>
            public static string GetShortcut(Enum a)
            {
                return GetShortcut(a.GetType(), a);
            }
            /// <summary>
            /// Both overloads share one cache; the key and the field lookup are built from
            /// enumType, not from enumValue's own type.
            /// </summary>
            public static string GetShortcut(Type enumType, Enum enumValue)
            {
                Type type = enumType;
                // The key joins the enum type's name and the member name, e.g. one ending
                // ".Report" for MenuFuncType.Report, so equal member names in different enums do
                // not collide.
                string key = type.ToString() + "." + enumValue.ToString();
                if (enumShortcut.ContainsKey(key)) return enumShortcut[key];
                // ToString gives the member name for a defined value; for a number with no
                // matching member it gives digits, GetField finds nothing, and the method returns
                // an empty string without caching it.
                FieldInfo field = type.GetField(enumValue.ToString());
                string result = string.Empty;
                if (field != null)
                {
                    // A member without the attribute is still cached, with an empty string; a
                    // member marked Shortcut(null) caches and returns null.
                    ShortcutAttribute att = Attribute.GetCustomAttribute(field, typeof(ShortcutAttribute)) as ShortcutAttribute;
                    if (att != null)
                        result = att.Shortcut;
                    lock (locker)
                    {
                        enumShortcut.Add(key, result);
                    }
                    return result;
                }
                return result;
            }
        }
        /// <summary>
        /// Main-menu function ids whose numbers go into FuncItem.Name. Every member is marked
        /// Shortcut(null), so GetShortcut yields null for each and the menu items start without a
        /// shortcut key.
        /// </summary>
        public enum MenuFuncType
        {
            /// <summary>
            /// 修改密码
            /// </summary>
            [EnumDescription("修改密码"), Shortcut(null)]
            ChangePassword = 1,

            /// <summary>
            /// 同步数据
            /// </summary>
            [EnumDescription("同步数据"), Shortcut(null)]
            DownloadBaseData = 2,

            /// <summary>
            /// 划单模式
            /// </summary>
            [EnumDescription("划单模式"), Shortcut(null)]
            CrossDishMode = 3,
            /// <summary>
            /// 团体开台
            /// </summary>
            [EnumDescription("团体开台"), Shortcut(null)]
            GroupOpenTable = 5,

            /// <summary>
            /// 本机参数
            /// </summary>
            [EnumDescription("本机参数"), Shortcut(null)]
            LocalParameters = 6,

            /// <summary>
            /// 本机厨单
            /// </summary>
            [EnumDescription("本机厨单"), Shortcut(null)]
            PrintKitBill = 8,

            /// <summary>
            /// 报表
            /// </summary>
            [EnumDescription("报表"), Shortcut(null)]
            Report = 9,

            /// <summary>
            /// 预订
            /// </summary>
            [EnumDescription("预订"), Shortcut(null)]
            Reservation = 10,

            /// <summary>
            /// 沽清
            /// </summary>
            [EnumDescription("商品沽清"), Shortcut(null)]
            SaleOutUI = 11,

            /// <summary>
            /// 存酒管理
            /// </summary>
            [EnumDescription("存酒管理"), Shortcut(null)]
            SaveWineManager = 12,

            /// <summary>
            /// 快餐
            /// </summary>
            [EnumDescription("快餐"), Shortcut(null)]
            SnackUI = 14,

            /// <summary>
            /// 操作日志
            /// </summary>
            [EnumDescription("操作日志"), Shortcut(null)]
            ViewOperationLog = 15,

            /// <summary>
            /// 线上打印设置
            /// </summary>
            [EnumDescription("线上打印设置"), Shortcut(null)]
            OnlinePrintSetting = 16,
            /// <summary>
            /// 界面功能设置
            /// </summary>
            [EnumDescription("界面功能设置"), Shortcut(null)]
            UIFuncSetting = 17,

            /// <summary>
            /// 正餐模式
            /// </summary>
            [EnumDescription("正餐模式"), Shortcut(null)]
            NormalDiningTableUI = 18,

            /// <summary>
            /// 会员管理
            /// </summary>
            [EnumDescription("会员管理"), Shortcut(null)]
            MemberManager = 19,

            /// <summary>
            /// 日结
            /// </summary>
            [EnumDescription("日结"), Shortcut(null)]
            DaySettle = 20,

            /// <summary>
            /// 交班
            /// </summary>
            [EnumDescription("交班"), Shortcut(null)]
            ShiftExchnage = 21,

            /// <summary>
            /// 开钱箱
            /// </summary>
            [EnumDescription("开钱箱"), Shortcut(null)]
            OpenCashierBox = 22,

            /// <summary>
            /// 下载商品图片
            /// </summary>
            [EnumDescription("下载图片"), Shortcut(null)]
            DownLoadImage = 23,
            /// <summary>
            /// 打印和小票设置
            /// </summary>
            [EnumDescription("打印和小票设置"), Shortcut(null)]
            KitPrintSetting = 24,
            /// <summary>
            /// 外卖管理
            /// </summary>
            [EnumDescription("外卖管理"), Shortcut(null)]
            Taketout = 25,
            /// <summary>
            /// 商品管理
            /// </summary>
            [EnumDescription("商品管理"), Shortcut(null)]
            DishManager = 30,
            /// <summary>
            /// 做法沽清
            /// </summary>
            [EnumDescription("做法沽清"), Shortcut(null)]
            DishCookingSaleout = 31,
            /// <summary>
            /// 厨打查询和打印
            /// </summary>
            [EnumDescription("厨打查询和打印"), Shortcut(null)]
            KitPrintQuery = 32,
            /// <summary>
            /// 挂账管理
            /// </summary>
            [EnumDescription("挂账管理"), Shortcut(null)]
            Credit = 33
        }

        public bool IsFromManager { get; set; }

        /// <summary>
        /// Both accessors delegate to BasePageFuncSelfSetting.SettingData, so what is read and
        /// stored is the base class's value.
        /// </summary>
        public override List<FuncItem> SettingData
        {
            get
            {
                var isFromManager = IsFromManager;

                return base.SettingData;
            }
            set
            {
                base.SettingData = value;
            }
        }

        /// <summary>
        /// Builds a new flat list on each call with one item for each of the 26 MenuFuncType
        /// members, in display order rather than numeric order: NormalDiningTableUI (18) comes
        /// first and KitPrintQuery (32) last. Every item is created with forceEnable false, so
        /// IsEnable can later be switched off, and none gets ItemCount, children or groups.
        /// </summary>
        protected override List<FuncItem> InitFunc()
        {
            var itemList = new List<FuncItem>();

            // The first GetShortcut call for a member reads its attribute by reflection and caches
            // the result; repeated InitFunc calls are then served from the cache.
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.NormalDiningTableUI, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.NormalDiningTableUI) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.SnackUI, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.SnackUI) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.ShiftExchnage, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.ShiftExchnage) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.DaySettle, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.DaySettle) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.Report, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.Report) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.SaleOutUI, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.SaleOutUI) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.DownloadBaseData, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.DownloadBaseData) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.MemberManager, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.MemberManager) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.Taketout, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.Taketout) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.Reservation, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.Reservation) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.CrossDishMode, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.CrossDishMode) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.Credit, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.Credit) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.SaveWineManager, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.SaveWineManager) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.LocalParameters, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.LocalParameters) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.KitPrintSetting, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.KitPrintSetting) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.DishManager, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.DishManager) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.DishCookingSaleout, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.DishCookingSaleout) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.GroupOpenTable, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.GroupOpenTable) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.OnlinePrintSetting, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.OnlinePrintSetting) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.UIFuncSetting, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.UIFuncSetting) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.PrintKitBill, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.PrintKitBill) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.ChangePassword, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.ChangePassword) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.OpenCashierBox, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.OpenCashierBox) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.DownLoadImage, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.DownLoadImage) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.ViewOperationLog, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.ViewOperationLog) });
            itemList.Add(new FuncItem(false) { Name = (int)MenuFuncType.KitPrintQuery, ShortcutKey = ShortcutAttribute.GetShortcut(MenuFuncType.KitPrintQuery) });

            return itemList;
        }
    }
}
