namespace DALLALIN.RMS.DTO.DataModel.ViewModels
{
    /// <summary>
    /// The overtime thresholds default to 10, 15 and 20 and are expected to rise in that order, but
    /// nothing enforces it.
    /// </summary>
    public class KdsGlobalConfigVModel
    {
        /// <summary>
        /// 跨部门出菜流程类型
        /// </summary>
        public CrossDishFlowType CrossDishFlowType { get; set; }

        /// <summary>
        /// 是否显示桌台信息
        /// </summary>
        public bool EnableDishIDCard { get; set; }

        /// <summary>
        /// 是否开启提示备菜功能
        /// </summary>
        public bool EnablePrepareCommission { get; set; }

        /// <summary>
        /// 是否开启提示做菜功能
        /// </summary>
        public bool EnableMakeCommission { get; set; }

        /// <summary>
        /// 是否开启提示传菜功能
        /// </summary>
        public bool EnablePassDishCommission { get; set; }

        /// <summary>
        /// 是否开海鲜模式
        /// </summary>
        public bool EnableSeafoodMode { get; set; }

        /// <summary>
        /// 是否开启做菜分配模式
        /// </summary>
        public bool EnableMakeAllocationMode { get; set; }

        /// <summary>
        /// 是否开启自动备菜
        /// </summary>
        public bool EnableAutoPrepare { get; set; }

        /// <summary>
        /// 是否开启自动传菜
        /// </summary>
        public bool EnableAutoPassDish { get; set; }

        /// <summary>
        /// 是否开启自动做菜
        /// </summary>
        public bool EnableAutoMake { get; set; }

        /// <summary>
        /// 超时时间1(普通超时)
        /// </summary>
        public int OverTime1 { get; set; } = 10;

        /// <summary>
        /// 超时时间2(注意超时)
        /// </summary>
        public int OverTime2 { get; set; } = 15;

        /// <summary>
        /// 超时时间3(等待超时)
        /// </summary>
        public int OverTime3 { get; set; } = 20;

        /// <summary>
        /// 提醒类型1是否显示
        /// </summary>
        public bool EnableWarn1 { get; set; } = true;

        /// <summary>
        /// 提醒类型2是否显示
        /// </summary>
        public bool EnableWarn2 { get; set; } = true;

        /// <summary>
        /// 提醒类型3是否显示
        /// </summary>
        public bool EnableWarn3 { get; set; } = true;

        /// <summary>
        /// 启用海鲜联动模式
        /// </summary>
        public bool EnableSeafoodHandLink { get; set; } = false;
    }
}
