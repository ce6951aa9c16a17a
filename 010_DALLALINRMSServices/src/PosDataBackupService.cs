/*
 * Backs up an object to a remote API and reads backups back. Upload serializes the object to JSON,
 * compresses it into a string with CompressUtil, and posts it with shop credentials in the query
 * string. Restore fetches a stored backup by id, decompresses it and deserializes it. The dataType
 * given at construction tags each upload and filters the backup list, while restore and delete
 * work by backup id alone.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Text;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using WebUtil = DALLALIN.RMS.Infrastructure.WebUtil;

namespace DALLALIN.RMS.Services
{
    public class PosDataBackupService
    {
        /// <summary>
        /// Category sent with each upload and used to filter DataBackupList; it is fixed for the
        /// instance's lifetime.
        /// </summary>
        private int dataType;
        public PosDataBackupService(int dataType)
        {
            this.dataType = dataType;
        }

        /// <summary>
        /// 上传打印数据
        /// </summary>
        /// <param name="data"></param>
        public bool UploadData(object data)
        {
            var sw = new Stopwatch();
            sw.Start();
            var json = ZipBackData(data);
            string url = ROMShopProxy.Instance.GetShopInfo(true).ROMUrl;
            if (ROMBase.EnableSSL)
                url = url.Replace("http://", "https://");
            // A non-blank romApiUrl setting replaces the base address entirely, so the https
            // switch above has no effect in that case.
            var romapiUrl = ConfigurationManager.AppSettings["romApiUrl"] ?? "";
            if (!String.IsNullOrWhiteSpace(romapiUrl))
            {
                url = romapiUrl;
            }
            url = url + "/app_posapi/" + ShopConfig.Instance.ShopCode + "/";
            
            url += "Api/BackupPrintData";
            // Only the MD5 of the shop key goes into the query, together with the shop code, the
            // current tick count and dataType.
            string shopKey = DALLALIN.RMS.Infrastructure.SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey);
            UriBuilder uriBuilder = new UriBuilder(url);
            uriBuilder.Query = String.Format("v=1&shopKey={0}&_time_={1}&sc={2}&dataType={3}", shopKey,
                Environment.TickCount.ToString(), ShopConfig.Instance.ShopCode, dataType);
            url = uriBuilder.ToString();
            WebUtil.ActionResult result;
            try
            {
                // The body is the already compressed JSON string as UTF-8 bytes, sent with GZip as
                // the content compression type. Any failure is logged and rethrown as a
                // MessageException, and the elapsed time is logged in either case.
                result = HttpClientUtil.Instance.SendRequestWithHttpContent(url,
                    Encoding.UTF8.GetBytes(json),
                    false, Infrastructure.Util.CompressedType.GZip, 120);
            }
            catch (Exception ex)
            {
                LogUtil.Error("备份失败", ex);
                throw new Evt.Framework.Common.MessageException("备份失败:" + ex.Message);
            }
            finally
            {
                LogUtil.Debug("同步耗时" + sw.ElapsedMilliseconds + "ms");
            }
            // A null result throws; otherwise the call returns true only for status 1, and any
            // other status gives false.
            if (result == null) throw new Evt.Framework.Common.MessageException("备份失败！");
            if (result.status == 1) return true;
            return false;
        }

        public T GetRestoreBackupData<T>(int backupId)
        {
            // Reverses ZipBackData, so T must match the type that was serialized when the backup
            // was uploaded.
            string data = CompressUtil.ZipDeCompressString(ROMBackupProxy.Instance.GetBackupData(backupId));
            return JsonConvert.DeserializeObject<T>(data);
        }

        public List<BackupDataResultDTO> DataBackupList()
        {
            return ROMBackupProxy.Instance.GetBackupList(dataType);
        }
        public void DeleteBackData(int backupId)
        {
            ROMBackupProxy.Instance.DeleteBackData(backupId);
        }

        private string ZipBackData(object data)
        {
            return Infrastructure.Util.CompressUtil.ZipCompressString(Newtonsoft.Json.JsonConvert.SerializeObject(data));
        }
    }
}
