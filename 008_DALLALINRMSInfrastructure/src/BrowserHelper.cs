/*
 * Opens a URL in a browser through chains of fallbacks built on shell32 ShellExecute, where a
 * return value of 32 or less means failure. OpenBrowserUrl and OpenFireFox try one browser first,
 * detected by a key under HKEY_LOCAL_MACHINE, then fall back to OpenIe or OpenDefaultBrowserUrl.
 * OpenDefaultBrowserUrl tries the executable registered for http, then Internet Explorer, then the
 * bare URL, and turns to OpenIe on an exception. OpenIe tries iexplore.exe by name, then two fixed
 * install paths, then asks the user, and may call OpenDefaultBrowserUrl in turn.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;

namespace DALLALIN.RMS.Infrastructure
{
   public class BrowserHelper
    {      
        #region Win32声明


        /// <summary>
        /// 窗口显示状况的值
        /// </summary>
        public enum ShowWindowCommands
        {
            /// <summary>
            /// Values match the Win32 SW_* constants passed as nShowCmd; aliases share a number,
            /// e.g. SW_NORMAL and SW_SHOWNORMAL are both 1.
            /// </summary>
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_MAX = 10,
        }
        /// <summary>
        /// 用system中的关联应用程序执行（一般为浏览器）
        /// </summary>
        /// <param name="hwnd">父容器对象的句柄</param>
        /// <param name="lpOperation">动作（如："open","print"）</param>
        /// <param name="lpFile">执行文件名（可执行文件）</param>
        /// <param name="lpParameters">参数，如果没可为空</param>
        /// <param name="lpDirectory">默认目录，如果为空，则调用程序默认目录</param>
        /// <param name="nShowCmd">按此参数值显示程序</param>
        /// <returns></returns>
        [DllImport("shell32.dll")]
        public static extern IntPtr ShellExecute(int hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
        #endregion

        /// <summary>
        /// 根据操作系统调用的默认浏览器打开指定URL
        /// </summary>
        /// <param name="url">要链接的Url</param>
       public static  void OpenBrowserUrl(string url)
        {
            try
            {
                //如果安装了Chrome浏览器则直接调用
                string path = "SOFTWARE\\Wow6432Node\\Google\\Chrome";
                //不同系统查询注册表的路径不一样，所以要分开判断
                if (IntPtr.Size == 4)//32位
                {
                    // IntPtr.Size is 4 in a 32-bit process, which reads the key without the
                    // Wow6432Node segment; this tests process bitness, not the operating system.
                    path = "SOFTWARE\\Google\\Chrome";
                }
                if (Registry.LocalMachine.OpenSubKey(path) != null)
                {
                    // Only the key's existence is tested; if ShellExecute then cannot start
                    // chrome.exe, OpenIe is tried.
                    IntPtr result = ShellExecute(0, "open", "chrome.exe", url, null, (int)ShowWindowCommands.SW_NORMAL);
                    if (result.ToInt32()<= 32)
                    {
                        OpenIe(url);
                    }
                }
                else//调用系统默认浏览器
                {
                    // Without the key chrome.exe is still started, here through Process.Start. A
                    // missing executable makes it throw, and the catch routes that to
                    // OpenDefaultBrowserUrl; a null return, meaning no new process was started,
                    // goes there too.
                    System.Diagnostics.Process IExplore = System.Diagnostics.Process.Start("chrome.exe", url);
                    if (IExplore == null)
                    {
                        OpenDefaultBrowserUrl(url);
                    }
                }
            }
            catch
            {
                // OpenIe handles its own exceptions, so what lands here comes from the registry
                // read or Process.Start.
                OpenDefaultBrowserUrl(url);
            }
        }
        /// <summary>
        /// 调用IE浏览器
        /// </summary>
        /// <param name="url"></param>
        public static void OpenIe(string url)
        {
            try
            {
                // A failure code is turned into an exception so that it and real exceptions share
                // the catch below.
                IntPtr result = ShellExecute(0, "open", "iexplore.exe", url, null, (int)ShowWindowCommands.SW_NORMAL);
                if (result.ToInt32() <= 32)
                {
                    throw new Exception("打开错误");
                }
            }
            catch (Exception)
            {
                //IE浏览器未安装，查看IE浏览器安装路径
                //检查默认的两个路径
                try
                {
                    // The two usual install folders are checked in order; the results of launching
                    // from them are not checked.
                    if (System.IO.File.Exists(@"C:\Program Files\Internet Explorer\iexplore.exe"))
                    {
                        ShellExecute(0, "open", @"C:\Program Files\Internet Explorer\iexplore.exe", url,
                            null, (int)ShowWindowCommands.SW_NORMAL);
                    }
                    else if (System.IO.File.Exists(@"C:\Program Files (x86)\Internet Explorer\iexplore.exe"))
                    {
                        ShellExecute(0, "open", @"C:\Program Files (x86)\Internet Explorer\iexplore.exe", url,
                            null, (int)ShowWindowCommands.SW_NORMAL);
                    }
                    else if (System.Windows.Forms.MessageBox.Show("系统未安装IE浏览器，是否下载安装？", "", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    {
                        // OpenDefaultBrowserUrl calls OpenIe from its own catch, so the two
                        // methods can call each other.
                        OpenDefaultBrowserUrl("http://windows.microsoft.com/zh-cn/internet-explorer/download-ie");
                    }
                }
                catch (Exception ex1)
                {
                    // Errors in this fallback are shown to the user, not rethrown.
                    System.Windows.Forms.MessageBox.Show(ex1.Message);
                }
            }
        }
        /// <summary>
        /// 调用系统默认浏览器
        /// </summary>
        /// <param name="url">要链接的Url</param>
        public static void OpenDefaultBrowserUrl(string url)
        {
            try
            {
                //检索系统默认浏览器
                RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command\");
                if (regKey != null)
                {
                    //指定默认浏览器路径
                    string defaultBrowserPath = regKey.GetValue("").ToString();
                    //检索正式路径
                    int tempIndex = defaultBrowserPath.IndexOf(".exe", StringComparison.Ordinal);
                    // Lowercase is searched first and uppercase only when it is absent; mixed case
                    // such as ".Exe" matches neither.
                    if (tempIndex == -1)
                        tempIndex = defaultBrowserPath.IndexOf(".EXE", StringComparison.Ordinal);
                    // The first character is skipped as an opening quote and the length ends on
                    // the extension's last letter: for the value "C:\b.exe" %1 (quotes included)
                    // ".exe" is at index 5, so Substring(1, 8) gives C:\b.exe. The && below tries
                    // iexplore.exe only when that launch fails, and hands the bare URL to the
                    // shell only when both fail.
                    string defaultPath = defaultBrowserPath.Substring(1, tempIndex + 3);

                    //调用浏览器
                    if (ShellExecute(0, "open", defaultPath, url, null, (int)ShowWindowCommands.SW_NORMAL).ToInt32() <= 32
                        && ShellExecute(0, "open", "iexplore.exe", url, null, (int)ShowWindowCommands.SW_NORMAL).ToInt32() <= 32)
                    {
                        //默认浏览器与IE均启动失败则直接打开Url
                        ShellExecute(0, "open", url, null, null, (int)ShowWindowCommands.SW_NORMAL);
                    }
                }
                else
                {
                    // With no http command key, Internet Explorer is tried first; if it fails, the
                    // URL itself is passed as the file, leaving the shell to pick a handler.
                    if (ShellExecute(0, "open", "iexplore.exe", url, null, (int)ShowWindowCommands.SW_NORMAL).ToInt32() <= 32)
                    {
                        ShellExecute(0, "open", url, null, null, (int)ShowWindowCommands.SW_NORMAL);
                    }
                }
            }
            catch
            {
                // A missing default value makes ToString throw above, as can Substring; either
                // case falls back to OpenIe.
                OpenIe(url);
            }
        }


        /// <summary>
        /// 调用FireFox浏览器
        /// </summary>
        /// <param name="url">要链接的Url</param>
        public static void OpenFireFox(string url)
        {
            try
            {
                //如果安装了FireFox浏览器则直接调用
                string path = "SOFTWARE\\Wow6432Node\\Mozilla\\Mozilla Firefox";
                //不同系统查询注册表的路径不一样，所以要分开判断
                if (IntPtr.Size == 4) //32位
                {
                    path = "SOFTWARE\\Mozilla\\Mozilla Firefox";
                }
                // Detection mirrors OpenBrowserUrl with the Mozilla Firefox key and the same
                // 32-bit check; a failed launch falls back to OpenIe.
                if (Registry.LocalMachine.OpenSubKey(path) != null)
                {
                    IntPtr result = ShellExecute(0, "open", "firefox.exe", url, null, (int)ShowWindowCommands.SW_NORMAL);
                    if (result.ToInt32() <= 32)
                    {
                        OpenIe(url);
                    }
                }
                else //调用系统默认浏览器
                {
                    // Without the key firefox.exe is still tried, here through ShellExecute, so
                    // failure shows as a return code rather than an exception and leads to the
                    // default browser.
                    if (ShellExecute(0, "open", "firefox.exe", url, null, (int)ShowWindowCommands.SW_NORMAL).ToInt32() <= 32)
                    {
                        OpenDefaultBrowserUrl(url);
                    }
                }
            }
            catch
            {
                OpenDefaultBrowserUrl(url);
            }
        }
    }
}
