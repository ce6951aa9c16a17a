/*
 * Supplies the default shortcut keys for the snack settle page. The base constructor calls
 * InitDefault, which adds one FuncShortcutData per SettleFuncItemNames entry, using the key as
 * Name and the value as Shortcut.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 结账界面快餐功能配置
    /// </summary>
    public class SettleSnackFuncSetting : SnackFuncSelfSetting
    {
        /// <summary>
        /// 结账页面快捷键
        /// </summary>
        private static readonly Dictionary<string, string> SettleFuncItemNames = new Dictionary<string, string>
        {
            { "整单折扣", "A" },
            { "折扣方案", "S" },
            { "单品折扣", "D" },
            { "比例折", "F" },
            { "减免金额", "M" },
            { "会员消费", "F4" },
            { "餐牌", "F3" },
            { "外带打包", "F5" },
            { "结账厨房不打印", "F7" },
            { "继续点单", "Escape" },
            { "其它支付方式", "F8" },
            { "上一页", "PageUp" },
            { "下一页", "PageDown" }
        };

        /// <summary>
        /// 初始化默认
        /// </summary>
        protected override void InitDefault()
        {
            // The static dictionary is initialized before any constructor runs, so it is ready
            // when the base constructor calls this override. Items follow the dictionary's
            // enumeration order.
            foreach (string name in SettleFuncItemNames.Keys)
            {
                // FunType is not set and keeps its default; FromUI 1 is the same for every item.
                FuncItems.Add(new FuncShortcutData()
                {
                    Name = name,
                    Shortcut = SettleFuncItemNames[name],
                    FromUI = 1,
                });
            }
        }
    }
}
