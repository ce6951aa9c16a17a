/*
 * Downloads a client update package, unpacks it over the running application's startup folder,
 * records the new version and an update log, removes temporary files and reports success to the
 * server. The constructor prepares an empty temporary folder, and Start then runs the steps in a
 * fixed order: download, unzip, copy, write version, write log, clean up, report. The download
 * tries a direct HTTP file first and falls back to a database-backed route. Both routes share
 * _downFilePath, which Start later unzips. Whether Start succeeds or fails, it always ends by
 * closing the tip form.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Evt.Framework.Common;
using MySql.Data.MySqlClient;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Runtimes;

namespace DALLALIN.RMS.Business.Infrastructure
{
    /// <summary>
    /// 客户端更新处理器
    /// </summary>
    public class ClientLocalUpdateHandler
    {
        /// <summary>
        /// Optional progress-text callback; SetMessage does nothing when it is null.
        /// </summary>
        private Action<string> _setMessage;

        /// <summary>
        /// Closed in Start's finally block, so it goes away on success and on failure.
        /// </summary>
        private Form _tipForm;

        private UpgrateViewModel _upgrade;

        /// <summary>
        /// Full path of update.zip inside the temporary folder; both download routes write here and
        /// Start unzips from here.
        /// </summary>
        private string _downFilePath = string.Empty;

        /// <summary>
        /// Root of backups taken from ClientUpdater.BakFolder; DeleteUpdateTmpFile removes this
        /// whole tree, not one backup.
        /// </summary>
        private string _bakDirectoryPath = string.Empty;

        /// <summary>
        /// The tem_update folder, which holds the downloaded zip and the extracted "update"
        /// subfolder.
        /// </summary>
        private string _upgradeFolder=string.Empty;
        private string _currentBakFolderName = string.Empty;
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="tipForm"></param>
        /// <param name="upgrade"></param>
        /// <param name="setMessasge"></param>
        public ClientLocalUpdateHandler(Form tipForm, UpgrateViewModel upgrade, Action<string> setMessasge = null)
        {
            this._tipForm = tipForm;
            this._upgrade = upgrade;
            this._setMessage = setMessasge;
            // The folder is UpdateFolder/<Version>/tem_update; deleting it recursively and
            // recreating it gives each run an empty folder, so leftovers from an earlier failed
            // run are not unzipped or copied again.
            var dirUpgrade = new DirectoryInfo(Path.Combine(ClientUpdater.UpdateFolder.FullName, this._upgrade.ServiceInfo.Version, "tem_update"));
            if (dirUpgrade.Exists)
            {
                dirUpgrade.Delete(true);
            }
            dirUpgrade.Create();
            this._upgradeFolder = dirUpgrade.FullName;
            _downFilePath = Path.Combine(dirUpgrade.FullName, "update.zip");
            this._bakDirectoryPath = ClientUpdater.BakFolder.FullName;
        }
        /// <summary>
        /// 启动
        /// </summary>
        public void Start()
        {
            try
            {
                LogUtil.Info("升级：准备从" + this._upgrade.ClientInfo.ClientVersion + "升级到" + this._upgrade.ServiceInfo.Version);
                LogUtil.Info("升级：开始下载升级文件");
                this.SetMessage("开始下载升级文件...");
                //下载升级文件
                if (!this.DownLoadFile() && !this.DownLoadFromDb())
                {
                    throw new MessageException("下载升级包失败！");
                }
              
                var upgradeZipPath = Path.Combine(this._upgradeFolder, "update");
                LogUtil.Info("升级：开始解压升级文件");
                this.SetMessage("下载完成，开始解压文件...");
                // Extracts into tem_update/update, the folder copied over the application next.
                ZipHelper.UnZip(_downFilePath, upgradeZipPath, true);

                LogUtil.Info("升级：开始覆盖主程序");
                this.SetMessage("开始覆盖主程序...");

                // With skipUpdateFolder false, every subfolder of the package is copied, even ones
                // named bak or update; .zip and .rar files are still skipped by CopyFolder.
                CopyFolder(new DirectoryInfo(upgradeZipPath), new DirectoryInfo(Application.StartupPath), false);
                // Runs only after copying returns; CopyFolder logs per-file copy failures instead
                // of throwing, so a locked file does not stop this step.
                this.WriteVersion();
                this.WriteUpdateLog();

                //删除升级临时文件
                try
                {
                    this.DeleteUpdateTmpFile();
                }
                catch
                {
                }
                LogUtil.Info(string.Format("升级：升级完成，当前版本：{0},内部标识：{1}", _upgrade.ServiceInfo.RMSVersion, _upgrade.ServiceInfo.Version));
                this.SetMessage("升完成，正在重启...");
                // Short pause so the final message stays visible before the form closes.
                Thread.Sleep(1000);
                try
                {
                    // Label for the success log; client types not listed leave it empty, so the
                    // text starts with "(" and the host name.
                    string strModule = string.Empty;
                    //1，pos 2,rmk, 3--点菜宝服务, 4,BrowserPrint--浏览器打印服务
                    if (_upgrade.ClientInfo.ClientType == ClientType.POS)
                    {
                        strModule = "前台（POS）";
                    }
                    else if (_upgrade.ClientInfo.ClientType == ClientType.KitPrt)
                    {
                        strModule = "厨打中心";
                    }
                    else if (_upgrade.ClientInfo.ClientType == ClientType.DCB)
                    {
                        strModule = "点菜宝服务";
                    }
                    else if (_upgrade.ClientInfo.ClientType == ClientType.ROMPrintService)
                    {
                        strModule = "浏览器打印服务";
                    }
                    strModule = strModule + "(" + AppRuntimes.CurrentHostName + ")升级成功！";
                    // Wrapped in its own try so a failed server log is only logged and does not
                    // count as a failed upgrade.
                    UpgradeBiz.Instance.AddBillLog(_upgrade.ServiceInfo.Version, strModule);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("发送升级日志失败！", ex);
                }
            }
            catch (Exception ex)
            {
                // Removes the backup root and the whole version folder, including any partly
                // downloaded package.
                DeleteUpdateTmpFile();
                LogUtil.Error("自动更新失败", ex);
            }
            finally
            {
                if (_tipForm != null)
                {
                    // Invoke runs Close on the form's UI thread, so Start can run on a worker
                    // thread.
                    this._tipForm.Invoke(new Action(() =>
                    {
                        this._tipForm.Close();
                    }));
                }
            }
        }

        /// <summary>
        /// 设置提示消息
        /// </summary>
        /// <param name="msg"></param>
        private void SetMessage(string msg)
        {
            if (this._setMessage != null)
            {
                this._setMessage(msg);
            }
        }

        private void Rollback()//回滚
        {
            var dirBak = new DirectoryInfo(Path.Combine(_bakDirectoryPath, this._currentBakFolderName));
            this.CopyFolder(dirBak, new DirectoryInfo(System.Windows.Forms.Application.StartupPath), true);
        }

        /// <summary>
        /// 写入最后更新时间
        /// </summary>
        private void WriteUpdateLog()
        {
            // Appends, so each successful upgrade adds one timestamped entry with the server info
            // as XML.
            var updateLogPath = "update.log";
            var updateLogFullPath= Path.Combine(ClientUpdater.UpdateFolder.FullName, updateLogPath);
            var logStr = DateTime.Now.ToString() + "--升级信息：\r\n" + _upgrade.ServiceInfo.ToXmlString();
            File.AppendAllText(updateLogFullPath, logStr, Encoding.UTF8);
        }

        /// <summary>
        /// 删除升级临时文件
        /// </summary>
        private void DeleteUpdateTmpFile()
        {
            //删除之前备份信息
            if (Directory.Exists(_bakDirectoryPath))
            {
                Directory.Delete(_bakDirectoryPath, true);
            }
            // This folder contains tem_update, so the downloaded zip and extracted files go with
            // it.
            var versionFolder = Path.Combine(ClientUpdater.UpdateFolder.FullName, this._upgrade.ServiceInfo.Version);
            if (Directory.Exists(versionFolder))
            {
                Directory.Delete(versionFolder, true);
            }
        }

        /// <summary>
        /// 写入更新版本信息
        /// </summary>
        private void WriteVersion()
        {
            // update.xml is overwritten on each upgrade with Version, RMSVersion and the
            // description wrapped in CDATA.
            var versionStr = string.Format("<Update>\r\n  <Version>{0}</Version>\r\n  <RMSVersion>{1}</RMSVersion>\r\n  <Descption>\r\n    <![CDATA[\r\n    {2}\r\n    ]]>\r\n  </Descption>\r\n</Update>", _upgrade.ServiceInfo.Version, _upgrade.ServiceInfo.RMSVersion, _upgrade.ServiceInfo.Descption);
            var versionFile = Path.Combine(ClientUpdater.UpdateFolder.FullName, "update.xml");
            File.WriteAllText(versionFile, versionStr, Encoding.UTF8);
        }

        /// <summary>
        /// 备份当前版本文件
        /// </summary>
        private void BakCurrentVersion()
        {
            this._currentBakFolderName = DateTime.Now.ToString("yyyyMMddHHmmss");
            CopyFolder(new DirectoryInfo(System.Windows.Forms.Application.StartupPath), new DirectoryInfo(Path.Combine(this._bakDirectoryPath, this._currentBakFolderName)), true);
            ZipHelper.ZipFileDirectory(this._bakDirectoryPath, Path.Combine(System.Windows.Forms.Application.StartupPath, string.Format("bak{0}.zip",DateTime.Now.ToString("yyyyMMddHHmmss"))), "");
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <returns></returns>
        private bool DownLoadFile()
        {
            // The gid is empty here; DownLoadFromDb sends a fresh GUID instead. The old file is
            // deleted first because File.Move in HttpDownload throws if the target exists.
            var realDownloadFileUrl = this.downloadFileUrl + "&gid=" + "";
            if (File.Exists(_downFilePath))
            {
                File.Delete(_downFilePath);
            }
            return HttpDownload(realDownloadFileUrl, _downFilePath);
        }

        /// <summary>
        /// 从数据库下载
        /// </summary>
        /// <returns></returns>
        private bool DownLoadFromDb()
        {
            try
            {
                if (File.Exists(_downFilePath))
                {
                    File.Delete(_downFilePath);
                }

                // The GUID names the sys_update_file row the server is asked to fill; the same
                // value is used to read the row and to delete it.
                var fileGid = Guid.NewGuid().ToString();
                var realDownloadFileUrl = this.downloadFileUrl + "&gid=" + fileGid;
                var downlaodResult = string.Empty;
                try
                {
                   
                    using (HttpClient client = new HttpClient())
                    {
                        // Timeout of 500 seconds, allowing for the server to prepare and store a
                        // large package.
                        client.Timeout = TimeSpan.FromSeconds(500);
                        var response = client.GetAsync(realDownloadFileUrl).Result;
                        // Quotes are trimmed so a JSON string reply of "ok" compares equal to ok.
                        downlaodResult = response.Content.ReadAsStringAsync().Result.Trim('"');
                    };
                    if (downlaodResult.ToLower() == "ok")
                    {
                        var queryFileBytesSql = @"SELECT file_data FROM sys_update_file WHERE gid='" + fileGid + "'";
                        object fileData = MySqlHelper.ExecuteScalar(DbUtil.DataManager.ConnectionString, queryFileBytesSql);
                        if (fileData != Convert.DBNull)
                        {
                            byte[] fileBytes = (byte[])fileData;
                            // The file was deleted above, so OpenOrCreate starts from an empty
                            // file and holds exactly the blob bytes.
                            FileStream fs = new FileStream(_downFilePath, FileMode.OpenOrCreate, FileAccess.Write);
                            fs.Write(fileBytes, 0, fileBytes.Length);
                            fs.Close();
                            fs.Dispose();
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    LogUtil.Error("获取升级包失败！", ex);
                    return false;
                }
                finally
                {
                    // Runs whether reading succeeded or not, so the stored package row does not
                    // remain in the table.
                    DbUtil.DataManager.IData.ExecuteNonQuery("DELETE FROM sys_update_file WHERE gid='" + fileGid + "'");
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("下载失败升级包！", ex);
                return false;
            }
        }

        private bool HttpDownload(string url, string path)
        {
            //设置参数 
            string tempPath = Path.GetDirectoryName(path) + @"\temp";
            Directory.CreateDirectory(tempPath);  //创建临时文件目录 
            string tempFile = tempPath + @"\" + Path.GetFileName(path) + ".temp";  //临时文件 

            // Needed because the stream opens in Append mode and would otherwise extend a stale
            // partial file.
            if (File.Exists(tempFile))
            {
                File.Delete(tempFile);  //存在则删除 
            }

            try
            {
                FileStream fs = new FileStream(tempFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                Stream stream = (request.GetResponse() as HttpWebResponse).GetResponseStream();
                // Copies in 1 KB chunks until Read returns 0 at the end of the response.
                byte[] buffer = new byte[1024];
                int read = stream.Read(buffer, 0, buffer.Length);
                while (read > 0)
                {
                    fs.Write(buffer, 0, read);
                    read = stream.Read(buffer, 0, buffer.Length);
                }
                fs.Close();
                stream.Close();

                File.Move(tempFile, path);  //改名 
                return true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("下载文件出错！", ex);
                return false;
            }
        }

        /// <summary>
        /// Builds HostUrl + /Upgrate/GetUpgrate?clientType=&lt;enum as
        /// int&gt;&amp;folder=&lt;url-encoded Folder&gt;; a Folder of "v 2" is sent as "v+2".
        /// </summary>
        private string downloadFileUrl
        {
            get
            {
                return this._upgrade.HostUrl + string.Format("/Upgrate/GetUpgrate?clientType={0}&folder={1}", ((int)_upgrade.ClientInfo.ClientType), System.Web.HttpUtility.UrlEncode(this._upgrade.ServiceInfo.Folder));
            }
        }

        /// <summary>
        /// Copies recursively, creating target folders as needed. When skipUpdateFolder is true, a
        /// missing source and folders named bak, tem_update or update are skipped at every depth,
        /// because the flag is passed down. Only "update" is compared case-insensitively.
        /// </summary>
        private void CopyFolder(DirectoryInfo @from, DirectoryInfo to, bool skipUpdateFolder)
        {
            // Taken once per folder and used in the rename of every locked file in that folder.
            string FTempname = Environment.TickCount.ToString();

            if (skipUpdateFolder)
            {
                if (!from.Exists || from.Name == "bak" || from.Name == "tem_update" || from.Name.ToLower() == "update")
                {
                    return;
                }
            }

            if (!to.Exists)
            {
                to.Create();
            }
            foreach (DirectoryInfo dirsInfo in from.GetDirectories())
            {
                CopyFolder(dirsInfo, new DirectoryInfo(Path.Combine(to.FullName, dirsInfo.Name)), skipUpdateFolder);
            }
            foreach (FileInfo fsInfo in from.GetFiles())
            {
                string fileExt = fsInfo.Extension;
                // Archives are never copied, whichever direction the copy runs.
                if (fileExt.ToLower() != ".zip" && fileExt.ToLower() != ".rar")
                {
                    try
                    {
                        File.Copy(fsInfo.FullName, Path.Combine(to.FullName, fsInfo.Name), true);
                    }
                    catch (IOException ex)
                    {
                        LogUtil.Warn("目标文件" + fsInfo.Name + "正在被使用，使用更名替换");
                        try
                        {
                            // Moves the in-use file aside as ___bak<tick><name>localupdate to free
                            // its name, then retries the overwrite.
                            File.Move(Path.Combine(to.FullName, fsInfo.Name), Path.Combine(to.FullName, "___bak" + FTempname + fsInfo.Name + "localupdate"));
                             File.Copy(fsInfo.FullName,Path.Combine(to.FullName, fsInfo.Name), true);
                        }
                        catch (Exception ex1)
                        {
                            // Only logged; the loop continues, so an upgrade can finish with some
                            // files still at the old version.
                            LogUtil.Error(ex1.Message, ex1);
                        }                 
                    }
                }
            }
        }
    }
}
