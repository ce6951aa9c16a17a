/*
 * Fills a single-entry cache with the default dish display settings, which it takes from the
 * current shop's online config rather than from a database table.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Setting;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Business.Infrastructure;
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class DishShowConfigCache : BaseDefaultTableCache<DishShowConfig>
    {
        protected override List<DishShowConfig> QueryFromDb()
        {
            // Picks the config entry for this shop's OrgId whose KeyName is the
            // OnlineOrderDefaultDishConfig setting name.
            var onlineConfig = DataCache.Instance.OnlineShopConfigs.Find(a => a.OrgId == ShopConfig.Instance.OrgId
                                                                              && a.KeyName == ShopConfigSettingKey.OnlineOrderDefaultDishConfig.ToString());
            var jsonConfig = onlineConfig?.Config ?? "";

            // A null deserialization result falls back to a default DishShowConfig, so the
            // returned list holds exactly one item.
            var config = JsonConvert.DeserializeObject<DishShowConfig>(jsonConfig) ?? new DishShowConfig();
            return [config];
        }
    }
}
