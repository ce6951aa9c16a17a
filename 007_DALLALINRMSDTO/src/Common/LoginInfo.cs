using System;

namespace DALLALIN.RMS.DTO.Common
{
    /// <summary>
    /// 登录用户信息，随请求上下文传递
    /// </summary>
    [Serializable]
    public class LoginInfo
    {
        /// <summary>
        /// 员工ID
        /// </summary>
        public int StaffId { get; set; }

        /// <summary>
        /// 登录账号
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// 员工姓名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 显示名称：账号[姓名]
        /// </summary>
        public string DisplayName
        {
            get { return LoginName + "[" + UserName + "]"; }
        }

        /// <summary>
        /// 登录会话ID
        /// </summary>
        public string LoginUserSessionId { get; set; }

        /// <summary>
        /// 拥有的操作权限
        /// </summary>
        public int[] Operations { get; set; }

        /// <summary>
        /// 是否超级管理员
        /// </summary>
        public bool IsSupperAdmin { get; set; }

        /// <summary>
        /// 最后登录时间
        /// </summary>
        public DateTime LastLoginTime { get; set; }

        /// <summary>
        /// 最后结账时间
        /// </summary>
        public DateTime LastSettleTime { get; set; }

        /// <summary>
        /// 商户ROM真实域名地址
        /// </summary>
        public string MerchantRealHost { get; set; }
    }
}
