/*
 * Starts the updater's WinForms UI after setting the log system type. It runs frmMain when a
 * service path is found, otherwise UpdateClientForm.
 */
using System;
using System.Windows.Forms;
using DALLALIN.RMS.Infrastructure;
using POSUpdater;

internal static class Program
{
    /// <summary>
    /// 应用程序的主入口点。
    /// </summary>
    [STAThread]
    private static void Main()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        LogUtil.SystemType = LogUtil.LogSystemType.Updater;
        // This is the same service path that RMSDbUtil uses to find Settings.config.
        if (!String.IsNullOrWhiteSpace(UpdateUtil.GetServicePath()))
        {
            Application.Run(new frmMain());
        }
        else
        {
            Application.Run(new UpdateClientForm());
        }
    }
}
