using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Enums
{
    /// <summary>
    /// 分单预结台状态类型
    /// </summary>
    public enum BillTableStatusType
    {
        /// <summary>
        /// Default value without a Description attribute, unlike the named states.
        /// </summary>
        None = 0,
        /// <summary>
        /// 空台(未分单)
        /// </summary>
        [Description("空台")]
        Empty = 1,
        /// <summary>
        /// 占用(部分已结)
        /// </summary>
        [Description("占用")]
        Taken = 2,
        /// <summary>
        /// 预结(未结账)
        /// </summary>
        [Description("预结")]
        Bill = 3,
        /// <summary>
        /// 脏台(已结账,全已结)
        /// </summary>
        [Description("脏台")]
        CheckedOut = 4,
    }
}
