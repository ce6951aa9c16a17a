/*
 * Holds per-thread call state, namely the context user, the request terminal and the last
 * authorizer, in a ThreadStatic field. Each thread lazily gets its own empty context on first
 * access, and a thread sees another thread's values only when that context is assigned to Current.
 * Shop is shared across threads because it returns the ShopConfig singleton.
 */
using System;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business.Infrastructure
{
    /// <summary>
    /// 服务上下文：当前线程的登录用户、请求终端和授权人。
    /// 每个线程一份；后台线程把调用方的上下文作为参数传入后再赋给 Current。
    /// </summary>
    [Serializable]
    public class ServiceContext
    {
        /// <summary>
        /// The field has no initializer because a ThreadStatic initializer would run for only one
        /// thread. The Current getter creates the instance lazily instead.
        /// </summary>
        [ThreadStatic]
        private static ServiceContext _current;

        /// <summary>
        /// 当前线程的上下文，没有时新建一个空的
        /// </summary>
        public static ServiceContext Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new ServiceContext();
                }
                return _current;
            }
            set
            {
                _current = value;
            }
        }

        /// <summary>
        /// 服务上下文用户
        /// </summary>
        public DTO.Common.IServiceContextUser ContextUser { get; set; }

        /// <summary>
        /// 当前登录用户，未登录时为 null
        /// </summary>
        public LoginInfo User
        {
            get
            {
                return ContextUser == null ? null : ContextUser.User;
            }
            // Setting User creates a DefaultServiceContextUser only when none exists, so an
            // existing ContextUser keeps its type and only its user changes. Assigning null still
            // creates one.
            set
            {
                if (ContextUser == null)
                {
                    ContextUser = new DefaultServiceContextUser();
                }
                ContextUser.User = value;
            }
        }

        /// <summary>
        /// 请求终端
        /// </summary>
        public IRequestTerminal RequestTerminal { get; set; }

        /// <summary>
        /// 最后一次操作的授权人（员工Id），0 表示没有授权人
        /// </summary>
        public int LastOperateAuthorizer { get; set; }

        /// <summary>
        /// 当前门店
        /// </summary>
        public ShopConfig Shop
        {
            get
            {
                return ShopConfig.Instance;
            }
        }

        /// <summary>
        /// 读取登录用户，读取出错时返回 null
        /// </summary>
        public LoginInfo GetUserWithoutError()
        {
            // Any exception from reading User, which goes through the ContextUser implementation,
            // is logged and turned into null.
            try
            {
                return User;
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取当前登录用户失败", ex);
                return null;
            }
        }
    }
}
