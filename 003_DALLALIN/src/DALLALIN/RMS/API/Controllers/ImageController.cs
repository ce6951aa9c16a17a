/*
 * Stores, serves and deletes image files under an UploadImage folder in the application base
 * directory, choosing a subfolder (Logo, Print, Dishes) from UpLoadImgType; OEM logos come from a
 * separate OEM/images folder. Before a file is read or deleted, the path built from request input
 * is checked with IsInFolder, so a name such as "..\x.png" that resolves outside the chosen folder
 * is refused. UpLoadFile saves the first multipart file under a new GUID name that keeps its
 * lowercased extension, and returns that name. Clients then pass that name as imageName to
 * GetImageFile or DeleteImageFile. GetImageFile sets a quoted-name ETag and one-hour caching, and
 * answers matching conditional requests with 304.
 */
extern alias formatting;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services.PadApi;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using formatting::System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;
using System.Web.Http.Filters;
using DALLALIN.RMS.API.Handels;

namespace DALLALIN.RMS.API.Controllers
{
    public class ImageController : BaseController
    {
        /// <summary>
        /// 图片保存的根目录
        /// </summary>
        private static string _saveImageRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UploadImage");

        /// <summary>
        /// Subfolder names that are combined with _saveImageRoot; each is relative to that root,
        /// not a full path.
        /// </summary>
        private static string _logoImgPath = "Logo";

        private static string _printImgPath = "Print";

        private static string _dishImgPath = "Dishes";

        /// <summary>
        /// Unlike the other folders, this one lies outside UploadImage, and GetImageFile uses it
        /// only for OemLogo.
        /// </summary>
        private static string _oemImgPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OEM", "images");

        /// <summary>
        /// An allowlist of upload extensions; extensions are lowercased before being checked
        /// against it, so ".PNG" is accepted.
        /// </summary>
        private static readonly string[] _imageExtensions = { ".png", ".jpg", ".jpeg", ".gif", ".bmp" };


        [AcceptVerbs("GET")]
        [SkipAuthorize]
        public object Test()
        {
            // The URL always uses the http scheme together with the host and port of the current
            // request, even when the request itself came over https.
            var url = "http://" + Request.RequestUri.Authority.TrimEnd('/') + "/Image/GetImageFile";
            return OK(url);
        }

        /// <summary>
        /// 删除指定目录下的文件
        /// </summary>
        /// <param name="upLoadImgType"></param>
        /// <param name="imageName"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [SkipAuthorize]
        public object DeleteImageFile(UpLoadImgType upLoadImgType, string imageName)
        {
            string imageFolder = string.Empty;
            // Only DoubleScreenLogo and Print have their own folders here; Dish, IpadLogo, OemLogo
            // and any other type resolve to the UploadImage root.
            switch (upLoadImgType)
            {
                case UpLoadImgType.DoubleScreenLogo:
                    imageFolder = Path.Combine(_saveImageRoot, _logoImgPath);
                    break;
                case UpLoadImgType.Print:
                    imageFolder = Path.Combine(_saveImageRoot, _printImgPath);
                    break;
                default:
                    imageFolder = _saveImageRoot;
                    break;
            }
            var path = Path.Combine(imageFolder, imageName);
            // A path outside the folder or a missing file is silently skipped, and the same
            // success message is returned either way.
            if (IsInFolder(imageFolder, path) && File.Exists(path))
            {
                File.Delete(path);
            }
            return OK("删除成功");
        }

