/*
 * Produces one POS global configuration model. It comes from the offline shop config row that has
 * no device serial and the global key device type, decoded from compressed text.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.POS;
using DALLALIN.RMS.Common;
using System;
using System.Collections.Generic;
using System.Text;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class PosGlobalConfigVModelCache : BaseDefaultTableCache<PosGlobalConfigVModel>
    {
        protected override List<PosGlobalConfigVModel> QueryFromDb()
        {
            var configInfo = DataCache.Instance.OfflineShopConfigs.Find(a => string.IsNullOrWhiteSpace(a.DeviceSn) && a.DeviceType == (int)DeviceTypeEnum.POSGlobalKey);
            var config = configInfo?.ConfigJson ?? "";
            PosGlobalConfigVModel posGlobalConfigVModel = null;
            // A missing row or blank config text yields a default model instead of a decode
            // attempt.
            if (config.IsNullOrWhiteSpace())
            {
                posGlobalConfigVModel = new PosGlobalConfigVModel();
            }
            else
            {
                // The stored text is Base64 of Zstd-compressed UTF-8 JSON, so decoding runs in
                // reverse: Base64 to bytes, decompress, bytes to string, then deserialize.
                posGlobalConfigVModel = JsonConvert.DeserializeObject<PosGlobalConfigVModel>(Encoding.UTF8.GetString(CompressUtil.UnCompressByZstd(Convert.FromBase64String(config))));
            }
            // Applied to both the default and the parsed model before it is wrapped in a
            // one-element list.
            CommonUtil.HandConfigNullValue(posGlobalConfigVModel);
            return new() { posGlobalConfigVModel };
        }


    }
}
