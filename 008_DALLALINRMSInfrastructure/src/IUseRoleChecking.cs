namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 用户权限验证
    /// </summary>
    public interface IUseRoleChecking
    {
        /// <summary>
        /// 根据角色权限判断按钮权限，用于重载所有带有角色控制的ascx控件
        /// </summary>
        void InitPowerVerify();

    }
}
