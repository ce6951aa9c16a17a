using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 用户状态值 1正常 2停用
    /// </summary>
    public enum UserStatusType
    {
        /// <summary>
        /// 未注册
        /// </summary>
        UnRegister = 0,

        /// <summary>
        /// 正常
        /// </summary>
        [EnumDescription("启用")]
        OK = 1,

        /// <summary>
        /// 停用
        /// </summary>
        [EnumDescription("停用")]
        Stop = 2,
    }
}
