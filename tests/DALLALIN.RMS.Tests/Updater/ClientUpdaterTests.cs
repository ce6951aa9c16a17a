/*
 * Runs a full client update against a real local HTTP host. The constructor moves any existing
 * server update.xml and client update folder aside. The test then builds a v2 package with a
 * server update.xml, points the web API port and the client's key values at a free loopback port,
 * and raises upgrade_flag so ClientUpdater finds and applies the package. Dispose reverses each
 * change: the database flag, key values, the ShopConfig singleton, the port and the written files.
 * It then moves the saved originals back. Sharing the ShopDatabase collection keeps these tests
 * from running in parallel with other tests in that collection.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using DALLALIN.RMS.API;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Tests.Business;
using Xunit;

namespace DALLALIN.RMS.Tests.Updater
{
    /// <summary>
    /// The client updater (POSUpdater's UpdateClientForm drives ClientUpdater): upgrade_flag differs from the client's
    /// local version, so it asks the shop server's API Upgrate/GetCurrentNeedUpdateVersion, then downloads POS.zip
    /// through Upgrate/GetUpgrate and copies it over its own folder (Application.StartupPath).
    /// </summary>
    [Collection("ShopDatabase")]
    public class ClientUpdaterTests : IDisposable
    {
        /// <summary>
        /// Reflection handle on ShopConfig's private static _instance, so the object held before
        /// the test can be put back in Dispose.
        /// </summary>
        static readonly FieldInfo ShopConfigInstance = typeof(ShopConfig).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);

        readonly ShopDatabase _db;
        /// <summary>
        /// A unique temp root per test instance holds the moved-aside originals and the built
        /// package.
        /// </summary>
        readonly string _root = Path.Combine(Path.GetTempPath(), "rms-client-upd-" + Guid.NewGuid().ToString("N"));
        // The server's update.xml sits in the API's base directory; the client's own update folder in its startup folder.
        readonly string _serverXml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update.xml");
        readonly string _clientUpdate = Path.Combine(Application.StartupPath, "update");
        /// <summary>
        /// A unique file name means the final check can't pass on a leftover file, and Dispose
        /// deletes only the file this run created.
        /// </summary>
        readonly string _newFile = "client-upd-" + Guid.NewGuid().ToString("N") + ".txt";
        /// <summary>
        /// These originals are captured by field initializers before the constructor or the test
        /// changes anything, and Dispose writes them back.
        /// </summary>
        readonly object _shopConfig = ShopConfigInstance.GetValue(null);
        readonly int _webApiPort = ServerHostService.WebAPIPort;
        readonly string _portKey = new SystemKeyValueCollect()["WebAPIPortKey"];
        readonly string _ipKey = new SystemKeyValueCollect()["ServiceIPListKey"];

        public ClientUpdaterTests(ShopDatabase db)
        {
            _db = db;
            Directory.CreateDirectory(_root);
            // Moving rather than copying leaves the test starting with no server update.xml and no
            // client update folder.
            MoveIfExists(_serverXml, Path.Combine(_root, "server-update.xml"));
            MoveIfExists(_clientUpdate, Path.Combine(_root, "client-update"));
        }

        [Fact]
        public void ClientFindsTheServersVersionAndReplacesItsFiles()
        {
            // The server-side upgrade as the server updater leaves it: a package folder with POS.zip, named by update.xml.
            var content = Path.Combine(_root, "content");
            Directory.CreateDirectory(content);
            File.WriteAllText(Path.Combine(content, _newFile), "v2");
            var folder = Path.Combine(_root, "pkg", "v2");
            Directory.CreateDirectory(folder);
            ZipHelper.ZipFileDirectory(content, Path.Combine(folder, "POS.zip"));
            File.WriteAllText(_serverXml, new ServiceUpdateInfo { Folder = folder, Version = "v2", RMSVersion = "8.1", PosIsUpdate = true }.ToXmlString());

            // Binding port 0 lets the OS pick a free port; the listener is stopped at once so
            // HttpServerHost can bind that same number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            ServerHostService.WebAPIPort = port;
            _db.Execute("UPDATE system_config SET `value`='v2' WHERE `key`='upgrade_flag'");
            ShopConfig.Instance.Reset();

            var host = new HttpServerHost();
            host.Start();
            try
            {
                var keys = new SystemKeyValueCollect();
                keys["WebAPIPortKey"] = port.ToString();
                keys["ServiceIPListKey"] = "127.0.0.1";
                // Gives the freshly started host half a second before the first request.
                Thread.Sleep(500);

                var model = ClientUpdater.CheckClientHasUpdateVersion(ClientType.POS);

                Assert.NotNull(model);
                Assert.Equal("v2", model.ServiceInfo.Version);
                Assert.True(model.NeedUpdate);
                // HostUrl is built from the ServiceIPListKey value and the port written to
                // WebAPIPortKey.
                Assert.Equal("http://127.0.0.1:" + port, model.HostUrl);

                // The update runs inside try so the host is stopped even if it throws; the file
                // checks come only after the host is stopped.
                ClientUpdater.StartByLocalhost(null, model, true);
            }
            finally
            {
                host.Stop();
            }
            // The text file zipped into POS.zip must now sit in the client's startup folder with
            // its "v2" content.
            Assert.Equal("v2", File.ReadAllText(Path.Combine(Application.StartupPath, _newFile)));
            Assert.Contains("<Version>v2</Version>", File.ReadAllText(Path.Combine(_clientUpdate, "update.xml")));
        }

        /// <summary>
        /// Handles a file or a directory and does nothing when neither exists, so restoring works
        /// whether or not an original was there.
        /// </summary>
        static void MoveIfExists(string from, string to)
        {
            if (File.Exists(from)) File.Move(from, to);
            else if (Directory.Exists(from)) Directory.Move(from, to);
        }

        /// <summary>
        /// Test outputs are deleted before the originals are moved back, because File.Move and
        /// Directory.Move fail when the target already exists; _root is removed last, once it is
        /// empty of originals.
        /// </summary>
        public void Dispose()
        {
            _db.Execute("UPDATE system_config SET `value`='' WHERE `key`='upgrade_flag'");
            var keys = new SystemKeyValueCollect();
            // An original key that was missing is written back as an empty string.
            keys["WebAPIPortKey"] = _portKey ?? string.Empty;
            keys["ServiceIPListKey"] = _ipKey ?? string.Empty;
            ShopConfigInstance.SetValue(null, _shopConfig);
            ServerHostService.WebAPIPort = _webApiPort;
            File.Delete(Path.Combine(Application.StartupPath, _newFile));
            File.Delete(_serverXml);
            if (Directory.Exists(_clientUpdate)) Directory.Delete(_clientUpdate, true);
            MoveIfExists(Path.Combine(_root, "server-update.xml"), _serverXml);
            MoveIfExists(Path.Combine(_root, "client-update"), _clientUpdate);
            Directory.Delete(_root, true);
        }
    }
}
