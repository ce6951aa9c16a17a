/*
 * Installs an upgrade zip on a background task. It unzips the zip into a folder beside it named
 * after the zip and reads Upgrate.xml from that folder into an ordered list of steps. It writes
 * update.xml into the service folder, then applies each step from the one matching the current
 * version: the step's SQL files and the copying of its component folders run side by side. It then
 * records the version in the database, raises OnSusscess, and restarts MySQL and ServiceMonitor.
 * Start sets the static fields that hold the zip, the unzip folder and the cached step list, so
 * VersionFlag, GetUpgradeInfos, GetUpdateDir and the static copy helpers depend on an earlier
 * Start call. Progress is stored in the database at 45, 60 and 80.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace DALLALIN.RMS.API.Upgrade
{
    public class UpgradeHandle
    {
        /// <summary>
        /// POS文件夹
        /// </summary>
        private const string POS_FOLDER = "POS";
        /// <summary>
        /// DCB文件夹
        /// </summary>
        private const string DCB_FOLDER = "DCB";
        /// <summary>
        /// 厨打
        /// </summary>
        private const string KITPRT_FOLDER = "KitPrt";
        /// <summary>
        /// 票据打印
        /// </summary>
        private const string ROMPRINTSERVICE_FOLDER = "ROMPrintService";
        /// <summary>
        /// 服务文件夹
        /// </summary>
        private const string SERVICE_FOLDER = "Service";
        /// <summary>
        /// 服务控制器文件夹
        /// </summary>
        private const string SERVICEMONITOR_FOLDER = "ServiceMonitor";

        /// <summary>
        /// 更新文件信息列表
        /// </summary>
        static List<UpgradeInfo> listUpgradeInfos = new List<UpgradeInfo>();

        /// <summary>
        /// 当前 message显示方法
        /// </summary>
        Action<string, bool> SetMessage;

        /// <summary>
        /// 当发生错误时触发
        /// </summary>
        public event Action<string> OnError;
        /// <summary>
        /// 当备份程序与数据库错误时触发
        /// </summary>
        public event Action<string> OnBakAppAndSqlError;

        /// <summary>
        /// 升级成功时触发
        /// </summary>
        public event Action OnSusscess;

        /// <summary>
        /// 备份应用目录
        /// </summary>
        static readonly string _bakAppDir;

        /// <summary>
        /// 备用数据库目录地址
        /// </summary>
        static readonly string _bakDbDir;

        /// <summary>
        /// 升级zip 
        /// </summary>
        static FileInfo _upgradeZipFile = null;
        /// <summary>
        /// 更新目录
        /// </summary>
        static DirectoryInfo _unZipFileDir = null;

        /// <summary>
        /// 版本标志
        /// </summary>
        static string VersionFlag
        {
            // Equals the zip's file name without its extension: D:\Down\3.2.1.zip gives "3.2.1".
            // Before Start has run, _unZipFileDir is null and this throws.
            get
            {
                return _unZipFileDir.Name;
            }
        }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="setMessage">显示Message方法</param>
        public UpgradeHandle(Action<string, bool> setMessage)
        {
            // The callback may be null; both SetMessageInner overloads check for that before
            // calling it.
            this.SetMessage = setMessage;
        }

        /// <summary>
        /// 显示Message
        /// </summary>
        /// <param name="msg">需要显示的Message</param>
        /// <remarks>内部使用</remarks>
        void SetMessageInner(string msg)
        {
            if (this.SetMessage != null)
            {
               // The one-argument overload always passes writeDb as true.
               this.SetMessage(msg,true);
            }
        }

        /// <summary>
        /// 显示Message
        /// </summary>
        /// <param name="msg">需要显示的Message</param>
        /// <param name="writeDb">是否需要显示到数据中</param>
        void SetMessageInner(string msg,bool writeDb)
        {
            if (this.SetMessage != null)
            {
                this.SetMessage(msg, writeDb);
            }
        }

        /// <summary>
        /// 启动更新
        /// </summary>
        /// <param name="currentVersion">当前版本</param>
        /// <param name="upgradeZipFile">更新文件</param>
        /// <remarks>
        /// <para>1.解压更新对应</para>
        /// <para>2.获取升级包信息</para>
        /// <para>3.创建启动服务更新文件</para>
        /// <para>4.开始更新数据库 &amp; 替换服务程序</para>
        /// <para>5.启动服务</para>
        /// </remarks>
        public void Start(string currentVersion, FileInfo upgradeZipFile)
        {
            // These statics are shared by every instance and are overwritten on each Start.
            _upgradeZipFile = upgradeZipFile;
            // The unzip folder sits beside the zip: D:\Down\3.2.1.zip maps to D:\Down\3.2.1.
            _unZipFileDir = new DirectoryInfo(Path.Combine(upgradeZipFile.Directory.FullName, Path.GetFileNameWithoutExtension(_upgradeZipFile.FullName)));
            if (!_unZipFileDir.Exists)
            {
                _unZipFileDir.Create();
            }


            // Start returns before any unzipping; every later stage runs on this thread-pool task.
            Task.Factory.StartNew(() =>
            {
                //1.解压缩.
                try
                {
                    // Only files at the folder's top level are checked: one such file counts as an
                    // earlier extraction and skips unzipping, while a folder holding only
                    // subfolders is unzipped again.
                    var fileList = _unZipFileDir.GetFiles();
                    if (fileList != null && fileList.Any())
                    {
                        SetMessageInner("已经解压缩过，不需要再次解压");
                    }
                    else
                    {
                        SetMessageInner("正在解压缩升级文件：" + _upgradeZipFile.FullName);
                        ZipHelper.UnZip(_upgradeZipFile.FullName, _unZipFileDir.FullName, true);
                    }
                    //更新进度
                    this.UpdateUpgradeProcess(45);
                }
                catch (Exception ex)
                {
                    // An unzip failure raises OnBakAppAndSqlError, which ForceUpgradeService maps
                    // to progress 0, and the task ends here.
                    OnBakAppAndSqlError?.Invoke("解压缩错误：" + ex.Message);
                    SetMessageInner("解压缩错误：" + ex.Message, false);
                    LogUtil.Error("解压缩出错", ex);
                    return;
                }
                try
                {
                    #region 创建组建替换文件(xml)

                    // Returns the steps sorted by UpdateIndex in ascending order, taken from the
                    // static cache when it has already been filled.
                    var upInfoList = GetUpgradeInfos();
                    LogUtil.Info("升级信息：" + Newtonsoft.Json.JsonConvert.SerializeObject(upInfoList));
                    // Gives -1 when no step's source equals the installed version.
                    var currentInfoIndex = upInfoList.FindIndex(o => o.Source == currentVersion);
                    try
                    {
                        SetMessageInner("正在创建升级包文件", false);
                        // update.xml is built from the step with the highest UpdateIndex. If the
                        // list is empty, First throws, and the catch below reports it through
                        // OnError.
                        CreateServiceUpgradeIndex(upInfoList.OrderByDescending(o => o.UpdateIndex).First());
                        SetMessageInner("创建升级包文件完成", false);
                        //更新进度
                        this.UpdateUpgradeProcess(60);
                    }
                    catch (Exception exCreateFile)
                    {
                        LogUtil.Error("升级出现错误", exCreateFile);
                        SetMessageInner("升级出现错误:" + exCreateFile.Message, false);
                        OnError?.Invoke("升级出现错误:" + exCreateFile.Message);
                        return;
                    }
                    #endregion

                    #region 服务文件覆盖
                    SetMessageInner("正在升级数据库", false);
                    try
                    {
                        // Starts at the matching step, or at the last step when none matches. For
                        // sources "1.0", "1.1" and "1.2", version "1.1" applies steps 1.1 and 1.2,
                        // while version "0.9" applies only the 1.2 step.
                        var startIndex = currentInfoIndex >= 0 ? currentInfoIndex : upInfoList.Count - 1;
                        for (var i = startIndex; i < upInfoList.Count; i++)
                        {
                            var upgradeInfo = upInfoList[i];
                            // Within a step, SQL execution and file copying run at the same time,
                            // but WaitAll keeps steps in order. A failure in either task surfaces
                            // as an AggregateException in the catch below.
                            Task sqlTask = Task.Factory.StartNew(this.ExeSqlFile, upgradeInfo);
                            Task recoveryTask = Task.Factory.StartNew(RecoveryFiles, upgradeInfo);
                            Task.WaitAll(new Task[] { sqlTask, recoveryTask });
                        }
                        this.UpdateUpgradeProcess(80);
                        this.SetMessageInner("服务文件覆盖成功", false);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("服务文件覆盖失败", ex);
                        SetMessageInner("服务文件覆盖失败:" + ex.Message, false);
                        OnError?.Invoke("服务文件覆盖失败:" + ex.Message);
                        // The rethrow goes to the outer catch, which logs it and restarts the
                        // services.
                        throw;
                    }
                    // Both database flags get the zip-derived VersionFlag, not a step's
                    // destination version.
                    RMSDbUtil.UpdateSystemConfigUpgradeFlag(VersionFlag);
                    RMSDbUtil.UpdateSystemConfigDBUseVersion(VersionFlag);
                    #endregion
                    #region 启动服务
                    SetMessageInner("正在启动服务....");
                    // OnSusscess runs synchronously, so services start only after its handler
                    // returns.
                    this.OnSusscess?.Invoke();
                    try
                    {
                        StartService();
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("升级完成，但启动服务失败", ex);
                        // A failure to start the services is only logged and reported; the upgrade
                        // still counts as finished.
                        this.SetMessage("升级完成，但启动服务失败，请手动启动", false);
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    LogUtil.Error("升级出现错误", ex);
                    #region 回滚
                    try
                    {
                        SetMessageInner("升级出现错误");
                        try
                        {
                            StartService();
                        }
                        catch (Exception ex2)
                        {
                            LogUtil.Error("回滚完成，但启动服务失败", ex2);
                            this.SetMessage("回滚完成，但启动服务失败，请手动启动", false);
                        }
                    }
                    catch (Exception ex3)
                    {
                        LogUtil.Error("回滚失败", ex3);
                        OnError(("回滚失败：" + ex3.Message));
                    }
                    #endregion
                }

            });

        }

        /// <summary>
        /// Shares the stored progress value with ForceUpgradeService.UpdateUpgradeProcess.
        /// </summary>
        void UpdateUpgradeProcess(decimal process)
        {
            RMSDbUtil.UpdateForceUpgradeProcess(process);
        }

        /// <summary>
        /// 创建服务升级索引
        /// </summary>
        void CreateServiceUpgradeIndex(UpgradeInfo upgradeInfo)
        {
            LogUtil.Info("创建升级文件:"+ Newtonsoft.Json.JsonConvert.SerializeObject(upgradeInfo));
            // If no service path is known, no update.xml is written, yet Start still moves
            // progress to 60.
            if (string.IsNullOrWhiteSpace(UpdateUtil.GetServicePath()))
            {
                //如果读取不到服务
                return;
            }

            // The step's package folder inside the unzip folder.
            var subDir = Path.Combine(_unZipFileDir.FullName,upgradeInfo.UpdateFileDir);

            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
            sb.Append("<Upgrade>");
            // Version is the zip name without its extension, the same value as VersionFlag; Folder
            // is the full path of the unzip folder.
            sb.AppendFormat("<Version>{0}</Version>", Path.GetFileNameWithoutExtension(_upgradeZipFile.Name));
            sb.AppendFormat("<Folder>{0}</Folder>", _unZipFileDir.FullName);
            sb.AppendFormat("<RMSVersion>{0}</RMSVersion>", upgradeInfo.Destination);
            sb.AppendFormat("<Descption>{0}</Descption>", "");

            // Each recognised component folder, matched without regard to case, is zipped into the
            // unzip folder root and flagged. Service and ServiceMonitor folders get neither a zip
            // nor a flag; for example, a step holding POS and Service produces only POS.zip and
            // PosIsUpdate.
            foreach (var item in new DirectoryInfo(subDir).GetDirectories())
            {
                if (item.Name.ToLower() == POS_FOLDER.ToLower())
                {
                    ZipHelper.ZipFileDirectory(item.FullName, Path.Combine(_unZipFileDir.FullName, "POS.zip"));
                    sb.Append("<PosIsUpdate>1</PosIsUpdate>");
                }
                if (item.Name.ToLower() == DCB_FOLDER.ToLower())
                {
                    ZipHelper.ZipFileDirectory(item.FullName, Path.Combine(_unZipFileDir.FullName, "DCB.zip"));
                    sb.Append("<DcbIsUpdate>1</DcbIsUpdate>");
                }
                if (item.Name.ToLower() == KITPRT_FOLDER.ToLower())
                {
                    ZipHelper.ZipFileDirectory(item.FullName, Path.Combine(_unZipFileDir.FullName, "KitPrt.zip"));
                    sb.Append("<KitPrtIsUpdate>1</KitPrtIsUpdate>");
                }
                if (item.Name.ToLower() == ROMPRINTSERVICE_FOLDER.ToLower())
                {
                    ZipHelper.ZipFileDirectory(item.FullName, Path.Combine(_unZipFileDir.FullName, "ROMPrintService.zip"));
                    sb.Append("<PrintServiceIsUpdate>1</PrintServiceIsUpdate>");
                }
            }

            sb.Append("</Upgrade>");
            // Written into the service's install folder, replacing any update.xml already there.
            string updateXmlFile = Path.Combine(UpdateUtil.GetServicePath(), "update.xml");
            File.WriteAllText(updateXmlFile, sb.ToString(), Encoding.UTF8);
            LogUtil.Info("升级包文件："+updateXmlFile);
        }

        /// <summary>
        /// 获取升级所有文件信息
        /// </summary>
        /// <returns></returns>
        static List<UpgradeInfo> GetUpgradeInfos()
        {
            // The list is loaded once and kept for the life of the process; later calls return it
            // even when Start points at another folder.
            if (listUpgradeInfos.Count == 0)
            {
                var info = new List<UpgradeInfo>();
                var fileList = Path.Combine(_unZipFileDir.FullName, "Upgrate.xml");
                // A missing Upgrate.xml leaves the cache empty, so the next call tries to read the
                // file again.
                if (File.Exists(fileList))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(fileList);
                    // Selects Upgrate elements at any depth. Each must carry the destination,
                    // source, package and updateIndex attributes, because a missing one makes
                    // Attributes[...] null and Value throws.
                    var nodes = doc.SelectNodes("//Upgrate");
                    if (nodes != null && nodes.Count > 0)
                    {
                        foreach (XmlNode node in nodes)
                        {
                            UpgradeInfo item = new UpgradeInfo()
                            {
                                Destination = node.Attributes["destination"].Value,
                                Source = node.Attributes["source"].Value,
                                UpdateFileDir = node.Attributes["package"].Value,
                                UpdateIndex = node.Attributes["updateIndex"].Value.ToInt()
                            };
                            info.Add(item);
                        }
                    }

                    // OrderBy is stable, so steps with equal UpdateIndex keep their order in the
                    // file.
                    info = info.OrderBy(o => o.UpdateIndex).ToList();
                }

                listUpgradeInfos = info;
            }

            return listUpgradeInfos;
        }

        /// <summary>
        /// Works only after Start has set _unZipFileDir.
        /// </summary>
        static string GetUpdateDir(UpgradeInfo updateInfo)
        {
            return Path.Combine(_unZipFileDir.FullName, updateInfo.UpdateFileDir);
        }

        /// <summary>
        /// 运行批处理文件
        /// </summary>
        void ExeBatFile(UpgradeInfo updateInfo)
        {
            var exeDir = new DirectoryInfo(GetUpdateDir(updateInfo));
            if (!exeDir.Exists)
            {
                return;
            }

            // Runs every .bat file at the top of the step's folder, one after another.
            foreach (var item in exeDir.GetFiles("*.bat"))
            {
                UpdateUtil.ExecuteBatFile(item.FullName);
            }
        }

        /// <summary>
        /// 还原应用程序文件
        /// </summary>
        public static void RecoveryFiles(object updateInfo)
        {
            // Takes an object so it matches Task.Factory.StartNew's Action<object> overload. A
            // non-UpgradeInfo argument becomes null, and GetUpdateDir then throws.
            UpgradeInfo updateInfoModel = updateInfo as UpgradeInfo;

            var exeDir = new DirectoryInfo(GetUpdateDir(updateInfoModel));
            if (!exeDir.Exists)
            {
                return;
            }
            // An Uninst.exe at the step's root is copied, with overwrite, into the parent of each
            // component folder it updates.
            string uninstallToExePath = Path.Combine(exeDir.FullName, @"Uninst.exe");
            //是不是有卸载文件
            bool hasUninstallExe = File.Exists(uninstallToExePath);

            // Folder names are compared with case here, unlike in CreateServiceUpgradeIndex. Each
            // component is updated only when its install path is known.
            foreach (DirectoryInfo dir in exeDir.GetDirectories())
            {
                //更新应用程序
                if (dir.Name == POS_FOLDER && !string.IsNullOrWhiteSpace(UpdateUtil.GetPOSPath()))
                {
                    var posDir = new DirectoryInfo(UpdateUtil.GetPOSPath());
                    DirectoryHelper.CopyFolder(dir, posDir);
                    if (hasUninstallExe)
                    {
                        File.Copy(uninstallToExePath, Path.Combine(posDir.Parent.FullName, @"Uninst.exe"), true);
                    }

                    WriteVersion(updateInfoModel, posDir);
                }

                if (dir.Name == DCB_FOLDER && !string.IsNullOrWhiteSpace(UpdateUtil.GetDCBPath()))
                {
                    var dcbDir = new DirectoryInfo(UpdateUtil.GetDCBPath());
                    DirectoryHelper.CopyFolder(dir, dcbDir);
                    if (hasUninstallExe)
                    {
                        File.Copy(uninstallToExePath, Path.Combine(dcbDir.Parent.FullName, @"Uninst.exe"), true);
                    }
                    WriteVersion(updateInfoModel, dcbDir);
                }
                if (dir.Name == KITPRT_FOLDER && !string.IsNullOrWhiteSpace(UpdateUtil.GetKitPrintPath()))
                {
                    var kitPrintDir = new DirectoryInfo(UpdateUtil.GetKitPrintPath());
                    DirectoryHelper.CopyFolder(dir, kitPrintDir);
                    if (hasUninstallExe)
                    {
                        File.Copy(uninstallToExePath, Path.Combine(kitPrintDir.Parent.FullName, @"Uninst.exe"), true);
                    }

                    WriteVersion(updateInfoModel, kitPrintDir);
                }
                if (dir.Name == ROMPRINTSERVICE_FOLDER && !string.IsNullOrWhiteSpace(UpdateUtil.GetPrintRomPath()))
                {
                    var romPrintDir = new DirectoryInfo(UpdateUtil.GetPrintRomPath());
                    DirectoryHelper.CopyFolder(dir, romPrintDir);
                    if (hasUninstallExe)
                    {
                        File.Copy(uninstallToExePath, Path.Combine(romPrintDir.Parent.FullName, @"Uninst.exe"), true);
                    }

                    WriteVersion(updateInfoModel, romPrintDir);
                }

                //更新服务
                if (dir.Name == SERVICE_FOLDER && !string.IsNullOrWhiteSpace(UpdateUtil.GetServicePath()))
                {
                    // The service gets no WriteVersion marker; its update.xml comes from
                    // CreateServiceUpgradeIndex.
                    var rmsDir = new DirectoryInfo(UpdateUtil.GetServicePath());
                    DirectoryHelper.CopyFolder(dir, rmsDir);
                    if (hasUninstallExe)
                    {
                        File.Copy(uninstallToExePath, Path.Combine(rmsDir.Parent.FullName, @"Uninst.exe"), true);
                    }
                }

                // ServiceMonitor lives beside the service folder and is updated only if it is
                // already installed there; with no service path, monPath stays empty and nothing
                // is copied.
                if (dir.Name == SERVICEMONITOR_FOLDER)
                {
                    string serPath = UpdateUtil.GetServicePath();
                    String monPath = String.Empty;
                    if (!string.IsNullOrWhiteSpace(serPath))
                    {

                        monPath = Path.Combine(new DirectoryInfo(serPath).Parent.FullName, SERVICEMONITOR_FOLDER);
                        //如果当前没有安装,则不进行更新
                        if (!Directory.Exists(monPath))
                        {
                            continue;
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(monPath))
                    {
                        DirectoryHelper.CopyFolder(dir, new DirectoryInfo(monPath));
                    }
                }
            }

        }

        private static void WriteVersion(UpgradeInfo upinfo, DirectoryInfo client)
        {
            // Version is VersionFlag and RMSVersion is this step's destination; the description
            // CDATA is always empty.
            string updateStr = string.Format(@"<Update>
  <Version>{0}</Version>
  <RMSVersion>{1}</RMSVersion>
  <Descption>
    <![CDATA[
    {2}
    ]]>
  </Descption>
</Update>", VersionFlag, upinfo.Destination, "");
            var updateDir = new DirectoryInfo(Path.Combine(client.FullName, "update"));
            if (!updateDir.Exists)
            {
                updateDir.Create();
            }
            File.WriteAllText(Path.Combine(updateDir.FullName, "update.xml"), updateStr, Encoding.UTF8);
        }

        /// <summary>
        /// 执行Sql文件
        /// </summary>
        void ExeSqlFile(object updateInfo)
        {
            // Directory.GetFiles guarantees no order, so the SQL files should not depend on each
            // other's order.
            var exeDir = new DirectoryInfo(GetUpdateDir(updateInfo as UpgradeInfo));
            if (!exeDir.Exists)
            {
                return;
            }

            foreach (var item in exeDir.GetFiles("*.sql"))
            {
                DBHelper.ExcuteSqlFile(item.FullName);
            }
        }

        /// <summary>
        /// 停止本应用程序
        /// </summary>
        public static void StopAllApp()
        {
            // Kills the applications before stopping the services.
            UpdateUtil.KillApps();
            UpdateUtil.StopServices();
        }

        /// <summary>
        /// 备份应用程序
        /// </summary>
        public static void BackApps()
        {
            // Copies each component whose install path is known into a subfolder of _bakAppDir
            // named after its folder constant.
            if (!String.IsNullOrWhiteSpace(UpdateUtil.GetPOSPath()))
                DirectoryHelper.CopyFolder(new DirectoryInfo(UpdateUtil.GetPOSPath()), new DirectoryInfo(Path.Combine(_bakAppDir, POS_FOLDER)));
            if (!string.IsNullOrWhiteSpace(UpdateUtil.GetDCBPath()))
                DirectoryHelper.CopyFolder(new DirectoryInfo(UpdateUtil.GetDCBPath()), new DirectoryInfo(Path.Combine(_bakAppDir, DCB_FOLDER)));
            if (!String.IsNullOrWhiteSpace(UpdateUtil.GetKitPrintPath()))
                DirectoryHelper.CopyFolder(new DirectoryInfo(UpdateUtil.GetKitPrintPath()), new DirectoryInfo(Path.Combine(_bakAppDir, KITPRT_FOLDER)));
            if (!string.IsNullOrWhiteSpace(UpdateUtil.GetPrintRomPath()))
                DirectoryHelper.CopyFolder(new DirectoryInfo(UpdateUtil.GetPrintRomPath()), new DirectoryInfo(Path.Combine(_bakAppDir, ROMPRINTSERVICE_FOLDER)));
            if (!string.IsNullOrWhiteSpace(UpdateUtil.GetServicePath()))
            {
                DirectoryHelper.CopyFolder(new DirectoryInfo(UpdateUtil.GetServicePath()), new DirectoryInfo(Path.Combine(_bakAppDir, SERVICE_FOLDER)));
            }
            string serPath = UpdateUtil.GetServicePath();
            string monPath = string.Empty;
            if (!string.IsNullOrWhiteSpace(serPath))
            {
                //备份控制程序
                monPath = Path.Combine(new DirectoryInfo(serPath).Parent.FullName, SERVICEMONITOR_FOLDER);
                // ServiceMonitor is backed up only when it exists beside the service folder.
                if (Directory.Exists(monPath) && !string.IsNullOrWhiteSpace(monPath))
                {
                    DirectoryHelper.CopyFolder(new DirectoryInfo(monPath), new DirectoryInfo(Path.Combine(_bakAppDir, SERVICEMONITOR_FOLDER)));
                }
            }
        }

        /// <summary>
        /// 备份数据库
        /// </summary>
        public void BackDb()
        {
            // Backs up the database into _bakDbDir through DBHelper.
            DBHelper.BackupDb(_bakDbDir);
        }
        /// <summary>
        /// 还原应用程序
        /// </summary>
        public static void RestoreApps()
        {
            // Mirrors BackApps, copying each _bakAppDir subfolder back to the component's install
            // path.
            if (!String.IsNullOrWhiteSpace(UpdateUtil.GetPOSPath()))
                DirectoryHelper.CopyFolder(new DirectoryInfo(Path.Combine(_bakAppDir, POS_FOLDER)), new DirectoryInfo(UpdateUtil.GetPOSPath()));
            if (!string.IsNullOrWhiteSpace(UpdateUtil.GetDCBPath()))
                DirectoryHelper.CopyFolder(new DirectoryInfo(Path.Combine(_bakAppDir, DCB_FOLDER)), new DirectoryInfo(UpdateUtil.GetDCBPath()));
            if (!string.IsNullOrWhiteSpace(UpdateUtil.GetKitPrintPath()))
                DirectoryHelper.CopyFolder(new DirectoryInfo(Path.Combine(_bakAppDir, KITPRT_FOLDER)), new DirectoryInfo(UpdateUtil.GetKitPrintPath()));
            if (!string.IsNullOrWhiteSpace(UpdateUtil.GetPrintRomPath()))
                DirectoryHelper.CopyFolder(new DirectoryInfo(Path.Combine(_bakAppDir, ROMPRINTSERVICE_FOLDER)), new DirectoryInfo(UpdateUtil.GetPrintRomPath()));
            if (!string.IsNullOrWhiteSpace(UpdateUtil.GetServicePath()))
                DirectoryHelper.CopyFolder(new DirectoryInfo(Path.Combine(_bakAppDir, SERVICE_FOLDER)), new DirectoryInfo(UpdateUtil.GetServicePath()));
            string serPath = UpdateUtil.GetServicePath();
            string monPath = string.Empty;
            if (!string.IsNullOrWhiteSpace(serPath))
            {
                //还原控制程序
                monPath = Path.Combine(new DirectoryInfo(serPath).Parent.FullName, SERVICEMONITOR_FOLDER);
                if (Directory.Exists(monPath) && !string.IsNullOrWhiteSpace(monPath))
                {
                    DirectoryHelper.CopyFolder(new DirectoryInfo(Path.Combine(_bakAppDir, SERVICEMONITOR_FOLDER)), new DirectoryInfo(monPath));
                }
            }
        }

        private void StartService()
        {
            // Does nothing when the service path is unknown. Otherwise it shuts MySQL down, starts
            // the RMSMySQL service and launches ServiceMonitor.exe from beside the service folder.
            string serPath = UpdateUtil.GetServicePath();
            string monPath = string.Empty;

            if (!string.IsNullOrWhiteSpace(serPath))
            {
                var mydir = new DirectoryInfo(serPath).Parent.FullName;

                StopMysql(Path.Combine(mydir, "MySql", "bin", "mysqlAdmin"));
                StartMysql();
                monPath = Path.Combine(new DirectoryInfo(serPath).Parent.FullName, SERVICEMONITOR_FOLDER);
                if (Directory.Exists(monPath) && !string.IsNullOrWhiteSpace(monPath))
                {
                    try
                    {
                        // Disposing the Process releases only the handle; the started
                        // ServiceMonitor keeps running.
                        using (var p = new Process())
                        {
                            var info = new ProcessStartInfo(Path.Combine(monPath, "ServiceMonitor.exe"));
                            p.StartInfo = info;
                            p.Start();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The wrapped exception reaches the caller's catch, which logs it and asks
                        // for a manual start.
                        throw new Exception("启动程序ServiceMonitor.exe失败", ex);
                    }
                }
            }
        }
        void StopMysql(String path)
        {
            using (var process = new Process())
            {
                process.StartInfo.FileName = path;
                // Asks the local MySQL server to shut down through the mysqladmin tool in
                // <parent>\MySql\bin.
                process.StartInfo.Arguments = "-hlocalhost -uroot shutdown";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.CreateNoWindow = true;
                process.Start();

                // Waits up to 50 seconds and then carries on even if the tool is still running;
                // its error output is only logged.
                process.WaitForExit(50000);

                LogUtil.Debug("result " + process.StandardError.ReadToEnd());
            }
        }

        void StartMysql()
        {
            try
            {
                // Starts the service only when it is neither running nor starting, then waits up
                // to 50 seconds. A timeout or any other failure is logged here and never reaches
                // the caller.
                using (ServiceController control = new ServiceController("RMSMySQL"))
                {
                    if (control.Status != ServiceControllerStatus.StartPending && control.Status != ServiceControllerStatus.Running)
                    {
                        control.Start();
                        control.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(50));
                    }
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error("启动服务Mysql错误", ex);
            }
        }
    }

    /// <summary>
    /// One step read from an Upgrate element: package maps to UpdateFileDir, and the source,
    /// destination and updateIndex attributes map to the properties of the same names.
    /// </summary>
    public class UpgradeInfo
    { 
        #region 属性
        /// <summary>
        /// 更新文件包
        /// </summary>
        public string UpdateFileDir { get; set; }

        /// <summary>
        /// 源版本
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// 目标版本
        /// </summary>
        public string Destination { get; set; }

        /// <summary>
        /// The sort key: ascending order sets the apply sequence, and the highest value chooses the
        /// step used for update.xml.
        /// </summary>
        public int UpdateIndex { get; set; }
        #endregion
    }
}
