using DALLALIN.RMS.Infrastructure;
using Xunit;

namespace DALLALIN.RMS.Tests.Infrastructure
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsConfigIsReadAndSavedBack()
        {
            var dir = Path.Combine(Path.GetTempPath(), "rms-settings-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "Settings.config");
            File.WriteAllText(file, "<?xml version=\"1.0\"?><Settings>" +
                "<DBConnectionString>server=127.0.0.1;port=3306;uid=rms;pwd=rms;database=rmsdb</DBConnectionString>" +
                "<ShopID>S01</ShopID></Settings>");

            var loaded = Settings.LoadSetting(file);
            Assert.Equal("server=127.0.0.1;port=3306;uid=rms;pwd=rms;database=rmsdb", loaded.DBConnectionString);
            Assert.Equal("S01", loaded.ShopID);
            Assert.Equal(string.Empty, loaded.HQDBConnectionString);

            // Save writes the current settings to Data\Settings.config beside the program.
            var programFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Settings.config");
            bool existed = File.Exists(programFile);
            string oldHq = Settings.Intance.HQDBConnectionString;
            try
            {
                Settings.Intance.HQDBConnectionString = "server=127.0.0.1;database=hq";
                Settings.Save();
                Assert.Equal("server=127.0.0.1;database=hq", Settings.LoadSetting(programFile).HQDBConnectionString);
            }
            finally
            {
                Settings.Intance.HQDBConnectionString = oldHq;
                if (existed) Settings.Save(); else File.Delete(programFile);
            }
        }

        [Fact]
        public void MissingFileGivesEmptySettings()
        {
            var loaded = Settings.LoadSetting(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Settings.config"));
            Assert.Equal(string.Empty, loaded.DBConnectionString);
        }
    }
}
