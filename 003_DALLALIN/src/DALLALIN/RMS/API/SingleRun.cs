/*
 * Lets only one machine run the API against a database by comparing a per-install GUID, kept in
 * the executable's appSettings, with the api_run_flag value stored in the database.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using System;
using System.Configuration;

namespace DALLALIN.RMS.API
{
    public class SingleRun
    {
        private static string _single_flag = string.Empty;

        /// <summary>
        /// Returns true when the database flag is empty or equals this install's GUID, ignoring
        /// case, and false otherwise. With needWriteFlag set, an empty flag is claimed by writing
        /// this install's GUID. A second install that checks later then finds a different value and
        /// gets false.
        /// </summary>
        public static bool CheckSingleRun(bool needWriteFlag)
        {
            var currentMachineFlag = GetSingleRunFlag();
            var dataBaseFlag = DictionaryDataBiz.Instance.GetApiRunFlag();

            if (string.IsNullOrWhiteSpace(dataBaseFlag) || dataBaseFlag.Equals(currentMachineFlag, StringComparison.InvariantCultureIgnoreCase))
            {
                if (string.IsNullOrWhiteSpace(dataBaseFlag) && needWriteFlag)
                {
                    DictionaryDataBiz.Instance.SetDictionaryItemByKey("api_run_flag", currentMachineFlag, DictionaryDataTypeEnums.System, "");
                }
                return true;
            }
            else
            {
                RMS.Infrastructure.LogUtil.Error("API已经在其它电脑启动! " + dataBaseFlag);
                return false;
            }
        }

        /// <summary>
        /// Caches the GUID in a static after the first read. When appSettings lacks
        /// single_run_flag, a new GUID is generated and saved to the config file. The section is
        /// then refreshed so later ConfigurationManager reads see the new value.
        /// </summary>
        private static string GetSingleRunFlag()
        {
            if (string.IsNullOrWhiteSpace(_single_flag))
            {
                var singleKey = "single_run_flag";
                var singleValue = string.Empty;
                //如果本地配置文件没有，则生成一个GUID
                Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var keyExists = configuration.AppSettings.Settings[singleKey];
                if (keyExists == null)
                {
                    singleValue = Guid.NewGuid().ToString();
                    configuration.AppSettings.Settings.Add(singleKey, singleValue);
                    configuration.Save(ConfigurationSaveMode.Modified);
                    ConfigurationManager.RefreshSection("appSettings");
                }
                else
                {
                    singleValue = configuration.AppSettings.Settings[singleKey].Value;
                }
                _single_flag = singleValue;
                return _single_flag;
            }
            else
            {
                return _single_flag;
            }
        }
    }
}
