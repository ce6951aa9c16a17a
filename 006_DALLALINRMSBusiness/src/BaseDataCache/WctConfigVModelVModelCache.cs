/*
 * Produces the one cached WctConfigVModel for the current organisation from the shop setting row
 * keyed ShopConfigSettingKey.WctConfig. The text is decoded in the same way as the system config:
 * Base64, then Zstd, then UTF-8 JSON.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Text;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Setting;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 微餐厅商户配置缓存
    /// </summary>
    public class WctConfigVModelVModelCache : BaseDefaultTableCache<WctConfigVModel>
    {

        /// <summary>
        /// 从数据库获取数据
        /// </summary>
        /// <returns></returns>
        protected override List<WctConfigVModel> QueryFromDb()
        {
            var shopConfigs = DataCache.Instance.OnlineShopConfigs;
            var res = JsonConvert.DeserializeObject<WctConfigVModel>(Encoding.UTF8.GetString(CompressUtil.UnCompressByZstd(Convert.FromBase64String(shopConfigs.Find(x => x.OrgId == ShopConfig.Instance.OrgId && x.KeyName == ShopConfigSettingKey.WctConfig.ToString())?.Config ?? ""))));
            // A null result is replaced by a default object, so the list always holds one entry.
            if (res == null)
            {
                res = new WctConfigVModel();
            }
            // Null members are handled by the shared helper after either branch.
            CommonUtil.HandConfigNullValue(res);
            return new List<WctConfigVModel>() { res };
        }
    }
}
