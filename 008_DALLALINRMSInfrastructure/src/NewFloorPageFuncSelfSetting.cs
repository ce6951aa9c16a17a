/*
 * Lists the table actions available on the newer floor page and builds their default flat button
 * list. Each NewFloorFuncType value becomes one FuncItem whose Name is the number and whose
 * ShortcutKey is the same number as a string. There are no roots, sub-menus or groups as in
 * FloorPageFuncSelfSetting. Two actions start disabled, and every item can be switched on or off
 * later because none is forced enabled.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// Supplies the newer floor page's default items to BasePageFuncSelfSetting through InitFunc.
    /// </summary>
    public class NewFloorPageFuncSelfSetting : BasePageFuncSelfSetting
    {
        /// <summary>
        /// Numbered 1 to 20 without gaps and separate from FloorFuncType, so the same action can
        /// have a different number here: Pay is 15 in this enum and 32 in FloorFuncType, and a Name
        /// from one enum does not identify the same action in the other.
        /// </summary>
        public enum NewFloorFuncType
        {
            /// <summary>
            /// 点单
            /// </summary>
            [EnumDescription("点单")]
            OrderDish = 1,

            /// <summary>
            /// 预结
            /// </summary>
            [EnumDescription("预结")]
            PreSettle = 2,

            /// <summary>
            /// 换台
            /// </summary>
            [EnumDescription("换台")]
            ChangeTable = 3,

            /// <summary>
            /// 比例折扣
            /// </summary>
            [EnumDescription("比例折扣")]
            RateDiscount = 4,

            /// <summary>
            /// 修改台头
            /// </summary>
            [EnumDescription("修改台头")]
            ModifyPeopleNum = 5,

            /// <summary>
            /// 台单打印
            /// </summary>
            [EnumDescription("台单打印")]
            TableBillPrint = 6,

            /// <summary>
            /// 会员消费
            /// </summary>
            [EnumDescription("会员消费")]
            MemberConsumption = 7,

            /// <summary>
            /// 搭台
            /// </summary>
            [EnumDescription("搭台")]
            SplitTable = 8,

            /// <summary>
            /// 整单起菜
            /// </summary>
            [EnumDescription("整单起菜")]
            WholeBillTakeUp = 9,

            /// <summary>
            /// 整单折扣
            /// </summary>
            [EnumDescription("整单折扣")]
            WholeBillDiscount = 10,

            /// <summary>
            /// 折扣
            /// </summary>
            [EnumDescription("折扣方案")]
            DiscountScheme = 11,

            /// <summary>
            /// 并台
            /// </summary>
            [EnumDescription("并台")]
            CombineTable = 12,

            /// <summary>
            /// 加台
            /// </summary>
            [EnumDescription("加台")]
            AddTable = 13,

            /// <summary>
            /// 撤销开台
            /// </summary>
            [EnumDescription("撤销开台")]
            CancelTable = 14,

            /// <summary>
            /// 付款
            /// </summary>
            [EnumDescription("付款")]
            Pay = 15,

            /// <summary>
            /// 类别起菜
            /// </summary>
            [EnumDescription("类别起菜")]
            DishTypeTakeUp = 16,
            /// <summary>
            /// 付款锁
            /// </summary>
            [EnumDescription("付款锁/解锁")]
            SettleLock = 17,
            /// <summary>
            /// 桌台起菜
            /// </summary>
            [EnumDescription("桌台起菜")]
            TableTakeUp =18,
            /// <summary>
            /// 打印开台单
            /// </summary>
            [EnumDescription("打印开台单")]
            PrintOpenTableBill=19,
            /// <summary>
            /// 撤消
            /// </summary>
            [EnumDescription("撤单")]
            CancelOrder=20
        }

        /// <summary>
        /// Returns a new list on each call, so callers can change items without affecting later
        /// defaults. All 20 members appear once, in display order: Pay (15) is placed fifth, right
        /// after RateDiscount, rather than at its numeric position.
        /// </summary>
        protected override List<FuncItem> InitFunc()
        {
            // SettleLock and TableTakeUp set IsEnable = false in their initializers, which takes
            // effect only because they are built with forceEnable false; a forced item would
            // ignore it and stay enabled. Shortcut keys are plain digit strings, e.g. "17" for
            // SettleLock.
            return new List<FuncItem>()
            {
                new FuncItem(false) {Name = (int)NewFloorFuncType.OrderDish, ShortcutKey = ((int)NewFloorFuncType.OrderDish).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.PreSettle, ShortcutKey = ((int)NewFloorFuncType.PreSettle).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.ChangeTable, ShortcutKey = ((int)NewFloorFuncType.ChangeTable).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.RateDiscount, ShortcutKey = ((int)NewFloorFuncType.RateDiscount).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.Pay, ShortcutKey = ((int)NewFloorFuncType.Pay).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.ModifyPeopleNum, ShortcutKey = ((int)NewFloorFuncType.ModifyPeopleNum).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.TableBillPrint, ShortcutKey = ((int)NewFloorFuncType.TableBillPrint).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.MemberConsumption, ShortcutKey = ((int)NewFloorFuncType.MemberConsumption).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.SplitTable, ShortcutKey = ((int)NewFloorFuncType.SplitTable).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.DishTypeTakeUp, ShortcutKey = ((int)NewFloorFuncType.DishTypeTakeUp).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.WholeBillTakeUp, ShortcutKey = ((int)NewFloorFuncType.WholeBillTakeUp).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.WholeBillDiscount, ShortcutKey = ((int)NewFloorFuncType.WholeBillDiscount).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.DiscountScheme, ShortcutKey = ((int)NewFloorFuncType.DiscountScheme).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.CombineTable, ShortcutKey = ((int)NewFloorFuncType.CombineTable).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.AddTable, ShortcutKey = ((int)NewFloorFuncType.AddTable).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.CancelTable, ShortcutKey = ((int)NewFloorFuncType.CancelTable).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.SettleLock, ShortcutKey = ((int)NewFloorFuncType.SettleLock).ToString(),IsEnable=false},
                new FuncItem(false) {Name = (int)NewFloorFuncType.TableTakeUp, ShortcutKey = ((int)NewFloorFuncType.TableTakeUp).ToString(),IsEnable=false},
                new FuncItem(false) {Name = (int)NewFloorFuncType.PrintOpenTableBill, ShortcutKey = ((int)NewFloorFuncType.PrintOpenTableBill).ToString()},
                new FuncItem(false) {Name = (int)NewFloorFuncType.CancelOrder, ShortcutKey = ((int)NewFloorFuncType.CancelOrder).ToString()}

            };
        }
    }
}
