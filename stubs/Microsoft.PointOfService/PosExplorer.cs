// Stand-in for Microsoft Point of Service for .NET (PosExplorer): this system has no OPOS/POS for .NET devices
// installed, so no device is found.
namespace Microsoft.PointOfService
{
    public class PosExplorer
    {
        public DeviceInfo GetDevice(string type, string logicalName)
        {
            throw new PosControlException($"No {type} device named '{logicalName}' is installed.", ErrorCode.NoHardware);
        }

        public DeviceCollection GetDevices(string type)
        {
            return new DeviceCollection();
        }

        public PosCommon CreateInstance(DeviceInfo device)
        {
            throw new PosControlException("No POS device is installed.", ErrorCode.NoHardware);
        }
    }
}
