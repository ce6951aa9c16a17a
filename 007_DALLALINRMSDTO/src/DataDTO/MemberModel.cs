using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataDTO
{
    #region VipCard
    /// <summary>
    /// 会员券DTO
    /// </summary>
    [Serializable]
    public class MemCouponDTO
    {
        /// <summary>
        /// This is the header record of the coupon strategy, and the lists below are its child
        /// rows. No member has an initializer, so a new instance holds null here and in every list.
        /// Readers must check for null or assign first.
        /// </summary>
        public MemCouponStrategyInfo MemCouponStrategy { get; set; }

        /// <summary>
        /// Nothing in this class turns a null list into an empty one, so a null list and an empty
        /// list are distinct states for callers.
        /// </summary>
        public List<MemCouponStrategyDetailInfo> MemCouponStrategyDetails { get; set; }

        /// <summary>
        /// The card type, payment pattern and week lists use the same element types as
        /// MemScoreStrategyDTO. A change to those info types affects both coupon and score
        /// strategies.
        /// </summary>
        public List<MemStrategyCardtypeMapInfo> MemStrategyCardtypeMaps { get; set; }

        /// <summary>
        /// Dining table type restrictions exist on coupon strategies only; MemScoreStrategyDTO has
        /// no such list.
        /// </summary>
        public List<MemStrategyDiningTableTypeMapInfo> MemStrategyDiningTableTypeMaps { get; set; }

        public List<MemStrategyPaymentPatternInfo> MemStrategyPaymentPatterns { get; set; }

        public List<MemStrategyWeekInfo> MemStrategyWeeks { get; set; }

        /// <summary>
        /// Day and timespan lists also exist only here. Score strategies carry week restrictions
        /// but no day or timespan list.
        /// </summary>
        public List<MemStrategyDayInfo> MemStrategyDays { get; set; }

        public List<MemCouponStrategyTimespanMapInfo> MemCouponStrategyTimespan { get; set; }
    }
    /// <summary>
    /// 积分策略
    /// </summary>
    [Serializable]
    public class MemScoreStrategyDTO
    {
        /// <summary>
        ///积分策略
        /// </summary>		
        public MemScoreStrategyInfo MemScoreStrategy { get; set; }
        /// <summary>
        ///积分策略详情
        /// </summary>		
        public List<MemScoreStrategyDetailInfo> MemScoreStrategyDetails { get; set; }
        /// <summary>
        ///指定菜品列表
        /// </summary>		
        public List<MemScoreStrategyDishInfo> MemScoreStrategyDishes { get; set; }
        /// <summary>
        ///指定付款方式列表
        /// </summary>		
        public List<MemStrategyPaymentPatternInfo> MemStrategyPaymentPatterns { get; set; }
        /// <summary>
        ///指定时间列表
        /// </summary>		
        public List<MemStrategyWeekInfo> MemStrategyWeeks { get; set; }

        /// <summary>
        ///指定会员卡型
        /// </summary>		
        public List<MemStrategyCardtypeMapInfo> MemStrategyCardtypeMaps { get; set; }

        /// <summary>
        ///指定门店
        /// </summary>		
        public List<MemStrategyOrganizationInfo> Orgs { get; set; }
    }

    /// <summary>
    /// 商户就诊卡密码
    /// </summary>
    [Serializable]
    public class MerchantPasswordDTO
    {
        /// <summary>
        /// 系统密码编码
        /// </summary>

        public uint SystemPasswordId { get; set; }

        /// <summary>
        /// 卡片密码
        /// </summary>

        public string CardPassword { get; set; }

        /// <summary>
        /// 数据管理密码
        /// </summary>

        public string DataPassword { get; set; }

        /// <summary>
        /// 商户编号
        /// </summary>

        public string MerchantId { get; set; }

        /// <summary>
        /// 加密方式
        /// </summary>

        public sbyte EncodeType { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>

        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>

        public DateTime ModifiedOn { get; set; }

    }

    /// <summary>
    /// 任务单
    /// </summary>
    [Serializable]
    public class MissionOrderDTO
    {
        /// <summary>
        /// 任务单编号
        /// </summary>

        public uint MissionOrderId { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>

        public string SerialNumber { get; set; }

        /// <summary>
        /// 任务类型
        /// </summary>

        public sbyte MissionType { get; set; }

        /// <summary>
        /// 商户编号
        /// </summary>

        public string MerchantId { get; set; }

        /// <summary>
        /// 门店编号
        /// </summary>

        public string ShopId { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>

        public DateTime StartDate { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>

        public DateTime EndDate { get; set; }

        /// <summary>
        /// 日志级别
        /// </summary>

        public string LogLevel { get; set; }

        /// <summary>
        /// 备注
        /// </summary>

        public string Memo { get; set; }

    }

    /// <summary>
    /// 打印队列模型
    /// </summary>
    [Serializable]
    public class PrintMasterModelDTO
    {
        /// <summary>
        /// 打印设置ID，print_master
        /// </summary>
        public int PrintId { get; set; }
        /// <summary>
        /// 打印单类型
        /// </summary>
        public string PrintBillType { get; set; }
        /// <summary>
        /// 打印单名称
        /// </summary>
        public string PrintBillName { get; set; }
    }

    /// <summary>
    /// 门店登录数据
    /// </summary>
    [Serializable]
    public class RegisterShopResultDTO
    {
        /// <summary>
        /// Code does double duty. Its MD5 hash, uppercased, is the key DbString uses to decrypt
        /// Merchant.DBConnStr. Changing how Code is filled or formatted changes that key, and the
        /// stored string will not decrypt to the same value.
        /// </summary>
        public string Code { get; set; }
        public string Key { get; set; }
        /// <summary>
        /// LogLevel is a string, not an enum, so any value received is kept as is and nothing here
        /// checks it.
        /// </summary>
        public string LogLevel { get; set; }
        /// <summary>
        /// OrganizationId is unsigned, so a source value below zero has to be handled before it is
        /// assigned.
        /// </summary>
        public uint OrganizationId { get; set; }
        /// <summary>
        /// DbString dereferences Merchant on every read and has no backing field. Merchant must
        /// therefore be set before DbString is read, or the read throws NullReferenceException. The
        /// decrypted value is recomputed on each access and never cached.
        /// </summary>
        public MerchantInfoModel Merchant { get; set; }
        public string ImageUrl { get; set; }
        public string ShopName { get; set; }
        public Boolean IsWxOpen { get; set; }
        /// <summary>
        /// 是否开启餐迅点单
        /// </summary>
        public Boolean IsOpenYiding { get; set; }
        /// <summary>
        /// 是否开启餐谱贸
        /// </summary>
        public Boolean IsOpenYms { get; set; }
        /// <summary>
        /// 是否开启网街铺
        /// </summary>
        public Boolean IsOpenWkl { get; set; }
        /// <summary>
        /// 是否开启餐典点
        /// </summary>
        public Boolean IsOpenKbd { get; set; }
        /// <summary>
        /// 是否开启压缩 0 不压缩 1 全部 2 除001,028,030
        /// </summary>
        public int CompressedType { get; set; }
        /// <summary>
        /// 是否启用外卖OEM
        /// </summary>
        public bool EnableOem { get; set; }
        /// <summary>
        /// 是否启用KDS厨显
        /// </summary>
        public bool EnableKds { get; set; }
        /// <summary>
        /// 是否启用iMenuSHOP
        /// </summary>
        public bool EnableIMS { get; set; }
        /// <summary>
        /// 美团外卖点餐页面H5地址
        /// </summary>
        public string MtTakeoutUISDK { get; set; }
        /// <summary>
        /// 抖音外卖点餐页面H5地址
        /// </summary>
        public string DyTakeoutUISDK { get; set; }
        /// <summary>
        /// 京东外卖点餐页面H5地址
        /// </summary>
        public string JdTakeoutUISDK { get; set; }
        /// <summary>
        /// 试用到期提示信息
        /// </summary>
        public string TryExpiredMsg { get; set; }
        /// <summary>
        /// pManger热点推广图片url
        /// </summary>
        public string PMAppMarketingImgUrl { get; set; }
        /// <summary>
        /// 饿了么外卖点餐页面H5地址
        /// </summary>
        public string ELETakeoutUISDK { get; set; }
        /// <summary>
        /// 是否启用电子发票并打印
        /// </summary>
        public bool EInvoice { get; set; }
        /// <summary>
        /// 签名是否压缩0 不压缩 1 压缩1/4
        /// </summary>
        public int Tranmc { get; set; }
        /// <summary>
        /// 是否启用新数据管理器
        /// </summary>
        public bool IsOpenNewDataManager { get; set; }
        /// <summary>
        /// 启用rom中台的门店id
        /// </summary>
        public string UTTM { get; set; }
        /// <summary>
        /// 商户设置数据
        /// </summary>
        public string DbString { get { return SecurityUtil.DesDecrypt(SecurityUtil.ConvertToMD5(this.Code).ToUpper(), this.Merchant.DBConnStr); } }
        /// <summary>
        /// 是否开启微会宝食垦
        /// </summary>
        public bool IsWMBook { get; set; }
        /// <summary>
        /// ROM中台URL
        /// </summary>
        public string ROMUrl { get; set; }
        /// <summary>
        /// 点单点外卖模式是否可选
        /// </summary>
        public bool CDTakeout { get; set; }
        /// <summary>
        /// 是否内部开启访客点单模式
        /// </summary>
        public bool IsInternalOpenGuestShow { get; set; }
        /// <summary>
        /// 是否显示访客点单模式
        /// </summary>
        public bool IsGuestShow { get; set; } = true;
        /// <summary>
        /// 本地WebSocket服务访问地址
        /// </summary>
        public string IPS { get; set; }
        /// <summary>
        /// 是否使用Mqtt
        /// </summary>
        public bool UseMqtt { get; set; }
        /// <summary>
        /// 是否忽略支付设备
        /// </summary>
        public bool IsIgnorePayPlugin { get; set; }
        /// <summary>
        /// 启用百度语音助手
        /// </summary>
        public bool EnableBaiduDaintinessVoice { get; set; }
        /// <summary>
        /// 启动页背景图片
        /// </summary>
        public string StartPageBackImage { get; set; }

        /// <summary>
        /// 登陆页面图片
        /// </summary>
        public string LoginPageBackImage { get; set; }

        /// <summary>
        /// 锁定页背景图片
        /// </summary>
        public string LockPageBackImage { get; set; }
        /// <summary>
        /// 美团团购券是否开启0 不开1开启
        /// </summary>
        public bool IsOpenMTGroupTicket { get; set; }
        /// <summary>
        /// 抖音团购券是否开启0 不开1开启
        /// </summary>
        public bool IsOpenDYGroupTicket { get; set; }


        /// <summary>
        /// 糯米OEM
        /// </summary>
        public string OEM_LOGO { get; set; }
        public string OEM_CONTACT { get; set; }
        public string OEM_LOGINBG { get; set; }
        public string OEM_LOCKERBG { get; set; }
        public string OEM_STARTBG { get; set; }

        /// <summary>
        /// 允许基础资料管理 false 不能，ture 可设置
        /// </summary>
        public bool AllowBaseDataManager { get; set; }

        public int EMenuVerType { get; set; }

        /// <summary>
        /// EncodeAmt and IsGuestShow are the only flags in this class that default to true; every
        /// other bool starts false. A deserializer that constructs the object and finds no value
        /// for them leaves them true, so omitting them is not the same as sending false.
        /// </summary>
        public bool EncodeAmt { get; set; } = true;
    }

    /// <summary>
    /// 微信支付帐号信息
    /// </summary>
    public class WxPayAccoutInfo
    {
        /// <summary>
        /// 用于公众账号
        /// </summary>
        public string AppId { get; set; }
        /// <summary>
        /// 证书密码（废弃）
        /// </summary>
        public string CertPassword { get; set; }

        /// <summary>
        /// 微信支付分配的商户号
        /// </summary>
        public string MchId { get; set; }
        /// <summary>
        /// 微信支付密钥
        /// </summary>
        public string PartnerKey { get; set; }
        /// <summary>
        /// 是否使用统一商户号
        /// </summary>
        public string IsUseDallalinAccount { get; set; }
    }

    /// <summary>
    /// 商户信息简单实体
    /// </summary>
    [Serializable]
    public class MerchantInfoModel
    {
        /// <summary>
        /// This Code belongs to the merchant and is a separate property from
        /// RegisterShopResultDTO.Code. Only the latter is hashed to build the DbString key.
        /// </summary>
        public string Code { get; set; }
        public string Name { get; set; }
        public Int32 Type { get; set; }
        /// <summary>
        /// DBConnStr holds the encrypted form, and RegisterShopResultDTO.DbString exposes the
        /// decrypted text. Keep the value exactly as stored so DesDecrypt receives the ciphertext
        /// it expects.
        /// </summary>
        public string DBConnStr { get; set; }
    }

    /// <summary>
    /// 最后单号查看
    /// </summary>
    public class LastOrderViewData
    {
        /// <summary>
        /// 单据号
        /// </summary>
        public long OrderId { get; set; }
        /// <summary>
        /// 底单号
        /// </summary>
        public string SerialNumber { get; set; }
    }

    /// <summary>
    /// 会员券简单对象
    /// </summary>
    [Serializable]
    public class SimpleMemberCouponDTO
    {
        //优惠劵名
        public string CouponName { get; set; }
        //支持的支付方式
        public List<int> CouponExclusivePaymentTypeIds { get; set; }
    }

    /// <summary>
    /// 折扣价保存对象
    /// </summary>
    public class DiscountPriceSchemeViewModel
    {
        /// <summary>
        /// This is the header of a discount price scheme, and the two lists hold its discount
        /// details and week restrictions. None of the three is initialized, so all start null.
        /// </summary>
        public BiPriceSchemeInfo PriceScheme { get; set; }
        public List<BiPriceSchemeDiscountDetailInfo> PriceSchemeDiscountDetails { get; set; }
        public List<BiPriceSchemeWeekInfo> PriceSchemeWeeks { get; set; }
    }

    /// <summary>
    /// 基础资料DTO
    /// </summary>
    [Serializable]
    public class SyncReplaceColumnDTO
    {
        /// <summary>
        ///表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        ///需要替换的列
        /// </summary>
        public string SyncColumn { get; set; }

        /// <summary>
        ///用到替换列的地方
        /// </summary>
        public string SyncReplaceColumn { get; set; }
    }

    /// <summary>
    /// 读卡器设置DTO
    /// </summary>
    [Serializable]
    public class ReadCardSettingDTO
    {
        /// <summary>
        ///读卡器端口号
        /// </summary>
        public string ReaderName { get; set; }

        /// <summary>
        ///读卡器类型ID
        /// </summary>
        public string ReaderType { get; set; }

        /// <summary>
        ///读卡器读卡操作类型
        /// </summary>
        public ReadCardType ReadCardType { get; set; }

        /// <summary>
        ///是否启用独立读磁条卡器
        /// </summary>
        public bool IsCardSelected { get; set; }

        /// <summary>
        ///磁条卡掩字
        /// </summary>
        public string MagcardMask { get; set; }

        /// <summary>
        ///运转串口
        /// </summary>
        public int ReaderPort { get; set; }

        /// <summary>
        ///波特率
        /// </summary>
        public Int32 ReaderBaud { get; set; }

        /// <summary>
        ///是否默认读卡器
        /// </summary>
        public bool IsDefaultSelected { get; set; }

        /// <summary>
        ///是否为视美泰读卡单模式
        /// </summary>
        public bool IsVisualCardSingle { get; set; }

        /// <summary>
        ///卡片初始密码(固定加密方式: 3DES)
        /// </summary>
        public string CardInitPwd { get; set; }

        /// <summary>
        ///IC 卡的操作扇区
        /// </summary>
        public int CardOperateSector { get; set; }

        /// <summary>
        /// 卡密头列表
        /// </summary>
        public List<SystemPasswordInfo> SystemPasswordInfos { get; set; }

        /// <summary>
        /// 启用身份证临时卡
        /// </summary>
        public bool EnabledIdBuildCard { get; set; }

        /// <summary>
        /// 是否来源于rom中台读卡
        /// </summary>
        public bool IsFromRomRead { get; set; }
    }

    /// <summary>
    /// 会员设置
    /// </summary>
    public class MemberSettingDTO
    {
        /// <summary>
        ///充值自动打印
        /// </summary>
        public bool IsRechargeAutoPrint { get; set; }

        /// <summary>
        ///修改会员资料需验证密码
        /// </summary>		
        public bool IsMemberPwdCheck { get; set; }

        /// <summary>
        ///会员消费不立即扣款
        /// </summary>		
        public bool IsNotImmediateConsumption { get; set; }

        /// <summary>
        ///引导操作员
        /// </summary>		
        public bool IsStaffSelected { get; set; }

        /// <summary>
        ///会员支付不打折
        /// </summary>		
        public bool MemberPayNoDiscount { get; set; }
        /// <summary>
        ///消费记录会员方式运行
        /// </summary>		
        public bool BookCusToMember { get; set; }

        /// <summary>
        ///运转的会员类别的ID
        /// </summary>		
        public Int32 MemberTypeId { get; set; }
    }
    #endregion
}
