using DALLALIN.RMS.Infrastructure;
using Xunit;

namespace DALLALIN.RMS.Tests.Infrastructure
{
    public class ZipHelperTests
    {
        [Fact]
        public void FolderIsZippedAndUnzipped()
        {
            var root = Path.Combine(Path.GetTempPath(), "rms-zip-" + Guid.NewGuid().ToString("N"));
            var source = Path.Combine(root, "POS");
            Directory.CreateDirectory(Path.Combine(source, "Data"));
            File.WriteAllText(Path.Combine(source, "update.xml"), "<Upgrade><Version>11.6.2</Version></Upgrade>");
            File.WriteAllText(Path.Combine(source, "Data", "Device.config"), "设备");
            // The zip is written into the folder it compresses and must not contain itself.
            var zip = Path.Combine(source, "POS.zip");

            ZipHelper.ZipFileDirectory(source, zip, zip);
            var target = Path.Combine(root, "out");
            ZipHelper.UnZip(zip, target, true);

            Assert.Equal("<Upgrade><Version>11.6.2</Version></Upgrade>", File.ReadAllText(Path.Combine(target, "update.xml")));
            Assert.Equal("设备", File.ReadAllText(Path.Combine(target, "Data", "Device.config")));
            Assert.False(File.Exists(Path.Combine(target, "POS.zip")));
        }
    }
}
