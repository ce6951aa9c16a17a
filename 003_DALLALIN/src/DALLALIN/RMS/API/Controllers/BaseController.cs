/*
 * A base Web API controller that wraps every result in an anonymous envelope with a ResultCode and
 * a Data field, and attaches two filters that controllers deriving from it inherit. OK and Success
 * run DataTable and DataSet values through ConvertUtil before wrapping them, while Failed,
 * RepeatSubmit, Confirm and UnVerified put a message in Data under their own codes. The action
 * filter forces JSON output by replacing the Accept header before the action runs, and afterwards
 * adds no-cache headers when the request carries a "v" property. The exception filter hands any
 * unhandled exception to PadApiHelper.HandleException.
 */
extern alias formatting;
using Evt.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services.PadApi;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Net.Http;
using formatting::System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using DALLALIN.RMS.API.Handels;

namespace DALLALIN.RMS.API.Controllers
{
    [BaseController.WebAPIFilter]
    [BaseController.UnhandledExceptionFilter]
    public class BaseController : ApiController
    {
        /// <summary>
        /// A GET-reachable health check, which returns the success envelope with Data set to "ok".
        /// </summary>
        [AcceptVerbs("GET")]
        public object Index()
        {
            return OK();
        }

        protected object OK()
        {
            return OK(null);
        }

        /// <summary>
        /// The checks run in a fixed order: DataTable becomes a list, DataSet becomes a dictionary,
        /// null becomes the text "ok", and anything else is passed through. For example, OK(5)
        /// yields ResultCode Success with Data 5.
        /// </summary>
        protected object OK(object data)
        {
            object result = null;
            if ((data as DataTable) != null)
            {
                var res = ConvertUtil.ConvertDataTableToList((data as DataTable));
                result = new { ResultCode = ActionResultCode.Success, Data = res };
            }
            else if ((data as DataSet) != null)
            {
                var res = ConvertUtil.ConvertDataSetToDictionary((data as DataSet));
                result = new { ResultCode = ActionResultCode.Success, Data = res };
            }
            else if (data == null)
            {
                result = new { ResultCode = ActionResultCode.Success, Data = "ok" };
            }
            else
            {
                result = new { ResultCode = ActionResultCode.Success, Data = data };
            }

            return result;
        }

        /// <summary>
        /// Works like OK, except that a null value is replaced by "ok" only when T is string.
        /// Success&lt;SomeDto&gt;(null) therefore returns Success with Data null, not "ok".
        /// </summary>
        protected object Success<T>(T data)
        {
            object result = null;
            if ((data as DataTable) != null)
            {
                var res = ConvertUtil.ConvertDataTableToList((data as DataTable));
                result = new { ResultCode = ActionResultCode.Success, Data = res };
            }
            else if ((data as DataSet) != null)
            {
                var res = ConvertUtil.ConvertDataSetToDictionary((data as DataSet));
                result = new { ResultCode = ActionResultCode.Success, Data = res };
            }
            else if (data == null && typeof(T) == typeof(string))
            {
                result = new { ResultCode = ActionResultCode.Success, Data = "ok" };
            }
            else
            {
                result = new { ResultCode = ActionResultCode.Success, Data = data };
            }

            return result;
        }

        /// <summary>
        /// These four helpers return the same envelope shape as OK. Only ResultCode differs, and
        /// the message text goes into Data for the client to show.
        /// </summary>
        protected object Failed(string message)
        {
            return new { ResultCode = ActionResultCode.Failed, Data = message };
        }

        protected object RepeatSubmit(string message)
        {
            return new { ResultCode = ActionResultCode.RepeatSubmit, Data = message };
        }

        protected object Confirm(string message)
        {
            return new { ResultCode = ActionResultCode.WaitForClientConfirm, Data = message };
        }

        protected object UnVerified(string message)
        {
            return new { ResultCode = ActionResultCode.UnVerified, Data = message };
        }

        #region 内部类

        [AttributeUsage(AttributeTargets.Class)]
        public class WebAPIFilterAttribute : ActionFilterAttribute
        {
            /// <summary>
            /// Clearing Accept and then adding only application/json makes content negotiation
            /// choose the JSON formatter, whatever the client originally asked for.
            /// </summary>
            public override void OnActionExecuting(HttpActionContext actionContext)
            {
                base.OnActionExecuting(actionContext);
                var request = actionContext.Request;

                #region 设置输出格式

                //直接输出Json结果
                actionContext.Request.Headers.Accept.Clear();
                actionContext.Request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                #endregion

                #region 读取Cookies

                var cookie = request.Headers.GetCookies("SessionID");

                #endregion
            }


            /// <summary>
            /// Response is null when the action threw, so the header step is skipped in that case
            /// and the exception filter deals with the failure.
            /// </summary>
            public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
            {
                var Controller = (BaseController)actionExecutedContext.ActionContext.ControllerContext.Controller;
                var Action = actionExecutedContext.ActionContext.ActionDescriptor.ActionName;
                var viewName = string.Empty;
                if (Action != null)
                {
                    viewName = Action;
                }

                if (actionExecutedContext.Response != null)
                {
                    if (actionExecutedContext.ActionContext.Request.Properties.ContainsKey("v"))
                    {
                        actionExecutedContext.ActionContext.Response.Headers.Add("Pragma", "no-cache");
                        actionExecutedContext.ActionContext.Response.Headers.Add("Expires", "0");
                    }
                }

                base.OnActionExecuted(actionExecutedContext);
            }

            /// <summary>
            /// Flattens a NameValueCollection into a JSON object. A key with several values becomes
            /// one comma-joined string, because of how the collection's indexer works, so
            /// a=1&amp;a=2 gives {"a":"1,2"}.
            /// </summary>
            private String GetJson(NameValueCollection collection)
            {
                var dict = new Dictionary<string, string>();
                foreach (var key in collection.AllKeys)
                {
                    dict.Add(key, collection[key]);
                }
                return JsonConvert.SerializeObject(dict);
            }
        }

        public class UnhandledExceptionFilter : ExceptionFilterAttribute
        {
            /// <summary>
            /// The response for the failed action is left to PadApiHelper.HandleException, which
            /// receives both the action context and the exception.
            /// </summary>
            public override void OnException(HttpActionExecutedContext context)
            {
                var ex = context.Exception;
                PadApiHelper.HandleException(context.ActionContext, ex);
            }
        }

        #endregion
    }
}
