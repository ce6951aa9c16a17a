/*
 * Carries a member card's data (member details, balances, points, level and dates) and derives
 * display and payment values from it. ActualMoney and TotalMoney both add the stored and bonus
 * balances, and ActualMoney also subtracts LimitUseMoney. The two date description properties turn
 * a missing date or a far-future marker into a permanent label. RealMobile decrypts the mobile
 * when an encrypted copy is present, and OnlyStorePayForCoupon can override AutoUseTicket.
 * ConvertNullToEmpty walks the string properties by reflection, so callers can replace nulls
 * before use.
 */
using DALLALIN.RMS.DTO.Member;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Linq;
using System.Reflection;

namespace DALLALIN.RMS.DTO
{
    [Serializable]
    public class MemberCardViewModel
    {
        /// <summary>
        /// IsCrossMember treats an empty or whitespace value as a local member, so the empty
        /// default makes a new card local.
        /// </summary>
        public string MC { get; set; } = string.Empty;
        public int CardLevelId { get; set; }
        public int MemberCardId { get; set; }
        public string CardNumber { get; set; }
        public int MemberId { get; set; }
        public string MemberNumber { get; set; }

        public string LevelName { get; set; }

        public DateTime? Register { get; set; }
        public string MemberCardNo { get; set; }
        public string CardPassword { get; set; }
        public string Address { get; set; }
        public string Mobile { get; set; }
        public string MemberName { get; set; }
        public int MemberTypeId { get; set; }
        public string MemberTypeName { get; set; }

