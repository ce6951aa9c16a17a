using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 菜品的叫起标记，按位存放在 order_dish.kitchen_remark 里，与 KitchenRemarkType 的同名位取值一致
    /// </summary>
    [Flags]
    public enum KitchenStatus
    {
        /// <summary>
        /// 已叫起（KitchenRemarkType.Called）
        /// </summary>
        TakeCalled = 4,

        /// <summary>
        /// 待叫起（KitchenRemarkType.WaitTake）
        /// </summary>
        WaitCallUp = 64
    }
}
