/*
 * Builds a single member setting object from shop configuration JSON instead of reading a table of
 * its own. The returned list holds that one element.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.MemberSetting;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Setting;
using System.Collections.Generic;
using System.Reflection.Emit;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public  class MemberSettingCache : BaseDefaultTableCache<BusinessSettingConfig>
    {
        protected override List<BusinessSettingConfig> QueryFromDb()
        {
            var shopConfigs = DataCache.Instance.OnlineShopConfigs;
            // Takes the first row that matches this shop's OrgId. If none matches, it falls back
            // to the first row whose Source is the pull way.
            var settingInfo = shopConfigs.Find(b => b.OrgId == ShopConfig.Instance.OrgId && b.KeyName == ShopConfigSettingKey.MemberSetting.ToString())
                                         ?? shopConfigs.Find(b => b.Source == (int)ShopConfigSource.PullWay && b.KeyName == ShopConfigSettingKey.MemberSetting.ToString());
            var memberSetting = JsonConvert.DeserializeObject<BusinessSettingConfig>(settingInfo?.Config ?? "");
            // A missing row or an empty Config deserializes to null, so a default
            // BusinessSettingConfig is used instead.
            return new List<BusinessSettingConfig> { memberSetting ?? new BusinessSettingConfig() };
        }

    }
}
