/*
 * Wraps the shop-related server calls of the POS client: loading and registering the shop, MQTT
 * settings, terminal binding and checks, QR-code login and multipart file upload. Shop,
 * registration and MQTT replies are JSON holding a Salt and an encrypted Data field, decrypted
 * with the salt joined to a shop secret or code and then deserialized. GetShop and
 * RegisterShopForPDW share one static semaphore and one static cached ShopVModel, and both copy
 * parts of the result into local config through UpdateShopInfoToConfig.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.POS;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services;
using DALLALIN.RMS.Common;
using Flurl.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Apis
{
public class ShopApi : BaseApi
    {
        /// <summary>
        /// One-slot static semaphore serializing GetShop and RegisterShopForPDW across all
        /// instances; it is not reentrant, so code run under it must not call either method.
        /// </summary>
        private static readonly SemaphoreSlim lockGetShop=new(1);
        /// <summary>
        /// Last shop info decoded by either method, shared process-wide; GetShop returns it only
        /// when fromCache is true and it is already set.
        /// </summary>
        private static ShopVModel shopInfo=null;
        /// <summary>
        /// 获取店铺信息
        /// </summary>
        /// <returns></returns>
        public async Task<ShopVModel> GetShop(bool fromCache=false)
        {
            await lockGetShop.WaitAsync();
            try
            {
                // With fromCache false, or before any load succeeds, the server is queried and the
                // cache replaced.
                if (fromCache&&shopInfo is not null)
                {
                    return shopInfo;
                }
                var response = await PostEmptyData<string>("System.ShopInfo");
                var jResponse=JsonConvert.DeserializeObject<JObject>(response);
                var salt=jResponse["Salt"].ToString();
                var encodeData=jResponse["Data"].ToString();
                // Key is the reply's Salt followed by the configured ShopKey; registration uses
                // the caller's shop code instead.
                var deStr=SecurityUtil.SqlDesDecrypt(salt + ShopConfig.Instance.ShopKey, encodeData);
                shopInfo = JsonConvert.DeserializeObject<ShopVModel>(deStr);
                // Runs while the semaphore is held, so local config is updated before another
                // caller can replace shopInfo.
                await UpdateShopInfoToConfig(shopInfo);
                return shopInfo;
            }
            finally
            {
                // Released in finally so a failed request or bad reply does not block later
                // callers forever.
                lockGetShop.Release();
            }
        }

        /// <summary>
        /// 用于注册店铺
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="staffSerial"></param>
        /// <param name="staffPassword"></param>
        /// <param name="mac"></param>
        /// <returns></returns>
        public async Task<ShopVModel> RegisterShopForPDW(string shopCode,string staffSerial,string staffPassword, string mac)
        {
            await lockGetShop.WaitAsync();
            try
            {
                var param = new { shopCode, staffSerial, staffPassword, mac };
                var response = await PostData<string>("System.RegisterShopForPDW", param, -1, shopCode);
                var jResponse = JsonConvert.DeserializeObject<JObject>(response);
                var saltKey = jResponse["Salt"].ToString();
                var encodeData = jResponse["Data"].ToString();
                var deStr = SecurityUtil.SqlDesDecrypt(saltKey + shopCode, encodeData);
                shopInfo = JsonConvert.DeserializeObject<ShopVModel>(deStr);
                await UpdateShopInfoToConfig(shopInfo);

                // GlobalConfig is a JSON wrapper whose ConfigJson is Base64 of Zstd-compressed
                // UTF-8 JSON, unpacked in that order.
                if (!shopInfo.GlobalConfig.IsNullOrWhiteSpace())
                {
                    try
                    {
                        var serverconfig = JsonConvert.DeserializeObject<PosLocalConfigInfo>(shopInfo.GlobalConfig);
                        var gzipData = CompressUtil.UnCompressByZstd(Convert.FromBase64String(serverconfig.ConfigJson));
                        var posGlobalConfig = JsonConvert.DeserializeObject<PosGlobalConfigVModel>(Encoding.UTF8.GetString(gzipData));
                        if (posGlobalConfig != null)
                        {
                            // UploadFile sends OfflineConfig.ApiRunFlag as its Service-Flag
                            // header.
                            posGlobalConfig.ApiRunFlag = SecurityUtil.ClientId;
                            await new PosConfigService().SavePosConfigAsync(posGlobalConfig);
                        } 
                    }
                    catch (Exception ex)
                    {
                        // Failures while unpacking or saving the global config are only logged;
                        // registration still returns the decoded shop info.
                        LogUtil.Error("保存全局配置错误！", ex);
                    }
                }
                return shopInfo;
            }
            finally
            {
                lockGetShop.Release();
            }   
        }

        /// <summary>
        /// 同步部分全局配置到本地配置
        /// </summary>
        /// <returns></returns>
        private async Task UpdateShopInfoToConfig(ShopVModel shopInfo)
        {
            if (shopInfo is not null)
            {
                var globalConfig=DataCache.Instance.OfflineConfigClone;
                // Static Equals treats two nulls as equal. If any one value differs, all six are
                // copied: if only EnableKds changes from false to true, the five OEM fields are
                // still reassigned.
                if (!Equals(shopInfo.OEM_CONTACT, globalConfig.OEM_CONTACT)
                    || !Equals(shopInfo.OEM_LOGO, globalConfig.OEM_LOGO)
                    || !Equals(shopInfo.OEM_LOGINBG, globalConfig.OEM_LOGINBG)
                    || !Equals(shopInfo.OEM_LOCKERBG, globalConfig.OEM_LOCKERBG)
                    || !Equals(shopInfo.OEM_STARTBG, globalConfig.OEM_STARTBG)
                    || globalConfig.EnableKds != shopInfo.EnableKds)
                {
                    globalConfig.OEM_CONTACT = shopInfo.OEM_CONTACT;
                    globalConfig.OEM_LOGO = shopInfo.OEM_LOGO;
                    globalConfig.OEM_LOGINBG = shopInfo.OEM_LOGINBG;
                    globalConfig.OEM_LOCKERBG = shopInfo.OEM_LOCKERBG;
                    globalConfig.OEM_STARTBG = shopInfo.OEM_STARTBG;
                    globalConfig.EnableKds = shopInfo.EnableKds;
                    await new PosConfigService().SavePosConfigAsync(globalConfig, new[] { "OEM_CONTACT", "OEM_LOGO", "OEM_LOGINBG", "OEM_LOCKERBG", "OEM_STARTBG", "EnableKds" });
                }
                // Shop name is compared against ShopConfig, not the offline config, and stored
                // under the shop_name system key.
                if (shopInfo.ShopName != ShopConfig.Instance.ShopName)
                {
                    new SystemService().SaveSystemConfig(new SystemConfigInfo() { Key = "shop_name", Value = shopInfo.ShopName });
                }
            }
        }

        /// <summary>
        /// 获取MQTT连接信息
        /// </summary>
        /// <returns></returns>
        public async Task<MqttConfigInfoResultVModel> GetMqttConfigInfo()
        {
            var response = await PostEmptyData<string>("System.GetMqttConfigInfo");
            var jResponse = JsonConvert.DeserializeObject<JObject>(response);
            var salt = jResponse["Salt"].ToString();
            var encodeData = jResponse["Data"].ToString();
            // Unlike GetShop, the key here is the salt followed by the configured ShopCode.
            var deStr = SecurityUtil.SqlDesDecrypt(salt + ShopConfig.Instance.ShopCode, encodeData);

            var info= JsonConvert.DeserializeObject<MqttConfigInfoResultVModel>(deStr);
            return info;
        }

        /// <summary>
        /// 绑定设备
        /// </summary>
        /// <returns></returns>
        public async Task<BindTerminalResultVModel> BindTerminalCode(BindTerminalRequestModel param)
        {
            // This reply is read straight into the result model, with no Salt/Data decryption.
            var response = await PostData<BindTerminalResultVModel>("System.BindTerminalCode",param,-1,string.Empty);
            return response;
        }

        /// <summary>
        /// 检查终端授权
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CheckTerminalCodeIsEnable(string deviceId,TerminalType terminalsType)
        {
            // Starts true, so an exception leaves the terminal treated as enabled; only a reply
            // other than "ok" (ignoring case, so "OK" passes) makes it false.
            var result = true;
            try
            {
                var response = await PostData<string>("System.CheckTerminalCodeIsEnable", new { deviceId = deviceId, terminalsType = terminalsType }, 5);
                if (!response.Equals("ok", StringComparison.OrdinalIgnoreCase))
                {
                    result = false;
                    var commonBusiness = new CommonBusiness();
                    // Only an active (StatusCode 1) cached terminal with this device id is set to
                    // 0 and persisted; the terminal cache is then dropped so it reloads.
                    var terminalInfo = DataCache.Instance.Terminals.Find(g => g.StatusCode == 1 && g.UniqueCode == deviceId);
                    if (terminalInfo is not null)
                    {
                        terminalInfo.StatusCode = 0;
                        await commonBusiness.UpdateAsync(terminalInfo);
                        DataCache.Instance.RemoveCache<BiTerminalInfo>();
                    }
                }
            }
            catch (Exception ex)
            {
                // If the local update throws after result became false, false is still returned.
                LogUtil.Error("检查终端注册信息异常", ex);
            }
            return result;
        }

        /// <summary>
        /// 上报终端信息
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task UploadTerminalInfo(BindTerminalRequestModel param)
        {
            await PostData<string>("System.UploadTerminalInfo", param, -1, string.Empty);
        }

        /// <summary>
        /// 获取登录二维码
        /// </summary>
        /// <returns></returns>
        public async Task<GetLoginQrCodeResponse> GetLoginQrCode()
        {
            var result = await PostEmptyData<GetLoginQrCodeResponse>("RomAppScan.GetLoginQrCode");
            return result;
        }
        /// <summary>
        /// 获取登录状态
        /// </summary>
        /// <returns></returns>
        public async Task<LoginQueryResponse> LoginQuery(string ticketId)
        {
            var result = await PostData<LoginQueryResponse>("RomAppScan.LoginQuery",new { ticketId});
            return result;
        }
        /// <summary>
        /// 通用文件上传方法
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="timeout">超时</param>
        /// <returns></returns>
        public async Task<string> UploadFile(string filePath, int timeout = 60)
        {
            // Posts to the shop-code-based API URL plus /UploadFile directly rather than through
            // PostData.
            var url = GetApiUrl(ShopConfig.Instance.ShopCode);
            url += "/UploadFile";
            ActionResult result = null;
            var startTime = Stopwatch.GetTimestamp();
            try
            {
                // Signs an empty payload; it goes as a JSON part named requestData beside the file
                // part named files.
                RequestModel requestData = SignData("UploadFile", string.Empty);
                // Operator-Id falls back to 0 when there is no current context or user.
                result = await url.WithHeader("Service-Flag", DataCache.Instance.OfflineConfig.ApiRunFlag)
               .WithHeader("Machine-Name", CommonUtil.EncodeBase64(Encoding.UTF8, Environment.MachineName))
               .WithHeader("X-Version", "12.1")
               .WithHeader("App-Sign", "pos")
               .WithHeader("Operator-Id", ServiceContext.Current?.User?.StaffId??0)
               .WithTimeout(timeout)
               .PostMultipartAsync(mp =>
                    mp.AddJson(nameof(requestData), requestData)
                    .AddFile("files", filePath))
               .ReceiveJson<ActionResult>()
               .ConfigureAwait(false);

                // A non-zero status becomes a MessageException, which the catch below also logs
                // and passes through HandleException.
                if (result.status != 0)
                {
                    throw new MessageException(result.msg);
                }
                // Relies on ActionResult's explicit conversion to string for the returned value.
                return (string)result;
            }
            catch (Exception ex)
            {
                LogUtil.Error($"请求{url}错误", ex);
                throw HandleException(ex);
            }
            finally
            {
                // Timing is logged on success and failure alike; result is still null if the
                // request threw.
                var apiTime = Stopwatch.GetElapsedTime(startTime).TotalMilliseconds;
                LogRequest(url, $"uploadfile", "file", result, apiTime);
            }
        }
    }
}
