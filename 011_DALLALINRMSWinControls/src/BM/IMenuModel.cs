/*
 * Contract for a menu module: a fixed Id and Name, plus the menu entries it yields for a given
 * RMSType.
 */
using System.Collections.Generic;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.WinControls.BM
{
    public interface IMenuModel
    {
        string Id { get; }
        string Name { get; }

        /// <summary>
        /// 根据相应的条件，获取相应条件下的详细模块信息
        /// </summary>
        /// <returns></returns>
        List<MenuInfo> GetMenus(RMSType type);
    }
}
