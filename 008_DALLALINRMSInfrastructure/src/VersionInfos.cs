using System.Reflection;

namespace DALLALIN.RMS.Infrastructure
{
    public static class VersionInfos
    {
        /// <summary>
        /// These constants are compiled into every assembly that uses them, so changing a value
        /// requires rebuilding those assemblies.
        /// </summary>
        public const string AssemblyVersion = "11.6.2";
        public const string SystemVersion = "11";
        public const string AssemblyCopyright = "Copyright © Example Software 2012-2025";
        public const string PadInterfaceVersion = "1.0.0";
        public const string AssemblyCompany = "示例软件有限公司";
    }
}
