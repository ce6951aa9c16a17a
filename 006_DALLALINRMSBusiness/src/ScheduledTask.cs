/*
 * Runs an async delegate on a System.Timers.Timer at a set interval, and lets callers ask for
 * extra runs without runs ever overlapping. Start builds the timer on first use, and Stop and
 * Dispose halt it; every state change happens under one lock. Each tick or manual request goes
 * through Timer_Elapsed, which pauses the timer while the delegate runs and restarts it
 * afterwards, so the interval counts from the end of a run. Manual requests that arrive during a
 * run are counted, and the count makes the delegate run again.
 */
namespace DALLALIN.RMS.Business;
using System.Timers;
using Common.Log;

/// <summary>
/// 定时任务类
/// </summary>
public class ScheduledTask : IDisposable
{
    /// <summary>
    /// 任务的时间间隔(单位毫秒)
    /// </summary>
    /// <remarks>最小20毫秒</remarks>
    public void SetInterval(int millisecond)
    {
        // Values below 20 throw before any state changes. A valid value also applies at once to a
        // timer that already exists.
        if (millisecond < 20)
        {
            throw new Exception("定时器最小间隔为20毫秒");
        }

        lock (_lockObj)
        {
            _interval = millisecond;
            if (_timer != null)
            {
                _timer.Interval = _interval;
            }
        }
    }

    /// <summary>
    /// 任务是否正在运行
    /// </summary>
    public bool IsRun => !_isStop;

    /// <summary>
    /// 任务委托
    /// </summary>
    public Func<Task>? TaskFunc { get; set; }

    /// <summary>
    /// 开启定时任务
    /// </summary>
    public void Start()
    {
        lock (_lockObj)
        {
            // The timer is created on the first Start only and is reused after Stop. Removing the
            // handler before adding it keeps exactly one handler attached.
            if (_timer == null)
            {
                _timer = new();
                _timer.Interval = _interval;
                _timer.Elapsed -= Timer_Elapsed;
                _timer.Elapsed += Timer_Elapsed;
            }

            if (!_timer.Enabled)
            {
                _timer.Start();
            }

            _isStop = false;
        }
    }

    /// <summary>
    /// 手动执行
    /// </summary>
    public Task ManualRun()
    {
        {
            // The counter is raised before the busy check. A request that arrives mid-run is
            // therefore seen by the running loop and repeated there, instead of being dropped.
            Interlocked.Increment(ref _manualExecuteCount);
            lock (_lockObj)
            {
                //如果正在运行直接退出
                if (_isRun)
                {
                    return Task.CompletedTask;
                }
            }

            // Timer_Elapsed returns at once while _isStop is set, so a manual run before Start or
            // after Stop does nothing.
            return Task.Run(() => Timer_Elapsed(null, null!));
        }
    }

    /// <summary>
    /// 停止定时任务
    /// </summary>
    public void Stop()
    {
        lock (_lockObj)
        {
            _isStop = true;
            _timer?.Stop();
        }
    }

    #region 私有变量

    /// <summary>
    /// 定时器
    /// </summary>
    private System.Timers.Timer? _timer;

    /// <summary>
    /// 放置定时器到期处理程序中的并发执行的锁对象
    /// </summary>
    private object _lockObj = new object();

    /// <summary>
    /// 定时器是否到期处理程序中的任务正在执行
    /// </summary>
    private bool _isRun;

    /// <summary>
    /// 手动执行次数，如果手动执行次数 比 自动执行 进入次数多 说明还有 未执行完成的任务
    /// </summary>
    private long _manualExecuteCount = 0;

    /// <summary>
    /// 主动停止启动定时任务，与 timer.Start() 状态保持一致
    /// </summary>
    private volatile bool _isStop = true;

    /// <summary>
    /// 时间间隔,毫秒
    /// </summary>
    private int _interval = 10000;

    #endregion

    #region 定时任务回调处理函数

    /// <summary>
    /// 执行定时任务
    /// </summary>
    private async void Timer_Elapsed(object? source, ElapsedEventArgs e)
    {
        lock (_lockObj)
        {
            // A tick that arrives while a run is in progress, or after Stop, is dropped.
            if (_isRun || _isStop)
            {
                return;
            }

            // The timer stays paused for the whole run and is restarted in finally, so the next
            // tick comes one interval after the run ends.
            _timer?.Stop();
            _isRun = true;
        }

        int i = 0;
        long currManualCount = Interlocked.Read(ref _manualExecuteCount);
        try
        {
            // The delegate repeats while manual requests keep arriving during a run, up to 10
            // runs. For example, the counter reads 3, ManualRun raises it to 4 during the await,
            // the check fails, and the delegate runs again with 4 as the new baseline.
            while (i < 10)
            {
                currManualCount = Interlocked.Read(ref _manualExecuteCount);
                if (TaskFunc != null)
                {
                    await TaskFunc();
                }

                i++;
                //当本次执行过程中 手动有执行过 需要循环执行 直到 _manualExecuteCount == currManualCount
                if (currManualCount == Interlocked.Read(ref _manualExecuteCount))
                {
                    break;
                }
            }
        }
        catch (Exception exception)
        {
            LogUtil.WritePrintLog($"定时任务Timer_Elapsed异常：{exception}");
        }
        finally
        {
            lock (_lockObj)
            {
                _isRun = false;

                if (!_isStop)
                {
                    _timer?.Start();
                }
            }
        }

        // Requests still pending after the 10-run cap, or after an exception, start a fresh pass
        // on the thread pool.
        if (currManualCount != Interlocked.Read(ref _manualExecuteCount))
        {
            Task.Run(() => Timer_Elapsed(null, null!));
        }
    }

    #endregion
    #region IDispose 接口实现

    /// <summary>
    /// 释放对象使用的资源
    /// </summary>
    public void Dispose()
    {
        lock (_lockObj)
        {
            _isStop = true;
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
            }

            _timer = null;
        }
    }

    #endregion
}
