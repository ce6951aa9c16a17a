namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Values run in order from never initialized to initialized.
    /// </summary>
    public enum BaseDataInitializedType
    {
        /// <summary>
        /// 从未初始化
        /// </summary>
        NoInitialized = 0,
        /// <summary>
        /// 正在初始化
        /// </summary>
        Initializing = 1,
        /// <summary>
        /// 初始化完成
        /// </summary>
        Initialized = 2
    }
}
