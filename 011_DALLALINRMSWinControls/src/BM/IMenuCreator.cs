using System.Collections.Generic;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// Gathers menu models through AddModel and builds MenuInfo lists from them.
    /// </summary>
    public interface IMenuCreator
    {
        /// <summary>
        /// 添加一种主菜单模块
        /// </summary>
        /// <param name="model"></param>
        void AddModel(IMenuModel model);

        /// <summary>
        /// 返回目前所有模块的列表
        /// </summary>
        /// <returns></returns>
        List<MenuInfo> CreateModels();

        /// <summary>
        /// 根据条件，返回可使用的模块菜单列表
        /// </summary>
        /// <returns></returns>
        List<MenuInfo> CreateMenus();
    }
}
