/*
 * Reads a social-security identity value in one of two ways: from a physical card through a native
 * reader library, or from a scanned QR code through an HTTP service. Both read methods return an
 * empty string on failure instead of throwing. The native functions are bound with DllImport using
 * the StdCall convention and fill an SSCard_IDINFO struct by reference. QR validation chains three
 * posts: CryptData encrypts the request, validQrCode checks it, and CryptData with false decrypts
 * the answer. Each step unwraps the data field of its JSON reply before the next step. Domain, app
 * key, the enabled flag and every QR request field come from HBSBYKTConfig.Intance.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DALLALIN.RMS.Services.ExternalSystems.HBSBYKT
{
    public class HbSbYktService
    {

        /// <summary>
        /// Backing field for Instance; it is created on the first read.
        /// </summary>
        private static HbSbYktService _instance;
        /// <summary>
        /// 打开设备，打开成功可返回，如失败会报错
        /// </summary>
        /// <param name="szDevName"></param>
        /// <returns></returns>
		[DllImport("donsee32.dll", EntryPoint = "Donsee_Open", CallingConvention = CallingConvention.StdCall)]
		static extern int Donsee_Open(StringBuilder szDevName);

        /// <summary>
        /// 读社保卡信息
        /// </summary>
        /// <param name="nSlotPsam"></param>
        /// <param name="cardInfo"></param>
        /// <param name="arrChMsg"></param>
        /// <returns></returns>
		[DllImport("donsee32.dll", EntryPoint = "Donsee_ReadSSCard", CallingConvention = CallingConvention.StdCall)]
		static extern int Donsee_ReadSSCard(Int32 nSlotPsam, ref SSCard_IDINFO cardInfo, StringBuilder arrChMsg);

        /// <summary>
        /// 哔，声音
        /// </summary>
        /// <returns></returns>
		[DllImport("donsee32.dll", EntryPoint = "Donsee_Beep", CallingConvention = CallingConvention.StdCall)]
		static extern int Donsee_Beep();

        public static HbSbYktService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HbSbYktService();
                }
                return _instance;
            }
        }

        private HbSbYktService()
        {

        }

        /// <summary>
        /// Reads the flag from configuration on every access; nothing is cached here.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return HBSBYKTConfig.Intance.isenable;
            }
        }

        /// <summary>
        /// 打开设备
        /// </summary>
        public void OpenDevice()
        {
            // The device name USB is passed in a StringBuilder. The native open's return code is
            // discarded, so a failed open is not reported by this method.
            StringBuilder sDevName = new StringBuilder("USB");
            Donsee_Open(sDevName);
        }

        /// <summary>
        /// 读取实体社保卡
        /// </summary>
        /// <returns></returns>
        public string ReadCard()
        {
            // Stays empty unless the native read returns 0.
            string aac147 = "";
            try
            {
                // The value 99 is replaced by the native result; only 0 counts as a successful
                // read.
                int iRet = 99;

                // A 50-character buffer for the native message text; it is not read afterwards.
                StringBuilder arrMsg = new StringBuilder(50);
                SSCard_IDINFO cardInfo = new SSCard_IDINFO();
                // cardInfo is filled in place by the native call, so the struct layout must match
                // what the library writes.
                iRet = Donsee_ReadSSCard(0x0011, ref cardInfo, arrMsg);
                if (iRet == 0)
                {
                    aac147 = cardInfo.idnumber;
                    // The beep happens only after a successful read.
                    Donsee_Beep();
                }
            }
            catch (Exception ex)
            {
                // Failures in the native call land here, such as DllNotFoundException when the
                // library cannot be loaded. They are logged and the method returns an empty
                // aac147.
                Infrastructure.LogUtil.Error("社保卡识别实体卡失败", ex);
            }
            return aac147;
        }

        /// <summary>
        /// 加解密报文
        /// </summary>
        /// <param name="data"></param>
        /// <param name="isCrypt"></param>
        /// <returns></returns>
        public string CryptData(string data, bool isCrypt = true)
        {
            // The service receives both the payload and the isCrypt flag. The default true is used
            // to prepare requests, and false is used on the last step of VaildQrCode.
            dynamic jsonObj = new
            {
                data,
                isCrypt
            };
            // Returns the raw reply string without parsing; callers pull the data field out
            // themselves.
            return Infrastructure.Util.NetUtil.Post(HBSBYKTConfig.Intance.domain + "/interface/v1.0/cryptData", Newtonsoft.Json.JsonConvert.SerializeObject(jsonObj), "appkey:" + HBSBYKTConfig.Intance.appKey);
        }

        /// <summary>
        /// 读社保二维码获取身份证号
        /// </summary>
        /// <param name="qrCode"></param>
        /// <returns></returns>
        public string VaildQrCode(string qrCode)
        {
            string aac147 = "";
            try
            {
                // Every field except qrCode comes from configuration, so wrong config values
                // change what the service checks.
                dynamic jsonObj = new
                {
                    scene = HBSBYKTConfig.Intance.scene,
                    regNo = HBSBYKTConfig.Intance.regNo,
                    systemName = HBSBYKTConfig.Intance.systemName,
                    channelNo = HBSBYKTConfig.Intance.channelNo,
                    userArea = HBSBYKTConfig.Intance.userArea,
                    userCase = HBSBYKTConfig.Intance.userCase,
                    address = HBSBYKTConfig.Intance.address,
                    operatorId = HBSBYKTConfig.Intance.operatorId,
                    operatorName = HBSBYKTConfig.Intance.operatorName,
                    orgCode = HBSBYKTConfig.Intance.orgCode,
                    orgName = HBSBYKTConfig.Intance.orgName,
                    phone = HBSBYKTConfig.Intance.phone,
                    qrCode,
                    regionCode = HBSBYKTConfig.Intance.regionCode
                };

                // Step one: the serialized request is passed through CryptData before it is sent
                // for validation.
                string result = CryptData(Newtonsoft.Json.JsonConvert.SerializeObject(jsonObj));
                // The same shape is reused for all three replies; only the string in data is kept.
                var rObj = new { data = "" };
                dynamic rJsonObj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(result, rObj);
                result = rJsonObj.data;//返回的数据

                dynamic qrCodeRequest = new
                {
                    data = result//返回的数据
                };

                // Step two: the encrypted request is validated, and the reply is again unwrapped
                // to its data string.
                result = Infrastructure.Util.NetUtil.Post(HBSBYKTConfig.Intance.domain + "/interface/v1.0/validQrCode", Newtonsoft.Json.JsonConvert.SerializeObject(qrCodeRequest), "appkey:" + HBSBYKTConfig.Intance.appKey);

                rJsonObj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(result, rObj);
                result = rJsonObj.data;//返回的数据

                dynamic strObj = new
                {
                    aac147 = ""
                };

                // Step three: the validated answer is decrypted with isCrypt false. The decrypted
                // data is itself JSON, which is parsed with strObj to read aac147.
                result = CryptData(result, false);
                rJsonObj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(result, rObj);
                result = rJsonObj.data;//返回的数据
                dynamic strRObj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(result, strObj);
                aac147 = strRObj.aac147;
            }
            catch (Exception ex)
            {
                // Any failure in the chain is logged, and the method returns the empty aac147.
                // This includes a reply that is not JSON or a missing data field.
                Infrastructure.LogUtil.Error("社保卡识别二维码失败", ex);
            }
            return aac147;
        }

        /// <summary>
        /// Each ByValTStr field is a fixed-length inline character array whose SizeConst includes
        /// the terminating null. For example, idnumber holds at most 39 characters. The sizes and
        /// order must match the native struct.
        /// </summary>
        public struct SSCard_IDINFO
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
            public string sex;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string nation;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
            public string birthday;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
            public string signdat;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
            public string validterm;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string cardnumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string idnumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string city;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string cardveVrsion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string identityCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szTerminalNo;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
            public string Other;
        };
    }
}
