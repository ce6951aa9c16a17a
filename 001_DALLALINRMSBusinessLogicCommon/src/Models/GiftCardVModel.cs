#region using

using System;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using Newtonsoft.Json;
using System.Text.Json;

#endregion using

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 储值卡业务模型
/// </summary>
public class GiftCardVModel
{
    /// <summary>
    /// 储值卡Id
    /// </summary>
    public long CardId { get; set; }

    /// <summary>
    /// 储值卡编号
    /// </summary>
    public string CardNumber { get; set; }

    /// <summary>
    /// 会员ID
    /// </summary>
    public long MemberId { get; set; }

    /// <summary>
    /// 卡面号
    /// </summary>
    public string CardFaceNo { get; set; }

    /// <summary>
    /// 卡面号 脱敏后
    /// </summary>
    public string EncodeCardFaceNo
    {
        // Masked copy of CardFaceNo for display; the raw number stays in CardFaceNo.
        get
        {
            // Null, empty or whitespace-only face numbers give an empty string, so
            // EncodeToStarString is never called on them.
            if (string.IsNullOrWhiteSpace(CardFaceNo))
            {
                return string.Empty;
            }

            // The 0.6 argument is passed to EncodeToStarString as the masking proportion used for
            // every card.
            return Ds.Desensitive(CardFaceNo, 0.6);
        }
    }

    /// <summary>
    /// 储值卡模板ID
    /// </summary>
    public long TemplateId { get; set; }

    /// <summary>
    /// 储值卡模板
    /// </summary>
    public string TemplateName { get; set; }

    /// <summary>
    /// 卡余额
    /// </summary>
    public decimal Money { get; set; }

    /// <summary>
    /// 赠送金额
    /// </summary>
    public decimal PresentMoney { get; set; }

    /// <summary>
    /// 实际余额
    /// </summary>
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]

    public decimal ActualMoney => Money + PresentMoney;

    /// <summary>
    /// 储值卡状态
    /// </summary>
    public MemCardStatus CardStatus { get; set; }

    /// <summary>
    /// 发卡时间
    /// </summary>
    public DateTime? IssueDate { get; set; }

    /// <summary>
    /// 储值卡失效时间
    /// </summary>
    public DateTime? ExpiredDate { get; set; }

    /// <summary>
    /// 是否储值
    /// </summary>
    public bool IsStored { get; set; }

    /// <summary>
    /// 机构
    /// </summary>
    public long OrgId { get; set; }

    /// <summary>
    /// 机构名称
    /// </summary>
    public string OrgName { get; set; }

    /// <summary>
    ///  是否隐藏卡号 true-是；false-否；
    /// </summary>
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]

    public bool IsHideCardNo { get; set; } = true;
}
