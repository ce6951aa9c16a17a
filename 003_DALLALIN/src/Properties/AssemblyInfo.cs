using System.Reflection;
using DALLALIN.RMS.Infrastructure;

// The file version is the service version that the upgrade check and the version report to the cloud read.
[assembly: AssemblyFileVersion(VersionInfos.AssemblyVersion)]
