/*
 * Builds the default button layout for the floor page as a tree of FuncItem objects keyed by
 * FloorFuncType numbers. InitFunc creates two fixed-size roots, one for a navigation strip and one
 * for table actions. It hangs growable sub-menus in some of their slots and tags each leaf with
 * the group ids it belongs to. Every item's Name is its enum value cast to int, and apart from the
 * two roots its ShortcutKey is that same number as a string. Nodes that hold children are built
 * with forceEnable true so they cannot be switched off, while leaves can.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// Supplies BasePageFuncSelfSetting with the floor page's initial function tree through the
    /// InitFunc override and adds no state of its own.
    /// </summary>
    public class FloorPageFuncSelfSetting : BasePageFuncSelfSetting
    {
        /// <summary>
        /// Identifies each floor-page function; the numbers, not the declaration order, are what
        /// the items carry, because InitFunc writes them into FuncItem.Name and into ShortcutKey,
        /// so SaleOutUI = 6 yields Name 6 and ShortcutKey "6" and renumbering a member changes
        /// both. Navigation (999) and TableOperation (998) name the two roots, and every member
        /// placed beneath them in InitFunc uses a value from 0 to 44.
        /// </summary>
        public enum FloorFuncType
        {
            /// <summary>
            /// 导航
            /// </summary>
            [EnumDescription("导航")]
            Navigation = 999,

            /// <summary>
            /// 切换
            /// </summary>
            [EnumDescription("切换")]
            CutManagement = 0,

            /// <summary>
            /// 报表
            /// </summary>
            [EnumDescription("报表")]
            Report = 1,

            /// <summary>
            /// 查单
            /// </summary>
            [EnumDescription("查单")]
            FindOrders = 2,

            /// <summary>
            /// 团体开台
            /// </summary>
            [EnumDescription("团体开台")]
            GroupOpenTable = 3,

            /// <summary>
            /// 预订
            /// </summary>
            [EnumDescription("预订")]
            Reservation = 4,

            /// <summary>
            /// 更多
            /// </summary>
            [EnumDescription("更多")]
            More = 5,

            /// <summary>
            /// 沽清
            /// </summary>
            [EnumDescription("沽清")]
            SaleOutUI = 6,

            /// <summary>
            /// 收银
            /// </summary>
            [EnumDescription("收银")]
            PaymentUI = 7,

            /// <summary>
            /// 快餐
            /// </summary>
            [EnumDescription("快餐")]
            SnackUI = 8,

            /// <summary>
            /// 本机参数
            /// </summary>
            [EnumDescription("本机参数")]
            LocalParameters = 9,

            /// <summary>
            /// 修改密码
            /// </summary>
            [EnumDescription("修改密码")]
            ChangePassword = 10,

            /// <summary>
            /// 本机厨单
            /// </summary>
            [EnumDescription("本机厨单")]
            PrintKitBill = 12,

            /// <summary>
            /// 显示桌面
            /// </summary>
            [EnumDescription("显示桌面")]
            ShowDeskUI = 13,

            /// <summary>
            /// 操作日志
            /// </summary>
            [EnumDescription("操作日志")]
            ViewOperationLog = 34,

            /// <summary>
            /// 下载商品图片
            /// </summary>
            [EnumDescription("下载商品图片")]
            DownLoadImage = 31,

            /// <summary>
            /// 餐台操作
            /// </summary>
            [EnumDescription("餐台操作")]
            TableOperation = 998,

            /// <summary>
            /// 点单
            /// </summary>
            [EnumDescription("点单")]
            OrderDish = 14,

            /// <summary>
            /// 预结
            /// </summary>
            [EnumDescription("预结")]
            PreSettle = 15,

            /// <summary>
            /// 换台
            /// </summary>
            [EnumDescription("换台")]
            ChangeTable = 17,

            /// <summary>
            /// 比例折扣
            /// </summary>
            [EnumDescription("比例折扣")]
            RateDiscount = 18,

            /// <summary>
            /// 其他功能
            /// </summary>
            [EnumDescription("其他功能")]
            OtherFuncs = 16,

            /// <summary>
            /// 修改台头
            /// </summary>
            [EnumDescription("修改台头")]
            ModifyPeopleNum = 19,

            /// <summary>
            /// 台单打印
            /// </summary>
            [EnumDescription("台单打印")]
            TableBillPrint = 20,

            /// <summary>
            /// 会员消费
            /// </summary>
            [EnumDescription("会员消费")]
            MemberConsumption = 21,

            /// <summary>
            /// 搭台
            /// </summary>
            [EnumDescription("搭台")]
            SplitTable = 22,

            /// <summary>
            /// 整单起菜
            /// </summary>
            [EnumDescription("整单起菜")]
            WholeBillTakeUp = 24,

            /// <summary>
            /// 整单折扣
            /// </summary>
            [EnumDescription("整单折扣")]
            WholeBillDiscount = 25,

            /// <summary>
            /// 折扣
            /// </summary>
            [EnumDescription("折扣方案")]
            DiscountScheme = 26,

            /// <summary>
            /// 并台
            /// </summary>
            [EnumDescription("并台")]
            CombineTable = 27,

            /// <summary>
            /// 加台
            /// </summary>
            [EnumDescription("加台")]
            AddTable = 28,

            /// <summary>
            /// 撤销开台
            /// </summary>
            [EnumDescription("撤销开台")]
            CancelTable = 29,

            /// <summary>
            /// 付款
            /// </summary>
            [EnumDescription("付款")]
            Pay = 32,

            /// <summary>
            /// 同步数据
            /// </summary>
            [EnumDescription("同步数据")]
            DownloadBaseData = 37,

            /// <summary>
            /// 划单模式
            /// </summary>
            [EnumDescription("划单模式")]
            CrossDishMode = 42,

            /// <summary>
            /// 类别起菜
            /// </summary>
            [EnumDescription("类别起菜")]
            DishTypeTakeUp = 43,

            /// <summary>
            /// 存酒管理
            /// </summary>
            [EnumDescription("存酒管理")]
            SaveWineManager = 44,
            
            /// <summary>
            /// 注销
            /// </summary>
            [EnumDescription("注销")]
            LogOut=100
        }

        /// <summary>
        /// Builds a fresh tree on every call from two fixed-size roots, whose FuncList setters copy
        /// child references into their slots, plus sub-menus stored as ordinary lists. Children are
        /// attached to CutManagement, More and OtherFuncs before those nodes go into a root, but
        /// the roots hold the same instances, so attaching them later would give the same result.
        /// </summary>
        protected override List<FuncItem> InitFunc()
        {
            List<FuncItem> itemList = new List<FuncItem>();

            // Root of the navigation strip: ItemCount = 6 switches FuncList into fixed mode with
            // six slots, and forceEnable true keeps IsEnable true whatever is assigned. The empty
            // ShortcutKey leaves the root without the numeric key its descendants get.
            FuncItem funcNavigateMenu = new FuncItem(true) { Name = (int)FloorFuncType.Navigation, ItemCount = 6, ShortcutKey = string.Empty };
            // Sub-menu node in the navigation strip; without ItemCount its FuncList is a growable
            // list. Its GroupList names only the Navigation group, while the leaves below it carry
            // three group ids.
            FuncItem funcCutManagement = new FuncItem(true) { Name = (int)FloorFuncType.CutManagement, ShortcutKey = ((int)FloorFuncType.CutManagement).ToString(), GroupList = new List<int> { (int)FloorFuncType.Navigation } };
            // Second growable sub-menu of the navigation strip, built the same way as
            // CutManagement and likewise forced enabled.
            FuncItem funcMore = new FuncItem(true) { Name = (int)FloorFuncType.More, ShortcutKey = ((int)FloorFuncType.More).ToString(), GroupList = new List<int> { (int)FloorFuncType.Navigation } };
            // Four mode-switch leaves under CutManagement, e.g. CrossDishMode gets Name 42 and
            // ShortcutKey "42". Each lists Navigation, CutManagement and More as its groups, so a
            // leaf is tagged with both sub-menus, not just the one that holds it.
            funcCutManagement.FuncList = new List<FuncItem>()
            {
                new FuncItem(false){Name=(int)FloorFuncType.SaleOutUI,ShortcutKey = ((int)FloorFuncType.SaleOutUI).ToString(),GroupList = new List<int>{(int)FloorFuncType.Navigation,(int)FloorFuncType.CutManagement,(int)FloorFuncType.More}},
                new FuncItem(false){Name=(int)FloorFuncType.PaymentUI,ShortcutKey = ((int)FloorFuncType.PaymentUI).ToString(),GroupList = new List<int>{(int)FloorFuncType.Navigation,(int)FloorFuncType.CutManagement,(int)FloorFuncType.More}},
                new FuncItem(false){Name=(int)FloorFuncType.SnackUI,ShortcutKey = ((int)FloorFuncType.SnackUI).ToString(),GroupList = new List<int>{(int)FloorFuncType.Navigation,(int)FloorFuncType.CutManagement,(int)FloorFuncType.More}},
                new FuncItem(false){Name=(int)FloorFuncType.CrossDishMode,ShortcutKey = ((int)FloorFuncType.CrossDishMode).ToString(),GroupList = new List<int>{(int)FloorFuncType.Navigation,(int)FloorFuncType.CutManagement,(int)FloorFuncType.More}}
            };
            // Seven leaves under More, tagged with the same three group ids as the CutManagement
            // leaves; because More is not fixed-size, the setter copies these elements into the
            // node's own list.
            funcMore.FuncList = new List<FuncItem>()
            {
                new FuncItem(false){Name = (int)FloorFuncType.LocalParameters,ShortcutKey = ((int)FloorFuncType.LocalParameters).ToString(),GroupList = new List<int>{(int)FloorFuncType.Navigation,(int)FloorFuncType.CutManagement,(int)FloorFuncType.More}},
                new FuncItem(false){Name = (int)FloorFuncType.ChangePassword,ShortcutKey = ((int)FloorFuncType.ChangePassword).ToString(),GroupList = new List<int>{(int)FloorFuncType.Navigation,(int)FloorFuncType.CutManagement,(int)FloorFuncType.More}},
                new FuncItem(false){Name = (int)FloorFuncType.PrintKitBill,ShortcutKey = ((int)FloorFuncType.PrintKitBill).ToString(),GroupList = new List<int>{(int)FloorFuncType.Navigation,(int)FloorFuncType.CutManagement,(int)FloorFuncType.More}},
                new FuncItem(false){Name = (int)FloorFuncType.ShowDeskUI,ShortcutKey = ((int)FloorFuncType.ShowDeskUI).ToString(),GroupList = new List<int>{(int)FloorFuncType.Navigation,(int)FloorFuncType.CutManagement,(int)FloorFuncType.More}},
                new FuncItem(false){Name = (int)FloorFuncType.ViewOperationLog,ShortcutKey = ((int)FloorFuncType.ViewOperationLog).ToString(),GroupList = new List<int>{(int)FloorFuncType.Navigation,(int)FloorFuncType.CutManagement,(int)FloorFuncType.More}},
                new FuncItem(false){Name = (int)FloorFuncType.DownLoadImage,ShortcutKey = ((int)FloorFuncType.DownLoadImage).ToString(),GroupList = new List<int>{(int)FloorFuncType.Navigation,(int)FloorFuncType.CutManagement,(int)FloorFuncType.More}},
                new FuncItem(false){Name = (int)FloorFuncType.SaveWineManager,ShortcutKey = ((int)FloorFuncType.SaveWineManager).ToString(),GroupList = new List<int>{(int)FloorFuncType.Navigation,(int)FloorFuncType.CutManagement,(int)FloorFuncType.More}}
            };

            // Exactly six entries fill the six slots: CutManagement, four direct leaves and More,
            // in display order. With fewer, the FuncItem setter pads the remaining slots with
            // blank items whose Name is -1; with more, the extras are dropped, so adding a button
            // here also needs ItemCount raised.
            funcNavigateMenu.FuncList = new List<FuncItem>()
            {
                funcCutManagement,
                new FuncItem(false){Name=(int)FloorFuncType.Report,ShortcutKey = ((int)FloorFuncType.Report).ToString(),GroupList = new List<int>{(int)FloorFuncType.Navigation,(int)FloorFuncType.CutManagement,(int)FloorFuncType.More}},
                new FuncItem(false){Name=(int)FloorFuncType.FindOrders,ShortcutKey = ((int)FloorFuncType.FindOrders).ToString(),GroupList = new List<int>{(int)FloorFuncType.Navigation,(int)FloorFuncType.CutManagement,(int)FloorFuncType.More}},
                new FuncItem(false){Name=(int)FloorFuncType.GroupOpenTable,ShortcutKey = ((int)FloorFuncType.GroupOpenTable).ToString(),GroupList = new List<int>{(int)FloorFuncType.Navigation,(int)FloorFuncType.CutManagement,(int)FloorFuncType.More}},
                new FuncItem(false){Name=(int)FloorFuncType.Reservation,ShortcutKey = ((int)FloorFuncType.Reservation).ToString(),GroupList = new List<int>{(int)FloorFuncType.Navigation,(int)FloorFuncType.CutManagement,(int)FloorFuncType.More}},
                funcMore
            };
            // Assigned after FuncList; the GroupList setter copies the values, so the root belongs
            // to the Navigation group only.
            funcNavigateMenu.GroupList = new List<int> { (int)FloorFuncType.Navigation };

            // Root of the table-action area with five fixed slots and no ShortcutKey; no GroupList
            // is set, so its getter returns an empty list.
            FuncItem funcTableOperation = new FuncItem(true) { Name = (int)FloorFuncType.TableOperation, ItemCount = 5, ShortcutKey = string.Empty };
            // Growable sub-menu for the remaining table actions, forced enabled and grouped under
            // TableOperation only.
            FuncItem funcOtherFunc = new FuncItem(true) { Name = (int)FloorFuncType.OtherFuncs, ShortcutKey = ((int)FloorFuncType.OtherFuncs).ToString(), GroupList = new List<int> { (int)FloorFuncType.TableOperation } };
            // Twelve leaves, each tagged with TableOperation and OtherFuncs. Their order here is
            // their position in the sub-menu, e.g. DishTypeTakeUp (43) comes before
            // WholeBillTakeUp (24), so the numbering does not set position.
            funcOtherFunc.FuncList = new List<FuncItem>()
            {
                new FuncItem(false){Name=(int)FloorFuncType.ModifyPeopleNum,ShortcutKey = ((int)FloorFuncType.ModifyPeopleNum).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}},
                new FuncItem(false){Name=(int)FloorFuncType.TableBillPrint,ShortcutKey = ((int)FloorFuncType.TableBillPrint).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}},
                new FuncItem(false){Name=(int)FloorFuncType.MemberConsumption,ShortcutKey = ((int)FloorFuncType.MemberConsumption).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}},
                new FuncItem(false){Name=(int)FloorFuncType.SplitTable,ShortcutKey = ((int)FloorFuncType.SplitTable).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}},
                new FuncItem(false){Name=(int)FloorFuncType.DishTypeTakeUp,ShortcutKey = ((int)FloorFuncType.DishTypeTakeUp).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}},
                new FuncItem(false){Name=(int)FloorFuncType.WholeBillTakeUp,ShortcutKey = ((int)FloorFuncType.WholeBillTakeUp).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}},
                new FuncItem(false){Name=(int)FloorFuncType.WholeBillDiscount,ShortcutKey = ((int)FloorFuncType.WholeBillDiscount).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}},
                new FuncItem(false){Name=(int)FloorFuncType.DiscountScheme,ShortcutKey = ((int)FloorFuncType.DiscountScheme).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}},
                new FuncItem(false){Name=(int)FloorFuncType.CombineTable,ShortcutKey = ((int)FloorFuncType.CombineTable).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}},
                new FuncItem(false){Name=(int)FloorFuncType.AddTable,ShortcutKey = ((int)FloorFuncType.AddTable).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}},
                new FuncItem(false){Name=(int)FloorFuncType.CancelTable,ShortcutKey = ((int)FloorFuncType.CancelTable).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}},
                new FuncItem(false){Name=(int)FloorFuncType.Pay,ShortcutKey = ((int)FloorFuncType.Pay).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}}
            };
            // Fills the five slots with four direct actions followed by the OtherFuncs node; the
            // direct actions carry the same two group ids as the OtherFuncs leaves.
            funcTableOperation.FuncList = new List<FuncItem>()
            {
                new FuncItem(false){Name=(int)FloorFuncType.OrderDish,ShortcutKey = ((int)FloorFuncType.OrderDish).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}},
                new FuncItem(false){Name=(int)FloorFuncType.PreSettle,ShortcutKey = ((int)FloorFuncType.PreSettle).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}},
                new FuncItem(false){Name=(int)FloorFuncType.ChangeTable,ShortcutKey = ((int)FloorFuncType.ChangeTable).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}},
                new FuncItem(false){Name=(int)FloorFuncType.RateDiscount,ShortcutKey = ((int)FloorFuncType.RateDiscount).ToString(),GroupList = new List<int>{(int)FloorFuncType.TableOperation,(int)FloorFuncType.OtherFuncs}},
                funcOtherFunc
            };

            // Returns the two roots and the three sub-menu nodes as one flat list. CutManagement,
            // More and OtherFuncs are the same instances that also sit inside a root, so changing
            // one of those nodes' children is visible both through this list and through its root.
            itemList.AddRange(new List<FuncItem> { funcNavigateMenu, funcCutManagement, funcMore,funcTableOperation, funcOtherFunc });

            return itemList;
        }
    }
}
