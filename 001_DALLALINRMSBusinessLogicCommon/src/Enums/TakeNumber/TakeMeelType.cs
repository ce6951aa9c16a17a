using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.TakeNumber
{
    /// <summary>
    /// 取餐方式
    /// </summary>
    public enum TakeMeelType
    {
        /// <summary>
        /// 0 stands for every pick-up method, as a filter choice; it is not a way of picking up.
        /// </summary>
        [Description("全部")]
        All = 0,
        /// <summary>
        /// 手动
        /// </summary>
        [Description("手动取餐")]
        Manual = 1,
        /// <summary>
        /// 系统自动核销
        /// </summary>
        [Description("超时自动取餐")]
        SystemAutomatically = 2,
        /// <summary>
        /// 客户取餐
        /// </summary>
        [Description("客户取餐")]
        CustomerConfirm = 3,
        /// <summary>
        /// 到店核销
        /// </summary>
        [Description("到店核销")]
        InStoreVerification = 4
    }
}
