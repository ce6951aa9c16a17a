/*
 * Disposable wrapper around Monitor.TryEnter. A using block waits up to the timeout in
 * milliseconds for the object's lock and releases it only if it was acquired.
 */
using System;
using System.Threading;

namespace DALLALIN.RMS.BusinessLogicCommon;
public class TimedLock : IDisposable
{
    private object _lockedObject;
    private bool _lockTaken;

    // 构造函数中尝试获取锁
    public TimedLock(object obj, int timeout)
    {
        _lockedObject = obj;
        // TryEnter throws unless this flag starts false.
        _lockTaken = false;
        // 尝试获取锁，超时返回
        Monitor.TryEnter(_lockedObject, timeout, ref _lockTaken);
    }

    // 判断是否成功获取锁
    public bool IsLockAcquired => _lockTaken;

    // 释放锁
    public void Dispose()
    {
        if (_lockTaken)
        {
            Monitor.Exit(_lockedObject);
        }
    }
}
