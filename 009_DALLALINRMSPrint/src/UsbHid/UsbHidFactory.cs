/*
 * Keeps one shared UsbScanBox behind static methods. Initialisation runs under a lock, disposes
 * any previous box, then creates and starts a new one. Each Play method forwards to the current
 * box and does nothing until initialisation has succeeded.
 */
using System;
using System.Timers;
using HidSharp;
using HidSharp.Reports;
using HidSharp.Reports.Input;
namespace DALLALIN.RMS.Print.UsbHid;

public class UsbHidFactory
{
    static UsbScanBox _usbScanBox = null;
    static object _lock = new object();
    public static void UsbHibInit(Action<string> scanValueCallBack, IntPtr appHandle)
    {
        lock (_lock)
        {
            try
            {
                // Disposing first stops the old search timer and clears the device state, which
                // every instance shares statically; a failure anywhere here is swallowed.
                if (_usbScanBox != null)
                {
                    _usbScanBox.Dispose();
                    _usbScanBox = null;
                }
                _usbScanBox = new UsbScanBox(scanValueCallBack, appHandle);
                _usbScanBox.StartListening();
            }
            catch
            {
            }
        }
    }
    public static void PlayWx(decimal amount, decimal balance = -1)
    {
        // The returned task is discarded, so the caller does not wait for the device write.
        _usbScanBox?.PlayWx(amount, balance);
    }

    public static void PlayZfb(decimal amount, decimal balance = -1)
    {
        _usbScanBox?.PlayZfb(amount, balance);
    }

    public static void PlayYsf(decimal amount, decimal balance = -1)
    {
        _usbScanBox?.PlayYsf(amount, balance);
    }

    public static void Play(decimal amount, decimal balance = -1)
    {
        _usbScanBox?.Play(amount, balance);
    }
}
