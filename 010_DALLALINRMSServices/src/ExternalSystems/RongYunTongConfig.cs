/*
 * Holds the external order API settings and loads them lazily from the XML file
 * Data\ExternalSystem\RongYunTong.config under the application's base directory. The first read of
 * Intance deserialises the file. When the file is missing or yields null, a default instance with
 * isenable false and null strings is kept instead. Later reads then return the same object without
 * reading the file again.
 */
using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class RongYunTongConfig
    {
        private const string SETTING_FILE_NAME = "RongYunTong.config";
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";
        public bool isenable { get; set; }
        public string domain { get; set; }
        //门店编码
        public string mchid { get; set; }
        //门店名称
        public string name { get; set; }
        //appid
        public string appid { get; set; }
        //公钥
        public string publickey { get; set; }
        //私钥
        public string privatekey { get; set; }
        private static RongYunTongConfig _intance;
        public static RongYunTongConfig Intance
        {
            get
            {
                // LoadSetting always assigns a non-null instance, so this branch runs only on the
                // first read.
                if (_intance == null)
                {
                    LoadSetting();
                }

                return _intance;
            }
        }

        public static bool ExistsConfigFile
        {
            get
            {
                var filespath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
                // Checked on disk at each call, independent of the cached instance.
                return System.IO.File.Exists(filespath);
            }
        }

        private static void LoadSetting()
        {
            var filespath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            if (!System.IO.File.Exists(filespath))
            {
                _intance = new RongYunTongConfig();
                return;
            }

            _intance = SerializerUtil.DeserializeFormFileWithXML<RongYunTongConfig>(filespath);
            // A file that exists but yields null is replaced by a default, disabled instance, and
            // an error is logged.
            if (_intance == null)
            {
                _intance = new RongYunTongConfig();
                LogUtil.Error("[融韵通]未找到配置文件!配置");
                return;
            }
        }
    }
}
