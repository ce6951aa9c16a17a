// Stand-in for Microsoft.PointOfService.DeviceInfo and DeviceCollection: the devices PosExplorer knows (none here).
namespace Microsoft.PointOfService
{
    public class DeviceInfo
    {
        public string[] LogicalNames { get; } = new string[0];
    }

    public class DeviceCollection : List<DeviceInfo>
    {
    }

    public static class DeviceType
    {
        public const string PosPrinter = "PosPrinter";
    }
}
