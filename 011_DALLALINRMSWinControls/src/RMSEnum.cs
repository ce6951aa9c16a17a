using System;

namespace DALLALIN.RMS.WinControls
{
    /// <summary>
    /// 输入类型枚举
    /// </summary>
    public enum InputType
    {
        /// <summary>
        /// 输入字符
        /// </summary>
        Char=1,
        /// <summary>
        /// 输入确定
        /// </summary>
        OK=2
    }

    /// <summary>
    /// 默认时间类型枚举
    /// </summary>
    public enum DefaultDateValueType
    {
        /// <summary>
        /// 当前时间
        /// </summary>
        CurrentDate=0,
        /// <summary>
        /// 指定
        /// </summary>
        Customer=1
    }

    /// <summary>
    /// 勾选状态
    /// </summary>
    public enum CheckBoxState
    {
        /// <summary>
        /// 未选择
        /// </summary>
        NoChecked,
        /// <summary>
        /// 部分选择
        /// </summary>
        PartChecked,
        /// <summary>
        /// 全部选择
        /// </summary>
        Checked
    }
}
