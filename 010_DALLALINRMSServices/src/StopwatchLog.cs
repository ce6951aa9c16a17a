/*
 * Pairs a Stopwatch with an operation name, so each Stop writes a debug line such as
 * "name耗时：120ms". Start always restarts from zero, so each logged value covers only the span since
 * the latest Start. ElapsedMilliseconds can be read while the timer is running or after Stop.
 */
using System.Diagnostics;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 计时日志：Start 开始(或继续)计时，Stop 停止并把本段耗时写入调试日志
    /// </summary>
    public class StopwatchLog
    {
        private readonly string _name;
        private readonly Stopwatch _stopwatch = new Stopwatch();

        /// <param name="name">计时的操作名称，写在日志中</param>
        public StopwatchLog(string name)
        {
            _name = name;
        }

        /// <summary>
        /// 本段已耗时(毫秒)
        /// </summary>
        public long ElapsedMilliseconds
        {
            get { return _stopwatch.ElapsedMilliseconds; }
        }

        /// <summary>
        /// 从 0 开始计时
        /// </summary>
        public void Start()
        {
            // Restart clears any earlier reading and starts the timer again.
            _stopwatch.Restart();
        }

        /// <summary>
        /// 停止计时，记录耗时
        /// </summary>
        public void Stop()
        {
            _stopwatch.Stop();
            // The value is logged after the timer stops, so it is fixed. Calling Stop a second
            // time logs the same figure again.
            LogUtil.Debug(_name + "耗时：" + _stopwatch.ElapsedMilliseconds + "ms");
        }
    }
}
