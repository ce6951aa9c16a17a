/*
 * Lazily loads the Gesula settings from an XML file under the application base directory and keeps
 * them in one static instance. Intance triggers LoadSetting on first read, and that instance is
 * reused afterwards. When the file is missing, or deserializes to null, a default-constructed
 * instance is used instead. ExistsConfigFile checks the disk separately, so callers can tell a
 * real file from that fallback.
 */
using System;
using DALLALIN.RMS.Infrastructure;
using System.IO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// Gesula配置类
    /// </summary>
    
        [Serializable]
        public class GesulaConfig
        {
            /// <summary>
            /// Combined with AppDomain.CurrentDomain.BaseDirectory, this gives
            /// BaseDirectory\Data\ExternalSystem\Gesula.config; ExistsConfigFile and LoadSetting
            /// each build the same path.
            /// </summary>
            private const string SETTING_FILE_NAME = "Gesula.config";
            private const string SETTING_FILE_DIR = @"Data\ExternalSystem";

            /// <summary>
            /// Stays null until the first Intance read; nothing in this class resets it, so later
            /// edits to the file are not picked up.
            /// </summary>
            private static GesulaConfig _intance;

            /// <summary>
            /// 是否启用自动推送门店订单
            /// </summary>
            public bool isenable { get; set; }

            /// <summary>
            /// 接口地址
            /// </summary>
            public string domain { get; set; }


            public string storesort { get; set; }

            /// <summary>
            /// 门店code
            /// </summary>
            public string shopcode { get; set; }

            public string storename { get; set; }
            /// <summary>
            /// 门店名称
            /// </summary>
            public string shopname { get; set; }

            /// <summary>
            /// 唯一编码
            /// </summary>
            public string code { get; set; }

            /// <summary>
            /// RSAPublicKey
            /// </summary>
            public string publicKey { get; set; }
            
 
        
            /// <summary>
            /// Callers never get null: LoadSetting always assigns either the deserialized object or
            /// a new default one, whose isenable is false and strings null.
            /// </summary>
            public static GesulaConfig Intance
            {
                get
                {
                    if (_intance == null)
                        LoadSetting();

                    return _intance;
                }
            }

            /// <summary>
            /// Reads the disk on every call, regardless of whether Intance has already loaded.
            /// </summary>
            public static bool ExistsConfigFile
            {
                get
                {
                    var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
                    return File.Exists(filePath);
                }
            }
 

            private static void LoadSetting()
            {
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
                // A missing file is not logged; it silently yields defaults.
                if (!File.Exists(filePath))
                {
                    _intance = new GesulaConfig();
                    return;
                }

                _intance = SerializerUtil.DeserializeFormFileWithXML<GesulaConfig>(filePath);
                // A null deserialization result is treated as a bad file: it is logged, then
                // defaults are used.
                if (_intance == null)
                {
                    _intance = new GesulaConfig();
                    LogUtil.Error("[Gesula]未找到配置文件!配置");
                    return;
                }
            }
        }
    
}
