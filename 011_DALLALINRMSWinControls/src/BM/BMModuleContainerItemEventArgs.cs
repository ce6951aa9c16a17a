/*
 * Carries the module of a clicked tile from BMModuleContainer to the ItemClick handlers.
 */
using System;

namespace DALLALIN.RMS.WinControls.BM
{
    using DALLALIN.RMS.Infrastructure.Definitions;

    /// <summary>
    /// 菜单方块点击事件数据
    /// </summary>
    public class BMModuleContainerItemEventArgs : EventArgs
    {
        /// <summary>
        /// 选中的模块名
        /// </summary>
        public BMModuleNames ModuleName { get; set; }
        /// <summary>
        /// Leaves ModuleName at the enum's default value until it is set.
        /// </summary>
        public BMModuleContainerItemEventArgs()
            : base()
        {

        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public BMModuleContainerItemEventArgs(BMModuleNames name)
            : base()
        {
            this.ModuleName = name;
        }
    }
}
