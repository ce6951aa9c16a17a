/*
 * Upgrades an installed RMS system offline from a chosen zip package. StartUpgrade runs Upgrade on
 * a background task, and _isUpgrading blocks closing the window meanwhile. Upgrade unzips the
 * package, reads the ordered steps from Upgrate.xml and keeps those starting at the database's
 * current version. It then stops programs and services, backs up programs and database, and runs
 * each step's scripts, batch files and folder copies, restoring the backup on any failure. It
 * finishes by zipping the last step's client folders, writing update.xml into the service folder,
 * and restarting MySQL and the service monitor.
 */
using DALLALIN.RMS.Infrastructure;
using POSUpdater.OffLine;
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

namespace POSUpdater
{
    /// <summary>
    /// 服务端离线升级：按升级包中 Upgrate.xml 的步骤，从当前版本（db_use_version）起逐步升级数据库与各程序，
    /// 再为客户端生成升级包和服务目录下的 update.xml
    /// </summary>
    public partial class frmMain : Form
    {
        /// <summary>
        /// 服务文件夹
        /// </summary>
        private const string SERVICE_FOLDER = "Service";
        /// <summary>
        /// 服务控制器文件夹
        /// </summary>
        private const string SERVICEMONITOR_FOLDER = "ServiceMonitor";

        /// <summary>
        /// 客户端文件夹（POS、点菜宝、厨打、票据打印），其升级包名为 文件夹.zip
        /// </summary>
        private static readonly string[] ClientFolders = { "POS", "DCB", "KitPrt", "ROMPrintService" };
        /// <summary>
        /// 与 ClientFolders 对应的 update.xml 升级标志
        /// </summary>
        private static readonly string[] ClientUpdateFlags = { "PosIsUpdate", "DcbIsUpdate", "KitPrtIsUpdate", "PrintServiceIsUpdate" };

        /// <summary>
        /// 是否正在升级
        /// </summary>
        private bool _isUpgrading = false;

        public frmMain()
        {
            InitializeComponent();
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // Fills the version label as soon as the window loads; it is refreshed again after
            // every upgrade attempt.
            ShowCurrentVersion();
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                this.txtPackage.Text = this.openFileDialog.FileName;
                // The upgrade button starts disabled in the designer and is enabled only once a
                // package path has been chosen.
                this.btnUpgrade.Enabled = true;
            }
        }

