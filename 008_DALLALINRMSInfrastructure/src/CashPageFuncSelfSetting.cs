/*
 * Defines the cashier screen's function ids and builds its default layout for
 * BasePageFuncSelfSetting. Each id's number, as text, is also its default shortcut key, so the
 * default keys never repeat. The Navigation area lists FindOrders, ShiftExchange and three
 * sub-areas. Those same sub-area objects are also top-level entries in the returned list, which
 * lets DataSouce give each of their children a Parent.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 收银台操作功能自定义
    /// </summary>
    public class CashPageFuncSelfSetting : BasePageFuncSelfSetting
    {
        /// <summary>
        /// These numbers are the item Names that saved settings are matched by. They are unique
        /// only within this screen, so changing one stops saved layouts from matching that item.
        /// </summary>
        public enum CashFuncType
        {
            /// <summary>
            /// Navigation, 9999, is the top area and has an empty shortcut key.
            /// </summary>
            [EnumDescription("导航")]
            Navigation = 9999,
            [EnumDescription("查单")]
            FindOrders = 1,
            [EnumDescription("交班")]
            ShiftExchange = 2,
            [EnumDescription("切换")]
            CutManagement = 3,
            [EnumDescription("更多")]
            More = 5,
            [EnumDescription("日结")]
            DaySettlement = 6,
            [EnumDescription("楼面")]
            FloorUI = 12,
            [EnumDescription("沽清")]
            SaleOutUI = 13,
            [EnumDescription("快餐")]
            SnackUI = 14,
            [EnumDescription("本机参数")]
            LocalParameters = 17,
            [EnumDescription("停电预结")]
            PowerCutPreSettle = 19,
            [EnumDescription("预订")]
            Reservation = 20,
            [EnumDescription("开钱箱")]
            OpenCashBox = 21,
            [EnumDescription("修改密码")]
            ChangePassword = 22,
            [EnumDescription("显示桌面")]
            ShowDeskUI = 23,
            [EnumDescription("操作日志")]
            ViewOperationLog = 24,
            /// <summary>
            /// Not part of the default tree; LoadDownloadBaseData adds it under More.
            /// </summary>
            [EnumDescription("同步数据")]
            DownloadBaseData = 37,
            [EnumDescription("会员管理")]
            MemberManagement = 38,
            [EnumDescription("发卡")]
            MemberSendCard = 39,
            [EnumDescription("会员操作")]
            MemberOperate = 40,
            [EnumDescription("划单模式")]
            CrossDishMode = 42,
            [EnumDescription("存酒管理")]
            SaveWineManager = 43,
            [EnumDescription("会员开票")]
            MemberInvoiceQuata = 44,
            [EnumDescription("检测升级")]
            CheckUpgrade = 45,
            [EnumDescription("注销")]
            LogOut = 100,
        }

        protected override List<FuncItem> InitFunc()
        {
            List<FuncItem> list = new List<FuncItem>();
            // ItemCount is 6, while the default Navigation list holds five entries.
            FuncItem first = new FuncItem(true)
            {
                Name = (int)CashFuncType.Navigation,
                ItemCount = 6,
                ShortcutKey = string.Empty
            };

            // Member area with three children. Its GroupList allows it only in Navigation.
            FuncItem vip = new FuncItem(true)
            {
                Name = (int)CashFuncType.MemberManagement,
                ShortcutKey = ((int)CashFuncType.MemberManagement).ToString(),
                FuncList = new List<FuncItem>()
                    {
                        new FuncItem(false){Name=(int)CashFuncType.MemberSendCard,ShortcutKey=((int)CashFuncType.MemberSendCard).ToString()},
                        new FuncItem(false){Name=(int)CashFuncType.MemberOperate,ShortcutKey=((int)CashFuncType.MemberOperate).ToString()},
                        new FuncItem(false){Name=(int)CashFuncType.MemberInvoiceQuata,ShortcutKey=((int)CashFuncType.MemberInvoiceQuata).ToString()}
                    },
                GroupList = new List<int>() { (int)CashFuncType.Navigation }
            };

            FuncItem shift = new FuncItem(true)
            {
                Name = (int)CashFuncType.CutManagement,
                ShortcutKey = ((int)CashFuncType.CutManagement).ToString(),
                FuncList = new List<FuncItem>()
                    {
                        new FuncItem(false){Name=(int)CashFuncType.FloorUI,ShortcutKey=((int)CashFuncType.FloorUI).ToString()},
                        new FuncItem(false){Name=(int)CashFuncType.SaleOutUI,ShortcutKey=((int)CashFuncType.SaleOutUI).ToString()},
                        new FuncItem(false){Name=(int)CashFuncType.SnackUI,ShortcutKey=((int)CashFuncType.SnackUI).ToString()},
                        new FuncItem(false){Name=(int)CashFuncType.CrossDishMode,ShortcutKey=((int)CashFuncType.CrossDishMode).ToString()}
                    },
                GroupList = new List<int>() { (int)CashFuncType.Navigation }
            };

            // The More area's children are assigned after construction. That list sets their
            // default order.
            FuncItem settings = new FuncItem(true)
            {
                Name = (int)CashFuncType.More,
                ShortcutKey = ((int)CashFuncType.More).ToString(),
                GroupList = new List<int>() { (int)CashFuncType.Navigation }
            };

            settings.FuncList = new List<FuncItem>()
            {
                new FuncItem(false){Name=(int)CashFuncType.DaySettlement,ShortcutKey=((int)CashFuncType.DaySettlement).ToString()},
                new FuncItem(false){Name=(int)CashFuncType.LocalParameters,ShortcutKey=((int)CashFuncType.LocalParameters).ToString()},
                new FuncItem(false){Name=(int)CashFuncType.PowerCutPreSettle,ShortcutKey=((int)CashFuncType.PowerCutPreSettle).ToString()},
                new FuncItem(false){Name=(int)CashFuncType.Reservation,ShortcutKey=((int)CashFuncType.Reservation).ToString()},
                new FuncItem(false){Name=(int)CashFuncType.OpenCashBox,ShortcutKey=((int)CashFuncType.OpenCashBox).ToString()},
                new FuncItem(false){Name=(int)CashFuncType.ChangePassword,ShortcutKey=((int)CashFuncType.ChangePassword).ToString()},
                new FuncItem(false){Name=(int)CashFuncType.ShowDeskUI,ShortcutKey=((int)CashFuncType.ShowDeskUI).ToString()},
                new FuncItem(false){Name=(int)CashFuncType.ViewOperationLog,ShortcutKey=((int)CashFuncType.ViewOperationLog).ToString()},
                new FuncItem(false){Name=(int)CashFuncType.SaveWineManager,ShortcutKey=((int)CashFuncType.SaveWineManager).ToString()},
                new FuncItem(false){Name=(int)CashFuncType.CheckUpgrade,ShortcutKey=((int)CashFuncType.CheckUpgrade).ToString()}
            };
            // Holds the shared shift, vip and settings objects, so they must be built first. A
            // change made through either reference affects the same item.
            first.FuncList = new List<FuncItem>()
                {
                    new FuncItem(false){Name=(int)CashFuncType.FindOrders,ShortcutKey=((int)CashFuncType.FindOrders).ToString()},
                    new FuncItem(false){Name=(int)CashFuncType.ShiftExchange,ShortcutKey=((int)CashFuncType.ShiftExchange).ToString()},
                    shift,
                    vip,
                    settings
                };
            first.GroupList = new List<int>() { (int)CashFuncType.Navigation };

            // Navigation comes first, so its children lead the flattened DataSouce list, followed
            // by the children of the switch, member and More areas.
            list.AddRange(new List<FuncItem>() {
                first,
                shift,
                vip,
                settings
            });

            return list;
        }
    }
}