        public MemberCouponType CouponType { get; set; }
        /// <summary>
        /// 消费券标记
        /// </summary>
        public string CouponName { get; set; }
        /// <summary>
        /// 储值余额
        /// </summary>
        public decimal Money { get; set; }
        /// <summary>
        /// 储值赠送余额
        /// </summary>
        public decimal PresentMoney { get; set; }
        /// <summary>
        /// 实际消费金额
        /// </summary>
        public decimal ActualMoney
        {
            // This is the spendable balance: stored plus bonus minus LimitUseMoney, floored at
            // zero. With Money 100, PresentMoney 20 and LimitUseMoney 30, 120 is at least 30, so
            // the result is 90; with LimitUseMoney 150 the result is 0.
            get
            {
                var value = this.Money + this.PresentMoney;
                //如果总额大于0则实际消费金额大于0;正常模式返回余额
                if (value >= LimitUseMoney)
                {
                    return value - LimitUseMoney; // FNB版储值卡余额可以为负数，所以在 value-LimitUseMoney 会出现负数，现在特殊处理 
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 总的储值余额（实际+赠送）
        /// </summary>
        public decimal TotalMoney
        {
            get
            {
                // This is the same sum as ActualMoney without the limit or the floor, so 100 plus
                // 20 gives 120 even when ActualMoney is 0.
                return this.Money + this.PresentMoney;
            }
        }
        /// <summary>
        /// 积分
        /// </summary>
        public decimal Score { get; set; }
        /// <summary>
        /// 累计(总)积分
        /// </summary>
        public decimal TotalScore { get; set; }

        public DateTime? Birthday { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public int Sex { get; set; }
        /// <summary>
        /// 是否允许用于积分
        /// </summary>
        public bool AllowScore { get; set; }
        /// <summary>
        /// 是否允许积分兑换
        /// </summary>
        public bool AllowConversion { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        public int LevelDiscount { get; set; }
        /// <summary>
        /// 销售状态
        /// </summary>
        public SaleStatusType SaleStatus { get; set; }

        public CardStatusType CardStatus { get; set; }
        /// <summary>
        /// 最后消费时间
        /// </summary>
        public DateTime? LastConsumptionTime { get; set; }
        /// <summary>
        /// 专票额度
        /// </summary>
        public decimal InvoiceQuata { get; set; }
        /// <summary>
        /// 粉丝ID
        /// </summary>
        public int FansId { get; set; }
        /// <summary>
        /// 发卡日期
        /// </summary>
        public DateTime? IssueDate { get; set; }
        /// <summary>
        /// 有效期
        /// </summary>
        public DateTime? ExpiredDate { get; set; }
        /// <summary>
        /// 会员卡有效期。卡的有效期,为了兼容旧数据,增加的字段
        /// </summary>
        public string ExpireDateDes
        {
            get
            {
                // A missing date and the far-future marker parsed here both count as no expiry.
                // The marker string is parsed again on every read, using the current culture.
                if (this.ExpiredDate.HasValue && this.ExpiredDate != DateTime.Parse("9998-12-31"))
                {
                    return this.ExpiredDate.Value.ToString("yyyy-MM-dd");
                }
                else
                {
                    return "永久有效";
                }
            }
        }

        /// <summary>
        /// 储值截止日期
        /// </summary>
        public DateTime? MemberPaidExpireDate { get; set; }
        /// <summary>
        /// 会员卡截止日期
        /// </summary>
        public string MemberPaidExpireDateDes
        {
            get
            {
                // Follows the same rule as ExpireDateDes, applied to MemberPaidExpireDate.
                if (this.MemberPaidExpireDate.HasValue && this.MemberPaidExpireDate != DateTime.Parse("9998-12-31"))
                {
                    return this.MemberPaidExpireDate.Value.ToString("yyyy-MM-dd");
                }
                else
                {
                    return "永久有效";
                }
            }
        }
        public int CardMedia { get; set; }
        /// <summary>
        /// 拼音简码
        /// </summary>
        public string MnemonicCode { get; set; }

        /// <summary>
        /// 会员折扣
        /// </summary>
        public string DiscountSchemeName { get; set; }
        /// <summary>
        /// 储值（押金）
        /// </summary>
        public int IsStored { get; set; }
        /// <summary>
        /// 是否自动使用优惠券
        /// </summary>
        private bool _autoUseTicket = false;
        /// <summary>
        /// When OnlyStorePayForCoupon is 1, the getter reports false whatever was set. The setter
        /// still stores the value, so it shows again once the flag changes.
        /// </summary>
        public bool AutoUseTicket
        {
            get
            {
                //如果仅门店优惠券抵扣
                if (this.OnlyStorePayForCoupon == 1)
                {
                    return false;
                }
                else
                {
                    return _autoUseTicket;
                }
            }
            set
            {
                _autoUseTicket = value;
            }
        }
        public int OnlyStorePayForCoupon { get; set; }
        /// <summary>
        /// 发送消费短信通知
        /// </summary>
        public int ConsumeSmsValid { get; set; }
        public int OrgId { get; set; }
        public string OrgName { get; set; }
        /// <summary>
        /// 工本费
        /// </summary>
        public decimal NominalFee { get; set; }

        /// <summary>
        /// 密文
        /// </summary>
        public string EncryptMobile { get; set; }

        /// <summary>
        /// 密文盐
        /// </summary>
        public string EncryptSalt { get; set; }

        /// <summary>
        /// 1线上充值会员卡  2其他
        /// </summary>
        public int MemberType { get; set; }
        /// <summary>
        /// 会员门店编码
        /// </summary>
        public string MN { get; set; }
        /// <summary>
        /// 会员卡余额允许透支额度，0表示不受透支额度影响-已经修改为FNB版储值卡限额
        /// </summary>
        public decimal LimitUseMoney { get; set; }
        /// <summary>
        /// 会员卡余额是否能回退余额到会员卡
        /// </summary>
        public int BackCardBalanceAllowUnauthorized { get; set; }

        /// <summary>
        /// FNB版储值卡余额消费方式
        /// </summary>
        public int LimitCardBalanceConsumptionMode { get; set; }

        /// <summary>
        /// 获取正常的手机号码
        /// </summary>
        public string RealMobile
        {
            // Returns Mobile unchanged when there is no encrypted copy. Otherwise the key is
            // EncryptSalt followed by MemberCardId left-padded with zeros to eight digits, so id
            // 123 gives the salt plus "00000123"; ids longer than eight digits are used as they
            // are.
            get
            {
                if (string.IsNullOrWhiteSpace(this.EncryptMobile))
                {
                    return (this.Mobile);
                }

                //数据库中使用DES加密的密钥是：密文盐+MemberCardId
                return SecurityUtil.SqlDesDecrypt(this.EncryptSalt + this.MemberCardId.ToString().PadLeft(8, '0'), this.EncryptMobile);
            }
        }

        /// <summary>
        /// 是否跨门店会员
        /// </summary>
        /// <returns></returns>
        public bool IsCrossMember(string shopCode)
        {
            // A member is cross-shop only when MC is non-blank and shopCode does not contain it as
            // a substring, so MC "A1" counts as local for shopCode "A12". shopCode is only read
            // when MC is non-blank, and must then be non-null.
            if (!string.IsNullOrWhiteSpace(this.MC) && !shopCode.Contains(this.MC))
            {
                return true; //跨门店会员
            }

            return false;
        }

        /// <summary>
        /// 空字符串赋值为empty
        /// </summary>
        public void ConvertNullToEmpty()
        {
            // GetProperties with no arguments returns the public properties, so every readable one
            // is read here, and computed getters such as RealMobile run during the scan.
            var properties = GetType().GetProperties();
            foreach (var info in properties)
            {
                if (info.CanRead)
                {
                    string propertyTypeFullName = info.PropertyType.FullName;
                    // The exact full-name test limits this to plain string properties; properties
                    // of other types are skipped.
                    if (propertyTypeFullName == "System.String")
                    {
                        object val = info.GetValue(this, null);
                        // Only null is replaced; values that are already empty or whitespace are
                        // left as they are.
                        if (val == null)
                            info.SetValue(this, string.Empty, null);
                    }
                }
            }
        }

        public string CardMediaDesc
        {
            get
            {
                // 1 and 2 have their own labels; every other value, 0 included, is shown as an
                // electronic card.
                switch (CardMedia)
                {
                    case 1:
                        return "磁卡";
                    case 2:
                        return "IC卡";
                    default:
                        return "电子卡";
                }
            }
        }
    }
}
