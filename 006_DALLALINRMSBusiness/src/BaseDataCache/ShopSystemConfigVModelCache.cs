/*
 * Builds the one cached system-configuration object for the current organisation from the online
 * shop settings already held in DataCache, with no direct table query. The stored text is Base64
 * of Zstd-compressed UTF-8 JSON.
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
    /// 商户的系统配置信息
    /// </summary>
    public class ShopSystemConfigVModelCache : BaseDefaultTableCache<ShopSystemConfigVModel>
    {

        /// <summary>
        /// 从数据库获取数据
        /// </summary>
        /// <returns></returns>
        protected override List<ShopSystemConfigVModel> QueryFromDb()
        {
            var shopConfigs = DataCache.Instance.OnlineShopConfigs;
            // The row is picked by both OrgId and the SystemConfig key name.
            var res = JsonConvert.DeserializeObject<ShopSystemConfigVModel>(Encoding.UTF8.GetString(CompressUtil.UnCompressByZstd(Convert.FromBase64String(shopConfigs.Find(x => x.OrgId == ShopConfig.Instance.OrgId && x.KeyName== ShopConfigSettingKey.SystemConfig.ToString())?.Config ?? ""))));
            // A null deserialization result becomes a default object, so the list always holds one
            // entry.
            if (res == null)
            {
                res = new ShopSystemConfigVModel();
            }
            // Runs on either branch, so callers get the same null handling.
            CommonUtil.HandConfigNullValue(res);
            // Wrapped in a one-element list to fit the table-cache base.
            return new List<ShopSystemConfigVModel>() { res };
        }
    }
}
