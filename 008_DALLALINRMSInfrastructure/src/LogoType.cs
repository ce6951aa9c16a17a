namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 系统主题LOGO存储目录层级类型
    /// </summary>
    public enum LogoType
    {
        /// <summary>
        /// 单层，不需要创建子文件夹
        /// </summary>
        Logo1 = 1,
        /// <summary>
        /// 多层
        /// </summary>
        Logo2 = 2
    }
}
