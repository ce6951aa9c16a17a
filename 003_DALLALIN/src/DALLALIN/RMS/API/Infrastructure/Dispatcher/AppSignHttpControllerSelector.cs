/*
 * Rewrites route values in place before the default Web API controller lookup runs, so that one
 * route table serves both client-prefixed URLs and plain ones. A catch-all pathInfo value is split
 * on '/' into controller, action and id. Otherwise, when app_sign names a known controller and
 * controller does not, the values are shifted one place to the left. GetControllerMapping from the
 * base selector decides what counts as a controller. Later action selection sees the rewritten
 * values.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;
using System.Web.Http.Routing;

namespace DALLALIN.RMS.API.Infrastructure.Dispatcher
{
    /// <summary>
    /// 控制器选择：路由 {app_sign}/{controller}/{action}/{id} 中 app_sign 是客户端标识（如 pad、mpos），按 controller 选择控制器；
    /// controller 不是控制器而 app_sign 是时，这是 {controller}/{action}/{id} 的请求；mpos/{*pathInfo} 按 {controller}/{action}/{id} 拆分
    /// </summary>
    public class AppSignHttpControllerSelector : DefaultHttpControllerSelector
    {
        private const string AppSignKey = "app_sign";
        private const string ControllerKey = "controller";
        private const string ActionKey = "action";
        private const string IdKey = "id";
        private const string PathInfoKey = "pathInfo";

        public AppSignHttpControllerSelector(HttpConfiguration configuration)
            : base(configuration)
        {
        }

        public override HttpControllerDescriptor SelectController(HttpRequestMessage request)
        {
            IHttpRouteData routeData = request.GetRouteData();
            if (routeData != null)
            {
                var values = routeData.Values;
                object value;
                // Example: pathInfo "order/list/5" becomes controller=order, action=list, id=5.
                // "order" alone sets only controller and leaves id optional. Empty segments from
                // doubled slashes are dropped, and an empty pathInfo leaves controller and action
                // as they were.
                if (values.TryGetValue(PathInfoKey, out value))
                {
                    //mpos/{controller}/{action}/{id}
                    var segments = (value as string ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    values.Remove(PathInfoKey);
                    if (segments.Length > 0)
                    {
                        values[ControllerKey] = segments[0];
                    }
                    if (segments.Length > 1)
                    {
                        values[ActionKey] = segments[1];
                    }
                    values[IdKey] = segments.Length > 2 ? (object)segments[2] : RouteParameter.Optional;
                }
                else if (values.TryGetValue(AppSignKey, out value) && !IsController(values, ControllerKey) && IsController(values, AppSignKey))
                {
                    //{controller}/{action}/{id}
                    object id;
                    // The old action has to be read before it is overwritten, because it becomes
                    // the id.
                    values.TryGetValue(ActionKey, out id);
                    values[ActionKey] = values[ControllerKey];
                    values[ControllerKey] = value;
                    values[IdKey] = id ?? RouteParameter.Optional;
                    values.Remove(AppSignKey);
                }
            }
            return base.SelectController(request);
        }

        private bool IsController(IDictionary<string, object> values, string key)
        {
            object name;
            // Returns false for a missing value or a non-string value, so only string names are
            // looked up in the controller mapping.
            return values.TryGetValue(key, out name) && name is string && GetControllerMapping().ContainsKey((string)name);
        }
    }
}
