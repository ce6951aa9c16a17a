/*
 * Keeps a local cache of OEM branding: a JSON file, OEMConfig.ini, plus image files under
 * LogoImages in the application root. GetOEMInfo fetches the model from the web API and passes it
 * to UpdateOEMInfo. UpdateOEMInfo either clears the cache through FlushOEMInfo, rewrites it, or
 * leaves it alone. The config file is written from ReplaceStr's copy, where every Md5 field is
 * blank, while DownPics decodes those fields from the original model into image files.
 * GetUserCompanyInfo reads the file back and falls back to CompanyInfo constants.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Runtimes;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace DALLALIN.RMS.Business
{
    public class OemBiz : BaseBiz
    {
        private static OemBiz _instance = new OemBiz();
        public static OemBiz Instance
        {
            get
            {
                return _instance;
            }
        }
        /// <summary>
        /// Built once when the type initializes, so AppRuntimes.RootPath must already be set before
        /// OemBiz is first used; later changes to the root are not seen.
        /// </summary>
        static string oemfile = Path.Combine(AppRuntimes.RootPath, "LogoImages", "OEMConfig.ini");

        static string imagePath = Path.Combine(AppRuntimes.RootPath, "LogoImages");

        /// <summary>
        /// Returns true whenever the GET completes without an exception, because the HTTP status is
        /// not examined. Any failure, including the 15-second timeout surfacing through .Result, is
        /// logged and returns false.
        /// </summary>
        public bool SendOEMInfo()
        {
            try
            {
                var posapi = SystemBiz.Instance.GetWebAPIUrl();

                string serviceURL = posapi.TrimEnd('/') + "/OEM/UpdateOEMInfo";

                var responseString = string.Empty;
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromSeconds(15);
                    var Response = httpClient.GetAsync(serviceURL).Result;
                    var temp = CommonUtil.ToJSON(Response.Content);
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("请求OEM信息失败：", ex);
                return false;
            }
        }

        /// <summary>
        ///  获取OEM下载进度
        /// </summary>
        /// <returns></returns>
        public float GetOEMDownProc()
        {
            // The body is parsed with float.Parse, so it must be a bare number in a form the
            // current culture accepts. An empty body yields 0, and any failure, such as a timeout
            // or unparsable text, is logged and rethrown to the caller.
            try
            {
                var posapi = SystemBiz.Instance.GetWebAPIUrl();
                string serviceURL = posapi.TrimEnd('/') + "/OEM/GetOEMDownProc";

                var responseString = string.Empty;
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromSeconds(15);
                    responseString = httpClient.GetAsync(serviceURL).Result.Content.ReadAsStringAsync().Result;
                    if (!string.IsNullOrEmpty(responseString))
                    {
                        return float.Parse(responseString);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("请求OEM信息失败：", ex);
                throw ex;
            }
            return 0;
        }

        /// <summary>
        /// 获取当前用户的OEM配置
        /// </summary>
        /// <returns></returns>
        public AgencyOemInfo GetUserCompanyInfo()
        {
            // The file holds a whole AgencyOemInfoModel, but only its result is returned; its Md5
            // fields are empty because the file was written through ReplaceStr.
            AgencyOemInfo oemInfo = null;
            if (File.Exists(oemfile))
            {
                var resultOEM = SerializerUtil.DeserializeFormFileWithJSON<AgencyOemInfoModel>(oemfile);
                if (resultOEM != null)
                {
                    oemInfo = resultOEM.result;
                }
            }

            // Reached when the file is missing, deserializes to null, or stored a null result. For
            // example, right after UpdateOEMInfo flushed the cache for a disabled model, the
            // CompanyInfo defaults are returned.
            if (oemInfo == null)
            {
                oemInfo = new AgencyOemInfo
                {
                    OemCompanyAddress = CompanyInfo.OEM_COMPANY_ADDRESS,
                    OemCompanyEmail = CompanyInfo.OEM_COMPANY_EMAIL,
                    OemCompanyFax = CompanyInfo.OEM_COMPANY_FAX,
                    OemCompanyName = CompanyInfo.OEM_COMPANY_NAME,
                    OemCompanyPhone = CompanyInfo.OEM_COMPANY_PHONE,
                    OemCompanyPostCode = CompanyInfo.OEM_COMPANY_POSTCODE,
                    OemCompanyServicePhone = CompanyInfo.OEM_COMPANY_SEVICE_P,
                    OemCompanyWebSite = CompanyInfo.OEM_COMPANY_WEBSITE,
                    OemSoftBrand = CompanyInfo.OEM_SOFT_BRAN,
                };
            }

            return oemInfo;
        }

        /// <summary>
        /// An empty response body leaves the cache untouched. Any exception from the request, the
        /// deserialization or the file work in UpdateOEMInfo is only logged, never rethrown.
        /// </summary>
        public void GetOEMInfo()
        {
            var oemModel = new AgencyOemInfoModel();
            try
            {
                var posapi = SystemBiz.Instance.GetWebAPIUrl();

                string serviceURL = posapi.TrimEnd('/') + "/OEM/GetOEMInfo";

                var responseString = string.Empty;
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromSeconds(15);
                    responseString = httpClient.GetAsync(serviceURL).Result.Content.ReadAsStringAsync().Result;
                    if (!string.IsNullOrEmpty(responseString))
                    {
                        // If the body deserializes to null, UpdateOEMInfo receives null and clears
                        // the cache, just as for a disabled OEM.
                        oemModel = SerializerUtil.DeserializeWithJSON<AgencyOemInfoModel>(responseString);
                        UpdateOEMInfo(oemModel);
                    }
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error("请求OEM信息失败：", ex);
            }
        }

        /// <summary>
        /// Every rewrite follows the same order: flush the old file and images, write the
        /// ReplaceStr copy, then write the images. A rewrite happens when there is no cache file,
        /// when the cached copy was disabled or lacked a result, or when a logo or phone field
        /// differs or is empty. If nothing differs, the cache and images stay as they are.
        /// </summary>
        public void UpdateOEMInfo(AgencyOemInfoModel model)
        {
            // DownPic opens files inside this folder, and a FileStream on a missing folder would
            // throw, so the folder is created first.
            if (!Directory.Exists(imagePath))
            {
                Directory.CreateDirectory(imagePath);
            }
            // Clearing both the file and the images makes GetUserCompanyInfo fall back to the
            // CompanyInfo defaults.
            if (model == null || (model != null && !model.EnableOem))
            {
                FlushOEMInfo(oemfile, imagePath);
                return;
            }

            // When a cache file exists but can't be read, or the new result is null, nothing
            // is rewritten, and the old file and images stay as they are.
            if (File.Exists(oemfile))
            {
                var oldOemModel = SerializerUtil.DeserializeFormFileWithJSON<AgencyOemInfoModel>(oemfile);
                if (oldOemModel != null)
                {
                    var oldOemInfo = oldOemModel.result;
                    var newOemInfo = model.result;
                    if (newOemInfo != null)
                    {
                        // A cached copy without a result is always replaced. Otherwise, since only
                        // enabled models get this far (the previous return caught every disabled
                        // one), the EnableOem check fires only when the cached copy had EnableOem
                        // false.
                        if (oldOemInfo == null || oldOemModel.EnableOem != model.EnableOem)
                        {
                            FlushOEMInfo(oemfile, imagePath);

                            SerializerUtil.SerializeToFileWithJSON(ReplaceStr(model), oemfile);
                            DownPics(model);
                            return;
                        }

                        // ReplaceStr keeps the non-Md5 logo fields in the cached file, so
                        // comparing them shows whether the images changed. For example, cached
                        // OemPosStartup "a" against new "b" triggers a rewrite. Because the five
                        // emptiness checks always force a rewrite, a logo whose new value is empty
                        // causes a rewrite on every call.
                        if (oldOemInfo.OemPosBlandLogo != newOemInfo.OemPosBlandLogo
                            || oldOemInfo.OemPosCardLogin != newOemInfo.OemPosCardLogin
                            || oldOemInfo.OemPosConfigToolLogo != newOemInfo.OemPosConfigToolLogo
                            || oldOemInfo.OemPosPasswordLogin != newOemInfo.OemPosPasswordLogin
                            || oldOemInfo.OemPosStartup != newOemInfo.OemPosStartup
                            || oldOemInfo.OemCompanyPhone != newOemInfo.OemCompanyPhone
                            || newOemInfo.OemPosBlandLogo.IsNullEmpty()
                            || newOemInfo.OemPosCardLogin.IsNullEmpty()
                            || newOemInfo.OemPosConfigToolLogo.IsNullEmpty()
                            || newOemInfo.OemPosPasswordLogin.IsNullEmpty()
                            || newOemInfo.OemPosStartup.IsNullEmpty())
                        {
                            FlushOEMInfo(oemfile, imagePath);
                            SerializerUtil.SerializeToFileWithJSON(ReplaceStr(model), oemfile);
                            DownPics(model);
                            return;
                        }
                    }
                }
            }
            else
            {
                // With no cache file, images from an earlier run may still be in the folder, so
                // they are flushed too.
                FlushOEMInfo(oemfile, imagePath);
                SerializerUtil.SerializeToFileWithJSON(ReplaceStr(model), oemfile);
                DownPics(model);
            }
        }

        /// <summary>
        /// The parameters shadow the static fields of the same names, and callers pass those
        /// fields. Only files directly inside the folder with one of the four listed extensions are
        /// deleted; other files and subfolders stay.
        /// </summary>
        private void FlushOEMInfo(string oemfile, string imagePath)
        {
            if (File.Exists(oemfile))
            {
                File.Delete(oemfile);
            }
            DirectoryInfo dir = new DirectoryInfo(imagePath);
            if (dir.Exists)
            {
                var fileTypes = new[] { ".gif", ".png", ".bmp", ".jpg" };
                var files = dir.GetFiles();
                foreach (var fileitem in files)
                {
                    // Lower-casing makes the match case-insensitive, so "Logo.PNG" gives ".png"
                    // and is deleted.
                    var fileExtstion = System.IO.Path.GetExtension(fileitem.Name).ToLower();
                    if (fileTypes.Contains(fileExtstion))
                    {
                        fileitem.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Each image has its own try block, so one failure is logged and the rest are still
        /// written. Failures include bad base64, a file error, or a null model.result, which throws
        /// on every call. The Md5 fields come from the original model here, not from the ReplaceStr
        /// copy where they are blank.
        /// </summary>
        private void DownPics(AgencyOemInfoModel model)
        {
            if (model != null)
            {
                try
                {
                    DownPic(model.result.OemPosBlandLogoMd5, OemImage.BrandLogo);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("POS下载OEM-品牌Logo图片失败", ex);
                }

                try
                {
                    DownPic(model.result.OemPosCardLoginMd5, OemImage.PosCardLogin);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("POS下载OEM-刷卡登录背景图片失败", ex);
                }

                try
                {
                    DownPic(model.result.OemPosConfigToolLogoMd5, OemImage.BmLogin);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("POS下载OEM-配置工具Logo图片失败", ex);
                }

                try
                {
                    DownPic(model.result.OemPosPasswordLoginMd5, OemImage.PosLogin);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("POS下载OEM-密码登录背景图片失败", ex);
                }

                try
                {
                    DownPic(model.result.OemPosStartupMd5, OemImage.LauncherLogo);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("POS下载OEM-启动Logo图片失败", ex);
                }
            }
        }

        /// <summary>
        /// The first argument is decoded as base64, and its bytes are written to fileName inside
        /// the image folder; FileMode.Create replaces any existing file. A null or empty string
        /// writes nothing, so that image stays absent after a flush.
        /// </summary>
        private void DownPic(string fileBase64String, string fileName)
        {
            fileName = System.IO.Path.Combine(imagePath, fileName);
            if (!string.IsNullOrEmpty(fileBase64String))
            {
                byte[] arr = Convert.FromBase64String(fileBase64String);
                using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
                {
                    fs.Write(arr, 0, arr.Length);
                }
            }
        }

        /// <summary>
        /// Builds the copy that is stored on disk. Status, EnableOem, the logo names and the
        /// company fields are copied, while the Pad fields and every Md5 field become empty
        /// strings, keeping the image data out of the config file. When model or its result is
        /// null, a fresh default model with a null result is returned.
        /// </summary>
        private AgencyOemInfoModel ReplaceStr(AgencyOemInfoModel model)
        {
            AgencyOemInfoModel add = new AgencyOemInfoModel();
            if (model != null && model.result != null)
            {
                add.status = model.status;
                add.EnableOem = model.EnableOem;
                add.result = new AgencyOemInfo
                {
                    OemPosStartup = model.result.OemPosStartup,
                    OemPosPasswordLogin = model.result.OemPosPasswordLogin,
                    OemPosConfigToolLogo = model.result.OemPosConfigToolLogo,
                    OemPosCardLogin = model.result.OemPosCardLogin,
                    OemPosBlandLogo = model.result.OemPosBlandLogo,
                    OemPadAbout = "",
                    OemPadIndex = "",
                    OemPadIndexMd5 = "",
                    OemPadMainLogo = "",
                    OemPadMainLogoMd5 = "",
                    OemPosBlandLogoMd5 = "",
                    OemPosCardLoginMd5 = "",
                    OemPosConfigToolLogoMd5 = "",
                    OemPosPasswordLoginMd5 = "",
                    OemPosStartupMd5 = "",
                    OemSoftBrand = model.result.OemSoftBrand,
                    OemCompanyAddress = model.result.OemCompanyAddress,
                    OemCompanyEmail = model.result.OemCompanyEmail,
                    OemCompanyFax = model.result.OemCompanyFax,
                    OemCompanyName = model.result.OemCompanyName,
                    OemCompanyPhone = model.result.OemCompanyPhone,
                    OemCompanyPostCode = model.result.OemCompanyPostCode,
                    OemCompanyServicePhone = model.result.OemCompanyServicePhone,
                    OemCompanyWebSite = model.result.OemCompanyWebSite
                };
            }
            return add;
        }
    }
}
