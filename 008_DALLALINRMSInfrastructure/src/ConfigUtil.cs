/*
 * Reads named settings from the application's appSettings section and exposes them as static
 * members. Every member reads through GetConfig, which turns a missing key into an empty string.
 * Numeric and flag values then go through TryConvertUtil with a fallback: 0 for integers, 1.06 for
 * the tax rate and false for flags. Nothing is cached in this class, so each access repeats the
 * lookup. ConfigurationManager itself loads the file once, so edits on disk need a restart or a
 * section refresh before they show.
 */
using System.Configuration;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 读取程序配置文件（exe.config）appSettings 中的配置，键名与属性名相同
    /// </summary>
    public static class ConfigUtil
    {
        /// <summary>
        /// 读取配置，不存在时返回空字符串
        /// </summary>
        public static string GetConfig(string key)
        {
            // The indexer returns null for an absent key; the ?? turns that into an empty string,
            // so callers never see null and cannot tell a missing key from an empty value.
            return ConfigurationManager.AppSettings[key] ?? string.Empty;
        }

        private static bool GetBool(string key)
        {
            // Parsing goes through TryConvertUtil with false as the fallback, so a missing key and
            // an unparsable value both count as off.
            return TryConvertUtil.ToBool(GetConfig(key), false);
        }

        #region 数据库
        /// <summary>
        /// 总部数据库连接中需要替换的IP
        /// </summary>
        public static string NeedReplaceXAIp()
        {
            // These are methods rather than properties, but they read the same way: the raw
            // string, empty when the key is absent.
            return GetConfig("NeedReplaceXAIp");
        }

        /// <summary>
        /// 替换后的总部数据库IP
        /// </summary>
        public static string NewXAIp()
        {
            return GetConfig("NewXAIp");
        }
        #endregion

        #region 系统
        /// <summary>
        /// 时区（小时），1-24 时按该时区换算服务器时间，不校正本机时间
        /// </summary>
        public static int TimeZone
        {
            // A missing or non-numeric value yields 0 through the fallback.
            get { return TryConvertUtil.ToInt(GetConfig("TimeZone"), 0); }
        }

        /// <summary>
        /// 税率（含税金额 / 税率），默认 1.06
        /// </summary>
        public static decimal TaxesRate
        {
            // The fallback 1.06 applies when the key is absent or not a decimal, so an empty value
            // still yields 1.06 rather than 0.
            get { return TryConvertUtil.ToDecimal(GetConfig("TaxesRate"), 1.06M); }
        }

        /// <summary>
        /// 是否强制校验权限（退菜需二次授权）
        /// </summary>
        public static bool ForceVerificationPower
        {
            get { return GetBool("ForceVerificationPower"); }
        }

        /// <summary>
        /// 会员积分是否按积分上限方式（V2）计算
        /// </summary>
        public static bool IsCalcScoreCeiling
        {
            get { return GetBool("IsCalcScoreCeiling"); }
        }

        /// <summary>
        /// 日结打印需过滤的结算方式ID，逗号分隔
        /// </summary>
        public static string DaySettlementPrintFilterPayment
        {
            get { return GetConfig("DaySettlementPrintFilterPayment"); }
        }

        /// <summary>
        /// 小票打印完整会员手机号
        /// </summary>
        public static bool IsReceiptPrintFullMemberPhone
        {
            get { return GetBool("IsReceiptPrintFullMemberPhone"); }
        }

        /// <summary>
        /// 是否开启社保卡读卡
        /// </summary>
        public static bool IsOpenHBSbykt
        {
            get { return GetBool("IsOpenHBSbykt"); }
        }

        /// <summary>
        /// 是否开启社区食堂数据上传
        /// </summary>
        public static bool IsOpenCommunityCanteenDataUpload
        {
            get { return GetBool("IsOpenCommunityCanteenDataUpload"); }
        }

        /// <summary>
        /// 是否记录云POS打印内容日志
        /// </summary>
        public static bool EnableCloudPOSPrintContentLogs
        {
            get { return GetBool("EnableCloudPOSPrintContentLogs"); }
        }
        #endregion

        #region 开台开灯
        /// <summary>
        /// 开台时是否开灯
        /// </summary>
        public static bool IsOpenTableWithTurnOnLight
        {
            get { return GetBool("IsOpenTableWithTurnOnLight"); }
        }

        /// <summary>
        /// 开灯串口号
        /// </summary>
        public static string AutoTurnOnLightPort
        {
            get { return GetConfig("AutoTurnOnLightPort"); }
        }

        /// <summary>
        /// 餐桌灯号，格式：A01|0,A02|1
        /// </summary>
        public static string AutoTurnOnLightTableMap
        {
            get { return GetConfig("AutoTurnOnLightTableMap"); }
        }
        #endregion

        #region IC卡
        /// <summary>
        /// 卡片初始密码
        /// </summary>
        public static string CardInitPwd
        {
            get { return GetConfig("CardInitPwd"); }
        }

        /// <summary>
        /// IC卡的操作扇区
        /// </summary>
        public static int CardOperateSector
        {
            // A missing or unparsable sector falls back to 0.
            get { return TryConvertUtil.ToInt(GetConfig("CardOperateSector"), 0); }
        }

        /// <summary>
        /// 启用身份证临时卡
        /// </summary>
        public static bool EnabledIdBuildCard
        {
            get { return GetBool("EnabledIdBuildCard"); }
        }
        #endregion

        #region 第三方卡支付
        /// <summary>
        /// Every property in this region returns its key's raw string unchanged, empty when absent;
        /// no value is parsed or checked here.
        /// </summary>
        public static string MMYCardPaymentSerial
        {
            get { return GetConfig("MMYCardPaymentSerial"); }
        }

        public static string MMYCardPaymentAppid
        {
            get { return GetConfig("MMYCardPaymentAppid"); }
        }

        public static string MMYCardPaymentAppSecret
        {
            get { return GetConfig("MMYCardPaymentAppSecret"); }
        }

        public static string MMYCardPaymentStoresId
        {
            get { return GetConfig("MMYCardPaymentStoresId"); }
        }

        public static string BgxfCardPaymentSerial
        {
            get { return GetConfig("BgxfCardPaymentSerial"); }
        }

        public static string BgxfCardPaymentSecretId
        {
            get { return GetConfig("BgxfCardPaymentSecretId"); }
        }

        public static string BgxfCardPaymentSecretKey
        {
            get { return GetConfig("BgxfCardPaymentSecretKey"); }
        }
        #endregion
    }
}
