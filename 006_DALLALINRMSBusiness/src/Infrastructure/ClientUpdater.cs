/*
 * Checks for and starts client upgrades. CheckClientHasUpdateVersion clears leftover temp files
 * from the startup folder, reads the local update.xml version and compares it with the configured
 * upgrade flag. Only when the two differ does it ask the web API for the service's upgrade XML,
 * which it parses into a combined UpgrateViewModel. StartByLocalhost hands such a model to a
 * ClientLocalUpdateHandler on a background task. UpdateFolder and BakFolder create their
 * directories under the startup path on first access. CheckIsUpgrade lets a running POS terminate
 * itself while an upgrade is under way.
 */
using DALLALIN.RMS.DTO;
using System;
using System.IO;
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure;
using System.Windows.Forms;
using System.Xml;
using System.Net.Http;
using Flurl.Http;

namespace DALLALIN.RMS.Business.Infrastructure
{
    public static class ClientUpdater
    {
        /// <summary>
        /// Name prefix of the files that ClearLocalUpdateTempFile deletes from the startup folder,
        /// matched with the pattern "___bak*".
        /// </summary>
        internal const string ReplaceFileNameTag = "___bak";

        /// <summary>
        /// 开启线程进行本地自动升级
        /// </summary>
        /// <param name="tipForm"></param>
        /// <param name="upgrade"></param>
        public static void StartByLocalhost(Form tipForm, UpgrateViewModel upgrade, bool wait = false)
        {
            // No message callback is passed here; the overload below takes one.
            ClientLocalUpdateHandler handler = new ClientLocalUpdateHandler(tipForm, upgrade, null);
            var task = System.Threading.Tasks.Task.Factory.StartNew((data) =>
            {
                handler.Start();
            }, handler);

            if (wait)
            {
                // With wait set, the caller blocks until handler.Start returns.
                task.Wait();
            }
        }

        /// <summary>
        /// Runs the same handler with a setMessage callback and never waits; the caller continues
        /// at once.
        /// </summary>
        public static void StartByLocalhost(Form tipForm, UpgrateViewModel upgrade, Action<string> setMessage)
        {
            ClientLocalUpdateHandler handler = new ClientLocalUpdateHandler(tipForm, upgrade, setMessage);
            var task = System.Threading.Tasks.Task.Factory.StartNew((data) =>
            {
                handler.Start();
            }, handler);
        }

