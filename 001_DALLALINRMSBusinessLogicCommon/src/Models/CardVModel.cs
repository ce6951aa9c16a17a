/*
 * Describes a member card: who holds it, its stored and gift balances, points, birthday, status
 * and dates. These are held as settable properties. Read-only properties work out display values
 * from those fields each time they are read. They are marked to be skipped by MessagePack and by
 * both the Newtonsoft and System.Text.Json serializers, so only the stored fields are serialized.
 * CardDetailVModel adds counts, tags, score settings and equity cards to a card.
 * MemberEquitiesCardVModel checks its own date window against the local clock.
 */
using Mapster;
using MessagePack;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using System.Runtime.CompilerServices;

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

[GenerateMapper]
public class CardVModel
{
    public long LevelId { get; set; }

    public string LevelName { get; set; }

    public long CardId { get; set; }

    /// <summary>
    /// 卡号—></summary>
    public string CardNumber { get; set; }

    public long MemberId { get; set; }

    /// <summary>
    /// 卡面号—></summary>
    public string CardFaceNo { get; set; }

    /// <summary>
    /// 卡类型—> </summary>
    public MemberCardType Type { get; set; }

    /// <summary>
    /// 是否礼品卡—> </summary>
    public bool IsGiftCard { get; set; }

    public long GiftCardTemplateId { get; set; }

    /// <summary>
    /// 地址—> </summary>
    public string Address { get; set; }

    /// <summary>
    /// 手机号—> </summary>
    public string Mobile { get; set; }

    /// <summary>
    /// 邮箱地址—> </summary>
    public string Email { get; set; }

    /// <summary>
    /// 性别 1男 2女 0未知 -></summary>
    public int Sex { get; set; }

