/*
 * Serves client upgrade data through Web API actions that each accept both GET and POST. The
 * update-version action reads update.xml from the application base directory. It clears the update
 * flag of any client whose package zip is missing, then returns the rewritten XML, or an empty
 * body when no upgrade applies. Packages are sent either as raw bytes or stored in sys_update_file
 * under a caller-given gid. Upgrade info and forced upgrades are delegated to ForceUpgradeService,
 * built from the client version.
 */
extern alias formatting;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using System;
using System.IO;
using System.Net.Http;
using formatting::System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web;
using System.Web.Http;
using System.Xml;
using DALLALIN.RMS.API.Upgrade;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.API.Controllers
{
    public class UpgrateController : BaseController
    {
        public UpgrateController() : base()
        {
        }

        [HttpGet]
        [HttpPost]
        public HttpResponseMessage GetCurrentNeedUpdateVersion()
        {
            // The file is looked up beside the application binaries. If it is absent, the empty
            // text/html response built next is returned unchanged.
            string updateFileName = "update.xml";
            string updateFilePath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, updateFileName);
          
            var response = this.Request.CreateResponse();
            response.Content = new StringContent("");
            response.Content.Headers.ContentType = new MediaTypeHeaderValue("text/html");

            if (File.Exists(updateFilePath))
            {
                // A failure reading the file is swallowed by the outer catch, leaving the empty
                // body set above.
                try
                {
                    var versionText = File.ReadAllText(updateFilePath, Encoding.UTF8);
                    try
                    {
                        // Loading into an XmlDocument checks that the text is well-formed; a parse
                        // error jumps to the inner catch, and the client gets an empty body.
                        XmlDocument document = new XmlDocument();
                        document.LoadXml(versionText);
                        var serviceInfo = ClientUpdater.LoadServiceUpdateXml(versionText);
                        //删除未生成升级包的客户端
                        if (Directory.Exists(serviceInfo.Folder))
                        {
                            // Each flag is checked on its own. Example: if PosIsUpdate is true but
                            // Folder has no POS.zip, the returned XML carries PosIsUpdate false,
                            // while the KitPrt, print service and DCB flags keep their values when
                            // their zips exist.
                            if (serviceInfo.PosIsUpdate && !File.Exists(System.IO.Path.Combine(serviceInfo.Folder, "POS.zip")))
                            {
                                serviceInfo.PosIsUpdate = false;
                            }
                            if (serviceInfo.KitPrtIsUpdate && !File.Exists(System.IO.Path.Combine(serviceInfo.Folder, "KitPrt.zip")))
                            {
                                serviceInfo.KitPrtIsUpdate = false;
                            }
                            if (serviceInfo.PrintServiceIsUpdate && !File.Exists(System.IO.Path.Combine(serviceInfo.Folder, "ROMPrintService.zip")))
                            {
                                serviceInfo.PrintServiceIsUpdate = false;
                            }
                            if (serviceInfo.DcbIsUpdate && !File.Exists(System.IO.Path.Combine(serviceInfo.Folder, "DCB.zip")))
                            {
                                serviceInfo.DcbIsUpdate = false;
                            }                            
                            // The corrected info is serialised back, so the response reflects
                            // which packages exist rather than the raw update.xml text.
                            versionText = serviceInfo.ToXmlString();
                        }
                        else
                        {
                            //不需要升级
                            versionText = String.Empty;
                        }
                    }
                    catch
                    {
                        // Any exception while parsing, loading or serialising yields an empty
                        // body, the same result as a missing folder.
                        versionText = String.Empty;
                    }
                    response.Content = new StringContent(versionText);
                    response.Content.Headers.ContentType = new MediaTypeHeaderValue("text/html");
                }
                catch
                {
                }
            }

            return response;
        }

        /// <summary>
        /// 客户端升级包（升级目录下的 POS.zip、KitPrt.zip、DCB.zip、ROMPrintService.zip）。
        /// 不带 gid 时返回文件；带 gid 时把文件存入 sys_update_file 并返回 ok，由客户端从数据库读取。
        /// </summary>
        [HttpGet]
        [HttpPost]
        public HttpResponseMessage GetUpgrate(int clientType, string folder, string gid = "")
        {
            // A clientType that matches no case leaves fileName empty, and the check below then
            // answers 404. A null folder becomes empty, so Path.Combine then gives a bare file
            // name, resolved against the process's current directory.
            string fileName = string.Empty;
            switch ((ClientType)clientType)
            {
                case ClientType.POS: fileName = "POS.zip"; break;
                case ClientType.KitPrt: fileName = "KitPrt.zip"; break;
                case ClientType.DCB: fileName = "DCB.zip"; break;
                case ClientType.ROMPrintService: fileName = "ROMPrintService.zip"; break;
            }
            string filePath = Path.Combine(folder ?? string.Empty, fileName);
            if (string.IsNullOrEmpty(fileName) || !File.Exists(filePath))
            {
                return this.Request.CreateResponse(System.Net.HttpStatusCode.NotFound);
            }

            var response = this.Request.CreateResponse();
            // Without a gid, the whole package is read into memory and returned as
            // application/octet-stream.
            if (string.IsNullOrWhiteSpace(gid))
            {
                response.Content = new ByteArrayContent(File.ReadAllBytes(filePath));
                response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                return response;
            }

            // With a gid, the file bytes are inserted as one row keyed by that gid and stamped
            // with RMSDateTime.Now. The response body is then just "ok", not the package.
            MySql.Data.MySqlClient.MySqlHelper.ExecuteNonQuery(DbUtil.DataManager.ConnectionString,
                "INSERT INTO sys_update_file (gid, file_data, created_on) VALUES (@gid, @file_data, @created_on)",
                new MySql.Data.MySqlClient.MySqlParameter("@gid", gid),
                new MySql.Data.MySqlClient.MySqlParameter("@file_data", File.ReadAllBytes(filePath)),
                new MySql.Data.MySqlClient.MySqlParameter("@created_on", RMSDateTime.Now));
            response.Content = new StringContent("ok");
            response.Content.Headers.ContentType = new MediaTypeHeaderValue("text/html");
            return response;
        }

        [HttpGet]
        [HttpPost]
        public HttpResponseMessage GetUpgradeInfo(string clientVersion = "3.0")
        {
            // clientVersion defaults to "3.0" when omitted. The service result is serialised by
            // CommonUtil.ToJSON but sent with a text/html content type.
            var response = this.Request.CreateResponse();

            var upgradeService = new ForceUpgradeService(clientVersion);
            var updateInfo = upgradeService.GetUpgradeInfo();
            var data = CommonUtil.ToJSON(updateInfo);

            response.Content = new StringContent(data);
            response.Content.Headers.ContentType = new MediaTypeHeaderValue("text/html");


            return response;                     
        }

        [HttpGet]
        [HttpPost]
        public HttpResponseMessage ForceUpgrade(string clientVersion = "3.0")
        {
            // Any exception from the forced upgrade is logged and swallowed, so the caller gets
            // the same empty response whether or not it succeeded.
            try
            {
                var upgradeService = new ForceUpgradeService(clientVersion);
                upgradeService.ForceUpgrade();
            }
            catch (Exception ex)
            {
                LogUtil.Error("线下强制升级error", ex);
            }
            return this.Request.CreateResponse();
        }
    }
}
