/*
 * Holds one role's limits for discount, gift, return, cut, order-free and round-off amounts, plus
 * on/off flags and per-dish operation lists, and merges two roles with operator +. A new object
 * starts DiscountLimit and every amount limit at -1, while Empty sets them to 100 and 0. The +
 * operator writes the merged result into its left operand and returns it. DiscountLimit takes the
 * smaller value, amount limits take the larger, a negative on either side yields -1, flags become
 * 1 if either side is 1, and dish lists are joined and deduplicated.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    public class RolePermissionVModel
    {
        /// <summary>
        /// Only DiscountLimit and the decimal amount limits get -1. The other int fields, such as
        /// SingleFreeLimitType and ReturnDishMinutesLimit, stay 0, and all four lists stay null.
        /// </summary>
        public RolePermissionVModel()
        {
            DiscountLimit = -1;
            SingleDiscountLimit = -1;
            DailyDiscountLimit = -1;
            MonthlyDiscountLimit = -1;
            SingleFreeLimit = -1;
            DailyFreeLimit = -1;
            MonthlyFreeLimit = -1;
            SingleReturnLimit = -1;
            DailyReturnLimit = -1;
            MonthlyReturnLimit = -1;
            SingleCutLimit = -1;
            DailyCutLimit = -1;
            MonthlyCutLimit = -1;
            // Order-free and round-off limits get the -1 default here, and operator + merges them
            // like the other amounts.
            SingleOrderFreeLimit = -1;
            DailyOrderFreeLimit = -1;
            MonthlyOrderFreeLimit = -1;
            SingleRoundOffLimit = -1;
            DailyRoundOffLimit = -1;
            MonthlyRoundOffLimit = -1;
        }

        /// <summary>
        /// 折扣权限
        /// </summary>
        public int DiscountLimit { get; set; }

        /// <summary>
        /// 单次折扣最大金额
        /// </summary>
        public decimal SingleDiscountLimit { get; set; }


        /// <summary>
        /// 单日折扣最大金额
        /// </summary>
        public decimal DailyDiscountLimit { get; set; }

        /// <summary>
        /// 单月折扣最大金额
        /// </summary>
        public decimal MonthlyDiscountLimit { get; set; }

        /// <summary>
        /// 单次赠送最大金额
        /// </summary>
        public decimal SingleFreeLimit { get; set; }

        /// <summary>
        /// 单次赠送类型(1-原价,2-几折)
        /// </summary>
        public int SingleFreeLimitType { get; set; }

        /// <summary>
        /// 单次赠送折扣率 
        /// </summary>
        public decimal SingleFreeRate { get; set; }

        /// <summary>
        /// 单日赠送最大金额
        /// </summary>
        public decimal DailyFreeLimit { get; set; }

        /// <summary>
        /// 单月赠送最大金额
        /// </summary>
        public decimal MonthlyFreeLimit { get; set; }

        /// <summary>
        /// 单次退菜最大金额
        /// </summary>
        public decimal SingleReturnLimit { get; set; }

        /// <summary>
        /// 单日退菜最大金额
        /// </summary>
        public decimal DailyReturnLimit { get; set; }

        /// <summary>
        /// 单月退菜最大金额
        /// </summary>
        public decimal MonthlyReturnLimit { get; set; }

        /// <summary>
        /// 单次减免最大金额
        /// </summary>
        public decimal SingleCutLimit { get; set; }

        /// <summary>
        /// 单日减免最大金额
        /// </summary>
        public decimal DailyCutLimit { get; set; }

        /// <summary>
        /// 单月减免最大金额
        /// </summary>
        public decimal MonthlyCutLimit { get; set; }

        /// <summary>
        /// 单次免单最大金额
        /// </summary>
        public decimal SingleOrderFreeLimit { get; set; }

        /// <summary>
        /// 单日免单最大金额
        /// </summary>
        public decimal DailyOrderFreeLimit { get; set; }

        /// <summary>
        /// 单月免单最大金额
        /// </summary>
        public decimal MonthlyOrderFreeLimit { get; set; }

        /// <summary>
        /// 单次抹零最大金额
        /// </summary>
        public decimal SingleRoundOffLimit { get; set; }

        /// <summary>
        /// 单日抹零最大金额
        /// </summary>
        public decimal DailyRoundOffLimit { get; set; }

        /// <summary>
        /// 单月抹零最大金额
        /// </summary>
        public decimal MonthlyRoundOffLimit { get; set; }

        /// <summary>
        /// 退菜分钟限制
        /// </summary>
        public int ReturnDishMinutesLimit { get; set; }

        /// <summary>
        /// 赠菜、赠折扣上限，是否有权操作
        /// </summary>
        public int IsEnableGivePower { get; set; }

        /// <summary>
        /// 退菜退打折、退折上限，是否有权操作
        /// </summary>
        public int IsEnableBackPower { get; set; }

        /// <summary>
        /// 下单折扣上限，是否有权操作
        /// </summary>
        public int IsEnableOrderPower { get; set; }

        /// <summary>
        /// 是否允许登录pos设备
        /// </summary>
        public int NotAllowLoginPos { get; set; }

        /// <summary>
        /// 允许绑定kds设备
        /// </summary>
        public int AllowBindKdsDevice { get; set; }

        /// <summary>
        /// Null unless a caller sets it or operator + runs, which replaces a null list on either
        /// operand with an empty one before merging.
        /// </summary>
        public List<DishOperationConfig> ReturnDishConfigs { get; set; }


        public List<DishOperationConfig> GiveDishConfigs { get; set; }

        public List<DishOperationConfig> OrderDishConfigs { get; set; }

        /// <summary>
        /// Operator + never touches this list, so a merged result keeps only the left operand's
        /// staff discount settings.
        /// </summary>
        public List<StaffDiscountSettingVModel> StaffDiscountSettings { get; set; }

        #region 辅助方法

        /// <summary>
        /// 默认赋值空权限
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public static RolePermissionVModel Empty
        {
            // Each read builds a new object, so it can serve as the left side of operator +, which
            // changes that side, without affecting later reads.
            get
            {
                // Discount 100 with zero amounts denies discount, free, return, cut, order-free and
                // round-off. The fields not set here keep the -1 default from the constructor.
                return new RolePermissionVModel()
                {
                    DiscountLimit = 100,
                    SingleDiscountLimit = 0,
                    DailyDiscountLimit = 0,
                    MonthlyDiscountLimit = 0,
                    SingleFreeLimit = 0,
                    DailyFreeLimit = 0,
                    MonthlyFreeLimit = 0,
                    SingleReturnLimit = 0,
                    DailyReturnLimit = 0,
                    MonthlyReturnLimit = 0,
                    SingleCutLimit = 0,
                    DailyCutLimit = 0,
                    MonthlyCutLimit = 0,
                    SingleOrderFreeLimit = 0,
                    DailyOrderFreeLimit = 0,
                    MonthlyOrderFreeLimit = 0,
                    SingleRoundOffLimit = 0,
                    DailyRoundOffLimit = 0,
                    MonthlyRoundOffLimit = 0
                };
            }
        }

        /// <summary>
        /// Mutates and returns o1 rather than building a new object, and o2 is also changed when
        /// one of its dish lists is null. Both operands must be non-null, because members of each
        /// are read directly.
        /// </summary>
        public static RolePermissionVModel operator +(RolePermissionVModel o1, RolePermissionVModel o2)
        {
            // Smaller discount wins: 80 and 90 give 80, but -1 and 90 give -1, because a negative
            // value on either side short-circuits.
            o1.DiscountLimit = GetMinDiscountLimit(o1.DiscountLimit, o2.DiscountLimit);

            // Larger amount wins unless either side is negative: 200 and 500 give 500, -1 and 500
            // give -1, and two Empty-style zeros stay 0.
            o1.SingleDiscountLimit = GetMaxAmountLimit(o1.SingleDiscountLimit, o2.SingleDiscountLimit);
            o1.DailyDiscountLimit = GetMaxAmountLimit(o1.DailyDiscountLimit, o2.DailyDiscountLimit);
            o1.MonthlyDiscountLimit = GetMaxAmountLimit(o1.MonthlyDiscountLimit, o2.MonthlyDiscountLimit);

            o1.SingleFreeLimit = GetMaxAmountLimit(o1.SingleFreeLimit, o2.SingleFreeLimit);
            // Type 1 wins if either role has it. Otherwise type 2 wins if either role has it, and
            // the result is 0 only if neither has 1 or 2.
            o1.SingleFreeLimitType = o1.SingleFreeLimitType == 1 || o2.SingleFreeLimitType == 1 ? 1 : (o1.SingleFreeLimitType == 2 || o2.SingleFreeLimitType == 2 ? 2 : 0);
            o1.DailyFreeLimit = GetMaxAmountLimit(o1.DailyFreeLimit, o2.DailyFreeLimit);
            o1.MonthlyFreeLimit = GetMaxAmountLimit(o1.MonthlyFreeLimit, o2.MonthlyFreeLimit);

            o1.SingleReturnLimit = GetMaxAmountLimit(o1.SingleReturnLimit, o2.SingleReturnLimit);
            o1.DailyReturnLimit = GetMaxAmountLimit(o1.DailyReturnLimit, o2.DailyReturnLimit);
            o1.MonthlyReturnLimit = GetMaxAmountLimit(o1.MonthlyReturnLimit, o2.MonthlyReturnLimit);

            o1.SingleCutLimit = GetMaxAmountLimit(o1.SingleCutLimit, o2.SingleCutLimit);
            o1.DailyCutLimit = GetMaxAmountLimit(o1.DailyCutLimit, o2.DailyCutLimit);
            o1.MonthlyCutLimit = GetMaxAmountLimit(o1.MonthlyCutLimit, o2.MonthlyCutLimit);

            o1.SingleOrderFreeLimit = GetMaxAmountLimit(o1.SingleOrderFreeLimit, o2.SingleOrderFreeLimit);
            o1.DailyOrderFreeLimit = GetMaxAmountLimit(o1.DailyOrderFreeLimit, o2.DailyOrderFreeLimit);
            o1.MonthlyOrderFreeLimit = GetMaxAmountLimit(o1.MonthlyOrderFreeLimit, o2.MonthlyOrderFreeLimit);

            o1.SingleRoundOffLimit = GetMaxAmountLimit(o1.SingleRoundOffLimit, o2.SingleRoundOffLimit);
            o1.DailyRoundOffLimit = GetMaxAmountLimit(o1.DailyRoundOffLimit, o2.DailyRoundOffLimit);
            o1.MonthlyRoundOffLimit = GetMaxAmountLimit(o1.MonthlyRoundOffLimit, o2.MonthlyRoundOffLimit);


            // Plain maximum with no negative rule, unlike the amount limits: -1 and 10 give 10.
            o1.ReturnDishMinutesLimit = Math.Max(o1.ReturnDishMinutesLimit, o2.ReturnDishMinutesLimit);

            // Only the exact value 1 counts as set, so 2 on both sides gives 0. The next four
            // flags follow the same rule, so NotAllowLoginPos becomes 1 when either role has it.
            o1.AllowBindKdsDevice = o1.AllowBindKdsDevice == 1 || o2.AllowBindKdsDevice == 1 ? 1 : 0;

            o1.NotAllowLoginPos = o1.NotAllowLoginPos == 1 || o2.NotAllowLoginPos == 1 ? 1 : 0;

            o1.IsEnableBackPower = o1.IsEnableBackPower == 1 || o2.IsEnableBackPower == 1 ? 1 : 0;

            o1.IsEnableGivePower = o1.IsEnableGivePower == 1 || o2.IsEnableGivePower == 1 ? 1 : 0;

            o1.IsEnableOrderPower = o1.IsEnableOrderPower == 1 || o2.IsEnableOrderPower == 1 ? 1 : 0;

            // These null checks must run before AddRange, which throws on a null list. o2's null
            // list is replaced in place, so o2 leaves the call holding an empty list instead of
            // null.
            if (o1.GiveDishConfigs == null)
            {
                o1.GiveDishConfigs = new List<DishOperationConfig>();
            }
            if (o2.GiveDishConfigs == null)
            {
                o2.GiveDishConfigs = new List<DishOperationConfig>();
            }
            // o2's items are appended after o1's, so during deduplication an entry from o1 is kept
            // over a matching one from o2.
            o1.GiveDishConfigs.AddRange(o2.GiveDishConfigs);


            if (o1.ReturnDishConfigs == null)
            {
                o1.ReturnDishConfigs = new List<DishOperationConfig>();
            }
            if (o2.ReturnDishConfigs == null)
            {
                o2.ReturnDishConfigs = new List<DishOperationConfig>();
            }
            o1.ReturnDishConfigs.AddRange(o2.ReturnDishConfigs);

            if (o1.OrderDishConfigs == null)
            {
                o1.OrderDishConfigs = new List<DishOperationConfig>();
            }
            if (o2.OrderDishConfigs == null)
            {
                o2.OrderDishConfigs = new List<DishOperationConfig>();
            }
            o1.OrderDishConfigs.AddRange(o2.OrderDishConfigs);


            //去重
            o1.GiveDishConfigs = o1.GiveDishConfigs.GroupBy(b => new { b.ItemType, b.ItemId }).Select(b => b.First()).ToList();
            // Grouping on the (ItemType, ItemId) pair keeps the first item of each pair in
            // first-seen order, which also removes duplicates already inside o1. Example:
            // [(1,5),(2,5)] plus [(1,5)] gives [(1,5),(2,5)].
            o1.ReturnDishConfigs = o1.ReturnDishConfigs.GroupBy(b => new { b.ItemType, b.ItemId }).Select(b => b.First()).ToList();
            o1.OrderDishConfigs = o1.OrderDishConfigs.GroupBy(b => new { b.ItemType, b.ItemId }).Select(b => b.First()).ToList();
            // The returned reference is o1 itself, so a += b changes the object a pointed to
            // before the call.
            return o1;
        }

        /// <summary>
        /// 获取最大金额
        /// </summary>
        /// <param name="amount1"></param>
        /// <param name="amout2"></param>
        /// <returns></returns>
        public static decimal GetMaxAmountLimit(decimal amount1, decimal amout2)
        {
            // The negative check runs first, so any negative input returns -1 even if the other
            // side is larger. For example, -5 and 300 give -1, and two zeros give 0.
            if (amount1 < 0 || amout2 < 0)
            {
                return -1;
            }
            return Math.Max(amount1, amout2);
        }

        /// <summary>
        /// 获取最小折扣
        /// </summary>
        public static int GetMinDiscountLimit(int discount1, int discount2)
        {
            // Same short-circuit as GetMaxAmountLimit but taking the smaller value: 0 and 100 give
            // 0, while -2 and 100 give -1.
            if (discount1 < 0 || discount2 < 0)
            {
                return -1;
            }
            return Math.Min(discount1, discount2);
        }
        #endregion


        /// <summary>
        /// 权限配置类
        /// </summary>
        public class DishOperationConfig
        {
            /// <summary>
            /// ItemId together with ItemType forms the key operator + uses to drop duplicates, so
            /// two configs with the same ItemId but different ItemType both survive.
            /// </summary>
            public long ItemId { get; set; }

            public int ItemType { get; set; }
        }

        /// <summary>
        /// Holds a minimum and a maximum discount rate for one dish type, stored as whole numbers
        /// like DiscountLimit.
        /// </summary>
        public class StaffDiscountSettingVModel
        {
            /// <summary>
            /// 菜品类型Id
            /// </summary>
            public long DishTypeId { set; get; }
            /// <summary>
            /// 最小折扣率
            /// </summary>
            public Int32 MinDiscountRate { set; get; }

            /// <summary>
            /// 最大折扣率
            /// </summary>
            public Int32 MaxDiscountRate { set; get; }
        }
    }
}
