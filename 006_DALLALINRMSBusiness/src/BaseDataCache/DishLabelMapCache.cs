
namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    ///  菜品标签映射缓存
    /// </summary>
    public class DishLabelMapCache : BaseDefaultTableCache<BiDishLabelMapInfo>
    {
    }
}
