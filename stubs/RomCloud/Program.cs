// Stand-in for the vendor's cloud (ROM server): starts the HTTP server on 127.0.0.1 and serves until the process ends.
// Usage: mono RomCloud.exe [port]   (default: appSettings "port" in RomCloud.exe.config)
using System.Configuration;

namespace RomCloud
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int port = int.Parse(args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["port"] ?? "8089");
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string dataFile = Path.Combine(folder, ConfigurationManager.AppSettings["dataFile"] ?? "RomCloud.json");
            string receivedFolder = Path.Combine(folder, ConfigurationManager.AppSettings["receivedFolder"] ?? "received");

            CloudServer server = new CloudServer(dataFile, receivedFolder, port);
            server.Start();
            Console.WriteLine("ROM cloud stand-in on http://127.0.0.1:{0}/ ({1})", port, dataFile);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
