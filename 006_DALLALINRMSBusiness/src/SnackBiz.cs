using DALLALIN.RMS.DTO.DataModel;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 点心图片业务类
    /// </summary>
    public class SnackBiz : BaseBiz
    {
        private SnackBiz() { }

        private static SnackBiz _instance = new SnackBiz();

        public static SnackBiz Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// 获取商品图片列表
        /// </summary>
        /// <returns></returns>
        public List<BiImageInfo> FindDishImages()
        {
            return DALLALIN.RMS.Business.Repositories.SnackRepository.Instance.FindDishImages();
        }

        /// <summary>
        /// Returns the install path only when HKLM\Software\Cyterel\KitPrt has IsInstall equal to
        /// 1 and has an InstallPath value. Otherwise it returns an empty string.
        /// </summary>
        public static string GetKitPrintPath()
        {
            Microsoft.Win32.RegistryKey rkLocalMachine = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey rkSoftware = rkLocalMachine.OpenSubKey("Software");
            if (rkSoftware == null)
            {
                return string.Empty;
            }
            Microsoft.Win32.RegistryKey rkCyterel = rkSoftware.OpenSubKey("Cyterel");
            if (rkCyterel != null)
            {
                Microsoft.Win32.RegistryKey rkKitPrt = rkCyterel.OpenSubKey("KitPrt");
                if (rkKitPrt != null)
                {
                    int isInstall = 0;
                    // If the IsInstall value is missing, GetValue returns null and it
                    // parses as 0. A value that is present but not numeric parses as 0.
                    int.TryParse(System.Convert.ToString(rkKitPrt.GetValue("IsInstall")), out isInstall);
                    object installPath = rkKitPrt.GetValue("InstallPath");
                    if (isInstall == 1 && installPath != null)
                    {
                        return installPath.ToString();
                    }

                }
            }

            return string.Empty;
        }
    }
}
