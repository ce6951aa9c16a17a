
namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    ///  部门缓存
    /// </summary>
    public class DepartmentCache : BaseDefaultTableCache<BiDepartmentInfo>
    {
    }
}
