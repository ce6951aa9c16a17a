
namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 收入科目缓存
    /// 缓存数据：门店该企业下的所有收入科目信息
    /// </summary>
    public class IncomeSubjectCache : BaseDefaultTableCache<BiIncomeSubjectInfo>
    {
    }
}
