using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Response wrapper for reseller branding, with status, enable flag and the details.
    /// </summary>
    [Serializable]
    public class AgencyOemInfoModel
    {
        /// <summary>
        /// 编码标记
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 是否经销商代理
        /// </summary>
        public bool EnableOem { get; set; }

        /// <summary>
        /// Branding details. This is null when no result was sent.
        /// </summary>
        public AgencyOemInfo result { get; set; }
    }

    /// <summary>
    /// POS branding fields added on top of the pad and company fields. Each image or text value has
    /// a matching Md5 field.
    /// </summary>
    public class AgencyOemInfo : AgencyOemPadInfo
    {
        #region POS 配置
        /// <summary>
        /// 登录密码
        /// </summary>
        public string OemPosPasswordLogin { get; set; }
        /// <summary>
        /// 登录密码Md5
        /// </summary>
        public string OemPosPasswordLoginMd5 { get; set; }
        /// <summary>
        /// 登录卡片
        /// </summary>
        public string OemPosCardLogin { get; set; }
        /// <summary>
        /// 登录卡片Md5
        /// </summary>
        public string OemPosCardLoginMd5 { get; set; }
        /// <summary>
        /// 主界面背景图
        /// </summary>
        public string OemPosBlandLogo { get; set; }
        /// <summary>
        /// 主界面背景图Md5
        /// </summary>
        public string OemPosBlandLogoMd5 { get; set; }
        /// <summary>
        /// 配置工具LOGO
        /// </summary>
        public string OemPosConfigToolLogo { get; set; }
        /// <summary>
        /// 配置工具LOGO Md5
        /// </summary>
        public string OemPosConfigToolLogoMd5 { get; set; }
        /// <summary>
        /// 启动界面图
        /// </summary>
        public string OemPosStartup { get; set; }
        /// <summary>
        /// 启动界面图Md5
        /// </summary>
        public string OemPosStartupMd5 { get; set; }
        #endregion
    }

    /// <summary>
    /// Company contact details and pad or cloud POS images, each with its Md5 value.
    /// </summary>
    public class AgencyOemPadInfo
    {
        /// <summary>
        /// 启用OEM
        /// </summary>
        public bool IsEnableOem { get; set; }
        /// <summary>
        /// 软件品牌
        /// </summary>
        public string OemSoftBrand { get; set; }
        /// <summary>
        /// 公司名称
        /// </summary>
        public string OemCompanyName { get; set; }
        /// <summary>
        /// 公司地址
        /// </summary>
        public string OemCompanyAddress { get; set; }
        /// <summary>
        /// 公司电话
        /// </summary>
        public string OemCompanyPhone { get; set; }
        /// <summary>
        /// 公司传真
        /// </summary>
        public string OemCompanyFax { get; set; }
        /// <summary>
        /// 公司邮编
        /// </summary>
        public string OemCompanyPostCode { get; set; }
        /// <summary>
        /// 公司邮箱
        /// </summary>
        public string OemCompanyEmail { get; set; }
        /// <summary>
        /// 公司网址
        /// </summary>
        public string OemCompanyWebSite { get; set; }
        /// <summary>
        /// 企业服务电话
        /// </summary>
        public string OemCompanyServicePhone { get; set; }

        #region Pad 配置
        /// <summary>
        /// 登录图+Logo
        /// </summary>
        public string OemPadIndex { get; set; }
        /// <summary>
        /// 登录图+LogoMd5
        /// </summary>
        public string OemPadIndexMd5 { get; set; }
        /// <summary>
        /// 桌台界面LOGO
        /// </summary>
        public string OemPadMainLogo { get; set; }
        /// <summary>
        /// 桌台界面LOGO Md5
        /// </summary>
        public string OemPadMainLogoMd5 { get; set; }
        /// <summary>
        /// This field has no Md5 counterpart, unlike the images around it.
        /// </summary>
        public string OemPadAbout { get; set; }
        #endregion

        #region 大管家Pad 配置
        /// <summary>
        /// 云Pos系统软件logo
        /// </summary>
        public string OemCloudPosSoftLogo { get; set; }
        /// <summary>
        /// 云Pos系统软件logoMd5
        /// </summary>
        public string OemCloudPosSoftLogoMd5 { get; set; }
        /// <summary>
        /// 云Pos系统厂商logo
        /// </summary>
        public string OemCloudPosCompanyLogo { get; set; }
        /// <summary>
        /// 云Pos系统厂商logoMd5
        /// </summary>
        public string OemCloudPosCompanyLogoMd5 { get; set; }
        #endregion
    }
}
