/*
 * Finds the POS install folder and loads its device settings. The "PosInstallPath" config value
 * wins. Otherwise the folder is read from a subkey under HKLM\Software, used only when its
 * IsInstall value parses to 1. GetDeviceConfig then loads Data\Device.config from that folder and
 * returns null when any step is missing or loading throws.
 */
using Microsoft.Win32;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System;
using System.IO;

namespace DALLALIN.RMS.Services
{
    public static class PosConfigHepler
    {

        /// <summary>
        /// 获取POS目录
        /// </summary>
        /// <returns></returns>
        public static string GetPosInstallPath()
        {
            string posPath = ConfigUtil.GetConfig("PosInstallPath");
            // A configured path is returned without checking that it exists; GetDeviceConfig does
            // that check.
            if (!string.IsNullOrEmpty(posPath)) return posPath;
            RegistryKey hkml = Registry.LocalMachine.OpenSubKey("Software");
            RegistryKey software = hkml.OpenSubKey("Cyterel");
            if (software == null)
            {
                return string.Empty;
            }
            RegistryKey cyterel = software.OpenSubKey("POS");
            if (cyterel != null)
            {
                int isInstall;
                // If IsInstall does not parse, isInstall stays 0 and an empty string is returned.
                int.TryParse(cyterel.GetValue("IsInstall").ToString(), out isInstall);
                object installPath = cyterel.GetValue("InstallPath");
                if (isInstall == 1 && installPath != null)
                {
                    return installPath.ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns null for an empty path, a missing folder or file, or a load error. The load
        /// error is logged.
        /// </summary>
        public static DeviceConfig GetDeviceConfig()
        {
            string posInstallPath = GetPosInstallPath();
            if (string.IsNullOrWhiteSpace(posInstallPath) || !Directory.Exists(posInstallPath))
            {
                return null;
            }
            string deviceFile = Path.Combine(posInstallPath, "Data", "Device.config");
            if (!File.Exists(deviceFile))
            {
                return null;
            }
            try
            {
                return DeviceConfig.LoadFromConfig(deviceFile);

            }
            catch (Exception ce)
            {
                LogUtil.Error("读取POS配置文件错误", ce);
            }
            return null;
        }

    }
}
