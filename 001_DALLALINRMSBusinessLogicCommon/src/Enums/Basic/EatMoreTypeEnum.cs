using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Basic
{
    /// <summary>
    /// 多吃多送类型
    /// </summary>
    public enum EatMoreTypeEnum
    {
        /// <summary>
        /// 普通菜
        /// </summary>
        [Description("普通菜")]
        Normal = 0,
        /// <summary>
        /// 主菜
        /// </summary>
        [Description("主菜")]
        Main = 1,
        /// <summary>
        /// 子菜
        /// </summary>
        [Description("子菜")]
        Child = 2,
    }
}
