/*
 * Wraps three backup operations as remote business calls: listing the backups of one data type,
 * deleting one backup and fetching one backup's content. Each method builds a BusinessRequest with
 * a method name and a parameter dictionary that always includes the MD5 of the shop key, then
 * passes it to the inherited RemoteCall. Only the list call deserializes the reply. The single
 * shared instance is reached through Instance.
 */
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Business.Infrastructure;
using System.Collections.Generic;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 备份业务调用代理
    /// </summary>
    public class ROMBackupProxy : ROMBase
    {
        /// <summary>
        /// Private, so the only instance is the one created by Instance.
        /// </summary>
        private ROMBackupProxy()
        {
        }

        private static object _instanceLock = new object();
        private static ROMBackupProxy _instance = null;
        public static ROMBackupProxy Instance
        {
            get
            {
                // The first check skips the lock once the instance exists. The second check,
                // inside the lock, stops two racing threads from each creating one.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMBackupProxy();
                        }

                    }
                }
                return _instance;
            }
        }

        public List<BackupDataResultDTO> GetBackupList(int dataType)
        {
            var request = new BusinessRequest();
            request.MethodName = "GetBackupList";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("dataType", dataType);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)); //假如商户秘钥不正确，服务端验签不通过

            var response = RemoteCall(request, 15);
            // A blank or whitespace reply gives null rather than an empty list, so callers must
            // check for null.
            if (!string.IsNullOrWhiteSpace(response))
            {
                return DeserializeObject<List<BackupDataResultDTO>>(response);
            }
            return null;
        }

        public void DeleteBackData(int backupId)
        {
            var request = new BusinessRequest();
            request.MethodName = "DeleteBackData";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("backupId", backupId);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)); //假如商户秘钥不正确，服务端验签不通过

            RemoteCall(request, true);
        }

        public string GetBackupData(int backupId)
        {
            var request = new BusinessRequest();
            request.MethodName = "GetBackupData";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("backupId", backupId);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)); //假如商户秘钥不正确，服务端验签不通过

            // The reply string is returned as received, with no deserialization.
            return RemoteCall(request, true);
        }
    }
}
