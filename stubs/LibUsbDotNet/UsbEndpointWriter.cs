// Stand-in for LibUsbDotNet's UsbEndpointWriter: a device's write endpoint (none exists here, see UsbDevice).
using LibUsbDotNet.Main;

namespace LibUsbDotNet
{
    public abstract class UsbEndpointWriter : IDisposable
    {
        public abstract ErrorCode Write(byte[] buffer, int timeout, out int transferLength);

        public abstract bool Flush();

        public abstract void Dispose();
    }
}