        /// <summary>
        /// Both paths are resolved to absolute form, and the folder gets a trailing separator so
        /// that "Logo2\a.png" does not count as inside "Logo". Example: folder ...\UploadImage\Logo
        /// with path ...\Logo\..\x.png resolves to ...\UploadImage\x.png, which fails the prefix
        /// test. A path equal to the folder itself also fails, and the comparison ignores case.
        /// </summary>
        private static bool IsInFolder(string folder, string path)
        {
            var baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        [AcceptVerbs("GET")]
        [SkipAuthorize]
        public HttpResponseMessage GetImageFile(UpLoadImgType upLoadImgType, string imageName, string imageFolder)
        {
            // The ETag is captured up front and used only in the conditional check further down.
            var etaghead = Request.Headers.IfNoneMatch.FirstOrDefault();

            string imagesFolder = string.Empty;
            string rootFolder = null;
            switch (upLoadImgType)
            {
                case UpLoadImgType.DoubleScreenLogo:
                    imagesFolder = Path.Combine(_saveImageRoot, _logoImgPath);
                    break;
                case UpLoadImgType.Print:
                    imagesFolder = Path.Combine(_saveImageRoot, _printImgPath);
                    break;
                // For dish images the caller also picks a subfolder, but rootFolder keeps the
                // containment check anchored at Dishes, so the imageFolder argument cannot escape
                // it either.
                case UpLoadImgType.Dish:
                case UpLoadImgType.IpadLogo:
                    rootFolder = Path.Combine(_saveImageRoot, _dishImgPath);
                    imagesFolder = Path.Combine(rootFolder, imageFolder);
                    break;
                case UpLoadImgType.OemLogo:
                    imagesFolder = _oemImgPath;
                    break;
                default:
                    // Path.Combine with a single element returns that element, so this is simply
                    // the UploadImage root.
                    imagesFolder = Path.Combine(new string[] { _saveImageRoot });
                    break;
            }
            var path = Path.Combine(imagesFolder, imageName);
            // Checks against rootFolder when it was set, otherwise against the folder the file
            // sits in.
            if (!IsInFolder(rootFolder ?? imagesFolder, path))
            {
                return new HttpResponseMessage(HttpStatusCode.NotFound);
            }
            FileInfo imageInfo = new FileInfo(path);
            if (!imageInfo.Exists)
            {
                return new HttpResponseMessage(HttpStatusCode.NotFound); //404 Request．
            }
            // A 304 needs both If-None-Match and If-Modified-Since. LastModified is sent as the
            // time the file was served, so a client echoes that time back, and 304 holds until the
            // file is written again after it.
            if (Request.Headers.IfModifiedSince != null && etaghead != null)
            {
                if (etaghead.Tag == $"\"{imageName}\"" && imageInfo.LastWriteTimeUtc <= Request.Headers.IfModifiedSince.Value.UtcDateTime)
                {
                    //没有改变
                    return new HttpResponseMessage(HttpStatusCode.NotModified);
                }
            }
            FileStream fileStream = null;

            try
            {
                fileStream = new FileStream(imageInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
                HttpResponseMessage result = new HttpResponseMessage(HttpStatusCode.OK);

                ContentDispositionHeaderValue hv = new ContentDispositionHeaderValue("inline");
                hv.FileName = fileStream.Name;
                hv.Name = fileStream.Name;
                hv.Size = fileStream.Length;

                // Files under 64000 bytes are copied into memory and the handle is closed at once;
                // larger files are streamed, and the open FileStream then belongs to the
                // StreamContent.
                if (fileStream.Length < 64000)//如果大小小于64k，缓冲输出到内存
                {
                    byte[] buffer = new byte[fileStream.Length];
                    fileStream.Read(buffer, 0, (int)fileStream.Length);
                    fileStream.Close();
                    MemoryStream ms = new MemoryStream(buffer);
                    result.Content = new ByteArrayContent(ms.ToArray());
                }
                else
                {
                    result.Content = new StreamContent(fileStream);
                }

                // The Content-Type is image/png for every file, whatever its extension.
                result.Content.Headers.ContentType = new MediaTypeHeaderValue(@"image/png"); //设置内容格式为流
                result.Content.Headers.ContentDisposition = hv;
                result.Content.Headers.Expires = new DateTimeOffset(DateTime.Now).AddHours(1);
                result.Content.Headers.LastModified = new DateTimeOffset(DateTime.Now);
                // Public caching for one hour, with an ETag of the quoted image name; this is the
                // exact string the check above compares against.
                result.Headers.CacheControl = new CacheControlHeaderValue() { Public = true, MaxAge = TimeSpan.FromHours(1) };
                result.Headers.ETag = new EntityTagHeaderValue($"\"{imageName}\"");
                return result;
            }
            catch
            {
                //如果处理过程出现异常，则关闭文件
                if (fileStream != null)
                {
                    // Closes the stream when building the response failed, so the file handle is
                    // not left open; the code then falls through to the 404 below.
                    fileStream.Close();
                }
            }
            // Reached only after an exception in the try block, because the success path returns
            // from inside it.
            return new HttpResponseMessage(HttpStatusCode.NotFound);
        }

        [AcceptVerbs("POST")]
        [SkipAuthorize]
        public object UpLoadFile(UpLoadImgType upLoadImgType)
        {
            try
            {
                //上传文件处理
                MultipartMemoryStreamProvider provider = new MultipartMemoryStreamProvider();
                // Blocks until the whole multipart body has been buffered in memory.
                Request.Content.ReadAsMultipartAsync(provider).Wait();
                // Only the first part is read. An empty body throws here, and the outer catch
                // turns that into a Failed result.
                var file = provider.Contents[0];
                // A part without a file name skips straight to the "no content" failure at the
                // end.
                if (file.Headers.ContentDisposition.FileName != null)
                {
                    var stream = file.ReadAsStreamAsync().Result;
                    using (BinaryReader reader = new BinaryReader(stream))
                    {
                        if (stream.Length <= 0)
                        {
                            return Failed("图片上传失败,图片无内容");
                        }
                        byte[] fileContent = reader.ReadBytes((int)stream.Length);
                        // The client's file name is used only to read its extension, after
                        // surrounding quotes are stripped.
                        FileInfo fileInfo = new FileInfo(file.Headers.ContentDisposition.FileName.Replace("\"", ""));
                        if (!_imageExtensions.Contains(fileInfo.Extension.ToLower()))
                        {
                            return Failed("图片上传失败,图片格式不正确");
                        }
                        // The stored name never contains the client's name. "Photo.JPG", for
                        // example, is saved as "<guid>.jpg".
                        var tempFileName = Guid.NewGuid().ToString() + fileInfo.Extension.ToLower();
                        string imageFolder = string.Empty;

                        // The same folder mapping as DeleteImageFile, so a name returned here can
                        // be deleted with the same UpLoadImgType.
                        switch (upLoadImgType)
                        {
                            case UpLoadImgType.DoubleScreenLogo:
                                imageFolder = Path.Combine(_saveImageRoot, _logoImgPath);
                                break;
                            case UpLoadImgType.Print:
                                imageFolder = Path.Combine(_saveImageRoot, _printImgPath);
                                break;
                            default:
                                imageFolder = Path.Combine(new string[] { _saveImageRoot });
                                break;
                        }

                        // Creates the target folder on first upload, so the write below does not
                        // fail.
                        if (!Directory.Exists(imageFolder))
                        {
                            Directory.CreateDirectory(imageFolder);
                        }
                        //创建新文件
                        File.WriteAllBytes(Path.Combine(imageFolder, tempFileName), fileContent);

                        return OK(tempFileName);

                    }
                }

                return Failed("图片上传失败,图片无内容");
            }
            catch (Exception ex)
            {
                // Every exception is logged and reduced to one generic failure message for the
                // client.
                LogUtil.Error("图片上传失败：", ex);
                return Failed("图片上传失败");
            }
        }
    }
}
