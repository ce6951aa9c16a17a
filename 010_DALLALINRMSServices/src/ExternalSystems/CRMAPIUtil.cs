/*
 * Static helpers for remote calls: an HTTP POST that returns the response body as a UTF-8 string,
 * and FTP listing and upload built on FtpWebRequest. The FTP methods share CreateFtpRequest for
 * credentials and binary, non-keep-alive transfers. They catch and log every exception and return
 * an empty or partial list, or false. The HTTP call lets network errors and error statuses reach
 * the caller as WebException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 对接外部系统的远程调用：HTTP 提交数据、FTP 上传及列出文件
    /// </summary>
    public static class CRMAPIUtil
    {
        /// <summary>
        /// 以 POST 方式提交数据，返回应答内容
        /// </summary>
        /// <param name="url">接口地址</param>
        /// <param name="data">提交的内容</param>
        /// <param name="isJson">是否以 JSON 格式提交</param>
        /// <param name="header">附加的请求头，格式 "名称:值"，为空则不加</param>
        public static string CallRemotingMethod(string url, string data, bool isJson = false, string header = "")
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            // The content type switches between JSON and form encoding, both declaring UTF-8 to
            // match the bytes written below.
            request.ContentType = isJson ? "application/json;charset=utf-8" : "application/x-www-form-urlencoded;charset=utf-8";
            if (!string.IsNullOrWhiteSpace(header))
            {
                // Headers.Add(string) expects "name:value" and throws ArgumentException for a
                // string without a colon.
                request.Headers.Add(header);
            }
            byte[] body = Encoding.UTF8.GetBytes(data ?? string.Empty);
            // ContentLength must be set before GetRequestStream is called; a null body is sent as
            // zero bytes.
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            // GetResponse throws WebException for HTTP error statuses, so only bodies of
            // successful responses are returned.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// 列出 FTP 目录下的文件名
        /// </summary>
        public static List<string> CallRemotingFTPFileList(string ftpDir, string userId, string password)
        {
            List<string> files = new List<string>();
            try
            {
                // A trailing slash is forced so the URI names the directory itself; ListDirectory
                // then returns one entry per line.
                FtpWebRequest request = CreateFtpRequest(ftpDir.TrimEnd('/') + "/", userId, password, false);
                request.Method = WebRequestMethods.Ftp.ListDirectory;
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (!string.IsNullOrWhiteSpace(line))
                        {
                            // Path.GetFileName drops any directory part an entry carries, e.g.
                            // "out/a.txt" becomes "a.txt"; blank lines are skipped.
                            files.Add(Path.GetFileName(line.Trim()));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the list holds whatever names were read before it, possibly none.
                LogUtil.Error("获取FTP[" + ftpDir + "]文件列表失败", ex);
            }
            return files;
        }

        /// <summary>
        /// 上传文件到 FTP 目录
        /// </summary>
        public static bool CallRemotingFTPUpload(string ftpDir, string userId, string password, FileInfo file)
        {
            return Upload(ftpDir, userId, password, file, false);
        }

        /// <summary>
        /// 以 SSL 方式上传文件到 FTP 目录
        /// </summary>
        public static bool CallRemotingFTPUploadSSL(string ftpDir, string userId, string password, FileInfo file)
        {
            return Upload(ftpDir, userId, password, file, true);
        }

        private static bool Upload(string ftpDir, string userId, string password, FileInfo file, bool enableSsl)
        {
            try
            {
                // The remote path is the directory plus the local file name, so the uploaded file
                // keeps its local name.
                FtpWebRequest request = CreateFtpRequest(ftpDir.TrimEnd('/') + "/" + file.Name, userId, password, enableSsl);
                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.ContentLength = file.Length;
                using (FileStream fs = file.OpenRead())
                using (Stream stream = request.GetRequestStream())
                {
                    // Leaving the using block closes the request stream, which must happen before
                    // GetResponse so the upload completes.
                    fs.CopyTo(stream);
                }
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    // Success means status 226 ClosingData, 200 CommandOK or 250 FileActionOK; any
                    // other status returns false.
                    return response.StatusCode == FtpStatusCode.ClosingData || response.StatusCode == FtpStatusCode.CommandOK || response.StatusCode == FtpStatusCode.FileActionOK;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("上传文件[" + file.FullName + "]到FTP[" + ftpDir + "]失败", ex);
                return false;
            }
        }

        private static FtpWebRequest CreateFtpRequest(string uri, string userId, string password, bool enableSsl)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
            request.Credentials = new NetworkCredential(userId, password);
            request.UseBinary = true;
            // KeepAlive false closes the control connection after each request instead of reusing
            // it.
            request.KeepAlive = false;
            request.EnableSsl = enableSsl;
            return request;
        }
    }
}
