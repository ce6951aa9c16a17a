using System.Text.Json.Serialization;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    /// <summary>
    /// Invoice settings for a store. Platform, open type and code validation get defaults from
    /// enums, while IsEnable defaults to 0. The string fields stay null until set. SplitAmount only
    /// has a meaning when IsSplitAmount is on, and nothing here checks that it is positive.
    /// </summary>
    public class ShopElectronicInvoiceConfigModel
    {
        /// <summary>
        /// 是否启用电子发票
        /// </summary>
        public int IsEnable { get; set; }

        /// <summary>
        /// 电子发票平台
        /// </summary>
        public int PlatformType { get; set; } = (int)ElectronicInvoicePlatformType.GD;

        /// <summary>
        /// 开票方式
        /// </summary>
        public int OpenType { get; set; } = (int)ElectronicInvoiceOpenType.Manual;

        /// <summary>
        /// 开票金额计算规则
        /// </summary>
        public int IsInvoiceAmountByIncome { get; set; }

        /// <summary>
        /// 开票人
        /// </summary>
        public string InvoicePayee { get; set; }

        /// <summary>
        /// 开票员
        /// </summary>
        public string InvoiceCreater { get; set; }
        /// <summary>
        /// 校验
        /// </summary>
        public string InvoiceAuditor { get; set; }

        /// <summary>
        /// 纳税人识别码
        /// </summary>
        public string InvoiceTaxpayerNumber { get; set; }

        /// <summary>
        /// 企业全称
        /// </summary>

        public string InvoiceEnterpriseName { get; set; }

        /// <summary>
        /// 企业简称
        /// </summary>
        public string InvoiceShortName { get; set; }

        /// <summary>
        /// 开票项目名称
        /// </summary>
        public string InvoiceProjectName { get; set; }

        /// <summary>
        /// 税收分类编码
        /// </summary>
        public string InvoiceProjectCode { get; set; }

        /// <summary>
        /// 增值税率
        /// </summary>
        public string InvoiceTaxRate { get; set; }

        /// <summary>
        /// 微信扫码授权
        /// </summary>
        public string InvoiceSPappid { get; set; }

        /// <summary>
        /// 开启自动拆分开票
        /// </summary>
        public int IsSplitAmount { get; set; }

        /// <summary>
        /// 拆分金额
        /// </summary>
        public decimal SplitAmount { get; set; }

        /// <summary>
        /// 开启Email必填
        /// </summary>
        public int IsInvoiceEmailRequired { get; set; }

        /// <summary>
        /// 开启手机号必填
        /// </summary>
        public int IsInvoiceMobileRequired { get; set; }

        /// <summary>
        /// 税收编码校验
        /// </summary>
        public int InvoiceCodeValidate { get; set; } = (int)ElectronicInvoiceCodeValidateEnum.Validate;
    }
}