        private void btnUpgrade_Click(object sender, EventArgs e)
        {
            StartUpgrade(this.txtPackage.Text);
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_isUpgrading)
            {
                SetMessage("正在升级，请等待升级完成后再关闭");
                // Cancelling the close keeps the window, and with it the background upgrade and
                // its UI callbacks, alive until the task's finally block clears the flag.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 在后台执行升级
        /// </summary>
        /// <param name="upgradeZipFile">升级包</param>
        /// <returns>升级任务</returns>
        public Task StartUpgrade(string upgradeZipFile)
        {
            // The flag is set and both buttons are disabled on the UI thread before the task
            // starts, so a second click or a close request can't slip in first.
            _isUpgrading = true;
            this.btnSelect.Enabled = false;
            this.btnUpgrade.Enabled = false;
            // Every exception is caught inside the task, so the returned task always completes
            // normally; the outcome is reported only through the message box and the log.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    Upgrade(new FileInfo(upgradeZipFile));
                }
                catch (Exception ex)
                {
                    LogUtil.Error("升级出现错误", ex);
                    SetMessage("升级出现错误：" + ex.Message);
                }
                finally
                {
                    // The finally block runs on every path, including the early returns inside
                    // Upgrade. The buttons are re-enabled, and the version label is re-read so it
                    // shows wherever the database version ended up.
                    _isUpgrading = false;
                    UpdateUI(() =>
                    {
                        this.btnSelect.Enabled = true;
                        this.btnUpgrade.Enabled = true;
                    });
                    ShowCurrentVersion();
                }
            });
        }

        /// <summary>
        /// 升级
        /// </summary>
        /// <remarks>
        /// <para>1.解压升级包</para>
        /// <para>2.读取升级步骤，从当前版本开始</para>
        /// <para>3.停止程序与服务，备份程序与数据库</para>
        /// <para>4.逐步执行脚本、批处理，覆盖程序，记录版本；出错时还原</para>
        /// <para>5.生成客户端升级包与 update.xml，启动服务</para>
        /// </remarks>
        private void Upgrade(FileInfo upgradeZipFile)
        {
            // The package is unzipped into a sibling folder named after the zip, and that name
            // doubles as the version flag: D:\pkg\V2.zip gives the folder D:\pkg\V2 and the flag
            // "V2".
            DirectoryInfo unZipDir = new DirectoryInfo(Path.Combine(upgradeZipFile.Directory.FullName, Path.GetFileNameWithoutExtension(upgradeZipFile.Name)));
            //版本标志：升级包名
            string versionFlag = unZipDir.Name;

            SetMessage("正在解压缩升级文件：" + upgradeZipFile.FullName);
            ZipHelper.UnZip(upgradeZipFile.FullName, unZipDir.FullName, true);
            SetProgress(10);

            List<UpgradeInfo> upgradeInfos = GetUpgradeInfos(unZipDir);
            LogUtil.Info("升级信息：" + Newtonsoft.Json.JsonConvert.SerializeObject(upgradeInfos));
            string currentVersion = RMSDbUtil.GetCurrentVersion();
            // Matches the first step, in updateIndex order, whose source equals the stored
            // version. With steps A→B, B→C and C→D and a current version of B, the index is 1, and
            // Skip keeps B→C and C→D. If no step matches, nothing has been stopped or changed yet.
            int currentIndex = upgradeInfos.FindIndex(o => o.Source == currentVersion);
            if (currentIndex < 0)
            {
                SetMessage(string.Format("升级包中没有从当前版本（{0}）开始的升级", currentVersion));
                return;
            }
            List<UpgradeInfo> steps = upgradeInfos.Skip(currentIndex).ToList();

            SetMessage("正在停止程序与服务");
            // Programs and services are stopped before anything is copied or overwritten, and they
            // are restarted by StartService on each of the later exits.
            UpdateUtil.KillApps();
            UpdateUtil.StopServices();

            // The backup goes next to the unzip folder, for example D:\pkg\V2_bak, with programs
            // under app and the database under db.
            DirectoryInfo bakDir = new DirectoryInfo(unZipDir.FullName + "_bak");
            string bakDbFile;
            try
            {
                SetMessage("正在备份程序");
                BackApps(bakDir);
                SetMessage("正在备份数据库");
                bakDbFile = DBHelper.BackupDb(Path.Combine(bakDir.FullName, "db"));
            }
            catch (Exception ex)
            {
                LogUtil.Error("备份程序与数据库出错", ex);
                SetMessage("备份程序与数据库错误：" + ex.Message);
                // A failed backup leaves installed files and the database untouched, so the
                // services are restarted and no step is run.
                StartService();
                return;
            }
            SetProgress(30);

            try
            {
                for (int i = 0; i < steps.Count; i++)
                {
                    UpgradeInfo step = steps[i];
                    SetMessage(string.Format("正在从{0}升级到{1}", step.Source, step.Destination));
                    DirectoryInfo stepDir = new DirectoryInfo(Path.Combine(unZipDir.FullName, step.UpdateFileDir));
                    if (stepDir.Exists)
                    {
                        // Within a step the order is fixed: SQL files in name order, then batch
                        // files in name order, then the program folders are copied. A step with no
                        // folder still advances the version.
                        foreach (FileInfo sqlFile in stepDir.GetFiles("*.sql").OrderBy(o => o.Name))
                        {
                            SetMessage("正在执行脚本：" + sqlFile.Name);
                            DBHelper.ExcuteSqlFile(sqlFile.FullName);
                        }
                        foreach (FileInfo batFile in stepDir.GetFiles("*.bat").OrderBy(o => o.Name))
                        {
                            SetMessage("正在执行批处理：" + batFile.Name);
                            UpdateUtil.ExecuteBatFile(batFile.FullName);
                        }
                        RecoveryFiles(stepDir, step, versionFlag);
                    }
                    // Each finished step moves the stored version to its destination, so the next
                    // step, and any later GetCurrentVersion, sees how far the loop got.
                    RMSDbUtil.SetCurrentVersion(step.Destination);
                    // The steps share the range from 30 to 80 with integer division: with three
                    // steps the bar reads 46, 63 and then 80.
                    SetProgress(30 + 50 * (i + 1) / steps.Count);
                }

                SetMessage("正在创建客户端升级包");
                // Client packages and the service's update.xml are built from the last step only;
                // client folders that exist only in earlier steps are not zipped.
                CreateServiceUpgradeIndex(unZipDir, steps[steps.Count - 1], versionFlag);
                RMSDbUtil.SetUpgradeFlag(versionFlag);
                SetProgress(90);
            }
            catch (Exception ex)
            {
                LogUtil.Error("升级出现错误", ex);
                SetMessage("升级出现错误：" + ex.Message + "，正在还原");
                try
                {
                    // Programs are copied back from the backup first, and then the saved database
                    // file is run as a SQL script. If either part fails, the backup folder is
                    // reported so it can be restored by hand.
                    RestoreApps(bakDir);
                    DBHelper.ExcuteSqlFile(bakDbFile);
                    SetMessage("已还原到升级前的程序与数据库");
                }
                catch (Exception exRestore)
                {
                    LogUtil.Error("还原失败", exRestore);
                    SetMessage("还原失败：" + exRestore.Message + "，备份目录：" + bakDir.FullName);
                }
                StartService();
                return;
            }

            StartService();
            SetProgress(100);
            // steps can't be empty here, since the index found above is valid and Skip keeps at
            // least that step.
            SetMessage("升级完成，当前版本：" + steps[steps.Count - 1].Destination);
        }

        /// <summary>
        /// 读取 Upgrate.xml 中的升级步骤，按 updateIndex 排序
        /// </summary>
        private static List<UpgradeInfo> GetUpgradeInfos(DirectoryInfo unZipDir)
        {
            List<UpgradeInfo> list = new List<UpgradeInfo>();
            string fileList = Path.Combine(unZipDir.FullName, "Upgrate.xml");
            // If Upgrate.xml is missing the list is empty, so Upgrade stops at the "no upgrade
            // from the current version" message.
            if (File.Exists(fileList))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(fileList);
                // Matches Upgrate elements at any depth. Each one needs all four attributes,
                // because a missing one throws before any program is stopped.
                foreach (XmlNode node in doc.SelectNodes("//Upgrate"))
                {
                    list.Add(new UpgradeInfo()
                    {
                        Source = node.Attributes["source"].Value,
                        Destination = node.Attributes["destination"].Value,
                        UpdateFileDir = node.Attributes["package"].Value,
                        UpdateIndex = TryConvertUtil.ToInt(node.Attributes["updateIndex"].Value)
                    });
                }
            }
            // OrderBy is a stable sort, so steps sharing an updateIndex keep their document order.
            return list.OrderBy(o => o.UpdateIndex).ToList();
        }

        /// <summary>
        /// 程序文件夹对应的安装目录，未安装时为空
        /// </summary>
        private static string GetInstallPath(string folder)
        {
            // Folder names match without regard to case, so a "pos" or "POS" folder in a package
            // maps to the same install path.
            switch (folder.ToLower())
            {
                case "pos":
                    return UpdateUtil.GetPOSPath();
                case "dcb":
                    return UpdateUtil.GetDCBPath();
                case "kitprt":
                    return UpdateUtil.GetKitPrintPath();
                case "romprintservice":
                    return UpdateUtil.GetPrintRomPath();
                case "service":
                    return UpdateUtil.GetServicePath();
                case "servicemonitor":
                    //服务控制器在服务目录的上级目录中，未安装时不更新
                    string servicePath = UpdateUtil.GetServicePath();
                    if (string.IsNullOrWhiteSpace(servicePath))
                    {
                        return string.Empty;
                    }
                    // The monitor is looked for beside the service folder: with the service at
                    // C:\RMS\Service it is C:\RMS\ServiceMonitor, and it is used only if that
                    // folder exists.
                    string monPath = Path.Combine(new DirectoryInfo(servicePath).Parent.FullName, SERVICEMONITOR_FOLDER);
                    return Directory.Exists(monPath) ? monPath : string.Empty;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 升级包中的程序文件夹覆盖到各自的安装目录
        /// </summary>
        private void RecoveryFiles(DirectoryInfo stepDir, UpgradeInfo step, string versionFlag)
        {
            string uninstallExePath = Path.Combine(stepDir.FullName, "Uninst.exe");
            // Each top-level subfolder of the step is copied over its install folder. Subfolders
            // that match no known program, or whose program isn't installed, are skipped.
            foreach (DirectoryInfo dir in stepDir.GetDirectories())
            {
                string installPath = GetInstallPath(dir.Name);
                if (string.IsNullOrWhiteSpace(installPath))
                {
                    continue;
                }
                SetMessage("正在更新程序：" + dir.Name);
                DirectoryInfo installDir = new DirectoryInfo(installPath);
                DirectoryHelper.CopyFolder(dir, installDir);
                // Uninst.exe from the step goes into the parent of each updated install folder,
                // except the monitor's.
                if (!string.Equals(dir.Name, SERVICEMONITOR_FOLDER, StringComparison.OrdinalIgnoreCase) && File.Exists(uninstallExePath))
                {
                    File.Copy(uninstallExePath, Path.Combine(installDir.Parent.FullName, "Uninst.exe"), true);
                }
                if (ClientFolders.Any(o => string.Equals(o, dir.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    WriteVersion(installDir, versionFlag, step.Destination);
                }
            }
        }

        /// <summary>
        /// 写入客户端的版本文件 update\update.xml
        /// </summary>
        private static void WriteVersion(DirectoryInfo client, string versionFlag, string rmsVersion)
        {
            // The description section is always written empty; an existing update.xml is
            // overwritten.
            string updateStr = string.Format(@"<Update>
  <Version>{0}</Version>
  <RMSVersion>{1}</RMSVersion>
  <Descption>
    <![CDATA[
    {2}
    ]]>
  </Descption>
</Update>", versionFlag, rmsVersion, "");
            DirectoryInfo updateDir = new DirectoryInfo(Path.Combine(client.FullName, "update"));
            if (!updateDir.Exists)
            {
                updateDir.Create();
            }
            File.WriteAllText(Path.Combine(updateDir.FullName, "update.xml"), updateStr, Encoding.UTF8);
        }

        /// <summary>
        /// 为最后一步中的客户端文件夹生成升级包（文件夹.zip），并在服务目录写入 update.xml 供客户端检查升级
        /// </summary>
        private static void CreateServiceUpgradeIndex(DirectoryInfo unZipDir, UpgradeInfo upgradeInfo, string versionFlag)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
            sb.Append("<Upgrade>");
            sb.AppendFormat("<Version>{0}</Version>", versionFlag);
            // Folder records the unzip folder, which is also where the client zips below are
            // written.
            sb.AppendFormat("<Folder>{0}</Folder>", unZipDir.FullName);
            sb.AppendFormat("<RMSVersion>{0}</RMSVersion>", upgradeInfo.Destination);
            sb.AppendFormat("<Descption>{0}</Descption>", "");

            DirectoryInfo stepDir = new DirectoryInfo(Path.Combine(unZipDir.FullName, upgradeInfo.UpdateFileDir));
            if (stepDir.Exists)
            {
                foreach (DirectoryInfo dir in stepDir.GetDirectories())
                {
                    // ClientFolders and ClientUpdateFlags are paired by index, so both arrays must
                    // stay in the same order: a DCB folder yields DCB.zip and a DcbIsUpdate
                    // element.
                    int index = Array.FindIndex(ClientFolders, o => string.Equals(o, dir.Name, StringComparison.OrdinalIgnoreCase));
                    if (index >= 0)
                    {
                        ZipHelper.ZipFileDirectory(dir.FullName, Path.Combine(unZipDir.FullName, ClientFolders[index] + ".zip"));
                        // A flag is written only for client folders present in the last step; the
                        // flags for all other clients are simply left out.
                        sb.AppendFormat("<{0}>1</{0}>", ClientUpdateFlags[index]);
                    }
                }
            }

            sb.Append("</Upgrade>");
            string updateXmlFile = Path.Combine(UpdateUtil.GetServicePath(), "update.xml");
            File.WriteAllText(updateXmlFile, sb.ToString(), Encoding.UTF8);
            LogUtil.Info("升级包文件：" + updateXmlFile);
        }

        /// <summary>
        /// 备份已安装的程序
        /// </summary>
        private static void BackApps(DirectoryInfo bakDir)
        {
            // Each installed program (the four clients, the service and the monitor) is copied to
            // app\<folder> under the backup folder. Programs with no install path or no existing
            // folder are skipped, and RestoreApps then finds no backup for them.
            foreach (string folder in ClientFolders.Concat(new[] { SERVICE_FOLDER, SERVICEMONITOR_FOLDER }))
            {
                string installPath = GetInstallPath(folder);
                if (!string.IsNullOrWhiteSpace(installPath) && Directory.Exists(installPath))
                {
                    DirectoryHelper.CopyFolder(new DirectoryInfo(installPath), new DirectoryInfo(Path.Combine(bakDir.FullName, "app", folder)));
                }
            }
        }

        /// <summary>
        /// 还原备份的程序
        /// </summary>
        private static void RestoreApps(DirectoryInfo bakDir)
        {
            foreach (string folder in ClientFolders.Concat(new[] { SERVICE_FOLDER, SERVICEMONITOR_FOLDER }))
            {
                DirectoryInfo bak = new DirectoryInfo(Path.Combine(bakDir.FullName, "app", folder));
                if (bak.Exists)
                {
                    // The install path is looked up again here, and it is the same lookup the
                    // backup used, so each folder goes back where it came from.
                    DirectoryHelper.CopyFolder(bak, new DirectoryInfo(GetInstallPath(folder)));
                }
            }
        }

        /// <summary>
        /// 重启安装目录中的 MySql，启动服务控制器（由它启动各服务）
        /// </summary>
        private void StartService()
        {
            // Without an installed service there is no root folder, so neither MySQL nor the
            // monitor is touched.
            string servicePath = UpdateUtil.GetServicePath();
            if (string.IsNullOrWhiteSpace(servicePath))
            {
                return;
            }
            try
            {
                // MySQL is expected under the root that holds the service folder, for example
                // C:\RMS\MySql\bin, and it is restarted only when that folder exists.
                string rootPath = new DirectoryInfo(servicePath).Parent.FullName;
                string mysqlBin = Path.Combine(rootPath, "MySql", "bin");
                if (Directory.Exists(mysqlBin))
                {
                    SetMessage("正在重启数据库");
                    // MySQL is shut down through mysqladmin, and then the RMSMySQL Windows service
                    // is started again.
                    StopMysql(Path.Combine(mysqlBin, "mysqladmin"));
                    StartMysql();
                }
                string monPath = GetInstallPath(SERVICEMONITOR_FOLDER);
                if (!string.IsNullOrWhiteSpace(monPath))
                {
                    SetMessage("正在启动服务");
                    // The using block only disposes the returned Process object; the monitor is
                    // not waited on and keeps running.
                    using (Process.Start(Path.Combine(monPath, "ServiceMonitor.exe")))
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("启动服务失败", ex);
                SetMessage("启动服务失败，请手动启动：" + ex.Message);
            }
        }

        private static void StopMysql(string path)
        {
            using (Process process = new Process())
            {
                process.StartInfo.FileName = path;
                process.StartInfo.Arguments = "-hlocalhost -uroot shutdown";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                // Waits at most 50 seconds for mysqladmin and then logs whatever it wrote to
                // standard error.
                process.WaitForExit(50000);
                LogUtil.Debug("result " + process.StandardError.ReadToEnd());
            }
        }

        private static void StartMysql()
        {
            try
            {
                using (ServiceController control = new ServiceController("RMSMySQL"))
                {
                    // The service is started only when it is neither running nor already starting.
                    // Errors here are logged but not shown in the message box.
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

        private void ShowCurrentVersion()
        {
            string version;
            try
            {
                version = RMSDbUtil.GetCurrentVersion();
            }
            catch (Exception ex)
            {
                LogUtil.Error("读取当前版本失败", ex);
                // A failed read shows a failure text in the label instead of a version, and no
                // exception escapes.
                version = "读取失败";
            }
            UpdateUI(() => this.lblVersion.Text = "当前版本：" + version);
        }

        private void SetMessage(string msg)
        {
            // Every progress message is written both to the log and to the message box.
            LogUtil.Info(msg);
            UpdateUI(() => this.txtMessage.AppendText(msg + Environment.NewLine));
        }

        private void SetProgress(int value)
        {
            UpdateUI(() => this.progressBar.Value = value);
        }

        private void UpdateUI(Action action)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the change and returns at once, so the background task never
                // waits on the UI thread.
                this.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
