/*
 * Provides a lazily created singleton that answers two shop-level questions by asking ROMShopProxy
 * for the shop info: the IsWxOpen flag and the headquarters database connection string. Both
 * lookups need a registered shop and a non-null shop info, and otherwise throw BusinessException.
 * Results are kept in instance fields so later reads can skip the remote call, and a non-blank
 * Settings value takes priority for the connection string.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.Business
{
    public class ROMDatabaseProxy : ROMBase
    {
        private static object _instanceLock = new object();
        private static ROMDatabaseProxy _instance = null;
        private string _HQDBConnectionString;


        private ROMDatabaseProxy()
        {

        }

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both saw null from creating two instances.
        /// </summary>
        public static ROMDatabaseProxy Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMDatabaseProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        private bool isWxOpenInit = false;
        private bool _isWxOpen = false;
        public bool IsWxOpen
        {
            get
            {
                // Only a true result is kept: while the cached value is false, the shop info is
                // queried again on every read. Any BusinessException from that query reaches the
                // caller.
                if (!isWxOpenInit || !_isWxOpen)
                {
                    _isWxOpen = GetHQIsWxOpen();
                    isWxOpenInit = true;
                }
                return _isWxOpen;
            }
        }

        /// <summary>
        /// 调用线上获取店铺微小营业状态，失败报错
        /// </summary>
        /// <returns></returns>
        /// <exception cref="BusinessException"></exception>
        public bool GetHQIsWxOpen()
        {
            if (ShopConfig.Instance.IsRegistered)
            {
                var shopInfo = ROMShopProxy.Instance.GetShopInfo(true, 15);
                if (shopInfo != null)
                {
                    return shopInfo.IsWxOpen;
                }
                else
                {
                    throw new BusinessException("获取店铺信息出错！");
                }
            }
            else
            {
                throw new BusinessException("未注册店铺");
            }
        }
        public string HQDBConnectionString
        {
            get
            {
                // A non-blank Settings value always wins and is returned without being stored. The
                // remote lookup runs only when Settings is blank and nothing has been cached or
                // set yet.
                if (!string.IsNullOrWhiteSpace(Settings.Intance.HQDBConnectionString))
                {
                    return Settings.Intance.HQDBConnectionString;
                }
                else if (string.IsNullOrWhiteSpace(_HQDBConnectionString))
                {
                    _HQDBConnectionString = GetHQConnectionString();
                }
                return _HQDBConnectionString;
            }
            // A value set here is used only while the Settings connection string is blank.
            set
            {
                _HQDBConnectionString = value;
            }
        }

        public string GetHQConnectionString()
        {
            if (ShopConfig.Instance.IsRegistered)
            {
                var shopInfo = ROMShopProxy.Instance.GetShopInfo(true, 15);
                if (shopInfo != null)
                {
                    string dbConnectionString = shopInfo.DbString;
                    // If the value from NeedReplaceXAIp occurs in the connection string, every
                    // occurrence is replaced by NewXAIp. A blank configured value skips the
                    // replacement.
                    var xaip = ConfigUtil.NeedReplaceXAIp();
                    var newXap = ConfigUtil.NewXAIp();
                    if (!string.IsNullOrWhiteSpace(xaip) && dbConnectionString.Contains(xaip))
                    {
                        dbConnectionString = dbConnectionString.Replace(xaip, newXap);
                    }
                    return dbConnectionString;
                }
                else
                {
                    throw new BusinessException("获取店铺信息出错！");
                }
            }
            else
            {
                throw new BusinessException("未注册店铺");
            }
        }
    }
}
