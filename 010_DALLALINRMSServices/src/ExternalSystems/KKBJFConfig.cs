/*
 * Holds the settings for one external sales interface and loads them lazily from an XML file under
 * the program directory. The Intance getter fills one static instance on first use. A missing or
 * unreadable file gives a default instance with every flag false and every string null, so a
 * completed load never leaves it null. Nothing shown here resets the cache, so later edits to the
 * file are not picked up by this class.
 */
using System.IO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 前门北京坊（科传）对接配置
    /// </summary>
    [System.Serializable]
    public class KKBJFConfig
    {
        #region 配置文件信息

        /// <summary>
        /// 配置文件名
        /// </summary>
        private const string SETTING_FILE_NAME = "KKBJF.config";
        /// <summary>
        /// 配置文件目录（相对程序目录）
        /// </summary>
        private const string SETTING_FILE_DIR = "Data\\ExternalSystem";

        #endregion

        #region 数据定义

        /// <summary>
        /// Cached instance shared by all callers; it stays null until the first read of Intance.
        /// </summary>
        private static KKBJFConfig _intance = null;

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool isenable { get; set; }
        /// <summary>
        /// 是否按实收金额上传
        /// </summary>
        public bool isRealIncome { get; set; }
        /// <summary>
        /// 接口地址
        /// </summary>
        public string url { get; set; }
        /// <summary>
        /// 接口密钥
        /// </summary>
        public string apiKey { get; set; }
        /// <summary>
        /// 店铺编号
        /// </summary>
        public string storeCode { get; set; }
        /// <summary>
        /// 收银机号
        /// </summary>
        public string tillId { get; set; }
        /// <summary>
        /// 收银员编号
        /// </summary>
        public string cashier { get; set; }
        /// <summary>
        /// 货号
        /// </summary>
        public string itemCode { get; set; }
        /// <summary>
        /// 货品组织编号
        /// </summary>
        public string itemOrgId { get; set; }

        #endregion

        #region 业务操作

        /// <summary>
        /// 获取配置信息实例
        /// </summary>
        public static KKBJFConfig Intance
        {
            get
            {
                // The file is loaded only while nothing is cached, so it is read once and the same
                // object is returned afterwards.
                if (_intance == null)
                {
                    LoadSetting();
                }
                return _intance;
            }
        }

        /// <summary>
        /// 配置文件是否存在
        /// </summary>
        public static bool ExistsConfigFile
        {
            get
            {
                // Builds the same path as LoadSetting; for example, with base directory C:\App it
                // checks C:\App\Data\ExternalSystem\KKBJF.config.
                return File.Exists(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME));
            }
        }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        private static void LoadSetting()
        {
            var settingFilePath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            if (!File.Exists(settingFilePath))
            {
                // With no file, the defaults apply and isenable is false, so the integration stays
                // off.
                _intance = new KKBJFConfig();
                return;
            }

            _intance = SerializerUtil.DeserializeFormFileWithXML<KKBJFConfig>(settingFilePath);
            // A null deserialization result is replaced with defaults and logged, whereas the
            // missing-file case above is silent.
            if (_intance == null)
            {
                _intance = new KKBJFConfig();
                LogUtil.Error($"前门北京坊[KKBJF]配置文件读取失败!");
            }
        }
        #endregion
    }
}
