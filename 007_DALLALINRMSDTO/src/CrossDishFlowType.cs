namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Each value names which of the prepare, make and serve steps are crossed off.
    /// </summary>
    public enum CrossDishFlowType
    {
        /// <summary>
        ///不划单
        /// </summary>
        NoFlow = 0,

        /// <summary>
        ///仅备餐划单
        /// </summary>
        PrepareCompleted = 1,

        /// <summary>
        ///仅制作划单
        /// </summary>
        PrepareMaked = 2,

        /// <summary>
        ///仅上菜划单
        /// </summary>
        MakedCompleted = 3,

        /// <summary>
        ///备餐制作上菜划单
        /// </summary>
        PrepareMakedCompleted = 4,
        CookOnly = 5,
    }
}
