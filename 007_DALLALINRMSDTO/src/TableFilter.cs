/*
 * Table search filter whose values 1, 2 and 4 each take a separate bit.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 台位搜索状态
    /// </summary>
    public enum TableFilter
    {
        All = 1,
        Entity = 2,
        Virtual = 4
    }
}
