/*
 * Holds the settings for a TTPOSV332 connection, read from an XML file and kept as one shared
 * instance. Intance loads the file on first access and caches the result, falling back to a
 * default object when the file is missing or cannot be read. ExistsConfigFile lets callers check
 * for the file before touching Intance, since the default object has isenable false.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.IO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// The attribute marks the type for serialization; the settings file itself is read with
    /// SerializerUtil as XML.
    /// </summary>
    [Serializable]
    public class TTPOSV332Config
    {
        /// <summary>
        /// Together with SETTING_FILE_DIR this gives Data\ExternalSystem\TTPOSV332.config under the
        /// application base directory.
        /// </summary>
        private const string SETTING_FILE_NAME = "TTPOSV332.config";
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";
        
        private static TTPOSV332Config _intance;
        /// <summary>
        /// 加密key
        /// </summary>
        public string licensekey { get; set; }
        /// <summary>
        /// 科传提供用户名
        /// </summary>
        public string username { get; set; }
        /// <summary>
        /// 科传提供密码
        /// </summary>
        public string password { get; set; }
        /// <summary>
        /// 科传提供mallid
        /// </summary>
        public string mallid { get; set; }
        /// <summary>
        /// 门店号
        /// </summary>
        public string storecode { get; set; }
        /// <summary>
        /// 收银机号
        /// </summary>
        public string tillid { get; set; }
        /// <summary>
        /// 前门编码
        /// </summary>
        public string itemcode { get; set; }
        public string url { get; set; }
        /// <summary>
        /// 是否启用 
        /// </summary>
        public bool isenable { get; set; }
        /// <summary>
        /// 是否允许跨日重传[默认不运行跨日重传]
        /// </summary>
        public bool isallowoneday { get; set; }

        /// <summary>
        /// 是否按实收上传，默认是销售收入
        /// </summary>
        public bool isRealIncome { get; set; }

     
        /// <summary>
        /// 代理商名称（格式：代理商@版本号@修改日期）
        /// </summary>
        public string proxyname { get; set; }
        /// <summary>
        /// 支付方式1： OH 现金， BK  银联 ， OL 支付宝
        /// </summary>
        public string tendercode {get;set; }

        /// <summary>
        /// 系统流水号前缀
        /// </summary>
        public string serialprefix { get; set; } = string.Empty;
        /// <summary>
        /// Only the first access with a null cache reads the file; later accesses return that same
        /// object, so file edits are not picked up while the process runs.
        /// </summary>
        public static TTPOSV332Config Intance
        {
            get
            {
                if (_intance == null)
                    LoadSetting();
                return _intance;
            }
        }

        /// <summary>
        /// Checks the disk on every call, separately from whatever Intance has cached.
        /// </summary>
        public static bool ExistsConfigFile
        {
            get
            {
                return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME));
            }
        }

        private static void LoadSetting()
        {
            string settingPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            // With no file a default instance is cached, so Intance never returns null and
            // isenable reads as false.
            if (!File.Exists(settingPath))
            {
                _intance = new TTPOSV332Config();

                return;
            }
            
                _intance = SerializerUtil.DeserializeFormFileWithXML<TTPOSV332Config>(settingPath);
                // A file that fails to deserialize also ends with a default instance cached, plus
                // an error log entry.
                if (_intance == null) {
                    _intance = new TTPOSV332Config();
                  LogUtil.Error("[科传V332M接口]未找到配置文件!配置");
                
                    return;
                }
            
        }


    }
}