        /// <summary>
        /// 是否有升级
        /// </summary>
        /// <returns></returns>
        public static UpgrateViewModel CheckClientHasUpdateVersion(ClientType clientType)
        {
            try
            {
                //清除客户端的临时文件
                ClearLocalUpdateTempFile();

                #region 加载客户端的版本信息

                var currentLocalUpdateInfo = LoadClientUpdateInfo(clientType);
                //读取配置库的升级标志（由前面的升级客户端修改）
                string configUpgradeFlag = ShopConfig.Instance.UpgradeFlag;

                #endregion

                //检查客户端是否需要升级
                bool checkClientHasUpdate = false;

                // An upgrade is pending only when the flag is non-empty and differs from the
                // lower-cased local version. For example, a local version of "1.0.2" with a flag
                // of "1.0.3" takes the web API path below.
                if (!string.IsNullOrWhiteSpace(configUpgradeFlag) && currentLocalUpdateInfo.ClientVersion.ToLower() != configUpgradeFlag)
                {
                    checkClientHasUpdate = true;
                }

                // 加载升级的信息
                UpgrateViewModel model = new UpgrateViewModel(clientType);
                model.ClientInfo = new ClientUpdateInfo(clientType);
                model.ClientInfo.ClientVersion = currentLocalUpdateInfo.ClientVersion;
                model.ClientInfo.ClientRMSVersion = currentLocalUpdateInfo.ClientRMSVersion;

                //如果配置里面的值不为空而且与当前本地的版本一致，则说明升级完成
                if (!string.IsNullOrWhiteSpace(configUpgradeFlag) && currentLocalUpdateInfo.ClientVersion.ToLower() == configUpgradeFlag)
                {
                    checkClientHasUpdate = false;
                    model.ServiceInfo = new ServiceUpdateInfo();
                    model.ServiceInfo.Version = configUpgradeFlag;
                    
                    return model;
                }

                //如果不需要升级则不返回加载升级的信息
                if (!checkClientHasUpdate)
                {
                    // An empty flag ends here with a bare model that has no ClientInfo or
                    // ServiceInfo.
                    return new UpgrateViewModel(clientType);
                }

                #region 读取服务信息

                string controller = "Upgrate";
                string action = "GetCurrentNeedUpdateVersion";

                string hostUrl = SystemBiz.Instance.GetWebAPIUrl();
                string url = hostUrl + "/" + controller + "/" + action;

                string content = string.Empty;
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        client.Timeout = TimeSpan.FromSeconds(10);
                        // Blocks on the async calls with a 10-second timeout. Leading and trailing
                        // double quotes are trimmed because the XML arrives as a quoted string, so
                        // "\"<x/>\"" becomes "<x/>".
                        content = client.GetAsync(url).Result.Content.ReadAsStringAsync().Result.Trim('"');
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error($"检查到web api未启动,url:{url}，检测自动升级失败！", ex);
                    // The outer catch below also catches this exception, so the caller gets null
                    // rather than the message.
                    throw new MessageException("检测到可能存在升级，请启动API"); //重新确保启动WEBAPI
                }

                //如果获取到的xml字符串不是为空
                if (!string.IsNullOrWhiteSpace(content))
                {
                    // An empty reply skips parsing and leaves ServiceInfo as the constructor left
                    // it.
                    LoadServiceUpdateXml(content, ref model);
                }

                #endregion

                #region 读取客户端的版本信息

                // Re-reads update.xml into ClientInfo after the request has been made.
                LoadClientCurrentXml(ref model);

                model.HostUrl = hostUrl;

                #endregion

                //如果没有升级的内容，则把key为"upgrade_flag"的value复制为空
                if (string.IsNullOrWhiteSpace(model.ServiceInfo.Version) || (!model.ServiceInfo.DcbIsUpdate && !model.ServiceInfo.KitPrtIsUpdate && !model.ServiceInfo.PosIsUpdate && !model.ServiceInfo.PrintServiceIsUpdate))
                {
                    SystemBiz.Instance.SaveSystemConfig(new SystemConfigInfo() { Key = "upgrade_flag", Value = "" });
                }
                return model;
            }
            catch (Exception ex)
            {
                LogUtil.Error($"检查自动升级错误错误", ex);
                // Null means the check itself failed, for example when update.xml is malformed or
                // the API is unreachable. It differs from the empty model that means no upgrade.
                return null;
            }
        }

        /// <summary>
        /// 加载服务升级的XML信息
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="model"></param>
        private static void LoadServiceUpdateXml(string xml, ref UpgrateViewModel model)
        {
            // Copies each field into the model's existing ServiceInfo rather than replacing the
            // object.
            ServiceUpdateInfo info = LoadServiceUpdateXml(xml);
            model.ServiceInfo.DcbIsUpdate = info.DcbIsUpdate;
            model.ServiceInfo.Descption = info.Descption;
            model.ServiceInfo.Folder = info.Folder;
            model.ServiceInfo.KitPrtIsUpdate = info.KitPrtIsUpdate;
            model.ServiceInfo.PosIsUpdate = info.PosIsUpdate;
            model.ServiceInfo.PrintServiceIsUpdate = info.PrintServiceIsUpdate;
            model.ServiceInfo.RMSVersion = info.RMSVersion;
            model.ServiceInfo.Version = info.Version;
        }

        /// <summary>
        /// 加载客户端的XML信息
        /// </summary>
        /// <param name="model"></param>
        private static void LoadClientCurrentXml( ref UpgrateViewModel model)
        {
            var info = LoadClientUpdateInfo(model.ClientInfo.ClientType);
            model.ClientInfo.ClientVersion = info.ClientVersion;
            model.ClientInfo.ClientRMSVersion = info.ClientRMSVersion;
        }

