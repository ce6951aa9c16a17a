/*
 * Watches for one specific USB HID device, turns its input reports into text for a callback, and
 * writes amount reports to it. StartListening starts a one-shot timer whose handler looks the
 * device up by report lengths, manufacturer and product name. The handler then opens the device
 * and stays in a read loop until the receiver stops, after which it rearms the timer to search
 * again. Device, stream, timer and callbacks are all static, so every instance shares them and the
 * newest constructor's callback and window handle win. The Play methods write only while a stream
 * and device are set, and Dispose stops the timer and releases both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using HidSharp;
using HidSharp.Reports;
using HidSharp.Reports.Input;
using DALLALIN.RMS.Infrastructure;
using Timer = System.Timers.Timer;
namespace DALLALIN.RMS.Print.UsbHid;
public class UsbScanBox : IDisposable
{
    private const int KEYEVENTF_KEYDOWN = 0x0000; // 键按下
    private const int KEYEVENTF_KEYUP = 0x0002;   // 键松开

    [DllImport("user32")]
    public static extern void keybd_event(
        byte bVk,  //虚拟键值 ESC键对应的键值是27
        byte bScan, //0
        uint dwFlags, // 0 
        uint dwExtraInfo
       );

    [DllImport("user32")]
    public static extern IntPtr GetForegroundWindow();
    [DllImport("user32")]
    public static extern uint SendInput(uint nInputs, INPUT[] pInputs, int cbSize);
    public static Dictionary<string, IntPtr> PosHwndList = new Dictionary<string, IntPtr>();
    /// <summary>
    /// Set by _init and cleared by _destroy; timer_Elapsed searches only while it is null, and the
    /// Play methods write only while it and _stream are both set.
    /// </summary>
    static HidDevice _defaultHidDevice = null;
    static HidStream _stream = null;
    static bool _isOpenDevice = false;
    /// <summary>
    /// Receives each decoded scan; every constructor overwrites it, so only the newest instance's
    /// callback is called.
    /// </summary>
    static Action<string> OnScanReceive = null;
    /// <summary>
    /// Raised by _destroy only when a device was set, so a search that finds nothing raises neither
    /// this nor OnConnected.
    /// </summary>
    public static Action OnDisconnected = null;
    public static Action OnConnected = null;
    /// <summary>
    /// Compared with the foreground window in open; input that arrives while another window is in
    /// front is dropped.
    /// </summary>
    static IntPtr AppHandle = IntPtr.Zero;
    /// <summary>
    /// One-shot timer that drives the device search; Dispose sets it to null so a late Elapsed from
    /// the old timer does not rearm it.
    /// </summary>
    static Timer _timer = null;
    /// <summary>
    /// Guards every read and write of _timer across StartListening, Dispose and the Elapsed
    /// handler.
    /// </summary>
    static readonly object _lockObj = new object();
    /// <summary>
    /// Only stores the callback and window handle in static fields; nothing is searched or opened
    /// until StartListening.
    /// </summary>
    public UsbScanBox(Action<string> scanValueCallBack, IntPtr appHandle)
    {
        OnScanReceive = scanValueCallBack;
        AppHandle = appHandle;
    }

    /// <summary>
    /// Picks the first local HID device with 64-byte input reports, 2-byte feature reports and a
    /// fixed manufacturer and product name, or null when none matches.
    /// </summary>
    void _init()
    {
        _defaultHidDevice = DeviceList.Local.GetHidDevices()
        .Where(a => a.GetMaxInputReportLength() == 64 && a.GetMaxFeatureReportLength() == 2 && a.GetManufacturer() == "Cyterel" && a.GetProductName() == @"Cyterel HID FS Keyboard")
       .ToList().FirstOrDefault();
    }
    /// <summary>
    /// Stops and drops the timer under the lock before releasing the device, so the Elapsed
    /// handler's finally finds a null or newer timer and does not restart the search; any exception
    /// is swallowed.
    /// </summary>
    public void Dispose()
    {
        try
        {
            lock (_lockObj)
            {
                _timer?.Stop();
                _timer?.Dispose();
                _timer = null;
            }
            _destroy();
        }
        catch
        {

        }
    }
    /// <summary>
    /// Returns at once when a timer already exists, so repeated calls do not start a second search
    /// loop; the first search runs about one second after the call.
    /// </summary>
    public void StartListening()
    {
        if (_isOpenDevice)
            return;

        lock (_lockObj)
        {
            if (_timer is not null)
                return;

            if (_timer == null)
            {
                // AutoReset is false, so each start runs the search once and the Elapsed handler
                // decides when to start it again.
                _timer = new Timer()
                {
                    Interval = 1000,
                    Enabled = true,
                    AutoReset = false
                };
                _timer.Elapsed -= timer_Elapsed;
                _timer.Elapsed += timer_Elapsed;
            }
            _timer.Start();
        }
    }

    /// <summary>
    /// Runs on a timer thread. With no device it calls _init and then open, which blocks in its
    /// read loop until the receiver stops. The next delay is 5000 ms when nothing was found and
    /// 1000 ms after a connection ends; when a device is already set, or open throws, it stays 2000
    /// ms.
    /// </summary>
    private void timer_Elapsed(object sender, ElapsedEventArgs e)
    {
        int t = 2000;
        try
        {
            if (_defaultHidDevice is null)
            {
                _init();
                open();
                if (_defaultHidDevice == null)
                {
                    t = 5000;
                }
                else
                {
                    t = 1000;
                }
            }
        }
        catch (Exception ex)
        {
            // An error from the search or from open is logged and the shared state cleared, so the
            // next tick searches from scratch.
            LogUtil.Error($"搜索usb设备失败:{ex}");
            _destroy();
        }
        finally
        {
            lock (_lockObj)
            {
                // Rearms only the timer that fired; after Dispose or a reinit, _timer is null or a
                // newer one and this callback chain ends.
                if (ReferenceEquals(_timer, sender))
                {
                    _timer.Interval = t;
                    _timer.Start();
                }
            }
        }
    }

    /// <summary>
    /// Raises OnDisconnected only when a device was set. A null stream makes Dispose throw inside
    /// the try, and the finally still clears both fields so the next search starts fresh.
    /// </summary>
    static void _destroy()
    {
        if (_defaultHidDevice != null)
            OnDisconnected?.Invoke();
        try
        {
            _stream.Dispose();
        }
        catch
        {

        }
        finally
        {
            _defaultHidDevice = null;
            _stream = null;
        }
    }

    /// <summary>
    /// Opens the found device and reads input reports on the calling thread; it returns only after
    /// the receiver stops and rethrows any error after logging it.
    /// </summary>
    static void open()
    {
        if (_defaultHidDevice == null)
            return;
        try
        {
            var reportDesc = _defaultHidDevice.GetReportDescriptor();
            _stream = _defaultHidDevice.Open();
            // -1 is the infinite read timeout; the loop below waits on the receiver's handle
            // instead of reading the stream directly.
            _stream.ReadTimeout = -1;
            var deviceItem = reportDesc.DeviceItems.FirstOrDefault();
            // Sized to the device's maximum input report, 64 bytes for the matched device, and
            // reused for every report.
            byte[] reportData = new byte[_defaultHidDevice.GetMaxInputReportLength()];
            HidDeviceInputReceiver hidInputRecevier = reportDesc.CreateHidDeviceInputReceiver();
            hidInputRecevier.Start(_stream);

            var inputReceiveTime = Environment.TickCount;
            OnConnected?.Invoke();
            while (true)
            {
                // On a one-second timeout it simply waits again; IsRunning is checked only once
                // the handle is signalled.
                if (!hidInputRecevier.WaitHandle.WaitOne(1000))
                {
                    continue;
                }
                // Once the receiver has stopped, the shared state is cleared and open returns,
                // letting the timer handler schedule the next search after 1000 ms.
                if (!hidInputRecevier.IsRunning)
                {
                    _destroy();
                    break;
                }

                // Drains every queued report before waiting again; each one overwrites reportData.
                while (hidInputRecevier.TryRead(reportData, 0, out Report report))
                {
                    if (reportData.Length < 3)
                        continue;

                    // Scans are delivered only while the window given to the constructor is in
                    // front; otherwise the report is read and discarded.
                    IntPtr currentPosHwnd = GetForegroundWindow();
                    if (currentPosHwnd != AppHandle)
                        continue;

                    var str = new StringBuilder();
                    // Byte 1 is the count of text bytes starting at index 2. For example, bytes xx
                    // 04 '1' '2' 0D 0A yield "12", because carriage return and line feed are
                    // skipped. A count above the buffer length minus two indexes past the end and
                    // throws.
                    byte len = reportData[1];
                    for (int i = 2; i <= len + 1; i++)
                    {
                        if (reportData[i] == 0x0d || reportData[i] == 0X0a)
                            continue;
                        // Each byte becomes one char directly, so only single-byte codes come
                        // through as text.
                        str.Append(System.Convert.ToString((Char)reportData[i]));
                    }
                    // A report holding only line breaks, or a zero count, raises no callback.
                    if (str.Length > 0)
                        OnScanReceive?.Invoke(str.ToString());

                }
            }
        }
        catch (Exception ex)
        {
            LogUtil.Error($"打开usb hid设备错误:{ex}");
            // Rethrowing makes timer_Elapsed log the error again and call _destroy.
            throw;
        }
    }

    public struct HARDWAREINPUT
    {
        public int uMsg;
        public short wParamL;
        public short wParamH;
    }

    /// <summary>
    /// The input kinds share one union after type, aligned as in the native layout (offset 4 in a
    /// 32-bit process, 8 in a 64-bit one); SendInput is handed the size of this struct.
    /// </summary>
    public struct INPUT
    {
        public int type;
        public INPUTUNION u;
    }
    /// <summary>
    /// All three input kinds overlap at offset 0, so the union is as large as its largest member,
    /// MOUSEINPUT, and INPUT takes the size the native union has.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct INPUTUNION
    {
        [FieldOffset(0)] public KEYBDINPUT ki;
        [FieldOffset(0)] public MOUSEINPUT mi;
        [FieldOffset(0)] public HARDWAREINPUT hi;
    }
    public struct KEYBDINPUT
    {
        public short wVk;
        public short wScan;
        public int dwFlags;
        public int time;
        public IntPtr dwExtraInfo;
    }

    public struct MOUSEINPUT
    {
        public int dx;
        public int dy;
        public int mouseData;
        public int dwFlags;
        public int time;
        public IntPtr dwExtraInfo;
    }
    /// <summary>
    /// Types one UTF-16 character through SendInput as a key down then a key up. Type 1 is keyboard
    /// input, flag 0x4 sends wScan as a Unicode character with no virtual key, and 2 | 0x4 adds
    /// key-up.
    /// </summary>
    public static void SimulateInputString(char c)
    {
        INPUT[] Inputs = new INPUT[2];
        Inputs[0].type = 1;
        Inputs[0].u.ki.wVk = 0;
        Inputs[0].u.ki.wScan = (short)c;
        Inputs[0].u.ki.dwFlags = 0x4;
        Inputs[0].u.ki.time = 0;
        Inputs[0].u.ki.dwExtraInfo = IntPtr.Zero;

        Inputs[1].type = 1;
        Inputs[1].u.ki.wVk = 0;
        Inputs[1].u.ki.wScan = (short)c;
        Inputs[1].u.ki.dwFlags = 2 | 0x4;
        Inputs[1].u.ki.time = 0;
        Inputs[1].u.ki.dwExtraInfo = IntPtr.Zero;

        SendInput(2, Inputs, Marshal.SizeOf(new INPUT()));
    }

    /// <summary>
    /// Presses and releases one virtual key with a 50 ms pause after each event; the same array is
    /// reused, and only dwFlags changes from 0 (down) to 2 (up).
    /// </summary>
    public static async Task SimulateInputKey(int key)
    {
        INPUT[] Inputs = new INPUT[1];
        Inputs[0].type = 1;
        Inputs[0].u.ki.wVk = (short)key;
        Inputs[0].u.ki.dwFlags = 0;
        SendInput(1, Inputs, Marshal.SizeOf(new INPUT()));
        await Task.Delay(50);
        Inputs[0].type = 1;
        Inputs[0].u.ki.wVk = (short)key;
        Inputs[0].u.ki.dwFlags = 2;
        SendInput(1, Inputs, Marshal.SizeOf(new INPUT()));
        await Task.Delay(50);
    }

    /// <summary>
    /// Turns an amount into a 32-bit integer split into four bytes, lowest first, plus the count of
    /// decimals it was scaled by. After ToFixed(2), a whole amount gets 0 digits; otherwise it gets
    /// the digits after '.' in its "0.##" form. For example, 12.5 gives 1 digit and value 125 (b1 =
    /// 125, the others 0), and 12.34 gives 2 digits and value 1234 = 0x04D2, so b1 = 0xD2 and b2 =
    /// 0x04.
    /// </summary>
    private static (uint b1, uint b2, uint b3, uint b4, int decimalDigits) __splitMoney(decimal amount)
    {
        int decimalDigits = 2;
        amount = amount.ToFixed(2);
        if (amount != (long)amount)
        {
            decimalDigits = amount.ToString("0.##").Split('.')[1].ToString().Length;
        }
        else
        {
            decimalDigits = 0;
        }
        UInt32 value = (UInt32)(amount * (UInt32)Math.Pow(10, decimalDigits));
        UInt32 b4 = (value & 0xFF000000) >> 24;
        UInt32 b3 = (value & 0x00FF0000) >> 16;
        UInt32 b2 = (value & 0x0000FF00) >> 8;
        UInt32 b1 = (value & 0x000000FF);

        return (b1, b2, b3, b4, decimalDigits);
    }
    //微信收款金额
    public async Task PlayWx(decimal amount, decimal balance = -1)
    {
        // Does nothing until open has set both stream and device; the buffer is zero-filled up to
        // the device's maximum output report length.
        if (_stream is not null && _defaultHidDevice is not null)
        {
            var splitBytes = __splitMoney(amount);
            var b1 = splitBytes.b1;
            var b2 = splitBytes.b2;
            var b3 = splitBytes.b3;
            var b4 = splitBytes.b4;
            var digits = splitBytes.decimalDigits;
            var reportData = new byte[_defaultHidDevice.GetMaxOutputReportLength()];
            // The body starts at index 2: four fixed bytes, then the amount's four bytes lowest
            // first and its decimal count, nine bytes in all.
            int idx = 2;
            reportData[idx++] = 0x10;
            reportData[idx++] = 0xf1;
            reportData[idx++] = 0x11;
            reportData[idx++] = 0x05;
            reportData[idx++] = (byte)b1;
            reportData[idx++] = (byte)b2;
            reportData[idx++] = (byte)b3;
            reportData[idx++] = (byte)b4;
            reportData[idx++] = (byte)digits;
            // Any negative balance, including the default -1, leaves the balance out; otherwise
            // its five bytes follow the amount's.
            if (balance >= 0)
            {
                var splitBytes2 = __splitMoney(balance);
                var b1_2 = splitBytes2.b1;
                var b2_2 = splitBytes2.b2;
                var b3_2 = splitBytes2.b3;
                var b4_2 = splitBytes2.b4;
                var digits2 = splitBytes2.decimalDigits;
                reportData[idx++] = (byte)b1_2;
                reportData[idx++] = (byte)b2_2;
                reportData[idx++] = (byte)b3_2;
                reportData[idx++] = (byte)b4_2;
                reportData[idx++] = (byte)digits2;
            }
            // Byte 1 records how many body bytes were written: 9 without a balance, and 0x0E = 14
            // with one (9 + 5).
            reportData[0] = 0x02;
            if (balance >= 0)
            {
                reportData[1] = 0x0E;
            }
            else
            {
                reportData[1] = 0x09;
            }
            await _stream.WriteAsync(reportData, 0, reportData.Length);
        }
    }
    //支付宝
    public async Task PlayZfb(decimal amount, decimal balance = -1)
    {
        // Builds the same report as PlayWx, differing only in the byte at index 4, which is 0x13
        // here.
        if (_stream is not null && _defaultHidDevice is not null)
        {
            var splitBytes = __splitMoney(amount);
            var b1 = splitBytes.b1;
            var b2 = splitBytes.b2;
            var b3 = splitBytes.b3;
            var b4 = splitBytes.b4;
            var digits = splitBytes.decimalDigits;
            var reportData = new byte[_defaultHidDevice.GetMaxOutputReportLength()];
            int idx = 2;
            reportData[idx++] = 0x10;
            reportData[idx++] = 0xf1;
            reportData[idx++] = 0x13;
            reportData[idx++] = 0x05;
            reportData[idx++] = (byte)b1;
            reportData[idx++] = (byte)b2;
            reportData[idx++] = (byte)b3;
            reportData[idx++] = (byte)b4;
            reportData[idx++] = (byte)digits;
            if (balance >= 0)
            {
                var splitBytes2 = __splitMoney(balance);
                var b1_2 = splitBytes2.b1;
                var b2_2 = splitBytes2.b2;
                var b3_2 = splitBytes2.b3;
                var b4_2 = splitBytes2.b4;
                var digits2 = splitBytes2.decimalDigits;
                reportData[idx++] = (byte)b1_2;
                reportData[idx++] = (byte)b2_2;
                reportData[idx++] = (byte)b3_2;
                reportData[idx++] = (byte)b4_2;
                reportData[idx++] = (byte)digits2;
            }
            reportData[0] = 0x02;
            if (balance >= 0)
            {
                reportData[1] = 0x0E;
            }
            else
            {
                reportData[1] = 0x09;
            }
            await _stream.WriteAsync(reportData, 0, reportData.Length);
        }
    }
    //云闪付
    public async Task PlayYsf(decimal amount, decimal balance = -1)
    {
        // Same layout as PlayWx, with 0x12 at index 4.
        if (_stream is not null && _defaultHidDevice is not null)
        {
            var splitBytes = __splitMoney(amount);
            var b1 = splitBytes.b1;
            var b2 = splitBytes.b2;
            var b3 = splitBytes.b3;
            var b4 = splitBytes.b4;
            var digits = splitBytes.decimalDigits;
            var reportData = new byte[_defaultHidDevice.GetMaxOutputReportLength()];
            int idx = 2;
            reportData[idx++] = 0x10;
            reportData[idx++] = 0xf1;
            reportData[idx++] = 0x12;
            reportData[idx++] = 0x05;
            reportData[idx++] = (byte)b1;
            reportData[idx++] = (byte)b2;
            reportData[idx++] = (byte)b3;
            reportData[idx++] = (byte)b4;
            reportData[idx++] = (byte)digits;
            if (balance >= 0)
            {
                var splitBytes2 = __splitMoney(balance);
                var b1_2 = splitBytes2.b1;
                var b2_2 = splitBytes2.b2;
                var b3_2 = splitBytes2.b3;
                var b4_2 = splitBytes2.b4;
                var digits2 = splitBytes2.decimalDigits;
                reportData[idx++] = (byte)b1_2;
                reportData[idx++] = (byte)b2_2;
                reportData[idx++] = (byte)b3_2;
                reportData[idx++] = (byte)b4_2;
                reportData[idx++] = (byte)digits2;
            }
            reportData[0] = 0x02;
            if (balance >= 0)
            {
                reportData[1] = 0x0E;
            }
            else
            {
                reportData[1] = 0x09;
            }
            await _stream.WriteAsync(reportData, 0, reportData.Length);
        }
    }
    /// <summary>
    /// 收款
    /// </summary>
    /// <param name="amount">收款金额</param>
    /// <returns></returns>
    public async Task Play(decimal amount, decimal balance = -1)
    {
        // Same layout as PlayWx, with 0x14 at index 4; a balance of zero or more appends the same
        // five trailing bytes.
        if (_stream is not null && _defaultHidDevice is not null)
        {
            var splitBytes = __splitMoney(amount);
            var b1 = splitBytes.b1;
            var b2 = splitBytes.b2;
            var b3 = splitBytes.b3;
            var b4 = splitBytes.b4;
            var digits = splitBytes.decimalDigits;
            var reportData = new byte[_defaultHidDevice.GetMaxOutputReportLength()];
            int idx = 2;
            reportData[idx++] = 0x10;
            reportData[idx++] = 0xf1;
            reportData[idx++] = 0x14;
            reportData[idx++] = 0x05;
            reportData[idx++] = (byte)b1;
            reportData[idx++] = (byte)b2;
            reportData[idx++] = (byte)b3;
            reportData[idx++] = (byte)b4;
            reportData[idx++] = (byte)digits;
            if (balance >= 0)
            {
                var splitBytes2 = __splitMoney(balance);
                var b1_2 = splitBytes2.b1;
                var b2_2 = splitBytes2.b2;
                var b3_2 = splitBytes2.b3;
                var b4_2 = splitBytes2.b4;
                var digits2 = splitBytes2.decimalDigits;
                reportData[idx++] = (byte)b1_2;
                reportData[idx++] = (byte)b2_2;
                reportData[idx++] = (byte)b3_2;
                reportData[idx++] = (byte)b4_2;
                reportData[idx++] = (byte)digits2;
            }
            reportData[0] = 0x02;
            if (balance >= 0)
            {
                reportData[1] = 0x0E;
            }
            else
            {
                reportData[1] = 0x09;
            }
            await _stream.WriteAsync(reportData, 0, reportData.Length);
        }
    }
}
