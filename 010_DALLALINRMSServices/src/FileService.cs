/*
 * Serves dish, logo and print images to the POS and caches downloads on disk under an UploadImage
 * folder beside the application. Download methods look for the file in a per-type subfolder (Logo,
 * Print or PrintOnline) and fetch it over HTTP only when it is missing, then load it into memory.
 * Uploads and deletes go either to the RMS web API, whose base URL comes from SystemService, or to
 * ROMImageProxy for online-print images. GetPathInFolder keeps API image names inside their cache
 * folder. Callers share one instance through Instance.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Drawing;
using System.IO;
using System.Net;
using static DALLALIN.RMS.Infrastructure.WebUtil;

namespace DALLALIN.RMS.Services
{
    public class FileService : BaseService
    {
        /// <summary>
        /// 单例
        /// </summary>
        static FileService _instance;
        /// <summary>
        /// Lock object used only for the first creation of the singleton.
        /// </summary>
        static object _syncObject = new object();
        /// <summary>
        /// Root of the local image cache, resolved from the application base directory when the
        /// type initializes.
        /// </summary>
        static string _saveImageRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UploadImage");
        static string _logoImgPath = "Logo";
        static string _printImgPath = "Print";//POS打印的图片，不是在线POS的图片
        static string _printOnlineImgPath = "PrintOnline";//在线POS的图片
        /// <summary>
        /// 公开单例
        /// </summary>
        public static FileService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncObject)
                    {
                        // The second null check inside the lock stops two threads that both saw
                        // null from each creating an instance.
                        if (_instance == null)
                        {
                            _instance = new FileService();
                        }
                    }
                }
                return _instance;
            }
        }
        /// <summary>
        /// 下载菜品图片
        /// </summary>
        /// <param name="fileName">文件名</param>
        public Image DownloadDishImage(string fileName)
        {
            return FileBiz.Instance.GetImageFileFromRom(fileName);
        }
        /// <summary>
        /// 下载所有菜品图片，（重新下载）
        /// </summary>
        public void DownLoadAllDishImage()
        {
            FileBiz.Instance.DownLoadAllDishImage(null);
        }
        /// <summary>
        /// 上传Logo图片
        /// </summary>
        /// <param name="model">要上传的图片信息</param>
        public string UpLoadLogoImageFromRMSAPI(ImgUploadModel model)
        {
            // Uploads into the API's IpadLogo category; the returned string is the response text
            // from PostMultipart.
            return UpLoadLocalAPIImage(model, UpLoadImgType.IpadLogo);
        }

        /// <summary>
        /// 下载Logo图片
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public Image DownLoadLogoImageFromRMSAPI(string fileName, UpLoadImgType upLoadImgType)
        {
            // Despite the logo name, the caller picks the category. IpadLogo and Print get their
            // own cache folders, and every other type shares the cache root.
            return DownLoadImageFromRMSAPI(upLoadImgType, fileName);
        }
        /// <summary>
        /// 上传Print图片
        /// </summary>
        /// <param name="model">要上传的图片信息</param>
        public string UpLoadPrintImageToRMSAPI(ImgUploadModel model)
        {
            return UpLoadLocalAPIImage(model, UpLoadImgType.Print);
        }
        /// <summary>
        /// 下载Print图片
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public Image DownLoadPrintImageToRMSAPI(string fileName)
        {
            // Names containing this marker are treated as full URLs and fetched directly into the
            // Print cache, not through the GetImageFile endpoint.
            if (fileName.Contains("005_RMS_IMAGE_FILE"))
            {
                return DownLoadImageFromOSS(fileName);
            }
            return DownLoadImageFromRMSAPI(UpLoadImgType.Print, fileName);
        }
        /// <summary>
        /// The cache key is only the file-name part of the URL, so two URLs ending in the same name
        /// share one cached file.
        /// </summary>
        private Image DownLoadImageFromOSS(string fileName)
        {
            string saveImagePath = Path.Combine(_saveImageRoot, _printImgPath);
            string saveImageName = Path.GetFileName(fileName);
            string saveImageFullPath = Path.Combine(saveImagePath, saveImageName);
            if (!File.Exists(saveImageFullPath))
            {
                if (!Directory.Exists(saveImagePath))
                {
                    Directory.CreateDirectory(saveImagePath);
                }
                HttpStatusCode httpStatusCode;
                // The downloaded image is written into the cache, and later calls read it from
                // disk without a request.
                WebRequestUtil.DownLoadImage(fileName, out httpStatusCode).Save(saveImageFullPath);
            }
            using (var fs = new FileStream(saveImageFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The whole file is copied into memory before the Image is built, because an Image
                // made from a stream needs that stream to stay open; this lets the FileStream
                // close and release the file. Convert.ToInt32 throws OverflowException for files
                // longer than int.MaxValue bytes.
                var bytes = new BinaryReader(fs).ReadBytes(Convert.ToInt32(fs.Length));
                return Image.FromStream(new MemoryStream(bytes));
            }
        }
        /// <summary>
        /// 删除API图片
        /// </summary>
        /// <param name="upLoadImgType"></param>
        /// <param name="imageName"></param>
        public void DeleteApiImage(UpLoadImgType upLoadImgType, string imageName)
        {
            // Asks the API to delete the image, then removes the locally cached copy. The remote
            // request comes first, so if it throws, the local file stays. Every exception is
            // logged and not rethrown, including an invalid name rejected by GetPathInFolder.
            try
            {
                string path = SystemService.Instance.GetWebAPIUrl().TrimEnd('/') + "/Image/DeleteImageFile";
                var parms = new System.Collections.Generic.Dictionary<string, object>();
                parms.Add("upLoadImgType", upLoadImgType);
                parms.Add("imageName", imageName);
                var actionResult = RMS.Infrastructure.WebUtil.WebRequestUtil.SendPostRequest<RMS.Infrastructure.WebUtil.ActionResult>(path, parms);
                string saveImagePath = string.Empty;
                // The folder choice mirrors DownLoadImageFromRMSAPI, so the deleted file is the
                // one that method cached.
                switch (upLoadImgType)
                {
                    case UpLoadImgType.IpadLogo:
                        saveImagePath = Path.Combine(_saveImageRoot, _logoImgPath);
                        break;
                    case UpLoadImgType.Print:
                        saveImagePath = Path.Combine(_saveImageRoot, _printImgPath);
                        break;
                    default:
                        saveImagePath = _saveImageRoot;
                        break;
                }

                string saveImageFullPath = GetPathInFolder(saveImagePath, imageName);
                if (File.Exists(saveImageFullPath))
                {
                    File.Delete(saveImageFullPath);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("删除图片失败：", ex);
            }
        }
        /// <summary>
        /// Resolves fileName against folder and throws ArgumentException unless the result lies
        /// inside it. Example: with folder C:\app\UploadImage\Print, the name "..\Logo\a.png"
        /// resolves to C:\app\UploadImage\Logo\a.png, which lacks the prefix
        /// C:\app\UploadImage\Print\ and is rejected. The added separator also rejects a sibling
        /// folder such as PrintOld, and the comparison ignores case.
        /// </summary>
        private static string GetPathInFolder(string folder, string fileName)
        {
            string folderFullPath = Path.GetFullPath(folder);
            string fullPath = Path.GetFullPath(Path.Combine(folderFullPath, fileName));
            string prefix = folderFullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("图片名称无效：" + fileName, "fileName");
            }
            return fullPath;
        }
        private string UpLoadLocalAPIImage(ImgUploadModel model, UpLoadImgType upLoadImgType)
        {
            UploadFile uploadFile = new UploadFile(model.CurrentFilePath);
            // The category is sent as its integer enum value in the query string; the file is read
            // from model.CurrentFilePath.
            string path = SystemService.Instance.GetWebAPIUrl().TrimEnd('/') + "/Image/UpLoadFile" + "?upLoadImgType=" + (int)upLoadImgType;
            return HttpUploadFileUtil.PostMultipart(path, uploadFile);
        }
        private Image DownLoadImageFromRMSAPI(UpLoadImgType upLoadImgType, string imageName)
        {
            string saveImagePath = string.Empty;
            switch (upLoadImgType)
            {
                case UpLoadImgType.IpadLogo:
                    saveImagePath = Path.Combine(_saveImageRoot, _logoImgPath);
                    break;
                case UpLoadImgType.Print:
                    saveImagePath = Path.Combine(_saveImageRoot, _printImgPath);
                    break;
                default:
                    saveImagePath = _saveImageRoot;
                    break;
            }
            string saveImageFullPath = GetPathInFolder(saveImagePath, imageName);
            // Once a cached file exists it is served from disk and the API is not contacted again,
            // so a replaced image keeps its old local copy until that file is deleted, as
            // DeleteApiImage does.
            if (!File.Exists(saveImageFullPath))
            {
                if (!Directory.Exists(saveImagePath))
                {
                    Directory.CreateDirectory(saveImagePath);
                }
                string imgPath = SystemService.Instance.GetWebAPIUrl().TrimEnd('/') + "/Image/GetImageFile";
                //拼接分类参数
                imgPath = imgPath + "?upLoadImgType=" + (int)upLoadImgType + "&imageName=" + imageName + "&imageFolder=";
                HttpStatusCode httpStatusCode;
                WebRequestUtil.DownLoadImage(imgPath, out httpStatusCode).Save(saveImageFullPath);
            }
            using (var fs = new FileStream(saveImageFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var bytes = new BinaryReader(fs).ReadBytes(Convert.ToInt32(fs.Length));
                return Image.FromStream(new MemoryStream(bytes));
            }
        }

        #region 上传下载图片到OSS
        /// <summary>
        /// 上传ROm端的打印图片到OSS，并返回地址
        /// </summary>
        /// <param name="imagePath"></param>
        /// <returns></returns>
        public string UpLoadRomPrintImage(string imagePath)
        {
            return ROMImageProxy.Instance.UpLoadROMPrintImage(imagePath);
        }
        /// <summary>
        /// 删除ROM端上传打印图片
        /// </summary>
        /// <param name="path"></param>
        public void DeleteRomPrintImage(string path)
        {
            // Null, empty or whitespace paths are ignored.
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }
            //删除保存在ROM端的图片
            string saveImageName = Path.GetFileName(path);
            var uploadRomFile = Path.Combine(Path.Combine(_saveImageRoot, _printOnlineImgPath), saveImageName);
            // The local copy is deleted before the proxy call, so an exception here skips the
            // remote delete. File.Delete does not throw when the file is simply absent.
            File.Delete(uploadRomFile);
            //删除保存在OSS的文件
            ROMImageProxy.Instance.DeletePrintImage(saveImageName);
        }
        /// <summary>
        /// 从OSS下载图片
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public Image DownLoadRomPrintImage(string path)
        {
            // Works like the marked print download above but caches under PrintOnline, again keyed
            // only by the URL's file name.
            string saveImageName = Path.GetFileName(path);
            string saveImagePath = Path.Combine(_saveImageRoot, _printOnlineImgPath);
            string saveImageFullPath = Path.Combine(saveImagePath, saveImageName);
            if (!File.Exists(saveImageFullPath))
            {
                if (!Directory.Exists(saveImagePath))
                {
                    Directory.CreateDirectory(saveImagePath);
                }
                HttpStatusCode httpStatusCode;
                WebRequestUtil.DownLoadImage(path, out httpStatusCode).Save(saveImageFullPath);
            }
            using (var fs = new FileStream(saveImageFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var bytes = new BinaryReader(fs).ReadBytes(Convert.ToInt32(fs.Length));
                return Image.FromStream(new MemoryStream(bytes));
            }
        }
        #endregion
    }

}
