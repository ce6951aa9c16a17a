// Stand-in for LibUsbDotNet.Main.UsbDeviceFinder: the vendor and product id a device is looked up by.
namespace LibUsbDotNet.Main
{
    public class UsbDeviceFinder
    {
        public UsbDeviceFinder(int vid, int pid)
        {
            Vid = vid;
            Pid = pid;
        }

        public int Vid { get; }

        public int Pid { get; }
    }
}
