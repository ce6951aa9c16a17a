/*
 * Runs around each tablet API action: before the action it registers or refreshes the calling
 * device record, restores the session login into the service context and enforces login and
 * per-operation rights. After the action it clears any one-shot operation authorization, gzips
 * bodies over 200 bytes, forces a JSON UTF-8 content type, and logs a warning when the request ran
 * longer than the configured threshold. Login, authorizer and device details come from
 * PadApiHelper, and the per-request session state under "login_info" and "verify_operation" is
 * shared between the before and after steps.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.Common;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using System.Reflection;
using DALLALIN.RMS.DTO.API;
using static DALLALIN.RMS.Infrastructure.POSSystem;
using System.Security.Authentication;

namespace DALLALIN.RMS.Services.PadApi
{
    /// <summary>
    /// 携带Pad数据的Attribute
    /// </summary>
    public class PadApiFilterAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// Tick count taken in OnActionExecuting and subtracted in OnActionExecuted to get the
        /// elapsed milliseconds.
        /// </summary>
        private long _beginTime;
        /// <summary>
        /// Cached slow-request threshold in milliseconds, where 0 means not loaded yet.
        /// </summary>
        private static int _logApiTime = 0;
        public static int LogApiTime
        {
            get
            {
                // Because 0 is the not-loaded marker, a configured value of 0 makes every read
                // repeat the lookup.
                if (_logApiTime == 0)
                {
                    try
                    {
                        _logApiTime = new DALLALIN.RMS.Business.SystemKeyValueCollect().GetWriteApiRequestLogTime();

                    }
                    catch (Exception)
                    {
                        // Any failure reading the setting falls back to a 100 ms threshold, and
                        // that value is then cached.
                        _logApiTime = 100;
                    }
                }

                return _logApiTime;
            }
        }

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            // Started before the checks so their cost counts toward the elapsed time logged
            // afterward.
            _beginTime = Environment.TickCount;

            try
            {
                //检查终端
                CheckTerminal(actionContext);

                //检查登录及操作权限
                CheckLoginAndOperation(actionContext);
            }
            catch (Exception ex)
            {
                // Both the terminal and the login checks report failure by throwing, and any
                // exception they raise is passed to PadApiHelper.HandleException along with the
                // context.
                PadApiHelper.HandleException(actionContext, ex);
            }

            base.OnActionExecuting(actionContext);


        }

        public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
        {
            var action = actionExecutedContext.ActionContext.ActionDescriptor.ActionName;
            //移除操作授权
            if (!action.Equals("VerifyOperation", StringComparison.OrdinalIgnoreCase) &&
                !action.Equals("Verify", StringComparison.OrdinalIgnoreCase) && !action.Equals("DoOrderConfirm", StringComparison.OrdinalIgnoreCase)) //确认时可以多次验证
            {
                // Dropping this entry after any other action means an authorization granted
                // through VerifyOperation covers only the next action. The three named actions
                // keep it, so an order confirmation can be verified more than once.
                var operationKey = "verify_operation";
                if (PadApiHelper.ApiSession(actionExecutedContext.Request).ContainsKey(operationKey))
                {
                    PadApiHelper.ApiSession(actionExecutedContext.Request).Remove(operationKey);
                }
            }

            #region Gzip Response
            HttpResponseMessage response = actionExecutedContext.Response;
            if (response != null)   //有可能服务端专门生成了response返回到了客户端
            {
                HttpContent content = response.Content;
                if (content != null)
                {
                    // The body is read in full synchronously so its length can be compared with
                    // the 200-byte threshold.
                    System.IO.Stream respStream = content.ReadAsStreamAsync().Result;

                    // The header is removed for every body and re-added below, so both compressed
                    // and plain bodies end up labelled as JSON UTF-8.
                    content.Headers.Remove("Content-Type");
                    if (respStream.Length > 200)
                    {
                        // Rewinds the stream before compressing, since CompressStream reads from
                        // the current position. For example, a 150-byte body is sent as is, while
                        // a 5000-byte body is replaced by a gzip stream.
                        respStream.Position = 0;
                        System.IO.Stream s1 = CompressStream(respStream);
                        content = new StreamContent(s1);

                        response.Content = content;

                        response.Content.Headers.Add("Content-encoding", "gzip");

                    }
                    response.Content.Headers.Add("Content-Type", "application/json;charset=UTF-8");
                }
            }

            #endregion


            base.OnActionExecuted(actionExecutedContext);
            // The elapsed time covers both checks, the action and the compression step.
            long tickTime = Environment.TickCount - _beginTime;

            if (tickTime > LogApiTime)
            {
                LogUtil.Warn(string.Format("请求{0}耗时：{1}ms", actionExecutedContext.Request.RequestUri.PathAndQuery, tickTime));
            }

        }

        /// <summary>
        /// 使用gzip压缩内容
        /// </summary>
        /// <param name="sourceStream"></param>
        /// <returns></returns>
        public Stream CompressStream(Stream sourceStream)
        {
            // Create a MemoryStream.
            MemoryStream outputMemStream = new MemoryStream();

            // Create a GZipStream with the CompressionMode.Compress enumeration value.
            using (GZipStream compressedzipStream = new GZipStream(outputMemStream, CompressionMode.Compress, true))
            {
                // The whole source is buffered at once, so its length must be known and it must be
                // positioned at its start.
                byte[] bytes = new byte[sourceStream.Length];

                // A single Read call must return every byte, otherwise ApplicationException is
                // thrown and nothing is returned.
                int nBytesRead = sourceStream.Read(bytes, 0, bytes.Length);
                if (nBytesRead != bytes.Length)
                {
                    throw new System.ApplicationException();
                }

                compressedzipStream.Write(bytes, 0, bytes.Length);

            } //  Make sure we dispose the GZipStream object; otherwise the decompression fails.

            // Rewind the outputMemStream.
            outputMemStream.Position = 0;
            // leaveOpen is true so disposing the GZipStream writes its trailer without closing
            // this stream, which is returned rewound to position 0.
            return outputMemStream;
        }
        /// <summary>
        /// 获取并检查终端是否存在
        /// </summary>
        /// <param name="actionContext">请求上下文</param>
        private void CheckTerminal(HttpActionContext actionContext)
        {
            // The client device id is the terminal code used to look up the stored POS computer
            // record.
            string posCode = PadApiHelper.GetClientDeviceId(actionContext.Request);
            var t = PosComputerBiz.Instance.GetPosComputerInfoByCode(posCode);
            if (t == null)
            {
                DefaultRequestTerminal terminals = new DefaultRequestTerminal();
                terminals.TerminalType = PadApiHelper.GetTerminalType(actionContext.Request);
                string terminalsIp = PadApiHelper.GetClientIP(actionContext.Request);
                string deviceId = PadApiHelper.GetClientDeviceId(actionContext.Request);
                try
                {
                    // A failure to resolve the display name is ignored, so the terminal is still
                    // created with Name left unset.
                    terminals.Name = PadApiHelper.GetTerminalsSystemName(terminals.TerminalType);
                }
                catch { }
                terminals.IP = terminalsIp;
                terminals.Code = deviceId;
                PosComputerBiz.Instance.CreatePosComputerInfo(terminals);
            }
            else
            {
                var terminalType = PadApiHelper.GetTerminalType(actionContext.Request);
                // Writes to the store only when the stored IP or device type differs from the
                // current request, and updates both fields together.
                if (t.ComputerIp != PadApiHelper.GetClientIP(actionContext.Request) || t.DeviceType != ((int)(terminalType)))
                {
                    t.ComputerIp = PadApiHelper.GetClientIP(actionContext.Request);
                    t.DeviceType = (int)terminalType;
                    PosComputerBiz.Instance.UpdatePosComputerInfo(new System.Collections.Generic.List<DTO.DataModel.PosComputerInfo>() { t });
                }
            }
        }

        /// <summary>
        /// 检测登录和操作权限
        /// </summary>
        /// <param name="actionContext"></param>
        private void CheckLoginAndOperation(HttpActionContext actionContext)
        {
            LoginInfo currLogin = null;

            //最初的登陆人要设置上下文否则会出异常
            if (PadApiHelper.ApiSession(actionContext.Request).ContainsKey("login_info"))
            {
                var loginInfoKey = "login_info";

                // The context is set before the SkipAuthorize check, so anonymous actions called
                // by a logged-in device still run under that user.
                currLogin = PadApiHelper.ApiSession(actionContext.Request)[loginInfoKey] as LoginInfo;
                if (currLogin != null)
                {
                    currLogin.LoginUserSessionId = PadApiHelper.GetSessionId(actionContext.Request);
                    PadApiServiceFacade.Instance(actionContext.Request).SetServiceContext(currLogin);
                }
            }

            //判断是否需要登录验证
            Collection<SkipAuthorizeAttribute> actionSkipC = actionContext.ActionDescriptor.GetCustomAttributes<SkipAuthorizeAttribute>();
            // Actions marked SkipAuthorize bypass every later login and permission check.
            if (actionSkipC != null && actionSkipC.Count > 0)
            {
                return;
            }

            if (!PadApiHelper.ApiSession(actionContext.Request).ContainsKey("login_info"))
            {
                throw new AuthenticationException("您还未登陆，不能进行此操作！");
            }

            // Covers a session entry that exists but is null or not a LoginInfo.
            if (currLogin == null)
            {
                throw new AuthenticationException("您还未登陆，不能进行此操作！");
            }
            if (ServiceContext.Current != null && ServiceContext.Current.ContextUser != null && ServiceContext.Current.ContextUser.User != null)
            {
                // Records who is authorizing operations in this request, when the context has a
                // user.
                ServiceContext.Current.LastOperateAuthorizer = PadApiHelper.GetOperateAuthorizer(actionContext.Request);
            }

            //判断是否需要授权验证
            Collection<VerifyOperationAttribute> actionC = actionContext.ActionDescriptor.GetCustomAttributes<VerifyOperationAttribute>();
            if (actionC != null && actionC.Count > 0)
            {
                #region 授权验证

                // Only the first VerifyOperation attribute on the action is used.
                VerifyOperationAttribute actionAuth = actionC[0];

                // Rights are checked for the operate authorizer sent with the request, not for the
                // logged-in user.
                UserInfo currUserInfo = Business.UserBiz.Instance.GetUserInfoByUserId(PadApiHelper.GetOperateAuthorizer(actionContext.Request));
                Operation operationType = actionAuth.OperatorType;
                if (operationType == Operation.OperateVerifyCode)
                {
                    var ipad_verify_order_dish = new IpadConfigKeyValueCollect()["ipad_verify_order_dish"];
                    // With the tablet setting ipad_verify_order_dish equal to "0", verify-code
                    // operations need no further checks.
                    if (ipad_verify_order_dish.Equals("0"))
                    {
                        return;
                    }
                }

                // A stopped user is rejected before any admin or rights check, with the
                // operation's numeric code as both messages.
                if ( currUserInfo.UserStatus == (int)DALLALIN.RMS.DTO.UserStatusType.Stop)
                {
                    throw new AuthorizationException(((int)operationType).ToString(), ((int)operationType).ToString());
                }

                // System users are granted every operation.
                if (currUserInfo.IsSystem == 1) // 赋予admin从权限
                {
                    return;
                }

                CheckUserRightResultDTO rightResult = DALLALIN.RMS.Business.UserBiz.Instance.CheckUserRight(currUserInfo.StaffId, operationType);
                if (rightResult.flag)
                {
                    return;
                }

                // If an authorizing account was named and lacks the right, the user is asked at
                // once for other credentials.
                if (!string.IsNullOrWhiteSpace(PadApiHelper.GetAuthUser(actionContext.Request).Trim()))
                {
                    string operationName = string.IsNullOrWhiteSpace(actionAuth.OperationName)
                      ? PadApiHelper.GetOperationDescription(operationType)
                      : actionAuth.OperationName;

                    throw new AuthorizationException("没有【" + operationName + "】操作权限", "没有【" + operationName + "】操作权限，请输入有权限的账号和密码");
                }
                else
                {
                    // With no authorizing account named, the request passes only if the session
                    // holds a "verify_operation" grant for this same operation type, which
                    // OnActionExecuted clears after the next action.
                    string operationKey = "verify_operation";

                    AuthorizationModel auth = null;

                    if (PadApiHelper.ApiSession(actionContext.Request).ContainsKey(operationKey))
                    {
                        auth = PadApiHelper.ApiSession(actionContext.Request)[operationKey] as AuthorizationModel;
                    }

                    if (auth == null || auth.OperationType != operationType)
                    {
                        string operationName = string.IsNullOrWhiteSpace(actionAuth.OperationName)
                            ? PadApiHelper.GetOperationDescription(operationType)
                            : actionAuth.OperationName;

                        throw new AuthorizationException("没有【" + operationName + "】操作权限", "没有【" + operationName + "】操作权限，请输入有权限的账号和密码");
                    }
                }

                #endregion
            }
        }
    }
}
