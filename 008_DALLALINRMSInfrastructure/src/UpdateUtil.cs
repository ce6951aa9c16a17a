/*
 * Supports an update run by finding where the related programs are installed and then shutting
 * them down or running scripts. Each Get…Path method reads one program's registry key under
 * HKLM\Software through GetInstallPath. GetAppPaths combines those results for KillApps, which
 * ends running processes named after the executables found there. StopServices matches Windows
 * services to the folders of the service key and the two print keys by the program path stored for
 * each service. ExecuteBatFile runs a script and logs its output. Lookup failures are logged and
 * become empty paths, so callers see an uninstalled program rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using Microsoft.Win32;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 升级用：各程序的安装目录（注册表 HKLM\Software\[Wow6432Node\]Cyterel\程序名 的 IsInstall、InstallPath），停止程序和服务，执行批处理
    /// </summary>
    public static class UpdateUtil
    {
        private const string SERVICE_KEY = "RMS_Service";
        private const string POS_KEY = "POS";
        private const string DCB_KEY = "DCB";
        private const string KITPRT_KEY = "KitPrt";
        private const string ROMPRINTSERVICE_KEY = "ROMPrintService";
        private const string SERVICEMONITOR_FOLDER = "ServiceMonitor";

        /// <summary>
        /// 服务的安装目录，未安装时返回空
        /// </summary>
        public static string GetServicePath()
        {
            return GetInstallPath(SERVICE_KEY);
        }

        /// <summary>
        /// POS的安装目录，未安装时返回空
        /// </summary>
        public static string GetPOSPath()
        {
            return GetInstallPath(POS_KEY);
        }

        /// <summary>
        /// 点菜宝的安装目录，未安装时返回空
        /// </summary>
        public static string GetDCBPath()
        {
            return GetInstallPath(DCB_KEY);
        }

        /// <summary>
        /// 厨打的安装目录，未安装时返回空
        /// </summary>
        public static string GetKitPrintPath()
        {
            return GetInstallPath(KITPRT_KEY);
        }

        /// <summary>
        /// 票据打印服务的安装目录，未安装时返回空
        /// </summary>
        public static string GetPrintRomPath()
        {
            return GetInstallPath(ROMPRINTSERVICE_KEY);
        }

        private static string GetInstallPath(string appKey)
        {
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey("Software");
                if (key == null)
                {
                    return string.Empty;
                }
                // On a 64-bit system the Wow6432Node branch is used only when it holds the vendor
                // subkey; otherwise the lookup stays under Software itself.
                if (Environment.Is64BitOperatingSystem && key.GetSubKeyNames().Contains("Wow6432Node"))
                {
                    RegistryKey wow = key.OpenSubKey("Wow6432Node");
                    if (wow != null && wow.GetSubKeyNames().Contains("Cyterel"))
                    {
                        key = wow;
                    }
                }
                RegistryKey cyterel = key.OpenSubKey("Cyterel");
                RegistryKey appKeyNode = cyterel == null ? null : cyterel.OpenSubKey(appKey);
                if (appKeyNode == null)
                {
                    return string.Empty;
                }
                int isInstall;
                // A missing or non-numeric IsInstall leaves isInstall at 0, so a path is returned
                // only when IsInstall reads exactly 1 and InstallPath exists.
                int.TryParse(Convert.ToString(appKeyNode.GetValue("IsInstall")), out isInstall);
                object path = appKeyNode.GetValue("InstallPath");
                if (isInstall == 1 && path != null)
                {
                    return path.ToString();
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("读取" + appKey + "安装目录出错", ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// 已安装程序的目录：POS、点菜宝、厨打、票据打印、服务控制器
        /// </summary>
        private static List<string> GetAppPaths()
        {
            List<string> paths = new List<string> { GetPOSPath(), GetDCBPath(), GetKitPrintPath(), GetPrintRomPath() };
            string servicePath = GetServicePath();
            if (!string.IsNullOrWhiteSpace(servicePath))
            {
                // The monitor folder is expected beside the service folder: a service path of
                // C:\X\Service yields C:\X\ServiceMonitor.
                DirectoryInfo parent = new DirectoryInfo(servicePath).Parent;
                if (parent != null)
                {
                    paths.Add(Path.Combine(parent.FullName, SERVICEMONITOR_FOLDER));
                }
            }
            // Empty results from uninstalled programs are dropped here, along with folders that do
            // not exist on disk.
            return paths.Where(p => !string.IsNullOrWhiteSpace(p) && Directory.Exists(p)).ToList();
        }

        /// <summary>
        /// 结束已安装程序目录中的程序（不含当前进程）
        /// </summary>
        public static void KillApps()
        {
            int currentId = Process.GetCurrentProcess().Id;
            foreach (string path in GetAppPaths())
            {
                // Only executables directly inside each folder are used. Processes are matched by
                // name, not by where their file lies.
                foreach (string exe in Directory.GetFiles(path, "*.exe"))
                {
                    foreach (Process process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exe)))
                    {
                        try
                        {
                            // The current process is skipped, so the caller is not ended even when
                            // its executable sits in one of these folders.
                            if (process.Id != currentId)
                            {
                                process.Kill();
                                // Waits up to 10 seconds. A failure for one process is logged, and
                                // the loops go on with the rest.
                                process.WaitForExit(10000);
                                LogUtil.Info("已结束程序：" + process.ProcessName);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error("结束程序" + exe + "失败", ex);
                        }
                        finally
                        {
                            process.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 停止程序文件位于服务、厨打、票据打印目录中的 Windows 服务
        /// </summary>
        public static void StopServices()
        {
            // Each folder is made absolute and given exactly one trailing separator, so C:\X\Kit
            // matches C:\X\Kit\a.exe but not C:\X\KitOld\a.exe.
            List<string> paths = new List<string> { GetServicePath(), GetKitPrintPath(), GetPrintRomPath() }
                .Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => Path.GetFullPath(p).TrimEnd('\\', '/') + Path.DirectorySeparatorChar).ToList();
            if (paths.Count == 0)
            {
                return;
            }
            ServiceController[] services;
            try
            {
                services = ServiceController.GetServices();
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取服务列表失败", ex);
                return;
            }
            foreach (ServiceController service in services)
            {
                try
                {
                    string imagePath = GetServiceImagePath(service.ServiceName);
                    // Services whose program lies outside these folders are skipped; the finally
                    // block still disposes them.
                    if (string.IsNullOrWhiteSpace(imagePath) || !paths.Any(p => imagePath.StartsWith(p, StringComparison.OrdinalIgnoreCase)))
                    {
                        continue;
                    }
                    if (service.Status != ServiceControllerStatus.Stopped && service.Status != ServiceControllerStatus.StopPending)
                    {
                        service.Stop();
                    }
                    // Also waits for services that were already stopping. If 60 seconds pass, the
                    // timeout exception is logged by the catch below.
                    service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));
                    LogUtil.Info("已停止服务：" + service.ServiceName);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("停止服务" + service.ServiceName + "失败", ex);
                }
                finally
                {
                    service.Dispose();
                }
            }
        }

        /// <summary>
        /// 服务的程序文件（注册表 SYSTEM\CurrentControlSet\Services\服务名 的 ImagePath，去掉引号和参数）
        /// </summary>
        private static string GetServiceImagePath(string serviceName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + serviceName))
            {
                string imagePath = key == null ? null : Convert.ToString(key.GetValue("ImagePath"));
                if (string.IsNullOrWhiteSpace(imagePath))
                {
                    return string.Empty;
                }
                imagePath = imagePath.Trim();
                // A quoted path ends at the next quote, so "C:\A B\svc.exe" -k x gives C:\A
                // B\svc.exe. A quote with no closing partner is simply trimmed.
                if (imagePath.StartsWith("\""))
                {
                    int end = imagePath.IndexOf('"', 1);
                    return end > 0 ? imagePath.Substring(1, end - 1) : imagePath.Trim('"');
                }
                // An unquoted path is cut right after the first ".exe", so C:\Svc\svc.exe -run
                // gives C:\Svc\svc.exe. Text without ".exe" is kept whole.
                int exeEnd = imagePath.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
                return exeEnd > 0 ? imagePath.Substring(0, exeEnd + 4) : imagePath;
            }
        }

        /// <summary>
        /// 执行批处理文件并等待结束（工作目录为文件所在目录）
        /// </summary>
        public static void ExecuteBatFile(string batFile)
        {
            using (Process process = new Process())
            {
                // Uses cmd.exe /c on Windows and /bin/sh elsewhere, and quotes the file so a path
                // with spaces stays one argument.
                bool isWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
                process.StartInfo.FileName = isWindows ? "cmd.exe" : "/bin/sh";
                process.StartInfo.Arguments = isWindows ? "/c \"" + batFile + "\"" : "\"" + batFile + "\"";
                process.StartInfo.WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(batFile));
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.Start();
                // Error output is read in the background while standard output is read here, so
                // neither pipe can fill up and block the script.
                var errorTask = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                string error = errorTask.Result;
                process.WaitForExit();
                // The exit code is only logged; a failing script does not raise an exception here.
                LogUtil.Info(string.Format("执行批处理{0}，返回{1}：{2}{3}", batFile, process.ExitCode, output, error));
            }
        }
    }
}
