/*
 * Checks whether the locally installed service differs from the newest package the proxy offers,
 * and if so downloads that package, verifies its MD5 and passes it to UpgradeHandle to install.
 * The constructor looks up both versions and sets the package name to the version string, and
 * every later step finds the zip through GetUpgradeFile using that name. ForceUpgrade runs the
 * stages in a fixed order: it downloads first, and a failed download throws, so the install is
 * never reached. UpgradeHandle does its work on a background task, so the final progress value of
 * 100 or 0 is written later by the event handlers here. Progress values are stored through
 * RMSDbUtil.
 */
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Infrastructure;
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using DALLALIN.RMS.Business;

namespace DALLALIN.RMS.API.Upgrade
{
    public class ForceUpgradeService
    {
        /// <summary>
        /// Null when the proxy offers no package, and then ForceUpgrade does nothing; the download
        /// and file-path methods read it without a null check.
        /// </summary>
        public DALLALIN.RMS.DTO.DataDTO.UpgradePackageInfo UpgradePackage { get; set; }

        public string CurrentServiceVersion { get; set; }

        /// <summary>
        /// Passed to the proxy so it can choose which package applies to this client.
        /// </summary>
        public string clientVersion { get; set; }

        public ForceUpgradeService(string clientVersion)
        {
            this.clientVersion = clientVersion;
            // Becomes an empty string when the assembly cannot be loaded or read, and ForceUpgrade
            // treats that as a reason to skip.
            this.CurrentServiceVersion = this.GetLocalServiceVersion();
            this.UpgradePackage = ROMShopProxy.Instance.GetLastPOSServiceVersion(clientVersion);
            // Naming the package after its version fixes the file names: version "3.2.1" gives
            // DownLoadSaveFolder\3.2.1.zip, which UpgradeHandle unzips into a folder named 3.2.1
            // and records as its version flag.
            if (this.UpgradePackage != null)
                this.UpgradePackage.UpgradePackageName = this.UpgradePackage.UpgradeVersion;
        }

        /// <summary>
        /// Returns the values captured in the constructor without contacting the proxy again.
        /// </summary>
        public CheckUpgradeDTO GetUpgradeInfo()
        {
            return new CheckUpgradeDTO()
            {
                CurrentServiceVersion = CurrentServiceVersion,
                UpgradePackage = UpgradePackage
            };
        }
        public void ForceUpgrade()
        {
            this.UpdateUpgradeProcess(0);
            LogUtil.Info("【升级】开始检查线下版本和线上版本是否不一致");
            // The versions are compared only for string equality, so any difference starts an
            // upgrade, including a package whose version is lower than the local one.
            if (!string.IsNullOrEmpty(this.CurrentServiceVersion) && this.UpgradePackage != null && this.CurrentServiceVersion != this.UpgradePackage.UpgradeVersion)
            {
                this.UpdateUpgradeProcess(5);
                LogUtil.Info("【升级】准备开始下载更新包");
                // DownloadFile throws on a network or MD5 failure, and that exception leaves
                // ForceUpgrade before BeginUpgrade runs.
                this.PreBeginDown();
                LogUtil.Info("【升级】下载更新包成功");
                this.UpdateUpgradeProcess(30);
                LogUtil.Info("【升级】准备开始升级");
                // Returns as soon as UpgradeHandle has queued its background task, so this log
                // line is written before installation finishes.
                this.BeginUpgrade();
                LogUtil.Info("【升级】升级完成");
            }
        }

        private string GetLocalServiceVersion()
        {
            string result = "";
            try
            {
                // The version comes from the FileVersion resource of the file the loaded assembly
                // came from, not from its assembly version.
                Assembly[] assemblies = new Assembly[] { AppDomain.CurrentDomain.Load("RMSAPI") };
                if (assemblies != null && assemblies.Length != 0)
                {
                    result = FileVersionInfo.GetVersionInfo(assemblies[0].Location).FileVersion;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取线下服务版本错误", ex);
            }
            return result;
        }

        public void PreBeginDown()
        {
            this.BeginDown();
        }

        void BeginDown()
        {
            if (string.IsNullOrWhiteSpace(this.UpgradePackage.UpgradePackageAddress))
            {
                AddLog("【升级】数据包下载地址无效");
            }
            else
            {
                this.AddLog("【升级】开始下载升级包");
                //判断现有数据包文件是否存在
                var upgradeFile = GetUpgradeFile();
                // A zip left by an earlier attempt is reused if its hash matches; a partial file
                // from a broken connection fails the check and is deleted. If hashing throws, the
                // file is left where it is.
                if (upgradeFile.Exists)
                {
                    //如果文件存在需要扩展md5判断
                    //当网络断了或PC端关闭了都会引起文件下载不完整的问题
                    try
                    {
                        if (!CheckFileMD5(false))
                        {
                            //原来的文件有问题，删除掉
                            upgradeFile.Delete();
                        }
                    }
                    catch
                    {
                    }
                }
                // A new FileInfo reads the file's current state, so a deletion just above is seen
                // instead of an Exists value cached earlier.
                upgradeFile = GetUpgradeFile();
                if (!upgradeFile.Exists)
                {                   
                    this.DownloadFile(UpgradePackage.UpgradePackageAddress, upgradeFile.FullName);
                }
                else
                {
                    AddLog("【升级】升级包下载完成！");
                }
            }
        }

        public void DownloadFile(string URL, string filename)
        {
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(URL);
                // The timeout is in milliseconds, so 43,200,000 allows up to 12 hours for the
                // request.
                httpWebRequest.Timeout = 43200000;
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                using (Stream responseStream = httpWebResponse.GetResponseStream())
                using (Stream stream = new FileStream(filename, FileMode.Create))
                {
                // ContentLength is -1 when the server sends no length, so the ratio is only
                // computed when it is positive; for example, 512 KB of a 2 MB file gives 0.25.
                long contentLength = httpWebResponse.ContentLength;
                long downloaded = 0L;
                byte[] buffer = new byte[1024];
                int read = responseStream.Read(buffer, 0, buffer.Length);
                // Copies the response in 1 KB chunks until Read returns 0 at the end of the
                // stream.
                while (read > 0)
                {
                    downloaded = read + downloaded;
                    stream.Write(buffer, 0, read);
                    read = responseStream.Read(buffer, 0, buffer.Length);
                    if (contentLength > 0L)
                    {
                        float progress = (float)downloaded / (float)contentLength;
                    }
                }
                }
                // The using blocks have closed the file by now, so the hash covers everything that
                // was written. CheckFileMD5 finds the file through GetUpgradeFile rather than the
                // filename argument, and the two paths match when BeginDown is the caller.
                if (this.CheckFileMD5(true))
                {
                    AddLog("【升级】下载的文件MD5正确");
                    return;
                }
                AddLog("【升级】下载的文件MD5不正确，需重新下载");
                File.Delete(filename);
                throw new InvalidDataException("下载的升级包MD5校验失败");
            }
            catch (Exception ex)
            {
                this.UpdateUpgradeProcess(15);
                AddLog("【升级】下载数据错误：" + ex.Message);
                LogUtil.Error("下载错误", ex);
                throw new Exception("下载升级包失败，请重新下载");
            }
        }

