/*
 * Maps one role_permission_limit row, where -1 in an amount limit means "no limit", and merges the
 * rows of several roles into one effective limit set. To merge, start from Empty and fold each
 * role's row in with the + operator. Amount limits use Wider, which keeps -1 and otherwise takes
 * the larger value. The other fields use Math.Min or Math.Max, chosen so that Empty's starting
 * values give way to any real role. The constructor taking a role ID gives a fully unrestricted
 * set instead, and is not a merge starting point. The merged result keeps the left operand's
 * RoleId and StatusCode, so a fold starting from Empty keeps RoleId 0.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// role_permission_limit表的实体类：角色的折扣、赠送、退菜、减免额度（-1为不限制）
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "role_permission_limit")]
    public class RolePermissionLimitInfo : Model
    {
        /// <summary>
        /// 不限制
        /// </summary>
        private const decimal NoLimit = -1;

        /// <summary>
        /// Leaves every limit, switch and the minute limit at 0. Empty and the + operator build
        /// their results from this constructor through object initializers.
        /// </summary>
        public RolePermissionLimitInfo()
        {
        }

        /// <summary>
        /// 不做任何限制的角色权限（未登录、超级管理员或角色未设置限制时使用）
        /// </summary>
        public RolePermissionLimitInfo(int roleId)
        {
            // Every amount limit is set to -1 (unlimited). DiscountLimit 0 lets the discount go
            // down to 0%. ReturnDishMinutesLimit and NotAllowLoginPos keep their default 0,
            // meaning no waiting time and login allowed.
            RoleId = roleId;
            // A lowest allowed discount of 0% puts no floor on the discount rate.
            DiscountLimit = 0;
            SingleDiscountLimit = NoLimit;
            DailyDiscountLimit = NoLimit;
            MonthlyDiscountLimit = NoLimit;
            SingleFreeLimit = NoLimit;
            DailyFreeLimit = NoLimit;
            MonthlyFreeLimit = NoLimit;
            SingleReturnLimit = NoLimit;
            DailyReturnLimit = NoLimit;
            MonthlyReturnLimit = NoLimit;
            SingleCutLimit = NoLimit;
            DailyCutLimit = NoLimit;
            MonthlyCutLimit = NoLimit;
            // The row is marked valid, so it reads like a stored active limit.
            StatusCode = 1;
        }

        /// <summary>
        /// 合并多个角色权限的起点：额度为0，最低折扣为100（不打折），不能退菜，不能登录
        /// </summary>
        public static RolePermissionLimitInfo Empty
        {
            // Each value is the most restrictive one for its merge rule, so any real role replaces
            // it. Amount limits stay 0, so Wider takes the role's value or -1. DiscountLimit 100
            // loses to Math.Min against any lower rate. ReturnDishMinutesLimit int.MaxValue loses
            // to Math.Min against any real minute count. NotAllowLoginPos 1 becomes 0 once any
            // role allows login.
            get { return new RolePermissionLimitInfo { DiscountLimit = 100, ReturnDishMinutesLimit = int.MaxValue, NotAllowLoginPos = 1, StatusCode = 1 }; }
        }

        /// <summary>
        /// 角色ID
        /// </summary>
        [TableMapping(FieldName = "role_id", PrimaryKey = true)]
        public int RoleId { get; set; }

        /// <summary>
        /// 最低折扣(%)
        /// </summary>
        [TableMapping(FieldName = "discount_limit")]
        public decimal DiscountLimit { get; set; }

        /// <summary>
        /// 单笔折扣金额上限
        /// </summary>
        [TableMapping(FieldName = "single_discount_limit")]
        public decimal SingleDiscountLimit { get; set; }

        /// <summary>
        /// 每日折扣金额上限
        /// </summary>
        [TableMapping(FieldName = "daily_discount_limit")]
        public decimal DailyDiscountLimit { get; set; }

        /// <summary>
        /// 每月折扣金额上限
        /// </summary>
        [TableMapping(FieldName = "monthly_discount_limit")]
        public decimal MonthlyDiscountLimit { get; set; }

        /// <summary>
        /// 单笔赠送金额上限
        /// </summary>
        [TableMapping(FieldName = "single_free_limit")]
        public decimal SingleFreeLimit { get; set; }

        /// <summary>
        /// 赠送限额方式 1不限制赠送金额
        /// </summary>
        [TableMapping(FieldName = "single_free_limit_type")]
        public int SingleFreeLimitType { get; set; }

        /// <summary>
        /// 每日赠送金额上限
        /// </summary>
        [TableMapping(FieldName = "daily_free_limit")]
        public decimal DailyFreeLimit { get; set; }

        /// <summary>
        /// 每月赠送金额上限
        /// </summary>
        [TableMapping(FieldName = "monthly_free_limit")]
        public decimal MonthlyFreeLimit { get; set; }

        /// <summary>
        /// 单笔退菜金额上限
        /// </summary>
        [TableMapping(FieldName = "single_return_limit")]
        public decimal SingleReturnLimit { get; set; }

        /// <summary>
        /// 每日退菜金额上限
        /// </summary>
        [TableMapping(FieldName = "daily_return_limit")]
        public decimal DailyReturnLimit { get; set; }

        /// <summary>
        /// 每月退菜金额上限
        /// </summary>
        [TableMapping(FieldName = "monthly_return_limit")]
        public decimal MonthlyReturnLimit { get; set; }

        /// <summary>
        /// 单笔减免金额上限
        /// </summary>
        [TableMapping(FieldName = "single_cut_limit")]
        public decimal SingleCutLimit { get; set; }

        /// <summary>
        /// 每日减免金额上限
        /// </summary>
        [TableMapping(FieldName = "daily_cut_limit")]
        public decimal DailyCutLimit { get; set; }

        /// <summary>
        /// 每月减免金额上限
        /// </summary>
        [TableMapping(FieldName = "monthly_cut_limit")]
        public decimal MonthlyCutLimit { get; set; }

        /// <summary>
        /// 限制N分钟后才可以退菜（0不限制）
        /// </summary>
        [TableMapping(FieldName = "return_dish_minutes_limit")]
        public int ReturnDishMinutesLimit { get; set; }

        /// <summary>
        /// 是否启用退菜设置
        /// </summary>
        [TableMapping(FieldName = "is_enable_back_power")]
        public int IsEnableBackPower { get; set; }

        /// <summary>
        /// 是否启用点菜设置
        /// </summary>
        [TableMapping(FieldName = "is_enable_order_power")]
        public int IsEnableOrderPower { get; set; }

        /// <summary>
        /// 是否启用赠菜设置
        /// </summary>
        [TableMapping(FieldName = "is_enable_give_power")]
        public int IsEnableGivePower { get; set; }

        /// <summary>
        /// 不允许登录POS 1是
        /// </summary>
        [TableMapping(FieldName = "not_allow_login_pos")]
        public int NotAllowLoginPos { get; set; }

        /// <summary>
        /// 状态 1有效
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 员工有多个角色时合并权限：取较宽的额度（-1不限制优先），最低折扣取较低者，开关任一启用即启用
        /// </summary>
        public static RolePermissionLimitInfo operator +(RolePermissionLimitInfo a, RolePermissionLimitInfo b)
        {
            // Builds a new object and leaves both operands unchanged. For example, discount floors
            // of 80 and 90 give 80, and return waits of 10 and 5 minutes give 5. NotAllowLoginPos
            // values of 1 and 0 give 0, and an IsEnable switch of 1 on either side gives 1.
            // SingleFreeLimitType uses Math.Max, so 1 (no free-amount limit) on either role wins.
            return new RolePermissionLimitInfo
            {
                RoleId = a.RoleId,
                DiscountLimit = Math.Min(a.DiscountLimit, b.DiscountLimit),
                SingleDiscountLimit = Wider(a.SingleDiscountLimit, b.SingleDiscountLimit),
                DailyDiscountLimit = Wider(a.DailyDiscountLimit, b.DailyDiscountLimit),
                MonthlyDiscountLimit = Wider(a.MonthlyDiscountLimit, b.MonthlyDiscountLimit),
                SingleFreeLimit = Wider(a.SingleFreeLimit, b.SingleFreeLimit),
                SingleFreeLimitType = Math.Max(a.SingleFreeLimitType, b.SingleFreeLimitType),
                DailyFreeLimit = Wider(a.DailyFreeLimit, b.DailyFreeLimit),
                MonthlyFreeLimit = Wider(a.MonthlyFreeLimit, b.MonthlyFreeLimit),
                SingleReturnLimit = Wider(a.SingleReturnLimit, b.SingleReturnLimit),
                DailyReturnLimit = Wider(a.DailyReturnLimit, b.DailyReturnLimit),
                MonthlyReturnLimit = Wider(a.MonthlyReturnLimit, b.MonthlyReturnLimit),
                SingleCutLimit = Wider(a.SingleCutLimit, b.SingleCutLimit),
                DailyCutLimit = Wider(a.DailyCutLimit, b.DailyCutLimit),
                MonthlyCutLimit = Wider(a.MonthlyCutLimit, b.MonthlyCutLimit),
                ReturnDishMinutesLimit = Math.Min(a.ReturnDishMinutesLimit, b.ReturnDishMinutesLimit),
                IsEnableBackPower = Math.Max(a.IsEnableBackPower, b.IsEnableBackPower),
                IsEnableOrderPower = Math.Max(a.IsEnableOrderPower, b.IsEnableOrderPower),
                IsEnableGivePower = Math.Max(a.IsEnableGivePower, b.IsEnableGivePower),
                NotAllowLoginPos = Math.Min(a.NotAllowLoginPos, b.NotAllowLoginPos),
                StatusCode = a.StatusCode
            };
        }

        /// <summary>
        /// Picks the more permissive of two amount limits. For example, (500, 1000) gives 1000,
        /// (500, -1) gives -1, and (0, 300) gives 300.
        /// </summary>
        private static decimal Wider(decimal a, decimal b)
        {
            // The -1 check must come first: -1 is the smallest value, so Math.Max(-1, 500) would
            // return 500 and lose the unlimited setting.
            if (a == NoLimit || b == NoLimit)
            {
                return NoLimit;
            }
            return Math.Max(a, b);
        }
    }
}
