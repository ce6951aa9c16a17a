using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// None is zero and captioned as all. CheckedOut is captioned as a dirty table. More is 9999
    /// and sits apart from the status range.
    /// </summary>
    public enum DiningTableStatusType
    {
        /// <summary>
        /// 全部
        /// </summary>
        [EnumDescription("全部")]
        None = 0,

        /// <summary>
        /// 空台
        /// </summary>
        [EnumDescription("空台")]
        Empty = 1,

        /// <summary>
        /// 占用
        /// </summary>
        [EnumDescription("占用")]
        Taken = 2,

        /// <summary>
        /// 预结
        /// </summary>
        [EnumDescription("预结")]
        Bill = 3,

        /// <summary>
        /// 已结
        /// </summary>
        [EnumDescription("脏台")]
        CheckedOut = 4,

        /// <summary>
        /// 停用
        /// </summary>
        [EnumDescription("停用")]
        Stop = 5,

        /// <summary>
        /// 预订
        /// </summary>
        [EnumDescription("预订")]
        Reservation = 6,

        /// <summary>
        /// 不可预订
        /// </summary>
        [EnumDescription("不可预订")]
        NoReservation = 7,

        /// <summary>
        /// 未称重
        /// </summary>
        [EnumDescription("未称重")]
        NotConfirmWeight = 8,

        /// <summary>
        /// 已称重
        /// </summary>
        [EnumDescription("已称重")]
        HasConfirmWeight = 9,

        /// <summary>
        /// 付款中
        /// </summary>
        [EnumDescription("付款中")]
        Paying = 10,

        /// <summary>
        /// 清台申请中
        /// </summary>
        [EnumDescription("清台申请中")]
        LgoutApplySwitching = 11,

        /// <summary>
        /// 等待
        /// </summary>
        [EnumDescription("等待")]
        Wait = 12,

        /// <summary>
        /// 退现
        /// </summary>
        [EnumDescription("退现")]
        BackCash = 13,

        /// <summary>
        /// 计时总价
        /// </summary>
        [EnumDescription("计时总价")]
        JxTotalPriced = 14,

        /// <summary>
        /// 空闲（同空台）
        /// </summary>
        Free = Empty,

        /// <summary>
        /// 占用（同开台）
        /// </summary>
        Busy = Taken,

        /// <summary>
        /// 清台（同空台）
        /// </summary>
        Clear = Empty,

        /// <summary>
        /// 未清理（同已结账，脏台）
        /// </summary>
        Unoccupied = CheckedOut,

        /// <summary>
        /// 待清理（同已结账，脏台）
        /// </summary>
        PendingClean = CheckedOut,



        /// <summary>
        /// 更多（用于授权屏蔽台单状态）
        /// </summary>
        [EnumDescription("更多")]
        More = 9999,
    }
}
