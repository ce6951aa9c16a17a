using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;

namespace DALLALIN.RMS.Business.Infrastructure
{
    /// <summary>
    /// 服务上下文用户相关模块
    /// </summary>
    public interface IServiceContextUser
    {
        /// <summary>
        /// 当前登录用户信息
        /// </summary>
        LoginInfo User { get; set; }
    }
}
