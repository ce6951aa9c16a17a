/*
 * Loads, once per process, the settings used to write settled bills into an external Sybase ASE or
 * SQL Server database. The first read of Intance calls LoadSetting, which reads
 * Data\ExternalSystem\BTSystem.config under the application base folder as XML. The result is
 * cached in _intance and never reloaded, so later edits to the file are seen only after a restart.
 * ExistsConfigFile checks the same path on every call and does not use the cache.
 */
using DALLALIN.RMS.Infrastructure;

using System;
using System.IO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 碧桃系统Sybase的配置
    /// </summary>
    [Serializable]
    public class BTSystemConfig
    {
        private const string SETTING_FILE_NAME = "BTSystem.config";
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";
        private static BTSystemConfig _intance;

        /// <summary>
        /// Stays false in the default instance, so a missing or unreadable file leaves the
        /// integration off.
        /// </summary>
        public bool isenable { get; set; }

        //服务器地址
        public string sybaseserver { get; set; }

        //数据库
        public string databasename { get; set; }

        // 表名 
        public string tablehname { get; set; }

        //表名
        public string tabledname { get; set; }

        //端口
        public string databaseport { get; set; }

        //数据库账号
        public string sybaseuser { get; set; }

        //数据库密码
        public string sybasepassword { get; set; }

        //字符集
        public string charset { get; set; }

        //商户编码
        public string vendorno { get; set; }

        //品牌
        public string bandcode { get; set; }

        //数据库类型
        public string usedbtype { get; set; }

        /// <summary>
        /// 取得实例
        /// </summary>
        public static BTSystemConfig Intance
        {
            get
            {
                if (_intance == null)
                {
                    LoadSetting();
                }
                return _intance;
            }
        }

        /// <summary>
        /// 判断文件是否存在
        /// </summary>
        public static bool ExistsConfigFile
        {
            get
            {
                return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME));
            }
        }

        /// <summary>
        /// 加载配置
        /// </summary>
        private static void LoadSetting()
        {
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
            if (!File.Exists(filePath))
            {
                // A missing file gives all-default settings and, unlike the null case below, is
                // not logged.
                _intance = new BTSystemConfig();
            }
            else
            {
                _intance = SerializerUtil.DeserializeFormFileWithXML<BTSystemConfig>(filePath);
                if (_intance == null)
                {
                    _intance = new BTSystemConfig();
                    LogUtil.Error("商场碧桃系统sybase[BTSystem]未找到配置文件!配置");
                }
            }
        }
    }
}
