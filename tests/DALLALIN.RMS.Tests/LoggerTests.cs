/*
 * Tests Logger by pointing log4net at a file appender in a temporary directory and reading that
 * file back after a call. Each test first calls ConfigureToTempFile, which writes a config and
 * hands it to Logger.SetConfig. The tests then set Logger's static options, log once, and check
 * the written text.
 */
using DALLALIN.Common.Logging;
using Xunit;

namespace DALLALIN.RMS.Tests
{
    public class LoggerTests
    {
        private static string ConfigureToTempFile()
        {
            // A new GUID-named directory per call gives each test its own log file, so one test
            // never reads another's output.
            var dir = Path.Combine(Path.GetTempPath(), "rms-logger-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var logFile = Path.Combine(dir, "rms.log");
            var config = Path.Combine(dir, "log4net.config");
            // The pattern writes the level, a space and Logger's message; MinimalLock releases the
            // file between writes, so the test can read it while the appender stays configured.
            File.WriteAllText(config, "<log4net><appender name=\"file\" type=\"log4net.Appender.FileAppender\">" +
                "<file value=\"" + logFile + "\" /><appendToFile value=\"true\" />" +
                "<lockingModel type=\"log4net.Appender.FileAppender+MinimalLock\" />" +
                "<layout type=\"log4net.Layout.PatternLayout\"><conversionPattern value=\"%level %message%newline\" /></layout>" +
                "</appender><root><level value=\"ALL\" /><appender-ref ref=\"file\" /></root></log4net>");
            Logger.SetConfig(config);
            return logFile;
        }

        [Fact]
        public void MessageLandsInTheConfiguredFile()
        {
            var logFile = ConfigureToTempFile();
            Logger.SystemName = "API";
            Logger.Info("shop opened");
            var line = File.ReadAllText(logFile).Trim();
            // The layout supplies "INFO "; the SystemName set above, followed by '|', opens
            // Logger's own text.
            Assert.StartsWith("INFO API|", line);
            Assert.Contains("|shop opened|", line);
        }

        [Fact]
        public void ErrorWithExceptionStaysOnOneLine()
        {
            var logFile = ConfigureToTempFile();
            Logger.IsRecordOneLine = true;
            Exception ex;
            // Throwing gives the exception a stack trace, which a newly constructed one would
            // lack.
            try { throw new InvalidOperationException("boom"); } catch (Exception e) { ex = e; }
            Logger.Error("print failed", ex);
            var lines = File.ReadAllLines(logFile);
            // ReadAllLines splits on newlines, so exactly one line shows that the message and
            // exception text contained no line breaks.
            Assert.Single(lines);
            Assert.Contains("InvalidOperationException: boom", lines[0]);
            Assert.Contains("ê", lines[0]);
        }
    }
}
