/*
 * Downloads images over HTTP with Flurl and keeps local copies. A background loop copies each
 * cached dish image and thumbnail into a folder under the application base directory. Static
 * helpers fetch one URL and return it as a saved file path, Base64 text or raw bytes. Each
 * single-image helper goes through DownloadOnlineImageBytes, which retries transient network
 * failures and throws on anything else.
 */
using DALLALIN.RMS.Business.Dals;
using Flurl.Http;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Net;

namespace DALLALIN.RMS.Business.Services
{
    public class FileService : BaseService
    {
        private static FileService _instance;

        public static FileService Instance
        {
            get
            {
                // The outer null test skips the lock once the instance exists. The inner test
                // stops two threads that both saw null from each creating an instance.
                if (_instance == null)
                {
                    lock (_syncObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// This method never completes normally. Each round walks DataCache.Instance.Dishes,
        /// downloads any image or thumbnail not yet on disk into UploadImage/Dishes, waits 20
        /// seconds and starts again, so dishes added to the cache are picked up on a later round.
        /// </summary>
        public async Task DownLoadAllDishImage()
        {
            var forderPath = Path.Combine(_saveImageRoot, _dishsImgPath);
            while (true)
            {
                // An exception outside the per-image catches, such as one from enumerating Dishes,
                // still gets the 20 second delay from the finally block and then propagates out of
                // the method.
                try
                {
                    foreach (var item in DataCache.Instance.Dishes)
                    {
                        var smallFileUrl = BaseBusiness.GetDishImageCloudPath(item);
                        var smallThumbnailFileUrl = BaseBusiness.GetDishThumbnailImageCloudPath(item);

                        if (!smallFileUrl.IsNullOrWhiteSpace())
                        {
                            try
                            {
                                var savePath = Path.Combine(forderPath, Path.GetFileName(smallFileUrl));
                                // Presence is checked by the file name taken from the URL, so an
                                // image already on disk costs no request.
                                if (!File.Exists(savePath))
                                    await smallFileUrl.DownloadFileAsync(forderPath);
                            }
                            catch (Exception ex)
                            {
                                // A failed image is logged, followed by a 3 second pause, and
                                // skipped for this round; the next round tries it again.
                                LogUtil.Error("下载图片失败！", ex);
                                await Task.Delay(3000);
                            }
                        }

                        if (!smallThumbnailFileUrl.IsNullOrWhiteSpace())
                        {
                            try
                            {
                                var savePath = Path.Combine(forderPath, Path.GetFileName(smallThumbnailFileUrl));
                                // This continue only skips the rest of the current dish, which is
                                // already the end of the loop body.
                                if (File.Exists(savePath))
                                    continue;
                                await smallThumbnailFileUrl.DownloadFileAsync(forderPath);
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("下载图片失败！", ex);
                                await Task.Delay(3000);
                            }
                        }
                    }
                }
                finally
                {
                    //每轮结束后间隔20s重新开始
                    await Task.Delay(20000);
                }
            }
        }

        private static object _syncObject = new object();

        private static string _saveImageRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UploadImage");
        private static string _logoImgPath = "Logo"; //Logo图片
        private static string _printImgPath = "Print"; //打印印章图片
        private static string _dishsImgPath = "Dishes"; //菜品图片

        /// <summary>
        /// 下载在线图片，保存为本地文件
        /// </summary>
        /// <param name="imageUrl"></param>
        /// <param name="isCompress">保存图片是否压缩</param>
        /// <param name="forceDownload">若本地已存在是否强制重新下载</param>
        /// <returns></returns>
        public async static Task<string> DownloadOnlineImage(string imageUrl, bool isCompress = true,bool forceDownload = false)
        {
            if (ImageUtil.IsImageExists(imageUrl,out var exisimgPath) && !forceDownload)
            {
                return exisimgPath;
            }

            // Network failures come from DownloadOnlineImageBytes as exceptions, not as null. Only
            // errors while saving are caught here and turned into an empty string.
            var resBytes = await DownloadOnlineImageBytes(imageUrl);
            if (resBytes == null)
                return string.Empty;

            try
            {
                return await ImageUtil.SaveLocalImg(imageUrl,resBytes,isCompress);
            }
            catch (Exception exp)
            {
                LogUtil.Error($"保存图片异常", exp);
            }
            return string.Empty;
        }

        /// <summary>
        /// 下载在线图片，转Base64
        /// </summary>
        /// <param name="imageUrl"></param>
        /// <returns></returns>
        public async static Task<string> GetOnlineImageBase64(string imageUrl)
        {
            var resBytes = await DownloadOnlineImageBytes(imageUrl);
            // A null or empty byte array gives an empty string instead of Base64 text.
            if (resBytes.IsNullOrEmpty())
                return string.Empty;
            return Convert.ToBase64String(resBytes);
        }

        /// <summary>
        /// 下载在线图片，返回二进制
        /// </summary>
        /// <param name="imageUrl"></param>
        /// <returns></returns>
        public async static Task<byte[]> GetOnlineImageBytes(string imageUrl)
        {
           return await DownloadOnlineImageBytes(imageUrl);
        }

        /// <summary>
        /// 下载在线图片，返回二进制
        /// </summary>
        /// <param name="imageUrl"></param>
        /// <returns></returns>
        private async static Task<byte[]> DownloadOnlineImageBytes(string imageUrl)
        {
            //为了保证添加内网中图片的成功率，增加尝试次数
            int retryCnt = 0;
            while (true)
            {
                try
                {
                    // At most two requests are made. The first transient failure sets retryCnt to
                    // 1 and the second sets it to 2, each followed by a 1 second wait. The third
                    // pass throws here, and because InvalidOperationException is not retryable,
                    // the catch rethrows it to the caller.
                    if (retryCnt > 1)
                        throw new InvalidOperationException("Image download failed!");

                    var resBytes = await imageUrl.GetBytesAsync();
                    return resBytes;
                }
                catch (Exception exp)
                {
                    if (IsRetryableException(exp))
                    {
                        ++retryCnt;
                        await Task.Delay(1000);
                        continue;
                    }
                    throw;
                }
            }
        }

        private static bool IsRetryableException(System.Exception e)
        {
            if (e is Flurl.Http.FlurlHttpTimeoutException || e is System.Net.Http.HttpRequestException || e is System.Net.WebException || e is System.Threading.Tasks.TaskCanceledException)
            {
                return true;
            }
            // A wrapped exception is judged by its inner chain, so a FlurlHttpException carrying
            // an HttpRequestException is retried.
            if (e.InnerException != null && IsRetryableException(e.InnerException))
            {
                return true;
            }
            // A Flurl failure with no response is treated as retryable, while one that did get a
            // response, such as a 404 status, is not.
            if (e is FlurlHttpException httpException)
            {
                var response = httpException.Call?.Response;
                return response == null;
            }
            return false;
        }
    }
}
