/*
 * Base class for services that turns a failed back-office operation into a BusinessException with
 * a short user-facing message, logging the original exception first.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure;
using System;
namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 基础类
    /// </summary>
    public class BaseService
    {
        protected void ThrowHQTransaction(Exception ex)
        {
            string msg = string.Empty;
            // A MySQL connection failure becomes the fixed text for server connection failed, and
            // an XAER_RMFAIL error becomes a generic failure text plus an extra log line. Any
            // other error keeps its own message.
            if (!string.IsNullOrWhiteSpace(ex.Message)
                && ex.Message.IndexOf("Unable to connect to any of the specified MySQL hosts") > -1)
            {
                msg = "服务器连接失败";
            }
            else if (ex.Message.StartsWith("XAER_RMFAIL"))
            {
                msg = "操作发生异常";
                LogUtil.Error("XA事务与普通事务冲突");
            }
            else
            {
                msg = ex.Message;
            }
            LogUtil.Error("操作发生异常", ex);
            // Every path ends here, so the method never returns normally; the message gets a
            // suffix pointing the user to the log.
            throw new BusinessException(msg + ",详情请参阅日志");
        }
    }
}
