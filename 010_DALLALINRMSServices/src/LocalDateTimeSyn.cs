/*
 * Keeps the RMS clock checked by calling SystemService.CheckAndSetInitDateTime once a minute on a
 * background task for the life of the process.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// ROM端启动后触发执行校验时间
    /// </summary>
    public static class LocalDateTimeSyn
    {
        static bool hasStart = false;
        /// <summary>
        /// 启动
        /// </summary>
        public static void StartSync()
        {
            Task.Factory.StartNew(() => {
                // Tasks from later StartSync calls see hasStart set and return at once.
                if (hasStart)
                {
                    return;
                }
                hasStart = true;
                while (true)
                {
                    try
                    {
                        // Errors are logged and the loop continues after the 60000 ms wait.
                        SystemService.Instance.CheckAndSetInitDateTime();
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("初始化RMSDateTime时出错", ex);
                    }
                    Thread.Sleep(60000);
                }
            });
        }
    }
}
