/*
 * Holds one report's saved column choices, namely the form name plus the column names to print and
 * to display, and persists them as JSON files. Load reads the file for a given name, while Save
 * writes under RptFormName, so that name must be set before saving.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.WinControls.Properties;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 报表设置保存信息类
    /// </summary>
    [Serializable]
    public class RptSetColumns
    {
        public string RptFormName { get; set; }

        public List<string> PrintColumnNames { get; set; }

        public List<string> DisplayColumnNames { get; set; }

        public RptSetColumns()
        {
            PrintColumnNames = new List<string>();
            DisplayColumnNames = new List<string>();
        }

        /// <summary>
        /// 加载报表设置信息
        /// </summary>
        /// <param name="rptFormName"></param>
        /// <returns></returns>
        public static RptSetColumns Load(string rptFormName)
        {
            string fileName = GetFileName(rptFormName);
            // Reads the JSON settings file for the given name from the config directory.
            return SerializerUtil.DeserializeFormFileWithJSON<RptSetColumns>(fileName);
        }

        /// <summary>
        /// 保存报表设置信息
        /// </summary>
        public void Save()
        {
            SerializerUtil.SerializeToFileWithJSON(this, this.GetFileName());
        }

        /// <summary>
        /// 获取报表设置的文件名
        /// </summary>
        /// <returns></returns>
        private string GetFileName()
        {
            return GetFileName(RptFormName);
        }

        private static string GetFileName(string rtpFormName)
        {
            // The Data/Config folder under the application base directory is created on first use;
            // for example, the name Sales_dgv maps to Data/Config/Sales_dgv.set there.
            string cfgDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Config");
            if (!System.IO.Directory.Exists(cfgDir))
            {
                System.IO.Directory.CreateDirectory(cfgDir);
            }
            return System.IO.Path.Combine(cfgDir, rtpFormName + ".set");
        }
    }
}
