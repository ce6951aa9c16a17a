/*
 * Reads client identity and device details from custom request headers. It keeps a process-wide
 * per-session store keyed by the SessionID header, and resolves which staff member authorizes an
 * operation. Device fields come from a single Cyterel-Header value, split into key=value segments
 * by GetFlagInfo. Credentials come from the user, pwd and Authorizer-StaffId headers.
 * GetOperateAuthorizer can fall back to an authorization saved in the session store.
 * HandleException turns any exception into a JSON result sent with status 200. OrderDishSession
 * separately remembers which session ids have been saved.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Garlavex.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business.Infrastructure;
using System.Net;
using System;
using System.Web.Http.Controllers;
using System.IO;
using static DALLALIN.RMS.Infrastructure.POSSystem;
using System.Security.Authentication;

namespace DALLALIN.RMS.Services.PadApi
{
    public static class PadApiHelper
    {
        /// <summary>
        /// Guards _apiSession: ApiSession and RemoveSession both take this lock around the outer
        /// dictionary.
        /// </summary>
        static object lockerSession = new object();

        /// <summary>
        /// The outer key is the SessionID header value; the inner dictionary holds per-session
        /// values such as "verify_operation". An entry lives until RemoveSession is called for that
        /// id.
        /// </summary>
        static Dictionary<string, Dictionary<string, object>> _apiSession = new Dictionary<string, Dictionary<string, object>>();
        /// <summary>
        /// Resolves the authorizing staff id in priority order. A non-blank user header is looked
        /// up by login name and checked against pwd. Failing that, a positive Authorizer-StaffId is
        /// looked up by id with the same checks. Failing that, an AuthorizationModel stored in the
        /// session is used; otherwise the ServiceContext user is used. Returns 0 when there is no
        /// ServiceContext.
        /// </summary>
        public static int GetOperateAuthorizer(HttpRequestMessage request)
        {
            if (ServiceContext.Current == null)
                return 0;

            

            // GetAuthUser returns an empty string when the header is absent, so Trim does not fail
            // on a missing user header.
            var user = GetAuthUser(request).Trim();
            var pwd = GetAuthPassword(request);
            if (!string.IsNullOrWhiteSpace(user))
            {
                var info = UserBiz.Instance.GetUserInfoByLoginName(user);
                if (info == null)
                    throw new AuthorizationException("此账号不存在", "此账号不存在");

                // Both sides are lower-cased, so upper- and lower-case hex digests of the same
                // password match.
                if (info.LoginPassword.ToLower() != SecurityUtil.ConvertToMD5(pwd).ToLower())
                    throw new AuthorizationException("密码错误", "密码错误");

                if (info.UserStatus == 2)
                    throw new AuthorizationException("此账号已停用", "此账号已停用");

                return info.StaffId;
            }
            else
            {
                var authorizeStaffId = GetAuthorizerStaffId(request);
                if (authorizeStaffId > 0)
                {
                    var info = UserBiz.Instance.GetUserByStaffId(authorizeStaffId);
                    if (info == null)
                        throw new AuthorizationException("此账号不存在", "此账号不存在");

                    if (info.LoginPassword.ToLower() != SecurityUtil.ConvertToMD5(pwd).ToLower())
                        throw new AuthorizationException("密码错误", "密码错误");

                    if (info.UserStatus == 2)
                        throw new AuthorizationException("此账号已停用", "此账号已停用");

                    // A system account returns the id from its user record; any other account
                    // returns the header value.
                    if (info.IsSystem == 1)
                        return info.StaffId;

                    return authorizeStaffId;
                }
                else
                {
                    // GetSessionAuthorization goes through ApiSession, which throws
                    // BusinessException without a SessionID header and creates an empty session
                    // entry for an unseen id.
                    AuthorizationModel am = GetSessionAuthorization(request);

                    if (am != null)
                        return am.LoginUserId;

                    // 取会话中的操作员
                    return (int)ServiceContext.Current.User.StaffId;
                }
            }
        }

        public static string GetTerminalsSystemName(TerminalsType terminal)
        {
            return terminal.GetDescription();
        }

        /// <summary>
        /// 返回来自 iPad 客户端的请求IP地址
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static string GetClientIP(HttpRequestMessage request)
        {
            return GetFlagInfo(request, "IP");
        }

        /// <summary>
        /// 返回来自 iPad 客户端的请求设备ID
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static string GetClientDeviceId(HttpRequestMessage request)
        {
            return GetFlagInfo(request, "DeviceId");
        }

        /// <summary>
        /// 返回来自 iPad 客户端的请求设备ID,不包含filename中非法字符
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static string GetInvalidFileNameClientDeviceId(HttpRequestMessage request)
        {
            var deviceId = GetClientDeviceId(request);
            if(string.IsNullOrWhiteSpace(deviceId))
                throw new MessageException("设备ID错误！");

            // Removes every character reported by Path.GetInvalidFileNameChars so the id can be
            // used as a file name, for example "ab/cd" becomes "abcd". An id made only of such
            // characters comes back empty, because the blank check runs before stripping.
            var invalidChars = Path.GetInvalidFileNameChars();
            foreach (var invalidChar in invalidChars)
            {
                deviceId = deviceId.Replace(invalidChar.ToString(), "");
            }
            return deviceId;
        }

        /// <summary>
        /// 返回来自 iPad 客户端的头部指定信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static string GetFlagInfo(HttpRequestMessage request, string flag)
        {
            // Expects exactly one header value such as "DeviceId=X;DeviceType=3.1;AppSign=PAD". It
            // takes the first segment containing the flag text and returns what follows '='. A
            // missing header, more than one value, no matching segment, or a segment that does not
            // split into exactly two parts (for example "Token=a=b") all give an empty string.
            if (request.Headers.Contains("Cyterel-Header"))
            {
                var values = request.Headers.GetValues("Cyterel-Header").ToList();
                if (values.Count != 1)
                    return string.Empty;

                var info = values[0].Split(';').ToList().Find(h => h.IndexOf(flag) > -1);
                if (info == null)
                    return string.Empty;
                var temp = info.Split('=');
                if (temp.Length != 2)
                    return string.Empty;
                return temp[1];
            }
            else
            {
                 return string.Empty;
            }
            
        }

        /// <summary>
        /// 返回来自 iPad 客户端的请求终端类型
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static TerminalsType GetTerminalType(HttpRequestMessage request)
        {
            // Only the first character decides, so "3.4" maps to MPOS; a blank value or any other
            // prefix gives Other.
            var deviceType = GetFlagInfo(request, "DeviceType");
            if (!string.IsNullOrWhiteSpace(deviceType))
            {
                if (deviceType.StartsWith("1"))
                    return TerminalsType.PAD;
                else if (deviceType.StartsWith("2"))
                    return TerminalsType.DCB;
                else if (deviceType.StartsWith("3"))
                    return TerminalsType.MPOS;
            }
            return TerminalsType.Other;
        }

        /// <summary>
        /// 返回来自 iPad 客户端的请求设备类型
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static string GetClientDeviceType(HttpRequestMessage request)
        {
            return GetFlagInfo(request, "DeviceType");
        }

        /// <summary>
        /// 返回来自 iPad 客户端的请求MPOS设备类型
        /// "3.X"表示MPOS类型
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static MPOSDeviceType GetMPOSType(HttpRequestMessage request)
        {
            // Needs an exact match: "3.1" gives AndroidNormal, while "3.10" or "3" gives NotMPOS.
            var deviceType = GetClientDeviceType(request);
            if (deviceType == "3.1")
                return MPOSDeviceType.AndroidNormal;
            else if (deviceType == "3.2")
                return MPOSDeviceType.IBox;
            else if (deviceType == "3.3")
                return MPOSDeviceType.Lakala;
            else if (deviceType == "3.4")
                return MPOSDeviceType.WangPos;
            else if (deviceType == "3.5")
                return MPOSDeviceType.SunmiM1;
            else
                return MPOSDeviceType.NotMPOS;
        }

        /// <summary>
        /// 返回前端设备类型(1=Pad,3=pos,4=browser)
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static int GetClientType(HttpRequestMessage request)
        {
            // Without AppSign PAD the result is 4. With it, a DeviceType starting with "1" returns
            // 3, and any other DeviceType, including empty, returns 1.
            if (IsPadAppSign(request))
            {
                if (GetClientDeviceType(request).StartsWith("1"))
                    return 3;
                else
                    return 1;
            }
            else
            {
                return 4;
            }
        }

        /// <summary>
        /// 返回设备类型所对应的终端类型
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static TerminalsType GetRegisterTerminalType(HttpRequestMessage request)
        {
            // Unlike GetTerminalType, this throws for unknown types. Prefixes "1" and "2" both
            // register as PAD and "3" as MPOS; an empty DeviceType reaches the exception.
            var clientDeviceType = GetClientDeviceType(request);
            if (clientDeviceType.StartsWith("3"))
                return TerminalsType.MPOS;
            else if (clientDeviceType.StartsWith("1") || clientDeviceType.StartsWith("2"))
                return TerminalsType.PAD;

            throw new MessageException("没有终端类型为" + clientDeviceType + "的定义！");
        }

        public static bool IsPadAppSign(HttpRequestMessage request)
        {
            var appSign = GetFlagInfo(request, "AppSign");
            // An absent AppSign yields an empty string, which never equals "PAD"; the comparison
            // ignores case under the current culture.
            return appSign.Equals("PAD", StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Returns the live inner dictionary, creating it on first use, so callers' changes persist
        /// for later requests with the same SessionID.
        /// </summary>
        public static Dictionary<string, object> ApiSession(HttpRequestMessage request)
        {
            var sid = GetSessionId(request);
            lock (lockerSession)
            {
                if (!_apiSession.ContainsKey(sid))
                    _apiSession.Add(sid, new Dictionary<string, object>());

                return _apiSession[sid];
            }
        }

        /// <summary>
        /// 会话中保存的授权（verify_operation），没有或不是 AuthorizationModel 时返回 null
        /// </summary>
        public static AuthorizationModel GetSessionAuthorization(HttpRequestMessage request)
        {
            var session = ApiSession(request);
            if (session.ContainsKey("verify_operation"))
                return session["verify_operation"] as AuthorizationModel;
            return null;
        }

        /// <summary>
        /// Unlike the user, pwd and Authorizer-StaffId readers, which return empty or 0, a missing
        /// SessionID throws; when several values exist, the first is used.
        /// </summary>
        public static string GetSessionId(HttpRequestMessage request)
        {
            if (request == null)
                throw new BusinessException("SID不能为空！");

            if (!request.Headers.Contains("SessionID"))
                throw new BusinessException("SID不能为空！");

            var toId = request.Headers.GetValues("SessionID");

            if (toId == null || toId.Count() == 0)
                throw new BusinessException("SID不能为空！");

            return toId.First();
        }

        public static string GetAuthUser(HttpRequestMessage request)
        {
            if (request == null)
                return string.Empty;

            if (!request.Headers.Contains("user"))
                return string.Empty;

            var toId = request.Headers.GetValues("user");

            if (toId == null || toId.Count() == 0)
                return string.Empty;

            return toId.First();
        }

        public static int GetAuthorizerStaffId(HttpRequestMessage request)
        {
            if (request == null)
                return 0;

            if (!request.Headers.Contains("Authorizer-StaffId"))
                return 0;

            var toId = request.Headers.GetValues("Authorizer-StaffId");

            if (toId == null || toId.Count() == 0)
                return 0;

            // 0 is passed as the fallback, and GetOperateAuthorizer skips the Authorizer-StaffId
            // path for any result of 0 or less.
            return TryConvertUtil.ToInt(toId.First(), 0);
        }

        public static string GetAuthPassword(HttpRequestMessage request)
        {
            if (request == null)
                return string.Empty;

            if (!request.Headers.Contains("pwd"))
                return string.Empty;

            var toId = request.Headers.GetValues("pwd");

            if (toId == null || toId.Count() == 0)
                return string.Empty;

            return toId.First();
        }

        /// <summary>
        /// Drops the whole session entry, including any saved verify_operation authorization; the
        /// next ApiSession call for that id starts empty.
        /// </summary>
        public static void RemoveSession(HttpRequestMessage request)
        {
            var sid = GetSessionId(request);
            lock (lockerSession)
            {
                _apiSession.Remove(sid);
            }
        }

        /// <summary>
        /// Returns fixed texts for the listed payment and bill operations; every other Operation
        /// falls back to its enum description.
        /// </summary>
        public static string GetOperationDescription(Operation op)
        {
            switch (op)
            {
                case Operation.BankCardPay:
                    return "银行卡付款";
                case Operation.FreeBill:
                    return "免单";
                case Operation.Deposit:
                    return "订金付款";
                case Operation.CashPay:
                    return "现金付款";
                case Operation.HangBill:
                    return "挂账";
                case Operation.MemberCardPay:
                    return "会员卡付款";
                case Operation.Tickets:
                    return "票券付款";
                case Operation.Alipay:
                    return "支付宝支付";
                case Operation.WeChatPay:
                    return "微信刷卡支付";
                default:
                    return op.GetDescription();
            }
        }

        /// <summary>
        /// Logs the error, picks a ResultCode and message by exception type, and replaces the
        /// action's response with that object as JSON under HTTP 200. Clients must therefore read
        /// failure from ResultCode rather than from the status code.
        /// </summary>
        public static void HandleException(HttpActionContext context, Exception ex)
        {
            object failedResult = null;
            LogUtil.Error("错误", ex);
            // The type checks run in order and the first match wins, so an exception deriving from
            // an earlier-checked type takes that earlier branch.
            if (ex is Evt.Framework.Common.MessageException)
            {
                failedResult = new
                {
                    ResultCode = ActionResultCode.Failed,
                    Message = ex.Message
                };
            }
            else if (ex is Evt.Framework.Common.BusinessException)
            {
                // Every BusinessException branch sends the message as mapped by ErrorHandler, not
                // the raw exception text.
                Evt.Framework.Common.BusinessException be = ex as Evt.Framework.Common.BusinessException;

                // 获取低级错误的描述
                var errorMsg = ErrorHandler.GetErrorMessage(be.Message);

                if (be.IsMessageException)
                {
                    failedResult = new
                    {
                        ResultCode = ActionResultCode.Failed,
                        Message = errorMsg
                    };
                }
                else if (be.IsForeProcessException)
                {
                    // 需要客户端处理确认后再提交！
                    failedResult = new
                    {
                        ResultCode = ActionResultCode.WaitForClientConfirm,
                        Message = errorMsg
                    };
                }
                else
                {
                    failedResult = new
                    {
                        ResultCode = ActionResultCode.Failed,
                        Message = errorMsg
                    };
                }
            }
            else if (ex is AuthenticationException)
            {
                failedResult = new
                {
                    ResultCode = ActionResultCode.Relogin,
                    Message = ex.Message
                };
            }
            else if (ex is Evt.Framework.Common.AuthorizationException)
            {
                // Sends the exception's Detail rather than its Message.
                Evt.Framework.Common.AuthorizationException aex = ex as Evt.Framework.Common.AuthorizationException;
                failedResult = new
                {
                    ResultCode = ActionResultCode.Error,
                    Message = aex.Detail
                };
            }
            else if (ex is System.TimeoutException)
            {
                failedResult = new
                {
                    ResultCode = ActionResultCode.Failed,
                    Message = "服务器连接超时！"
                };
            }
            else if(ex is UnVerifiedException) // 追加统一验证功能！！
            {
                failedResult = new
                {
                    ResultCode = ActionResultCode.UnVerified,
                    Message = ex.Message
                };
            }
            else
            {
                // An unrecognized exception is logged a second time, and the client gets a generic
                // apology instead of the exception text.
                LogUtil.Error("服务器错误", ex);

                failedResult = new
                {
                    ResultCode = ActionResultCode.Failed,
                    Message = "非常抱歉！系统发生了错误，请重试。"
                };
            }
            context.Response = context.Request.CreateResponse(HttpStatusCode.OK,
                                                        failedResult, "application/json");
            // Content-Type sits in the content's own headers, not in this collection, so clearing
            // it keeps the JSON type.
            context.Response.Headers.Clear();
        }
    }

    /// <summary>
    /// Each instance wraps one id, but the set of saved ids is static, shared by every instance for
    /// the process lifetime, and only ever added to.
    /// </summary>
    public class OrderDishSession
    {
        static Dictionary<string, bool> _dic = new Dictionary<string, bool>();
        static object locker = new object();

        string _sessionId = string.Empty;

        /// <summary>
        /// The blank check runs after assignment but still throws, so no instance holds a blank id.
        /// </summary>
        public OrderDishSession(string sessionId)
        {
            _sessionId = sessionId;
            if(string.IsNullOrWhiteSpace(_sessionId))
                throw new MessageException("请输入会话ID！");
        }

        /// <summary>
        /// 检查“会话ID”是否已提交“取餐指令”
        /// </summary>
        /// <returns></returns>
        public bool CheckExists()
        {
            // Returns true once SaveSession has run for the same id through any instance.
            lock (locker)
            {
                return _dic.ContainsKey(_sessionId);
            }
        }

        public void SaveSession()
        {
            lock (locker)
            {
                // Indexer assignment, so saving the same id twice does not throw.
                _dic[_sessionId] = true;
            }
        }
    }
}
