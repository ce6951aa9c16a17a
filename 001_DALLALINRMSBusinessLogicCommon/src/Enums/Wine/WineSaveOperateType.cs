using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Wine
{
    /// <summary>
    /// 存酒操作类型（对应 WineSaveOperateRecord.OperateType）
    /// </summary>
    public enum WineSaveOperateType
    {
        /// <summary>
        /// 全部
        /// </summary>
        [Description("全部")]
        All = 0,
        /// <summary>
        /// 寄存
        /// </summary>
        [Description("寄存")]
        CheckIn = 1,
        /// <summary>
        /// 取出
        /// </summary>
        [Description("取出")]
        TakeOut = 2,
        /// <summary>
        /// 过期
        /// </summary>
        [Description("过期")]
        Expired = 3,
    }
}