        /// <summary>
        /// 检查升级包MD5
        /// </summary>
        /// <returns></returns>
        bool CheckFileMD5(bool addLog = true)
        {
            // Returns true when the file is missing, so false means only that a file exists and
            // its hash differs. The comparison ignores case, and the computed hash is already
            // lowercase.
            var upgradeFile = GetUpgradeFile();
            if (upgradeFile.Exists)
            {
                string fileMd5 = this.GetMD5HashFromFile(upgradeFile.FullName);
                if (fileMd5.ToLower() != UpgradePackage.UpgradePackageMD5.ToLower())
                {
                    if (addLog) AddLog(string.Format("下载的文件MD5({0})不正确", fileMd5));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 添写日志
        /// </summary>
        /// <param name="content"></param>
        void AddLog(string content)
        {
            LogUtil.Info(content);
        }

        /// <summary>
        /// Writes the same stored progress value that UpgradeHandle updates with 45, 60 and 80.
        /// </summary>
        void UpdateUpgradeProcess(decimal process)
        {
            RMSDbUtil.UpdateForceUpgradeProcess(process);
        }

        /// <summary>
        /// 获取文件信息
        /// </summary>
        /// <returns></returns>
        FileInfo GetUpgradeFile()
        {
            // The path depends only on UpgradePackageName, so every call resolves to the same zip.
            string upgradeFileName = this.UpgradePackage.UpgradePackageName + ".zip";
            return new FileInfo(Path.Combine(AppRuntimes.DownLoadSaveFolder.FullName, upgradeFileName));
        }

        private string GetMD5HashFromFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return string.Empty;
            }

            // Turns the 16 hash bytes into 32 lowercase hex characters; a missing file yields an
            // empty string.
            FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(fileStream);
            fileStream.Close();
            
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                stringBuilder.Append(hash[i].ToString("x2"));
            }

            return stringBuilder.ToString();
        }

        public  void BeginUpgrade()
        {
            this.Upgrading();
        }

        void Upgrading()
        {
            // ShowMessage ignores the writeDb flag and sends every message only to the log.
            var upgradeHandle = new UpgradeHandle(ShowMessage);
            upgradeHandle.OnError += new Action<string>(this.upgrade_OnError);
            upgradeHandle.OnSusscess += new Action(this.upgrade_OnSusscess);
            upgradeHandle.OnBakAppAndSqlError += new Action<string>(this.Upgrade_OnBakAppAndSqlError);
            // The version read from the database is matched against each step's source in the
            // package's Upgrate.xml to decide where installation starts.
            upgradeHandle.Start(RMSDbUtil.GetMainCurrentVersion(), this.GetUpgradeFile());
        }

        void ShowMessage(string message, bool writeDb)
        {
            AddLog(message);
        }

        private void upgrade_OnError(string msg)
        {
            AddLog("升级错误：" + msg);
            // Resets the stored progress to 0 so the failure can be seen as a return to the start.
            UpdateUpgradeProcess(0);
        }
        /// <summary>
        /// Runs on UpgradeHandle's background task, and UpgradeHandle starts the services only
        /// after this handler returns.
        /// </summary>
        private void upgrade_OnSusscess()
        {

            AddLog("客户端升级完成!");
            UpdateUpgradeProcess(100);
            try
            {
                //删除下载的文件
                FileInfo info = this.GetUpgradeFile();
                if (info != null)
                    info.Delete();
            }
            catch (Exception ex)
            {
                DALLALIN.RMS.Infrastructure.LogUtil.Error("删除下载的包出错", ex);
            }
            // Retries InitShopConfigInfo every 100 ms with no limit until it stops throwing, so
            // service start-up waits for the configuration to load.
            while (true)
            {
                //成功更新。
                try
                {
                    RMSDbUtil.InitShopConfigInfo();
                    return;
                }
                catch
                {
                    System.Threading.Thread.Sleep(100);
                    continue;
                }
            }           
        }
        /// <summary>
        /// The error message from the unzip stage is not used here; only progress is reset.
        /// </summary>
        void Upgrade_OnBakAppAndSqlError(string obj)
        {
            UpdateUpgradeProcess(0);
        }
    }
}
