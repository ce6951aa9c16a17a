/*
 * Caches shop configuration rows; when its related caches are cleared, five config view caches are
 * cleared too.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.MemberSetting;
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.BaseDataCache;

/// <summary>
/// 门店配置缓存
/// </summary>
public class ShopConfigCache : BaseDefaultTableCache<BiShopConfigInfo>
{
    /// <summary>
    /// 移除关联缓存
    /// </summary>
    protected override void RemoveRelatedCache(bool onlyLocal)
    {
        // Every dependent cache is removed with the same onlyLocal flag this cache received.
        CacheManager.RemoveCache<ShopSystemConfigVModel>(onlyLocal);
        CacheManager.RemoveCache<DishShowConfig>(onlyLocal);
        CacheManager.RemoveCache<KDSConfigVModel>(onlyLocal);
        CacheManager.RemoveCache<BusinessSettingConfig>(onlyLocal);
        CacheManager.RemoveCache<WctConfigVModel>(onlyLocal);
    }
}
