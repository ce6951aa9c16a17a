namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 角色权限限制
    /// </summary>
    public enum RolePermissionLimitType
    {
        /// <summary>
        /// 折扣
        /// 账单结算时用了整单折扣
        /// </summary>
        Discount = 1,
        /// <summary>
        /// 免单
        /// 账单结算时用了免单
        /// </summary>
        Free = 2,
        /// <summary>
        /// 退菜
        /// 退单相关操作
        /// </summary>
        Return = 3,
        /// <summary>
        /// 减免
        /// 账单结算时用了整单减免
        /// </summary>
        Cut =4,
    }
}
