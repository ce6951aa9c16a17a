namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 终端绑定的数据类型（bi_terminal_binder.binder_type）：决定 binder_data_id 指向哪张表
    /// </summary>
    public enum TerminalsBindType
    {
        /// <summary>
        /// 餐台
        /// </summary>
        TableInfo = 1,

        /// <summary>
        /// 楼层
        /// </summary>
        FloorSetting = 2,

        /// <summary>
        /// 菜品分类
        /// </summary>
        DishType = 3
    }
}