    /// <summary>
    /// Sex 1 maps to 男 and 2 maps to 女. 0 and any other value fall through to 保密.
    /// </summary>
    [IgnoreMember]
    [JsonIgnore]
    [CompareIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public string SexStr => Sex == 1 ? "男" : Sex == 2 ? "女" : "保密";

    /// <summary>
    /// 持卡人姓名—> </summary>
    public string MemberName { get; set; }

    /// <summary>
    /// 所属会员卡类型Id—></summary>
    public long CardTypeId { get; set; }

    /// <summary>
    /// 所属会员卡类型—></summary>
    public string CardTypeName { get; set; }

    /// <summary>
    /// 储值余额—></summary>
    public decimal Money { get; set; }

    /// <summary>
    /// 赠送余额—></summary>
    public decimal PresentMoney { get; set; }

    /// <summary>
    /// 实际可用余额（扣除了限制使用金额）—></summary>
    [IgnoreMember]
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [CompareIgnore]
    public decimal ActualMoney
    {
        // Spendable balance is the stored plus gift money minus LimitUseMoney, and it is never
        // negative. For example, Money 100 and PresentMoney 20 with LimitUseMoney 50 gives 70.
        // With LimitUseMoney 150 it gives 0 rather than -30.
        get
        {
            var totalMoney = Money + PresentMoney;
            if (totalMoney >= LimitUseMoney)
            {
                return totalMoney - LimitUseMoney;
            }
            return 0M;
        }
    }

    /// <summary>
    /// 充值总金额—></summary>
    [IgnoreMember]
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [CompareIgnore]
    public decimal TotalMoney => Money + PresentMoney;

    /// <summary>
    /// 可用积分—></summary>
    public decimal Score { get; set; }

    public decimal TotalScore { get; set; }

    public decimal SummaryUsedScoreAmount { get; set; }

    /// <summary>
    /// 会员生日类型：1：公历 2：农历 —></summary>
    public int BirthdayType { get; set; }

    /// <summary>
    /// 生日日期—></summary>
    public DateTime? Birthday { get; set; }

    [IgnoreMember]
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [CompareIgnore]
    public string GregorianCalendarBirthdayStr
    {
        // Gives the birthday as a Gregorian month and day in the form MM月dd日. It gives an empty
        // string when IsVialidBirday is false or the date is not after 1970-01-01 00:00.
        get
        {
            if (!IsVialidBirday)
            {
                return string.Empty;
            }
            var birthday_temp = string.Empty;
            DateTime? birthday_gregorian = Birthday;
            // Only BirthdayType 2 (lunar, per the field's comment) is converted through
            // DateTimeCoreUtil.ToGregorianCalendar. Any other type is used as stored. DateTime
            // comparison ignores Kind, so the UTC marker does not shift the cutoff.
            if (BirthdayType == 2 && Birthday != null && Birthday > new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))
            {
                birthday_gregorian = DateTimeCoreUtil.ToGregorianCalendar(Birthday.Value);
            }

            // A birthday in 1901–1970 passes IsVialidBirday but still ends here with an empty
            // result.
            if (birthday_gregorian != null && birthday_gregorian > new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))
            {
                // Month and day are zero-padded to two digits. For example, 1990-03-05 becomes
                // 03月05日 and 1990-11-23 becomes 11月23日.
                birthday_temp = $"{(birthday_gregorian.Value.Month < 10 ? "0" + birthday_gregorian.Value.Month : birthday_gregorian.Value.Month)}月{(birthday_gregorian.Value.Day < 10 ? "0" + birthday_gregorian.Value.Day : birthday_gregorian.Value.Day)}日";
            }

            return birthday_temp;
        }
    }

    [IgnoreMember]
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [CompareIgnore]
    public bool IsVialidBirday
    {
        // A birthday counts as valid only when it is set and its year is after 1900. Year 1900
        // itself is rejected.
        get
        {
            if (Birthday == null)
            {
                return false;
            }

            if (Birthday.Value.Year <= 1900)
            {
                return false;
            }
            return true;
        }
    }

    [IgnoreMember]
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [CompareIgnore]
    public string ChineseCalendarBirthdayStr
    {
        // Uses the same validity check and the same lunar-to-Gregorian step as
        // GregorianCalendarBirthdayStr. It then hands the Gregorian date to
        // DateTimeCoreUtil.GetChinaMonthAndDay for the Chinese-calendar text. Dates not after
        // 1970-01-01 give an empty string.
        get
        {
            if (!IsVialidBirday)
            {
                return string.Empty;
            }

            var chinaTimestr = string.Empty;
            DateTime? birthday_gregorian = Birthday;
            if (BirthdayType == 2 && Birthday != null && Birthday > new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))
            {
                birthday_gregorian = DateTimeCoreUtil.ToGregorianCalendar(Birthday.Value);
            }
            if (birthday_gregorian != null && birthday_gregorian > new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))
            {
                chinaTimestr = DateTimeCoreUtil.GetChinaMonthAndDay(birthday_gregorian.Value);
            }

            return chinaTimestr;
        }
    }

    /// <summary>
    /// 状态 0 禁用 1 正常 -2 挂失 -3 冻结 -4 等待激活 2 过期—></summary>
    public MemCardStatus CardStatus { get; set; }

    /// <summary>
    /// 最近一次消费时间—></summary>
    public DateTime? LastConsumeTime { get; set; }

    /// <summary>
    /// 开卡时间—></summary>
    public DateTime OpenCardTime { get; set; }

    /// <summary>
    /// 开卡门店Id—> </summary>
    public long OpenCardOrgId { get; set; }

    /// <summary>
    /// 开卡门店名称—>
    /// </summary>
    public string OpenCardOrgName { get; set; }

    /// <summary>
    /// 发票抬头额度—>
    /// </summary>
    public decimal InvoiceQuota { get; set; }

    public long FansId { get; set; }

    /// <summary>
    /// 发卡日期—>
    /// </summary>
    public DateTime? IssueDate { get; set; }

    /// <summary>
    /// 过期日期—>
    /// </summary>
    public DateTime? ExpiredDate { get; set; }

    [IgnoreMember]
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [CompareIgnore]
    public string ExpireDateDes
    {
        get
        {
            // A null ExpiredDate and the 9998-12-31 sentinel both read as 永久有效. Any other value is
            // shown as yyyy-MM-dd.
            if (ExpiredDate != null)
            {
                // 9998-12-31 = 会员永久卡
                if (ExpiredDate != DateTime.Parse("9998-12-31"))
                {
                    // The sentinel match is exact, so 9998-12-31 with a non-midnight time is not
                    // treated as permanent and is printed as a date.
                    return ExpiredDate.Value.ToString("yyyy-MM-dd");
                }
                return "永久有效";
            }
            return "永久有效";
        }
    }

    public DateTime? PlusExpireDate { get; set; }

    /// <summary>
    /// 会员展示名称
    /// </summary>
    [IgnoreMember]
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [CompareIgnore]
    public string DisplayName
    {
        // Picks the first non-blank value in this order: masked mobile, then member name, then
        // card face number. If all are blank it falls back to [无名].
        get
        {
            var str_mobile = EncodeMobile;
            if (!string.IsNullOrWhiteSpace(str_mobile))
            {
                return str_mobile;
            }

            if (!string.IsNullOrWhiteSpace(MemberName))
            {
                return MemberName;
            }

            if (!string.IsNullOrWhiteSpace(CardFaceNo))
            {
                return CardFaceNo;
            }

            return "[无名]";
        }
    }

    public int CardMedia { get; set; }

    public bool IsStored { get; set; }

    public long OrgId { get; set; }

    public string OrgName { get; set; }

    /// <summary>
    /// 名义卡金—>
    /// </summary>
    public decimal NominalFee { get; set; }

    /// <summary>
    /// 会员类型---开卡开户会员：0(默认)   虚拟会员：1
    /// </summary>
    public int MemberType { get; set; }

    /// <summary>
    /// 发票抬头信息
    /// </summary>
    public string InvoiceTitle { get; set; }

    /// <summary>
    /// 备注 
    /// </summary>
    public string Remark { get; set; }

    /// <summary>
    /// 消费次数
    /// </summary>
    public int ConsumeTimes { get; set; }

    /// <summary>
    /// 消费总金额
    /// </summary>
    public decimal ConsumeAmount { get; set; }

    /// <summary>
    /// 充值总金额
    /// </summary>
    public decimal RechargeAmount { get; set; }

    /// <summary>
    /// 限制使用金额
    /// </summary>
    public decimal LimitUseMoney { get; set; }

    /// <summary>
    /// 是否允许私信门店退餐退余额 0：不允许（默认） 1：允许
    /// </summary>
    public bool BackBalanceAllowUnauthorized { get; set; } = false;

    /// <summary>
    /// 电话号码加密
    /// </summary>
    [IgnoreMember]
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [CompareIgnore]
    public string EncodeMobile
    {
        get
        {
            // A null or whitespace-only Mobile gives an empty string without calling
            // Ds.Securitemobile. DisplayName then moves on to the member name.
            if (string.IsNullOrWhiteSpace(Mobile))
            {
                return string.Empty;
            }
            return Ds.Securitemobile(Mobile);
        }
    }

    public bool ShowFullMobile { get; set; }

    /// <summary>
    /// 成长值
    /// </summary>
    public decimal GrowthValue { get; set; }

    /// <summary>
    /// 成长值是否发生变化
    /// </summary>
    public bool IsGrowthValue { get; set; }
}

