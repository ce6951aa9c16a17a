// Stand-in for LibUsbDotNet.Main.ErrorCode: the results of USB transfers.
namespace LibUsbDotNet.Main
{
    public enum ErrorCode
    {
        None = 0,
        IoTimedOut = -7,
        LibUSB_IO_ERROR = -1
    }
}