        /// <summary>
        /// Reads &lt;startup&gt;/update/update.xml. A missing file yields a ClientUpdateInfo with
        /// default versions. A malformed file throws from doc.Load, because that call is outside
        /// the try blocks.
        /// </summary>
        private static ClientUpdateInfo LoadClientUpdateInfo(ClientType clientType)
        {
            ClientUpdateInfo info = new ClientUpdateInfo(clientType);

            string xmlPath = Path.Combine(UpdateFolder.FullName, "update.xml");

            if (File.Exists(xmlPath))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(xmlPath);
                try
                {
                    // SelectSingleNode returns null when the node is absent. The resulting
                    // NullReferenceException is swallowed so that field keeps its default, and
                    // each field has its own try so one missing node does not affect the others.
                    info.ClientVersion = doc.SelectSingleNode("//Version").InnerText;
                }
                catch
                {
                }

                try
                {
                    info.ClientRMSVersion = doc.SelectSingleNode("//RMSVersion").InnerText;
                }
                catch
                {
                }
                doc = null;
            }
            return info;
        }

        /// <summary>
        /// Parses the service's upgrade XML. Invalid XML is logged and returns an info object with
        /// every field at its default, and each missing or unreadable node leaves only its own
        /// field unset.
        /// </summary>
        public static ServiceUpdateInfo LoadServiceUpdateXml(string xml)
        {
            ServiceUpdateInfo info = new ServiceUpdateInfo();
            try
            {

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                try
                {
                    info.Version = doc.SelectSingleNode("//Version").InnerText;
                }
                catch
                {
                }
                try
                {
                    info.Folder = doc.SelectSingleNode("//Folder").InnerText;
                }
                catch
                {
                }
                try
                {
                    info.RMSVersion = doc.SelectSingleNode("//RMSVersion").InnerText;
                }
                catch
                {
                }
                try
                {
                    // The description is read from the node's first child as CDATA. If that child
                    // is plain text or missing, the cast or null access fails and Descption stays
                    // unset.
                    info.Descption = ((XmlCDataSection)doc.SelectSingleNode("//Descption").FirstChild).Data;
                }
                catch
                {
                }
                try
                {
                    // A flag is true only when its trimmed text is exactly "1". For example, " 1 "
                    // gives true, while "true" or "0" gives false.
                    info.PosIsUpdate = doc.SelectSingleNode("//PosIsUpdate").InnerText.Trim() == "1";
                }
                catch
                {
                }
                try
                {
                    info.KitPrtIsUpdate = doc.SelectSingleNode("//KitPrtIsUpdate").InnerText.Trim() == "1";
                }
                catch
                {
                }
                try
                {
                    info.PrintServiceIsUpdate = doc.SelectSingleNode("//PrintServiceIsUpdate").InnerText.Trim() == "1";
                }
                catch
                {
                }
                try
                {
                    info.DcbIsUpdate = doc.SelectSingleNode("//DcbIsUpdate").InnerText.Trim() == "1";
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("解析升级的XML失败！", ex);
            }
            return info;
        }

        /// <summary>
        /// 清除本地升级的临时文件
        /// </summary>
        public static void ClearLocalUpdateTempFile()
        {
            try
            {
                var directoryInfo = new DirectoryInfo(Application.StartupPath);
                if (directoryInfo.Exists)
                {
                    // Matches only the top level of the startup folder. A file that cannot be
                    // deleted, such as one still locked, is skipped so the rest are still
                    // attempted.
                    foreach (var file in directoryInfo.GetFiles($"{ReplaceFileNameTag}*"))
                    {
                        try
                        {
                            file.Delete();
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 程序目录下的Update文件夹
        /// </summary>
        internal static DirectoryInfo UpdateFolder
        {
            get
            {
                // Each read of this property checks the disk and creates <startup>/update when it
                // is missing.
                string path = Path.Combine(Application.StartupPath, "update");
                DirectoryInfo di = new DirectoryInfo(path);
                if (!di.Exists)
                {
                    di.Create();
                }
                return di;
            }
        }

        /// <summary>
        /// 在Update文件夹中的bak文件夹下备份基密文件夹
        /// </summary>
        internal static DirectoryInfo BakFolder
        {
            get
            {
                // Nested under UpdateFolder, so reading this property also ensures the parent
                // folder exists.
                string path = Path.Combine(UpdateFolder.FullName,"bak");
                DirectoryInfo di = new DirectoryInfo(path);
                if (!di.Exists)
                {
                    di.Create();
                }
                return di;
            }
        }

        #region POS机调用检查是否需要强行退出时调用

        public static void CheckIsUpgrade(Form owner)
        {
            // Only a return value of 2 triggers the exit; any other value lets the caller
            // continue.
            if (UpgradeBiz.Instance.IsUpgrading() == 2)
            {
                if (owner != null)
                {
                    // This modal warning blocks until the user dismisses it. Without an owner
                    // form, the warning is only logged.
                    MessageBox.Show(owner, "正在升级中，系统将退出！", "提醒",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    LogUtil.Warn("正在升级中，系统将退出！");
                }
                // Kill terminates the current process immediately.
                System.Diagnostics.Process.GetCurrentProcess().Kill();
                Application.Exit();
            }
        }

        #endregion
    }
}
