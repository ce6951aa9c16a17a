/*
 * Loads the KDS settings for the current store as a one-item list. They are read as JSON from the
 * online shop config row whose OrgId matches the shop and whose KeyName is KdsSettingInfosTag.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Setting;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 当前门店KDS功能设置配置视图模型
    /// </summary>
    public class KDSConfigVModelCache : BaseDefaultTableCache<KDSConfigVModel>
    {
        /// <summary>
        /// 加载当前门店KDS功能设置配置视图模型
        /// </summary>
        /// <returns></returns>
        protected override List<KDSConfigVModel> QueryFromDb()
        {
            var kdsConfigVModel = DataCache.Instance.OnlineShopConfigs.Find(a => a.OrgId == Infrastructure.ShopConfig.Instance.OrgId && a.KeyName == ShopConfigSettingKey.KdsSettingInfosTag.ToString());
            // With no matching row the JSON is empty and Newtonsoft returns null, so the next line
            // substitutes a default model and the list always has one entry.
            KDSConfigVModel kdsVModel = JsonConvert.DeserializeObject<KDSConfigVModel>(kdsConfigVModel?.Config ?? "");
            kdsVModel = kdsVModel ?? new KDSConfigVModel();
            return new List<KDSConfigVModel>() { kdsVModel };
        }

    }
}
