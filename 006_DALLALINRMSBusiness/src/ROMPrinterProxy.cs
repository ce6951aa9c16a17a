/*
 * Fetches print-format masters for the current shop through one lazily created proxy instance.
 * Both methods send a remote method name, the requested id and the shop key passed through
 * SecurityUtil.ConvertToMD5, then call RemoteCall with true as the second argument and deserialize
 * the returned string. A blank response becomes an empty list for the list lookup and null for the
 * single-record lookup.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Infrastructure;
using Newtonsoft.Json;

namespace DALLALIN.RMS.Business
{
    public class ROMPrinterProxy : ROMBase
    {
        private ROMPrinterProxy()
        {
        }
        
        private static object _instanceLock=new object();

        private static ROMPrinterProxy _instance = null;

        public static ROMPrinterProxy Instance
        {
            get
            {
                // Only callers arriving before creation take _instanceLock, and the inner null
                // check limits racing threads to creating one instance.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMPrinterProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// A blank response yields an empty list, so callers can enumerate the result without a
        /// null check.
        /// </summary>
        public List<PrintMasterModelDTO> GetPrintMasterList(int organizationId)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetPrintMasterList";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("organizationId", organizationId);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var res = RemoteCall(request, true);
            if (!string.IsNullOrWhiteSpace(res))
            {
                return DeserializeObject<List<PrintMasterModelDTO>>(res);
            }
            else
            {
                return new List<PrintMasterModelDTO>();
            }
        }

        /// <summary>
        /// Returns null when the response is null, empty or whitespace, so callers must check
        /// before using the result, unlike GetPrintMasterList.
        /// </summary>
        public PrintFomatDetailImportExportInfo GetPrintMasterById(int printId)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetPrintMasterById";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("printId", printId);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var res = RemoteCall(request, true);
            if (!string.IsNullOrWhiteSpace(res))
            {
                return DeserializeObject<PrintFomatDetailImportExportInfo>(res);
            }
            else
            {
                return null;
            }
        }
    }
}
