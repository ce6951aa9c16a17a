namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Zero means the deletion check passed; other values give the reason it did not.
    /// </summary>
    public enum DelPorType
    {
        /// <summary>
        /// ok
        /// </summary>
        ok = 0,
        /// <summary>
        /// 系统默认档口
        /// </summary>
        isDefault = 1,
        /// <summary>
        /// 有关联菜品
        /// </summary>
        isRelation = 2,
    }
}
