/*
 * Tests a console sleep tool by calling its non-public static Main through reflection with
 * Console.Out redirected to a StringWriter, then checking both the printed message and how long
 * the call took.
 */
using System.Diagnostics;
using Xunit;

namespace DALLALIN.RMS.Tests
{
    public class SleepTests
    {
        // Runs the tool's own Main, as the console starts it, and returns what it printed.
        private static string RunSleep(params string[] args)
        {
            // Main is looked up by its assembly-qualified type name, so the tool's assembly must
            // be loadable from the test's probing paths.
            var main = Type.GetType("DALLALIN.SOLRITRA.Sleep.Program, DALLALIN.SOLRITRA.Sleep")
                .GetMethod("Main", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            var old = Console.Out;
            var sw = new StringWriter();
            Console.SetOut(sw);
            try { main.Invoke(null, new object[] { args }); }
            finally { Console.SetOut(old); }
            return sw.ToString();
        }

        [Fact]
        public void WaitsTheGivenSeconds()
        {
            var watch = Stopwatch.StartNew();
            Assert.Equal("等待2秒。", RunSleep("2"));
            // The range allows timer slack just under two seconds and a slow machine well above
            // it.
            Assert.InRange(watch.ElapsedMilliseconds, 1900, 6000);
        }

        [Fact]
        public void ArgumentThatIsNoNumberWaitsNothing()
        {
            var watch = Stopwatch.StartNew();
            Assert.Equal("等待0秒。", RunSleep("abc"));
            Assert.True(watch.ElapsedMilliseconds < 1000);
        }
    }
}
