/*
 * Builds one payment pattern's gateway settings from its stored setting. AppId becomes AppCode,
 * and AppSecret is split into ApiKey and Md5Salt; the constructor does not set CallbackUrl.
 */
using Garlavex.Framework.Common;
using DALLALIN.RMS.DTO.DataModel;
using System;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 支付配置
    /// </summary>
    public class IBoxPayConfig
    {
        /// <summary>
        /// 密钥(主钥)
        /// </summary>
        public string ApiKey { get; set; }

        /// <summary>
        /// 商户代码
        /// </summary>
        public string AppCode { get; set; }

        /// <summary>
        /// MD5加密盐
        /// </summary>
        public string Md5Salt { get; set; }

        /// <summary>
        /// 通知回调地址
        /// </summary>
        public string CallbackUrl { get; set; }

        /// <summary>
        /// 支付设置信息
        /// </summary>
        private BiPaymentSettingInfo setting;
        private IBoxPayConfig()
        {

        }

        public IBoxPayConfig(int paymentPatternId)
        {
            setting = PaymentSettingBiz.Instance.GetPaymentSettingInfo(paymentPatternId);
            // A missing setting, or a blank AppId or AppSecret, throws a MessageException before
            // any property is set.
            if (setting == null
                || string.IsNullOrWhiteSpace(setting.AppId)
                || string.IsNullOrWhiteSpace(setting.AppSecret))
            {
                throw new MessageException("未配置支付信息");
            }

            AppCode = setting.AppId;

            // Empty pieces are dropped, so exactly two non-empty parts are needed. For example,
            // 'a|b' and 'a||b' both give ApiKey 'a' and Md5Salt 'b', while 'a' or 'a|b|c' throw.
            string[] sec = setting.AppSecret.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (sec.Length != 2)
            {
                throw new MessageException("支付信息配置错误");
            }

            ApiKey = sec[0];
            Md5Salt = sec[1];
        }

        /// <summary>
        /// Skips every configuration check and returns an instance with all properties null.
        /// </summary>
        public static IBoxPayConfig CreateEmpty()
        {
            return new IBoxPayConfig();
        }
    }
}
