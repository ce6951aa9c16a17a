// Stand-in for LibUsbDotNet's UsbDevice: this system has no USB device access, so OpenUsbDevice finds no device
// (returns null, as LibUsbDotNet does when no device matches).
using LibUsbDotNet.Main;

namespace LibUsbDotNet
{
    public abstract class UsbDevice
    {
        public static bool ForceLibUsbWinBack { get; set; }

        public static UsbDevice OpenUsbDevice(UsbDeviceFinder usbDeviceFinder)
        {
            return null;
        }

        public static void Exit()
        {
            ForceLibUsbWinBack = false;
        }

        public abstract bool IsOpen { get; }

        public abstract bool Close();

        public abstract UsbEndpointWriter OpenEndpointWriter(WriteEndpointID writeEndpointID);

        public abstract UsbEndpointReader OpenEndpointReader(ReadEndpointID readEndpointID);
    }
}
