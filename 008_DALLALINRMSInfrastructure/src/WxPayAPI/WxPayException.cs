/*
 * Message-only exception that WxPayData throws for null fields and signature failures.
 */
using System;

namespace DALLALIN.RMS.Infrastructure.WxPayAPI
{
    /// <summary>
    /// 微信支付接口异常
    /// </summary>
    public class WxPayException : Exception
    {
        public WxPayException(string msg) : base(msg)
        {
        }
    }
}
