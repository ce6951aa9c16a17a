/*
 * Process entry point. It prepares assembly loading, logging, outbound HTTP limits, JSON settings
 * and the print image loader, then runs the API either in a desktop window or as a Windows
 * service, depending on the command line.
 */
using System;
using System.Configuration.Install;
using System.Windows.Forms;
using System.ServiceProcess;
using MySql.Data.MySqlClient;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.API
{
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            AssemblyUtil.UnblockDllFiles();
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyUtil.CurrentDomain_AssemblyLoad);
            //初始化框架日志只记录系统日志
            LogUtil.SystemType = LogUtil.LogSystemType.API;
            // Allows up to 512 concurrent outbound HTTP connections per endpoint and closes pooled
            // connections that stay idle for more than 500 ms.
            System.Net.ServicePointManager.DefaultConnectionLimit = 512;
            System.Net.ServicePointManager.MaxServicePointIdleTime = 500;
            SerializerUtil.InitJsonConvertSetting();
            //初始化打印线程
            try
            {
                // A failure here is logged and startup continues without the image loader.
                DALLALIN.RMS.Print.PrintEngine.PrintPreview.SetImageLoad(FileService.Instance.DownLoadPrintImageToRMSAPI);
            }
            catch (Exception ex)
            {
                LogUtil.Error("打印线程启动失败：" + ex.ToString(), ex);
            }
            //启动HTTP服务
            var args = Environment.GetCommandLineArgs();
            // Index 0 is the executable path, so args[1] is the first real argument. Passing 1
            // runs the window host; anything else, or no argument, runs the service.
            if (args != null && args.Length > 1 && args[1].Equals("1", StringComparison.CurrentCultureIgnoreCase))
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new APIForm());
            }
            else
            {
                ServiceBase.Run(new HostService());
            }
        }

    }
}
