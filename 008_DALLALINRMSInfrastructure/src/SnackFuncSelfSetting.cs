/*
 * Base for snack-page function settings: its constructor calls the abstract InitDefault, so each
 * subclass fills FuncItems with its defaults when an instance is created. FuncShortcutData holds
 * one entry's name, shortcut key, function type and FromUI flag. Its DisableShortcutName property
 * turns the special key names escape, insert and delete into short labels.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 快餐功能配置
    /// </summary>
    public abstract class SnackFuncSelfSetting
    {
        /// <summary>
        /// 初始化默认
        /// </summary>
        protected abstract void InitDefault();

        /// <summary>
        /// 功能项
        /// </summary>
        public List<FuncShortcutData> FuncItems { get; protected set; } = new List<FuncShortcutData>();

        /// <summary>
        /// 构造
        /// </summary>
        public SnackFuncSelfSetting()
        {
            // FuncItems is already assigned by its initializer here, but a subclass's own
            // constructor body has not yet run when its InitDefault override executes.
            InitDefault();
        }

        /// <summary>
        /// 功能项
        /// </summary>
        public class FuncShortcutData
        {
            /// <summary>
            /// 名称
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// 快捷键
            /// </summary>
            public string Shortcut { get; set; }

            /// <summary>
            /// 功能类别
            /// </summary>
            public NewSnackPageFuncSelfSetting.SnackOrderDishFunType FunType { get; set; }

            /// <summary>
            /// 用于结账界面时，有效
            /// 1.作用于点单菜单  2.作用于结账菜单  3.都作用  4.都不作用
            /// </summary>
            public int FromUI { get; set; }

            /// <summary>
            /// ESC，DEL等 special快捷键名称
            /// </summary>
            public string DisableShortcutName
            {
                get
                {
                    // A null, empty or whitespace-only shortcut gives an empty label.
                    if (string.IsNullOrWhiteSpace(Shortcut))
                    {
                        return string.Empty;
                    }
                    // Comparison goes through ToLower, so it ignores case: the "Escape" shortcut
                    // set by SettleSnackFuncSetting becomes "ESC".
                    if (Shortcut.ToLower() == "escape")
                    {
                        return "ESC";
                    }
                    if (Shortcut.ToLower() == "insert")
                    {
                        return "Ins";
                    }
                    if (Shortcut.ToLower() == "delete")
                    {
                        return "Del";
                    }
                    // Any other key, such as "F8" or "PageUp", is returned unchanged.
                    return Shortcut;
                }
            }
        }
    }
}