/// <summary>
/// Extends the card with detail-page data. EquitiesCards starts as an empty list, while TagIds,
/// Tags and ScoreConfig start null. Callers must handle null for those three.
/// </summary>
public class CardDetailVModel : CardVModel
{
    public bool IsEmptyPwd { get; set; }
    public List<MemberEquitiesCardVModel> EquitiesCards { get; set; } = [];

    /// <summary>
    /// 会员标签Id
    /// </summary>
    public List<long> TagIds { get; set; }

    public int CouponCount { get; set; } = 0;

    public int GiftCardCount { get; set; } = 0;

    public int EquitiesCardCount { get; set; } = 0;

    public int InvoiceRecordCount { get; set; } = 0;

    public int WineOrderCount { get; set; } = 0;

    /// <summary>
    /// 会员标签
    /// </summary>
    public List<string> Tags { get; set; }

    public BusinessLogicCommon.BizJosnConfig.Member.MemCardTypeScoreConfig ScoreConfig { get; set; }
}

/// <summary>
/// 权益卡
/// </summary>
public class MemberEquitiesCardVModel
{
    public long EquitiesCardId { get; set; }

    public string EquitiesName { get; set; }

    /// <summary>
    /// 档位Id
    /// </summary>
    public long GearPositionId { get; set; }

    /// <summary>
    /// 档位名称
    /// </summary>
    public string GearPositionName { get; set; }

    /// <summary>
    /// 购买时长（档位时长）
    /// </summary>
    public DateTime BeginDate { get; set; }

    /// <summary>
    /// 结束时间
    /// </summary>
    public DateTime EndDate { get; set; }

    [IgnoreMember]
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [CompareIgnore]
    public bool IsExpire
    {
        get
        {
            // Reads DateTime.Now on every access. A card whose EndDate equals the current instant
            // is not yet expired.
            return EndDate < DateTime.Now;
        }
    }

    [IgnoreMember]
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [CompareIgnore]
    public bool IsEffect
    {
        get
        {
            // In effect from BeginDate inclusive. Together with IsExpire, a card is active while
            // BeginDate <= now <= EndDate.
            return BeginDate <= DateTime.Now;
        }
    }

    /// <summary>
    /// 积分配置
    /// </summary>
    public string ScoreConfig { get; set; }

    /// <summary>
    /// 封面图（使用展示图集 首图）
    /// </summary>
    public string CoverImg { get; set; }

    /// <summary>
    /// 是否可手动续费
    /// </summary>
    public bool IsOnlineRenew { get; set; }

    /// <summary>
    /// 权益卡备注
    /// </summary>
    public string Remark { get; set; }
}
