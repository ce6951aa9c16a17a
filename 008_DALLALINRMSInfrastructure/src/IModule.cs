/*
 * Declares a module contract that exposes nothing but a module name.
 */
namespace DALLALIN.RMS.Infrastructure
{
    #region 将模块与功能分开，方便系统扩展
    public interface IModule
    {
        /// <summary>
        /// 模块名称
        /// </summary>
        string ModuleName { get; }
    }
    #endregion
}
