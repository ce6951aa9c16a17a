/*
 * Copies OEM branding from a remote service into an OEM folder under AppRuntimes.RootPath, made up
 * of a JSON OEMConfig.ini file and image files in an images subfolder. UpdateOEMInfo compares the
 * server's config with the local file. When they differ or no file exists, it deletes the local
 * file and images, writes the new config, and starts a background task that downloads each image.
 * Progress is kept in the static processNum, shared by all requests: it becomes 1 once the config
 * is written, rises by 1 per image step and by 1000 on any error. GetOEMDownProc converts that
 * count into a fraction and resets it once the run is complete. GetOEMInfo returns the stored
 * config with five images embedded as Base64.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Runtimes;
using DALLALIN.RMS.Services.PadApi;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Filters;

namespace DALLALIN.RMS.API.Controllers
{
    public class OEMController : BaseController
    {
        /// <summary>
        /// A shared progress counter. Zero means idle, values from 1 to totFiles mean a run is in
        /// progress, and totFiles + 1 or more means the run finished or failed.
        /// </summary>
        public static int processNum = 0;
        /// <summary>
        /// Guards every change to processNum, because the background download task and request
        /// threads both update it.
        /// </summary>
        private static object _processLocker = new object();
        /// <summary>
        /// Lets only one UpdateOEMInfo run at a time. The lock is released before the background
        /// downloads finish, so the processNum check is what prevents overlapping runs.
        /// </summary>
        private static object _oemLocker = new object();

        private string oemPath = Path.Combine(AppRuntimes.RootPath, "OEM");
        private string oemfile = Path.Combine(AppRuntimes.RootPath, "OEM", "OEMConfig.ini");
        private string imagePath = Path.Combine(AppRuntimes.RootPath, "OEM", "images");
        /// <summary>
        /// Receives the HTTP status from the most recent image download.
        /// </summary>
        private HttpStatusCode status;
        /// <summary>
        /// Counts the public fields of OemImage; each one is an image name passed to DownPic, so
        /// totFiles + 1 marks a finished run.
        /// </summary>
        private static int totFiles = typeof(OemImage).GetFields().Length;

        [AcceptVerbs("GET")]
        public void UpdateOEMInfo()
        {
            lock (_oemLocker)
            {
                try
                {
                    // Returns while a run is in progress. With totFiles 10, a processNum of 5
                    // returns here, while 11 or 1003 goes on to be reset.
                    if (processNum < totFiles + 1 && processNum > 0) return;
                    if (processNum > totFiles) InitProcessNum();

                    AgencyOemInfoModel serverOemInfo = ROMBaseDataProxy.Instance.RequestOEMInfo();
                    if (!Directory.Exists(oemPath))
                        Directory.CreateDirectory(oemPath);
                    if (!Directory.Exists(imagePath))
                        Directory.CreateDirectory(imagePath);
                    // A status of -1 means the request failed, so nothing local changes; only the
                    // folders may have been created.
                    if (serverOemInfo.status == -1) return;//请求restful服务失败

                    // When OEM is disabled, the local branding is only cleared: no config is
                    // written and processNum is not advanced.
                    if (!serverOemInfo.EnableOem && serverOemInfo.status == 0)//关闭oem定制，恢复定制前的样式
                    {
                        FlushOEMInfo(oemfile, imagePath);
                    }

                    else if (File.Exists(oemfile))//如果配置文件存在
                    {
                        AgencyOemInfoModel localConfig = SerializerUtil.DeserializeFormFileWithJSON<AgencyOemInfoModel>(oemfile);
                        if (localConfig == null) return;

                        AgencyOemInfo local = localConfig.result;
                        AgencyOemInfo server = serverOemInfo.result;

                        if (local == null || server == null) return;
                        // The configs are compared by their JSON text, so nothing is refreshed
                        // when local and server content serialize identically.
                        if (!CommonUtil.ToJSON(local).Equals(CommonUtil.ToJSON(server)))//判断当前信息和云端配置是否一致
                        {
                            // The files are deleted before the new config is written, so no old
                            // images remain alongside it. The +1 that follows marks the config
                            // step before the downloads start.
                            FlushOEMInfo(oemfile, imagePath);

                            SerializerUtil.SerializeToFileWithJSON(serverOemInfo, oemfile); //生成OEM信息文件

                            IncreseProcessNum(1);

                            //下载图片
                            DownPicsAnysc(serverOemInfo);
                        }
                    }
                    else //如果文件不存在
                    {
                        FlushOEMInfo(oemfile, imagePath);

                        //生成OEM信息文件
                        SerializerUtil.SerializeToFileWithJSON(serverOemInfo, oemfile);

                        IncreseProcessNum(1);

                        //下载图片
                        DownPicsAnysc(serverOemInfo);
                    }

                    return;
                }
                catch (Exception ex)
                {
                    LogUtil.Error("API获取OEM信息失败", ex);
                    // Adding 1000 pushes the counter far past totFiles, which GetOEMDownProc
                    // reports as a failure value, and the next UpdateOEMInfo resets it.
                    IncreseProcessNum(1000);
                }
            }
        }

        /// <summary>
        /// Deletes the config file and only the .gif, .png, .bmp and .jpg files in the images
        /// folder; files with other extensions stay.
        /// </summary>
        private void FlushOEMInfo(string oemfile, string imagePath)
        {
            if (File.Exists(oemfile))
            {
                File.Delete(oemfile);
            }
            // 清除图片
            DirectoryInfo picFolder = new DirectoryInfo(imagePath);
            if (picFolder.Exists)
            {
                string[] Extensions = new string[] { ".gif", ".png", ".bmp", ".jpg" };
                foreach (FileInfo NextFile in picFolder.GetFiles())
                {
                    string ext = Path.GetExtension(NextFile.Name).ToLower();
                    if (Extensions.Contains(ext))
                    {
                        NextFile.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// 异步下载图片
        /// </summary>
        /// <param name="model"></param>
        private void DownPicsAnysc(AgencyOemInfoModel model)
        {
            // A fire-and-forget task, so the request returns at once. Errors inside it are caught
            // in DownPics, not by the caller.
            Task.Factory.StartNew(() =>
            {
                DownPics(model);
            });
        }

        /// <summary>
        /// 下载图片
        /// </summary>
        /// <param name="model"></param>
        private void DownPics(AgencyOemInfoModel model)
        {
            // Downloads run one after another with 100 ms pauses between them. If one throws, the
            // remaining images are skipped and 1000 is added to the counter.
            try
            {
                AgencyOemInfo server = model.result;

                if (server != null)
                {
                    //品牌logo
                    DownPic(server.OemPosBlandLogo, OemImage.BrandLogo);
                    Thread.Sleep(100);
                    //POS登录图片
                    DownPic(server.OemPosCardLogin, OemImage.PosCardLogin);
                    Thread.Sleep(100);
                    //BM登录

                    DownPic(server.OemPosConfigToolLogo, OemImage.BmLogin);
                    Thread.Sleep(100);
                    //密码登录
                    DownPic(server.OemPosPasswordLogin, OemImage.PosLogin);
                    Thread.Sleep(100);
                    //启动画面
                    DownPic(server.OemPosStartup, OemImage.LauncherLogo);
                    Thread.Sleep(100);

                    //pad主界面
                    DownPic(server.OemPadMainLogo, OemImage.PadMain);
                    Thread.Sleep(100);

                    //pad点餐界面
                    DownPic(server.OemPadIndex, OemImage.PadIndex);
                    Thread.Sleep(100);

                    //pad关于界面
                    DownPic(server.OemPadAbout, OemImage.PadAbout);
                    Thread.Sleep(100);

                    //第三方D
                    DownPic(server.OemCloudPosCompanyLogo, OemImage.CloudCompany);
                    Thread.Sleep(100);
                    DownPic(server.OemCloudPosSoftLogo, OemImage.CloudSoft);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("API下载OEM定制图片失败", ex);
                IncreseProcessNum(1000);
            }
        }

        /// <summary>
        /// Adds 1 even when the URL is empty, so the counter still reaches totFiles + 1 when some
        /// images are not configured.
        /// </summary>
        private void DownPic(string filePath, string fileName)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                WebUtil.WebRequestUtil.DownLoadImage(filePath, out status).Save(Path.Combine(imagePath, fileName));
            }
            IncreseProcessNum(1);
        }

        [AcceptVerbs("GET")]
        public AgencyOemInfoModel GetOEMInfo()
        {
            // When no config file exists yet, an empty model is returned.
            if (File.Exists(oemfile))
            {
                var config = SerializerUtil.DeserializeFormFileWithJSON<AgencyOemInfoModel>(oemfile);
                // Only these five images are embedded. The ...Md5 properties receive the Base64
                // text of the whole file, or an empty string when the file is missing.
                config.result.OemPosBlandLogoMd5 = GetOEMImageString(OemImage.BrandLogo); ;
                config.result.OemPosCardLoginMd5 = GetOEMImageString(OemImage.PosCardLogin);
                config.result.OemPosConfigToolLogoMd5 = GetOEMImageString(OemImage.BmLogin);
                config.result.OemPosPasswordLoginMd5 = GetOEMImageString(OemImage.PosLogin);
                config.result.OemPosStartupMd5 = GetOEMImageString(OemImage.LauncherLogo);
                return config;
            }
            return new AgencyOemInfoModel();
        }

        /// <summary>
        /// Reads the entire file into memory and returns it as Base64.
        /// </summary>
        private string GetOEMImageString(string fileName)
        {
            string path = Path.Combine(this.imagePath, fileName);
            if (File.Exists(path))
            {
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                fs.Seek(0, SeekOrigin.Begin);
                fs.Close();
                return Convert.ToBase64String(buffer);
            }
            return string.Empty;
        }

        [AcceptVerbs("GET")]
        public double GetOEMDownProc()
        {
            // The counter is read once, so the check and the calculation below use the same value.
            int proc = OEMController.processNum;
            // A completed run resets the counter. A value of 100 or more, meaning the +1000 error
            // marker, is returned as it is, so the client can tell a failure from a fraction.
            if (proc >= totFiles + 1)
            {
                InitProcessNum();
                if (proc >= 100)
                {
                    return proc;
                }
            }
            // With totFiles 10, a proc of 6 gives 0.5 and a proc of 11 gives 1.0. A proc of 0,
            // when nothing has started, gives a negative value.
            return 1.0 * (proc - 1) / totFiles;
        }

        private void IncreseProcessNum(int num)
        {
            lock (_processLocker)
            {
                OEMController.processNum += num;
            }
        }

        private void InitProcessNum()
        {
            lock (_processLocker)
            {
                OEMController.processNum = 0;
            }
        }
    }
}
