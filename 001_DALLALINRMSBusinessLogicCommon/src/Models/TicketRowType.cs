namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    /// <summary>
    /// 票据行元素类型
    /// </summary>
    public enum TicketRowType
    {
        /// <summary>
        /// 自由行
        /// </summary>
        Row = 0,

        /// <summary>
        /// 表格
        /// </summary>
        Table = 1,

        /// <summary>
        /// 自由行多行
        /// </summary>
        MultiRow = 2,

        /// <summary>
        /// 表格行不合并
        /// </summary>
        UnMergeRow = 3,

        /// <summary>
        /// 表格行合并
        /// </summary>
        MergeRow = 4,

        //点菜纸字段行在前端模拟展示
        /// <summary>
        /// 在前端模拟展示自由行
        /// </summary>
        SimulatedRow = 100,
    }
}
