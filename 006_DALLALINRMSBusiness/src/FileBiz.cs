/*
 * Moves product and marketing images between a remote image server, the local disk and the image
 * table. DownLoadAllDishImage reads BiImageInfo rows and hands each of the four image slots to
 * LoadImage. LoadImage prefixes ROMImageProxy's base URL and saves the file under
 * UploadImage\Dishes\Img1 to Img4 in the application folder. The DownloadTimes column counts 404
 * misses and also marks finished rows, so the parameterless row query stops returning them.
 * DownLoadImageFromRMSAPI reads such files back, and the marketing and SaveImgFromUrl downloads
 * run on background tasks that finish after their methods return.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using DALLALIN.RMS.Infrastructure;
using static DALLALIN.RMS.Infrastructure.WebUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 文件业务类
    /// </summary>
    public class FileBiz : BaseBiz
    {
        /// <summary>
        /// Base name of the saved marketing image; the extension is taken from the download URL at
        /// save time.
        /// </summary>
        private const string PMAppMarketingImgUrlFileName = "PMAppMarketingImg";
        /// <summary>
        /// Set only by the background task after a marketing download completes without an
        /// exception; once true, SavePMAppMarketingImgUrl returns at once, including for a blank
        /// URL.
        /// </summary>
        private static Boolean _hasLoadPMAppMarketingImgUrl = false;
        /// <summary>
        /// Created eagerly when the type initializes; the constructor is public, so separate
        /// instances can also exist.
        /// </summary>
        private static FileBiz _instance = new FileBiz();
        public static FileBiz Instance
        {
            get
            {
                return _instance;
            }
        }

        public FileBiz() { }

        private static string _saveImageRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UploadImage");
        private static string _dishsImgPath = "Dishes";

        /// <param name="fileName">如：2017/2/1/12/abc.jpg</param>
        /// <returns></returns>
        public Image GetImageFileFromRom(string fileName)
        {
            HttpStatusCode httpStatus;
            return WebRequestUtil.DownLoadImage(ROMImageProxy.Instance.ImageUrl.TrimEnd('/') + "/" + fileName.TrimStart('/'), out httpStatus);
        }

        /// <summary>
        /// 从本地目录读取图片
        /// </summary>
        /// <param name="folder">图片的存放目录</param>
        /// <param name="fileName">图片的相对路径</param>
        /// <returns>本地文件存在且可读取时返回图片，否则返回NULL</returns>
        public Image DownLoadImageFromRMSAPI(string folder, string fileName)
        {
            // A blank name returns null without touching the disk.
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return null;
            }

            //从本地中获取
            string filePath = fileName.Replace('/', '\\');
            // Forward slashes become backslashes before joining, e.g. folder D and
            // "2017/2/abc.jpg" give D\2017\2\abc.jpg.
            filePath = Path.Combine(folder, filePath);

            if (File.Exists(filePath))
            {
                try
                {
                    //使用流的形式读取
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        //使用流的形式读取
                        BinaryReader br = new BinaryReader(fs);
                        // The whole file is copied into memory so the file handle is released when
                        // the using block ends; FileShare.Read lets other readers open the file
                        // meanwhile.
                        Byte[] bytes = br.ReadBytes(Convert.ToInt32(fs.Length));
                        // This stream is not disposed because Image.FromStream needs its source
                        // stream kept open for the image's lifetime.
                        MemoryStream mstream = new MemoryStream(bytes);
                        //使用的命名空间System.Drawing
                        return Image.FromStream(mstream);
                    }
                }
                catch (Exception exp)
                {
                    // Any open, read or decode error is logged, and the method falls through to
                    // return null.
                    LogUtil.Error("读取文件[" + filePath + "]发生异常", exp);
                }
            }
            return null;
        }

        /// <summary>
        /// A null list fetches rows still pending download (download_times below 9). An explicit id
        /// list fetches those ids whatever their DownloadTimes.
        /// </summary>
        public void DownLoadAllDishImage(List<int> imgIds)
        {

            string imageDir1 = string.Empty;
            string imageDir2 = string.Empty;
            string imageDir3 = string.Empty;
            string imageDir4 = string.Empty;
            //创建ROM子文件夹

            try
            {
                List<BiImageInfo> imageList_ = new List<BiImageInfo>();
                if (imgIds == null)
                {
                    imageList_ = Instance.GetImageModelList();
                }
                else
                {
                    imageList_ = Instance.GetImageModelList(imgIds);
                }

                string directoryPath_ = Path.Combine(_saveImageRoot, _dishsImgPath);
                imageDir1 = Path.Combine(directoryPath_, "Img1");
                imageDir2 = Path.Combine(directoryPath_, "Img2");
                imageDir3 = Path.Combine(directoryPath_, "Img3");
                imageDir4 = Path.Combine(directoryPath_, "Img4");

                // The root and all four slot folders exist before any download, so LoadImage can
                // save straight into them.
                if (!Directory.Exists(directoryPath_))
                {
                    Directory.CreateDirectory(directoryPath_);
                }
                if (!Directory.Exists(imageDir1))
                {
                    Directory.CreateDirectory(imageDir1);
                }
                if (!Directory.Exists(imageDir2))
                {
                    Directory.CreateDirectory(imageDir2);
                }
                if (!Directory.Exists(imageDir3))
                {
                    Directory.CreateDirectory(imageDir3);
                }
                if (!Directory.Exists(imageDir4))
                {
                    Directory.CreateDirectory(imageDir4);
                }

                // Start and end are logged only when there is at least one row to process.
                if (imageList_.Count > 0)
                {
                    DALLALIN.RMS.Infrastructure.LogUtil.Info("下载商品图片开始");
                }

                // isOk stays false if any non-empty slot fails, so a later success does not hide
                // an earlier failure.
                imageList_.ForEach(i =>
                {
                    // Starts true, so a row whose four slots are all blank counts as done and is
                    // marked below.
                    bool isOk = true;

                    if (!string.IsNullOrWhiteSpace(i.Img1))
                    {
                        // LoadImage sits on the left of the && so it still runs after an earlier
                        // slot failed; each attempted slot is followed by a 50 ms pause.
                        isOk = LoadImage(imageDir1, i.Img1, i) && isOk; //千牛
                        Thread.Sleep(50);
                    }
                    if (!string.IsNullOrWhiteSpace(i.Img2))
                    {
                        isOk = LoadImage(imageDir2, i.Img2, i) && isOk;
                        Thread.Sleep(50);
                    }
                    if (!string.IsNullOrWhiteSpace(i.Img3))
                    {
                        isOk = LoadImage(imageDir3, i.Img3, i) && isOk;
                        Thread.Sleep(50);
                    }
                    if (!string.IsNullOrWhiteSpace(i.Img4))
                    {
                        isOk = LoadImage(imageDir4, i.Img4, i) && isOk;
                        Thread.Sleep(50);
                    }

                    //以后不再下载清空
                    if (isOk)
                    {
                        // 99 is above the download_times < 9 filter, so the parameterless query no
                        // longer returns this row. Only the DownloadTimes column is written.
                        i.DownloadTimes = 99;
                        this.GetRepository<BiImageInfo>().Update(i, "DownloadTimes");
                    }
                });
                if (imageList_.Count > 0)
                {
                    DALLALIN.RMS.Infrastructure.LogUtil.Info("下载商品图片完成");
                }
            }
            catch (Exception exp)
            {
                // An exception outside LoadImage, such as a failed query or update, stops the
                // remaining rows; it is logged and not rethrown.
                DALLALIN.RMS.Infrastructure.LogUtil.Error("下载图片失败", exp);
            }
        }

        /// <summary>
        /// Returns true when the slot is blank, the file already exists, or the download saved.
        /// Returns false on any exception. The local name is only the last URL segment, so
        /// "a/x.jpg" and "b/x.jpg" in the same slot share Img1\x.jpg, and the first one saved is
        /// kept.
        /// </summary>
        private bool LoadImage(string imageDir, string imageUrl, BiImageInfo imgInfo)
        {
            if (string.IsNullOrWhiteSpace(imageUrl))
                return true;

            // Starts as OK so the finally block counts nothing when no request was made, e.g. when
            // the file already existed.
            HttpStatusCode code = HttpStatusCode.OK;
            try
            {
                imageUrl = ROMImageProxy.Instance.ImageUrl.TrimEnd('/') + "/" + imageUrl.TrimStart('/');

                string saveFileFullPath = Path.Combine(imageDir, Path.GetFileName(imageUrl));
                if (!File.Exists(saveFileFullPath))
                {
                    // If DownLoadImage returns null, Save throws, and the catch turns that into
                    // false.
                    using (Image img = WebRequestUtil.DownLoadImage(imageUrl, out code))
                    {
                        img.Save(saveFileFullPath);
                    }
                }
                return true;
            }
            catch (Exception exp)
            {
                LogUtil.Error(string.Format("下载图片出错[{0}]", imageUrl), exp);
                return false;
            }
            finally
            {
                // Only a 404 raises DownloadTimes, once per missing slot; a row at 8 with one 404
                // reaches 9 and leaves the pending query. Other failures leave the count
                // unchanged. A failed update is logged so the return value above still stands.
                if (code == HttpStatusCode.NotFound)
                {
                    try
                    {
                        imgInfo.DownloadTimes += 1;
                        this.GetRepository<BiImageInfo>().Update(imgInfo, "DownloadTimes");
                    }
                    catch (Exception exp)
                    {
                        LogUtil.Error(exp.Message, exp);
                    }
                }
            }
        }

        /// <summary>
        /// 从RMS获取商品图片信息List
        /// </summary>
        /// <returns></returns>
        public List<BiImageInfo> GetImageModelList()
        {
            var conditions_ = new ConditionCollection();
            // Only active rows with download_times below 9, the same bound that the 99 marker and
            // the 404 counter are measured against.
            conditions_.Add(new Condition("status_code", 1));
            conditions_.Add(new Condition("download_times", 9, OperationType.LessThan));

            return this.GetRepository<BiImageInfo>().ListModel(1, 100, "*", conditions_);
        }

        public List<BiImageInfo> GetImageModelList(List<int> imgIds)
        {
            var conditions_ = new ConditionCollection();
            conditions_.Add(new Condition("status_code", 1));
            // The ids are joined into one comma-separated IN value, e.g. [3, 7] gives "3,7".
            conditions_.Add(new Condition("image_id", string.Join(",", imgIds), OperationType.In));

            return this.GetRepository<BiImageInfo>().ListModel(conditions_);
        }

        /// <summary>
        /// 从URL下载营销图片到本地模板目录，URL为空时删除已有的图片
        /// </summary>
        /// <param name="url"></param>
        public void SavePMAppMarketingImgUrl(string url)
        {
            // The flag is static, so after one successful download every later call on any
            // instance does nothing.
            if (_hasLoadPMAppMarketingImgUrl)
            {
                return;
            }

            try
            {
                // A blank URL deletes the previously saved file found by PMAppMarketingImgPath,
                // ignores delete errors and leaves the flag false, so a later call with a URL
                // still downloads.
                if (string.IsNullOrWhiteSpace(url))
                {
                    try
                    {
                        string lastPath = this.PMAppMarketingImgPath;
                        if (!string.IsNullOrWhiteSpace(lastPath) && File.Exists(lastPath))
                        {
                            File.Delete(lastPath);
                        }
                    }
                    catch { }
                    return;
                }
                // The URL is passed as task state and the download runs on the thread pool, so
                // this method returns before the file is written and cannot see download errors.
                Task.Factory.StartNew(imgUrl =>
                {
                    try
                    {
                        var imgurl = imgUrl as string;
                        if (!string.IsNullOrWhiteSpace(imgurl))
                        {
                            // Saved under a fixed subfolder of the user's Templates special
                            // folder, the same place PMAppMarketingImgPath searches.
                            var tempPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Templates), "cyterel");
                            if (!Directory.Exists(tempPath))
                            {
                                Directory.CreateDirectory(tempPath);
                            }

                            var ext = Path.GetExtension(imgurl);
                            // E.g. a URL ending in "banner.png" is saved as
                            // "PMAppMarketingImg.png".
                            var fileName = PMAppMarketingImgUrlFileName + ext;

                            using (var wc = new WebClient())
                            {
                                // A file with the same name is overwritten. One saved earlier with
                                // another extension stays, and PMAppMarketingImgPath then returns
                                // whichever match Directory.GetFiles lists first.
                                wc.DownloadFile(new Uri(imgurl), Path.Combine(tempPath, fileName));
                            }
                        }
                        // Reached only when the download did not throw; a failure leaves the flag
                        // false so the next call tries again.
                        _hasLoadPMAppMarketingImgUrl = true;
                    }
                    catch (Exception exp)
                    {
                        LogUtil.Error("下载图片失败!", exp);
                    }
                }, url);
            }
            catch
            { }
        }

        /// <summary>
        /// 从URL下载图片，覆盖保存到程序目录下的指定位置
        /// </summary>
        /// <param name="dirName"></param>
        /// <param name="fileName"></param>
        /// <param name="url"></param>
        public void SaveImgFromUrl(string dirName, string fileName, string url)
        {
            // The prefix test ignores case and also admits "https" URLs; anything else returns
            // without starting a task.
            if (string.IsNullOrWhiteSpace(url) || !url.ToLower().StartsWith("http"))
            {
                return;
            }
            try
            {
                Task.Factory.StartNew(imgUrl =>
                {
                    try
                    {
                        var imgurl = imgUrl as string;
                        if (!string.IsNullOrWhiteSpace(imgurl))
                        {
                            // dirName and fileName are relative to the application base folder,
                            // and any missing folders are created first.
                            var saveFileFullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dirName, fileName);
                            if (!Directory.Exists(Path.GetDirectoryName(saveFileFullPath)))
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(saveFileFullPath));
                            }

                            // The old file is deleted before downloading, so a failed download
                            // leaves no old image at that path.
                            if (File.Exists(saveFileFullPath))
                            {
                                File.Delete(saveFileFullPath);
                            }

                            using (var wc = new WebClient())
                            {
                                wc.DownloadFile(new Uri(imgurl), saveFileFullPath);
                            }

                        }
                    }
                    catch (Exception exp)
                    {
                        LogUtil.Error("下载图片失败!", exp);
                    }
                }, url);
            }
            catch
            { }
        }

        /// <summary>
        /// Returns the first file named PMAppMarketingImg with any extension in the marketing
        /// folder. Returns an empty string when the folder is missing, nothing matches or the
        /// lookup throws.
        /// </summary>
        public string PMAppMarketingImgPath
        {
            get
            {
                try
                {
                    var tempPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Templates), "cyterel");
                    if (Directory.Exists(tempPath))
                    {
                        var files = Directory.GetFiles(tempPath, PMAppMarketingImgUrlFileName+".*");
                        if (files != null && files.Length >0)
                        {
                            return files[0];
                        }
                    }
                    return string.Empty;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
    }
}
