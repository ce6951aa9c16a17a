namespace DALLALIN.RMS.Services.PadApi
{
    /// <summary>
    /// pad起菜请求的类型（TakeOrderDishesReuest.QcType）。不大于 Cancle 的值按单品起菜处理，
    /// Recall 为整单起菜，其余大于 Cancle 的值为类别起菜。
    /// </summary>
    public static class QcCallType
    {
        public const int Cancle = 1;
        public const int Recall = 2;
    }

    /// <summary>
    /// KDS起菜消息的类型（KdsMsgDataForTakeupDishVModel.takeUpType）
    /// </summary>
    public enum KdsTakeupDishType
    {
        /// <summary>
        /// 单品起菜
        /// </summary>
        single = 1,
        /// <summary>
        /// 类别起菜
        /// </summary>
        category = 2,
        /// <summary>
        /// 整单起菜
        /// </summary>
        whole = 3
    }

    /// <summary>
    /// KDS催菜消息的类型（KdsMsgDataForReminderDishVModel.reminderDishType）
    /// </summary>
    public static class RemindDishType
    {
        /// <summary>
        /// 单品催菜
        /// </summary>
        public const int SoloDish = 1;
        /// <summary>
        /// 整单催菜
        /// </summary>
        public const int WholeOrder = 2;
    }

    /// <summary>
    /// 用户的系统标志（UserInfo.IsSystem）
    /// </summary>
    public static class RightType
    {
        /// <summary>
        /// 超级用户
        /// </summary>
        public const int Super = 1;
    }

    /// <summary>
    /// 订单菜品状态（order_dish.order_dish_status）中已划单的值，与 OrderBiz 划单校验（状态2为已划单）一致
    /// </summary>
    public enum DiningOrderDishStatusType
    {
        /// <summary>
        /// 已划单
        /// </summary>
        HAVEUSED = 2
    }

    /// <summary>
    /// 商户logo的类型（MerchantLogoInfoViewModel.LogoType）
    /// </summary>
    public enum MerchantLogoType
    {
        KDSPad = 2
    }

    /// <summary>
    /// 预结账的账单类型（PreBilledOrderQueryModel.PreBilledOrderType）
    /// </summary>
    public enum PreBilledOrderTypeEnum
    {
        打印购物单和结账单 = 0,
        仅打印购物单 = 1,
        仅打印结账单 = 2
    }

    /// <summary>
    /// 划单时的取餐报号显示方式（CrossOrderDish.CrossDish 的 createTakeoutMealOffineType）
    /// </summary>
    public enum OrderDishOperate
    {
        /// <summary>
        /// 完成菜品，取餐报号显示取餐号
        /// </summary>
        CompleteOperate = 1
    }

    /// <summary>
    /// 角色菜品权限的对象类型（pl_role_dish_operation.item_type）
    /// </summary>
    public enum RoleDishOperationItemType
    {
        /// <summary>
        /// 菜品
        /// </summary>
        Dish = 1,
        /// <summary>
        /// 菜品类别
        /// </summary>
        DishType = 2
    }

    /// <summary>
    /// 茶位费类型（TeaFeeInfo.TeaFeeType），加一即为订单菜品的 OrderDishTeaType
    /// </summary>
    public enum TeaFeeType
    {
        /// <summary>
        /// 茶位，按人数计
        /// </summary>
        Tea = 0,
        /// <summary>
        /// 小吃
        /// </summary>
        Snack = 1
    }

    /// <summary>
    /// 订单属性（DiningOrderInfo.OrderProperty）中导入线上单的订单
    /// </summary>
    public enum OrdersProperty
    {
        NewChillBoxOrder = 8
    }

    /// <summary>
    /// 线上订单状态（OnlineOrderModel.OrderStatus）
    /// </summary>
    public enum OnlineOrderState
    {
        /// <summary>
        /// 已生效（已导入）
        /// </summary>
        Valid = 1
    }

    /// <summary>
    /// 餐台类型的计时方式（DiningTableTypeInfo.TimeChargeType），0为不计时
    /// </summary>
    public enum TimeChargeTypeEnumeration
    {
        /// <summary>
        /// 计时收费
        /// </summary>
        TimeBilling = 1
    }
}
