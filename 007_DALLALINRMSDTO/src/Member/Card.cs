using System;

namespace DALLALIN.RMS.DTO.Member
{
    /// <summary>
    /// CardMedia uses -1 for the member's phone number, which is why it is a signed SByte.
    /// ExpiredDate, LossDate and SendDate are nullable, so null means the date is not set and is
    /// distinct from DateTime.MinValue.
    /// </summary>
    [Serializable]
    public class CardModelDTO
    {
        public CardModelDTO() { }

        /// <summary>
        /// 会员卡ID
        /// </summary>                
        public UInt32 CardId { get; set; }

        /// <summary>
        /// 卡序列号
        /// </summary>                
        public String SerialNumber { get; set; }

        /// <summary>
        /// 卡面号
        /// </summary>                
        public String CardFaceNumber { get; set; }

        /// <summary>
        /// 卡类型
        /// </summary>                
        public UInt32 CardTypeId { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>                
        public UInt32 MemberId { get; set; }

        /// <summary>
        /// 卡载体(-1.会员手机号 0.实体卡 1.手机 2.电子卡 3.微信卡包)
        /// </summary>                
        public SByte CardMedia { get; set; }

        /// <summary>
        /// 卡密码
        /// </summary>                
        public String CardPassword { get; set; }

        /// <summary>
        /// 开卡费
        /// </summary>                
        public Decimal OpenAccountMoney { get; set; }

        /// <summary>
        /// 卡费
        /// </summary>                
        public Decimal SaleCardMoney { get; set; }

        /// <summary>
        /// 名义金
        /// </summary>                
        public Decimal NominalFee { get; set; }

        /// <summary>
        /// 发卡员
        /// </summary>                
        public UInt32? SalesmanId { get; set; }

        /// <summary>
        /// 有效期
        /// </summary>                
        public DateTime? ExpiredDate { get; set; }

        /// <summary>
        /// 会员卡状态(1:正常;2:挂失;3:作废)
        /// </summary>                
        public SByte CardStatus { get; set; }

        /// <summary>
        /// 最新销售状态(0.未销售状态   1.销售脱机状态   2.销售状态   3.退卡状态)
        /// </summary>                
        public SByte SaleStatus { get; set; }

        /// <summary>
        /// 原卡ID
        /// </summary>                
        public UInt32? OldCardId { get; set; }

        /// <summary>
        /// 创建组织
        /// </summary>                
        public UInt32 CreatedOrg { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>                
        public UInt32 CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>                
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 挂失日期
        /// </summary>                
        public DateTime? LossDate { get; set; }

        /// <summary>
        /// 配卡日期
        /// </summary>                
        public DateTime? SendDate { get; set; }

        /// <summary>
        /// 发卡来源(0:本系统1:外系统)
        /// </summary>                
        public SByte? CardSource { get; set; }
    }

    [Serializable]
    public class SendCardModel
    {
        public SendCardModel()
        {
            // Both nested objects are created up front so that Card and Member are non-null for
            // callers that fill fields directly. Money fields also exist at the top level here,
            // separate from the ones on Card, and nothing here keeps the two sets in sync.
            this.Card = new CardModelDTO();
            this.Member = new MemberModelDTO();
        }

        public CardModelDTO Card { get; set; }

        public MemberModelDTO Member { get; set; }

        public string OldCardNum { get; set; }

        public string NewCardNum { get; set; }

        public decimal OpenAccountMoney { get; set; }

        public decimal SaleCardMoney { get; set; }

        public decimal NominalFee { get; set; }

        public decimal PreferentialMoney { get; set; }

        public int PaymentId { get; set; }

        public decimal PayMoney { get; set; }

        public int FormatMasterId { get; set; }
        /// <summary>
        /// 发卡备注
        /// </summary>
        public string CardSendMemo { get; set; }

        /// <summary>
        /// 在线支付返回的主键ID，用于在线支付建单
        /// </summary>
        public long RechargeOnlinePayId { get; set; }
    }

    [Serializable]
    public class CardNumberVM
    {
        /// <summary>
        /// 卡序列号
        /// </summary>                
        public String SerialNumber { get; set; }

        /// <summary>
        /// 卡面号
        /// </summary>                
        public String CardFaceNumber { get; set; }
    }

    [Serializable]
    public class EditMemberCardModel
    {
        /// <summary>
        /// None of these four references are initialized, so any of them may be null.
        /// </summary>
        public CardModelDTO Card { get; set; }
        public MemberModelDTO Member { get; set; }
        public CardTypeModel CardType { get; set; }
        public MemberGradeModel MemberGrade { get; set; }
    }

    [Serializable]
    public class MemberGradeModel
    {
        public MemberGradeModel() { }

        /// <summary>
        /// 等级名称
        /// </summary>                
        public String GradeName { get; set; }

        /// <summary>
        /// 等级编号
        /// </summary>                
        public String GradeSerial { get; set; }

        /// <summary>
        /// 是否可续充
        /// </summary>                
        public SByte IsCredit { get; set; }

        /// <summary>
        /// 会员等级ID
        /// </summary>                
        public UInt32 MemberGradeId { get; set; }
    }

    [Serializable]
    public class CardTypeModel
    {
        public CardTypeModel() { }

        /// <summary>
        /// 卡类型ID
        /// </summary>                
        public UInt32 CardTypeId { get; set; }

        /// <summary>
        /// 卡类型名称
        /// </summary>                
        public String CardTypeName { get; set; }

        /// <summary>
        /// 优惠券种类（1:支付折扣 2:指定券）
        /// </summary>                
        public SByte CouponType { get; set; }

        /// <summary>
        /// 企业品牌ID
        /// </summary>                
        public UInt32 EnterpriseBrandId { get; set; }

        /// <summary>
        /// 是否通用(0:单店;1:品牌所有;2:集团所有)
        /// </summary>                
        public SByte IsAllShop { get; set; }

        /// <summary>
        /// 是否能兑换积分
        /// </summary>                
        public SByte IsConversion { get; set; }

        /// <summary>
        /// 可用状态（1.可用 0.禁用）
        /// </summary>                
        public SByte IsEnable { get; set; }

        /// <summary>
        /// 允许自动升级(0:禁止;1:允许
        /// </summary>                
        public SByte IsMemberUpgrade { get; set; }

        /// <summary>
        /// 是否有积分
        /// </summary>                
        public SByte IsScore { get; set; }

        /// <summary>
        /// 余额是否可充值
        /// </summary>                
        public SByte IsStoredValue { get; set; }
    }

    #region 补换卡模型
    /// <summary>
    /// Its fields are identical to SwitchCardModel, and OldCardId is signed Int32 while
    /// CardModelDTO.CardId is UInt32, so values passed between them need a conversion.
    /// </summary>
    [Serializable]
    public class RepairCardModel
    {
        /// <summary>
        /// 操作人
        /// </summary>
        public Int32 StaffId { get; set; }

        /// <summary>
        /// 卡面号
        /// </summary>        
        public String CardFaceNumber { get; set; }

        /// <summary>
        /// 需要补/换的卡ID
        /// </summary>
        public Int32 OldCardId { get; set; }

        /// <summary>
        /// 卡序列号
        /// </summary>
        public String CardNum { get; set; }

        /// <summary>
        /// 交易单据ID
        /// </summary>
        public Int32 FormatMasterId { get; set; }

        /// <summary>
        /// 卡类型
        /// </summary>
        public Int32 CardMediaType { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        public Int32 MemberId { get; set; }
    }
    [Serializable]
    public class SwitchCardModel
    {
        /// <summary>
        /// 操作人
        /// </summary>
        public Int32 StaffId { get; set; }

        /// <summary>
        /// 卡面号
        /// </summary>        
        public String CardFaceNumber { get; set; }

        /// <summary>
        /// 需要补/换的卡ID
        /// </summary>
        public Int32 OldCardId { get; set; }

        /// <summary>
        /// 卡序列号
        /// </summary>
        public String CardNum { get; set; }

        /// <summary>
        /// 交易单据ID
        /// </summary>
        public Int32 FormatMasterId { get; set; }

        /// <summary>
        /// 卡类型
        /// </summary>
        public Int32 CardMediaType { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        public Int32 MemberId { get; set; }
    }

    /// <summary>
    /// When ReturnNominal is true, the nominal fee is also to be returned alongside ReturnMoney.
    /// </summary>
    [Serializable]
    public class ReturnCardModel
    {
        /// <summary>
        /// 操作人
        /// </summary>
        public Int32 StaffId { get; set; }

        /// <summary>
        /// 卡ID
        /// </summary>
        public UInt32 CardId { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        public UInt32 MemberId { get; set; }

        /// <summary>
        /// 退卡原因
        /// </summary>
        public UInt32 ReasonId { get; set; }

        /// <summary>
        /// 退卡金额
        /// </summary>
        public Decimal ReturnMoney { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public Int32 PaymentPatternId { get; set; }

        /// <summary>
        /// 交易单据ID
        /// </summary>
        public Int32 FormatMasterId { get; set; }

        /// <summary>
        /// 退回名义金
        /// </summary>
        public Boolean ReturnNominal { get; set; }
    }

    [Serializable]
    public class CardRepairOrSwitchResult
    {
        public String PrintContent { get; set; }

        /// <summary>
        /// Signed int here, whereas card IDs elsewhere are UInt32.
        /// </summary>
        public int NewCardId { get; set; }
    }

    /// <summary>
    /// 调整金额
    /// </summary>
    [Serializable]
    public class AdjustBalanceModel
    {
        /// <summary>
        /// 操作人
        /// </summary>
        public Int32 StaffId { get; set; }
        /// <summary>
        /// 卡ID
        /// </summary>
        public UInt32 CardId { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        public UInt32 MemberId { get; set; }

        /// <summary>
        /// 原因
        /// </summary>
        public UInt32 ReasonId { get; set; }

        /// <summary>
        /// 调整金额（区分正负）
        /// </summary>
        public Decimal AdjustMoney { get; set; }
        /// <summary>
        /// 调整赠送金额「区分正负)
        /// </summary>
        public Decimal AdjustGiftMoney { get; set; }

        /// <summary>
        /// 补/收款金额
        /// </summary>
        public Decimal PaymentAmount { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public Int32 PaymentPatternId { get; set; }

        /// <summary>
        /// 交易单据ID
        /// </summary>
        public Int32 FormatMasterId { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        public Int32 BusinessType { get; set; }
    }

    [Serializable]
    public class ChangeCardTypeModel
    {
        /// <summary>
        /// 操作人
        /// </summary>
        public Int32 StaffId { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        public UInt32 MemberId { get; set; }

        /// <summary>
        /// 需修改的卡ID
        /// </summary>
        public UInt32 CardId { get; set; }

        /// <summary>
        /// 卡类型
        /// </summary>
        public Int32 CardTypeId { get; set; }
    }

    [Serializable]
    public class ChangeCardDateModel
    {
        /// <summary>
        /// 操作人
        /// </summary>
        public Int32 StaffId { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        public UInt32 MemberId { get; set; }

        /// <summary>
        /// 需修改的CARDID
        /// </summary>
        public UInt32 CardId { get; set; }

        /// <summary>
        /// 要修改的有效期
        /// </summary>
        public DateTime ExprieDate { get; set; }
    }

    [Serializable]
    public class ChangeMemberPaidExpireDateModel
    {
        /// <summary>
        /// 操作人
        /// </summary>
        public Int32 StaffId { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        public UInt32 MemberId { get; set; }

        /// <summary>
        /// 会员续费时间
        /// </summary>

        public DateTime MemberPaidExprieDate { get; set; }
    }

    #endregion
}
