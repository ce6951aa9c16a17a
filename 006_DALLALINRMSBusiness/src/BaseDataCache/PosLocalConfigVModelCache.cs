/*
 * Builds the per-device local config list for the terminal settings cache from DataCache's
 * already-loaded offline shop configs, not from the database. Only entries with DeviceType 1 are
 * used. Each entry's stored ConfigJson is decoded into a PosLocalConfigVModel and paired with its
 * DeviceSn.
 */
using DALLALIN.RMS.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 终端自定义参数
    /// </summary>
    public class PosLocalConfigVModelCache : BaseDefaultTableCache<PosLocalConfigVModelList>
    {
        protected override List<PosLocalConfigVModelList> QueryFromDb()
        {
            List<PosLocalConfigVModelList> lstConfig = new List<PosLocalConfigVModelList>();
            // An empty source gives an empty list, never null.
            foreach (var item in DataCache.Instance.OfflineShopConfigs.Where(t => t.DeviceType == 1))
            {
                var newCa = item.ConfigJson;
                PosLocalConfigVModel config = null;
                // Blank or whitespace-only text gets a default config instead of being decoded.
                if (newCa.IsNullOrWhiteSpace())
                {
                    config = new PosLocalConfigVModel() {  };
                }
                else
                {
                    // The stored value is Base64 of Zstd-compressed UTF-8 JSON, so the steps are
                    // undone in reverse order. Invalid Base64 throws a FormatException out of the
                    // whole load.
                    config = JsonConvert.DeserializeObject<PosLocalConfigVModel>(System.Text.Encoding.UTF8.GetString(CompressUtil.UnCompressByZstd(Convert.FromBase64String(newCa))));
                }
                // Runs on both branches, so default and decoded configs get the same null
                // handling.
                CommonUtil.HandConfigNullValue(config);
                lstConfig.Add(new PosLocalConfigVModelList()
                {
                    Config = config,
                    DeviceSn = item.DeviceSn,
                });
            }
            return lstConfig;
        }
    }
}
