namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 打印分组显示类型
    /// </summary>
    public enum PrtGroupLineType
    {
        /// <summary>
        /// Values start at one, so zero is not a valid display type.
        /// </summary>
        ShowAmount = 1,

        ShowLine = 2,

        /// <summary>
        /// 结账单等的明细分组：分组行不加虚线和金额，直接取分组名
        /// </summary>
        DetailType = 3,

        /// <summary>
        /// 汇总分组：分组行不加虚线和金额，直接取分组名
        /// </summary>
        TotalType = 4,

        /// <summary>
        /// 厨房总单、桌单的分组：分组行不加虚线和金额
        /// </summary>
        EmptyLine = 5,

        /// <summary>
        /// 厨房分单的分组（按分组编码）：分组行不加虚线和金额
        /// </summary>
        SortCode = 6
    }

}
