/*
 * Carries the result of an upgrade check: the service's current version string plus an
 * UpgradePackageInfo with the offered version, download address, MD5 string, description and
 * package name.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO.DataDTO
{
    public class CheckUpgradeDTO
    {
        /// <summary>
        /// Nested object: callers must check it for null before reading package fields, since
        /// nothing here creates it.
        /// </summary>
        public UpgradePackageInfo UpgradePackage { get; set; }
        public string CurrentServiceVersion { get; set; }
    }

    public class UpgradePackageInfo
    {
        /// <summary>
        /// 升级版本
        /// </summary>
        public string UpgradeVersion { get; set; }
        /// <summary>
        /// 升级包下载地址
        /// </summary>
        public string UpgradePackageAddress { get; set; }
        /// <summary>
        /// 升级包Md5码
        /// </summary>
        public string UpgradePackageMD5 { get; set; }
        /// <summary>
        /// 升级说明
        /// </summary>
        public string UpgradePackageDesc { get; set; }
        /// <summary>
        /// 升级包名
        /// </summary>
        public string UpgradePackageName { get; set; }
    }

}
