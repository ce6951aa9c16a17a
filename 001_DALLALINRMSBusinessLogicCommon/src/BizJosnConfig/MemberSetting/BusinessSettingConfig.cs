using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.MemberSetting
{
    /// <summary>
    /// Member business switches for registration, verification at the POS and self-service kiosks,
    /// and stored-value behaviour. The org lists and tag-id lists are nullable, so readers must
    /// treat null and empty alike. ExcludeVerifyMemberLoginTypes is declared non-null but is never
    /// initialised, so it is null after construction or whenever a payload leaves it out. Each
    /// exclude flag only has an effect while its matching verify switch is on.
    /// IsGiftCardAssetTransferOrgs is a list of orgs despite its Is prefix.
    /// </summary>
    public class BusinessSettingConfig
    {
        /// <summary>
        /// 未开户提示开卡
        /// </summary>
        public bool IsUnregisterShowGuide { get; set; }

        #region 会员注册

        /// <summary>
        /// 会员注册手机号验证
        /// </summary>
        public bool IsRegisterPhoneNumberVerify { get; set; }

        /// <summary>
        /// 会员注册手机号验证门店
        /// </summary>
        public List<OrgSettingVModel>? RegisterPhoneNumberVerifyOrgs { get; set; }

        /// <summary>
        /// 小程序门店会员开卡支持选择门店
        /// </summary>
        public bool IsMiniProgramRegisterSelectShop { get; set; }

        #endregion

        #region POS和自助机开台消费验证设置

        /// <summary>
        /// POS和自助机开台消费验证设置
        /// </summary>
        public bool IsPosConsumeVerify { get; set; }

        /// <summary>
        /// POS和自助机开台消费短信验证码
        /// </summary>
        public bool IsPosConsumeSMSVerify { get; set; }

        /// <summary>
        /// POS和自助机开台消费支付密码
        /// </summary>
        public bool IsPosConsumeVerifyPwd { get; set; }

        /// <summary>
        /// POS和自助机开台消费排除支付密码
        /// </summary>
        public bool IsPosConsumeExcludeVerifyPwd { get; set; }

        /// <summary>
        /// POS和自助机开台消费排除无密会员
        /// </summary>
        public bool IsPosConsumeExcludeAllNotPwdMember { get; set; }

        /// <summary>
        /// POS和自助机开台消费排除指定会员
        /// </summary>
        public bool IsPosConsumeExcludeByMemberTags { get; set; }

        /// <summary>
        /// POS和自助机开台消费排除指定会员标签
        /// </summary>
        public List<long>? PosConsumeExcludeMemberTagIds { get; set; }

        #endregion

        #region POS和自助机开台登录验证设置

        /// <summary>
        /// POS和自助机开台登录验证设置
        /// </summary>
        public bool IsPosLoginVerify { get; set; }

        /// <summary>
        /// POS和自助机开台登录短信验证码
        /// </summary>
        public bool IsPosLoginSMSVerify { get; set; }

        /// <summary>
        /// POS和自助机开台登录支付密码
        /// </summary>
        public bool IsPosLoginVerifyPwd { get; set; }

        /// <summary>
        /// POS和自助机开台登录排除支付密码
        /// </summary>
        public bool IsPosLoginExcludeVerifyPwd { get; set; }

        /// <summary>
        /// POS和自助机开台登录排除无密会员
        /// </summary>
        public bool IsPosLoginExcludeAllNotPwdMember { get; set; }

        /// <summary>
        /// POS和自助机开台登录排除指定会员
        /// </summary>
        public bool IsPosLoginExcludeByMemberTags { get; set; }

        /// <summary>
        /// POS和自助机开台登录排除指定会员标签
        /// </summary>
        public List<long>? PosLoginExcludeMemberTagIds { get; set; }

        /// <summary>
        /// 是否启用排除会员类别
        /// </summary>
        public bool IsExcludeSpecifiedLoginType { get; set; } = false;

        /// <summary>
        /// 排除验证的会员登录类别
        /// </summary>
        public List<MemberLoginType> ExcludeVerifyMemberLoginTypes { get; set; } = null!;

        #endregion

        /// <summary>
        /// 小程序储值强制开启储值支付密码
        /// </summary>
        public bool IsMiniProgramStoredValueForcePasswordSetting { get; set; }

        /// <summary>
        /// POS修正会员余额
        /// </summary>
        public bool IsPosModifyBalance { get; set; }

        /// <summary>
        /// POS定储自动购置权益卡
        /// </summary>
        public bool IsPosCustomStoredValueAutoUseActivity { get; set; }

        /// <summary>
        /// 小程序适用消费优惠券
        /// </summary>
        public bool IsMiniProgramUseConsumeStoredValueCoupon { get; set; }

        /// <summary>
        /// POS会员卡混合支付门店
        /// </summary>
        public List<OrgSettingVModel>? PosHybridPayOrgs { get; set; }

        /// <summary>
        /// 实体卡资金转让门店
        /// </summary>
        public List<OrgSettingVModel>? PosMemberCardAssetTransferOrgs { get; set; }

        /// <summary>
        /// 储值跨店查看门店
        /// </summary>
        public List<OrgSettingVModel>? PosCrossStoreViewOrgs { get; set; }

        /// <summary>
        /// 余额显示策略
        /// </summary>
        public MemberCardBalanceShowType BalanceShowType { get; set; }

        /// <summary>
        /// 小程序会员可修改生日
        /// </summary>
        public bool IsUserModifyBirthday { get; set; }

        /// <summary>
        /// 小程序会员可修改手机号
        /// </summary>
        public bool IsUserModifyMobile { get; set; }

        /// <summary>
        /// 储值变动短信通知会员
        /// </summary>
        public bool IsGiftCardBalanceChangeSMS { get; set; }

        /// <summary>
        /// 储值资金互通门店
        /// </summary>
        public List<OrgSettingVModel>? IsGiftCardAssetTransferOrgs { get; set; }

        /// <summary>
        /// 实体卡支持多卡绑定
        /// </summary>
        public bool IsPhysicalCardMultipleCardBind { get; set; }

        /// <summary>
        /// 储值卡支持空卡出售
        /// </summary>
        public bool IsGiftCardEmptyCardSales { get; set; }

    }
}
