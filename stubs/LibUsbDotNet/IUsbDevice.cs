// Stand-in for LibUsbDotNet's IUsbDevice: the whole-device calls of a USB device (none exists here, see UsbDevice).
namespace LibUsbDotNet
{
    public interface IUsbDevice
    {
        bool SetConfiguration(byte config);

        bool ClaimInterface(int interfaceID);

        bool ReleaseInterface(int interfaceID);

        bool Close();
    }
}
