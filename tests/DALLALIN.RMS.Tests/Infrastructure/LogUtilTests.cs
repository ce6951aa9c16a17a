using DALLALIN.RMS.Infrastructure;
using Xunit;

namespace DALLALIN.RMS.Tests.Infrastructure
{
    public class LogUtilTests
    {
        private static string ReadLog(string subDir)
        {
            var file = Path.Combine(LogUtil.LogPath, subDir, "API_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(fs))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void ErrorAndBizLogLandInFilesBesideTheProgram()
        {
            LogUtil.SystemType = LogUtil.LogSystemType.API;
            var mark = Guid.NewGuid().ToString("N");
            Exception ex;
            try { throw new InvalidOperationException("db down"); } catch (Exception e) { ex = e; }

            LogUtil.Error("upload failed " + mark, ex);
            LogUtil.WriteBizLog("open table " + mark);

            var line = ReadLog(string.Empty).Split('\n').Single(l => l.Contains("upload failed " + mark));
            Assert.StartsWith("API|", line);
            Assert.Contains("InvalidOperationException: db down", line);
            Assert.Contains("open table " + mark, ReadLog("Biz"));
        }

        [Fact]
        public void DebugIsDroppedWhenSwitchedOff()
        {
            LogUtil.SystemType = LogUtil.LogSystemType.API;
            var mark = Guid.NewGuid().ToString("N");
            try
            {
                LogUtil.ReloadLogConfig(false, true, true);
                LogUtil.Debug("hidden " + mark);
                LogUtil.Info("shown " + mark);
            }
            finally
            {
                LogUtil.OpenAllLogFile();
            }
            var text = ReadLog(string.Empty);
            Assert.DoesNotContain("hidden " + mark, text);
            Assert.Contains("shown " + mark, text);
        }
    }
}
