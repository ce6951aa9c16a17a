namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 聚合外卖绑定的平台（ju_takeout_binder.platform / ju_takeout_dish_mapping.platform）
    /// </summary>
    public enum TakeoutPlatformEnum
    {
        /// <summary>
        /// 餐道
        /// </summary>
        CanDao = 1
    }

    /// <summary>
    /// 聚微量外卖订单的来源平台
    /// </summary>
    public enum WeMallTakeoutFrom
    {
        /// <summary>
        /// 美团外卖
        /// </summary>
        MTBT = 1,
        /// <summary>
        /// 饿了么外卖
        /// </summary>
        EleBT = 2,
        /// <summary>
        /// 饿了么零售
        /// </summary>
        EleFL = 3
    }
}
