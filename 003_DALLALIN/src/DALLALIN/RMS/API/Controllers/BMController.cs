/*
 * An API controller that derives from BaseController, so its actions get the shared JSON-only
 * output and exception handling; it holds only an empty constructor and an image root path under
 * the application base directory.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services.PadApi;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;
using System.Web.Http.Filters;

namespace DALLALIN.RMS.API.Controllers
{
    public class BMController : BaseController
    {
        public BMController()
        {
        }

        /// <summary>
        /// 图片保存的根目录
        /// </summary>
        private static string _saveImageRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UploadImage");
    }
}
