/*
 * Carries a request's login information on any implementing service context.
 */
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;

namespace DALLALIN.RMS.DTO.Common
{
    public interface IServiceContextUser
    {
        /// <summary>
        /// 请求授权信息
        /// </summary>
        LoginInfo User { get; set; }
    }
}
