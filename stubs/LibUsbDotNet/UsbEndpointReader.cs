// Stand-in for LibUsbDotNet's UsbEndpointReader: a device's read endpoint (none exists here, see UsbDevice).
using LibUsbDotNet.Main;

namespace LibUsbDotNet
{
    public abstract class UsbEndpointReader : IDisposable
    {
        public abstract ErrorCode Read(byte[] buffer, int timeout, out int transferLength);

        public abstract void Dispose();
    }
}
