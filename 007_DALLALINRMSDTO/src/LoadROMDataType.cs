namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Numbering starts at 1, so zero is not a valid load source.
    /// </summary>
    public enum LoadROMDataType
    {
        /// <summary>
        /// 从ROM加载
        /// </summary>
        FromROM = 1,
        /// <summary>
        /// 返回空实例，不从ROM加载，也不从缓存加载
        /// </summary>
        FromEmpty = 2,
        /// <summary>
        /// 从缓存加载
        /// </summary>
        FromCache = 3
    }
}
