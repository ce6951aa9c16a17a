namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 打印商品分组类型列表
    /// </summary>
    public enum PrintDishGroupTypeList
    {
        /// <summary>
        /// Zero is the default value, so an unset field reads as None.
        /// </summary>
        None = 0,

        Yes = 1
    }
}
