
namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 工程设计信息缓存，日结后缓存就会被清空
    /// 缓存数据：门店该企业下的工程设计信息
    /// </summary>
    public class EmProjectCache : BaseDefaultTableCache<EmProjectInfo>
    {
    }
}
