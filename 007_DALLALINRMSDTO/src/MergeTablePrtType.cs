namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Values start at 1 and choose how often a merged order prints.
    /// </summary>
    public enum MergeTablePrtType
    {
        /// <summary>
        /// 合并打印 将合并(换)台后的订单合并后，仅打印一次
        /// </summary>
        PrtMergeTable= 1 ,
        /// <summary>
        /// 单独打印一次 将合并(换)台后的订单合并后，将合并(换)台后的订单合并后，在同一合并台单下打印一次
        /// </summary>
        PrtSingleTable = 2,
        /// <summary>
        /// 分别单独打印 将合并(换)台后的订单合并后，将合并(换)台后的订单合并后，在每个台单下分别打印
        /// </summary>
        PrtEveryTable = 3
    }
}
