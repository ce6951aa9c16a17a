using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Enums
{
    /// <summary>
    /// 桌位预订操作类型
    /// </summary>
    public enum BookDiningTableType
    {
        /// <summary>
        /// Zero default meaning no booking operation. It has no Description.
        /// </summary>
        None = 0,
        /// <summary>
        /// 预订选台
        /// </summary>
        [Description("预订选台")]
        BookTable = 1,
        /// <summary>
        /// 预订入座
        /// </summary>
        [Description("预订入座")]
        OpenTable = 2,
    }
}
