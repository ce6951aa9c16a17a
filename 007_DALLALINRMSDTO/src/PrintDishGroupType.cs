using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 打印商品分组类型
    /// </summary>
    public enum PrintDishGroupType
    {
        /// <summary>
        /// 不分组
        /// </summary>
        [EnumDescription("不分组")]
        None = 0,

        /// <summary>
        /// 按照商品大类分组
        /// </summary>
        [EnumDescription("按商品大类分组")]
        Parent = 1,

        /// <summary>
        /// 按照商品小类分组
        /// </summary>
        [EnumDescription("按商品小类分组")]
        Child = 2,

        /// <summary>
        /// 按照出品部门分组
        /// </summary>
        [EnumDescription("按出品部分组")]
        Department = 3,
        SameDishSameCook = 4,
    }
}
