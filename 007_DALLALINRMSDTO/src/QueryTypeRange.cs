/*
 * Scope of a dish type query, coded 1 to 4, with no zero member.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 商品类型查询范围
    /// </summary>
    public enum QueryTypeRange
    {
        All = 1,
        Parent = 2,
        Child = 3,
        ProduceDepartment = 4
    }
}
