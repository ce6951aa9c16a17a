/*
 * Loads the mall's FTP and store settings from Data\ExternalSystem\SJH.config under the
 * application base directory by XML deserialization. Loading happens on the first Intance read,
 * and the result is kept in a static field. If the file is missing or deserialization returns
 * null, a default instance with isenable false is cached instead, and that default stays until the
 * process restarts even if the file appears later. ExistsConfigFile checks the disk on every read.
 */
using System;
using System.IO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 世纪汇商场配置文件
    /// </summary>
    [Serializable]
    public class SJHConfig
    {
        #region 配置文件信息
        /// <summary>
        /// 世纪汇商场配置文件名
        /// </summary>
        private const string SETTING_FILE_NAME = "SJH.config";
        private const string SETTING_FILE_DIR = "Data\\ExternalSystem";
        #endregion

        #region 数据定义

        /// <summary>
        /// Set once by LoadSetting and never cleared, so later edits to the file are not seen.
        /// </summary>
        private static SJHConfig _intance = null;

        /// <summary>
        /// 是否启用
        /// </summary>
        public Boolean isenable { get; set; }
        /// <summary>
        /// 门店编码
        /// </summary>
        public string storecode { get; set; }
        /// <summary>
        /// 收银台编码
        /// </summary>
        public string tillid { get; set; }
        /// <summary>
        /// FTP地址
        /// </summary>
        public string ftpservice { get; set; }
        /// <summary>
        /// FTP目录（格式：store/数据类型）
        /// </summary>
        public string ftpdir { get; set; }
        /// <summary>
        /// FTP账号
        /// </summary>
        public string ftpuserid { get; set; }
        /// <summary>
        /// FTP密码
        /// </summary>
        public string ftppassword { get; set; }

        /// <summary>
        /// 商品细项编号
        /// </summary>
        public string itemcode { get; set; }
        #endregion

        #region 业务操作
        /// <summary>
        /// 获取配置信息实例(获取配置文件中的元素对象实例)
        /// </summary>
        public static SJHConfig Intance
        {
            get
            {
                // There is no lock, so two threads making the first read at the same moment may
                // both load the file; the later assignment wins.
                if (_intance == null)
                {
                    LoadSetting();
                }
                return _intance;
            }
        }

        /// <summary>
        /// 读取设置文件，如果不存在，则返回false
        /// </summary>
        public static Boolean ExistsConfigFile
        {
            get
            {
                return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME));
            }
        }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        private static void LoadSetting()
        {
            var settingFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            if (!File.Exists(settingFilePath))
            {
                // A missing file silently yields defaults, with false flags and null strings.
                _intance = new SJHConfig();
                return;
            }

            _intance = SerializerUtil.DeserializeFormFileWithXML<SJHConfig>(settingFilePath);
            if (_intance == null)
            {
                _intance = new SJHConfig();
                LogUtil.Error($"[世纪汇商场]未找到配置文件!配置");
                return;
            }
        }
        #endregion


        /// <summary>
        /// Chooses which folder PostDataForSettledSJH scans: CurrData the root folder with
        /// renaming, HistoryData the FailPath folder.
        /// </summary>
        public enum PostType
        {
            CurrData,
            HistoryData
        }

    }
}
