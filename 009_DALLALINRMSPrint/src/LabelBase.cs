#region 命名空间


#endregion

namespace DALLALIN.RMS.Print
{
    /// <summary>
    /// 语言类型
    /// </summary>
    public enum ProgrammingLanguage
    {
        /// <summary>
        /// 斑马专用
        /// </summary>
        ZPL,
        /// <summary>
        /// 其他兼容
        /// </summary>
        EPL,
        /// <summary>
        /// 高端机型专用(型号以T开头)
        /// </summary>
        CPCL,

        
    }

    /// <summary>
    /// 颜色
    /// </summary>
    public enum PrtColor
    {
        /// <summary>
        /// 标准黑色墨水（主要用于不可变的文本、线条、形状和图像）
        /// </summary>
        Black,
        /// <summary>
        /// 红色
        /// </summary>
        Red,
        /// <summary>
        /// 蓝色
        /// </summary>
        Bule,
        /// <summary>
        /// 紫色
        /// </summary>
        Purple,
        /// <summary>
        /// 黄色
        /// </summary>
        Yellow,
        /// <summary>
        /// 橙色
        /// </summary>
        Orange,
        /// <summary>
        /// 绿色
        /// </summary>
        Green,
 
    }
}
