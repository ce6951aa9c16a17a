using System;
using System.Text.Json.Serialization;
using MessagePack;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member.Track;
// ReSharper disable All

namespace DALLALIN.RMS.BusinessLogicCommon.Models.Track;



/// <summary>
/// 会员事件参数输出内容模型
/// Description:会员事件参数输出内容模型
/// </summary>
[MessagePackObject]
public sealed record TrackEventDto
{
    /// <summary>
    /// 事件类型
    /// </summary>
    [Key("1")]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public required MemberEventType EventType { get; init; }
    
    /// <summary>
    /// 顾客Id
    /// </summary>
    [Key("2")]
    public required long MemberId { get; init; }

    /// <summary>
    /// 操作会员卡Id 
    /// </summary>
    [Key("3")]
    public required long CardId { get; init; }

    /// <summary>
    /// 门店Id
    /// </summary>
    [Key("4")]
    public required long OrgId { get; init; }

    /// <summary>
    /// 门店编码
    /// </summary>
    [Key("5")]
    public required string ShopCode { get; init; }

    /// <summary>
    /// 操作人Id
    /// </summary>
    [Key("6")]
    public required long CreatedBy { get; init; }

    /// <summary>
    /// 业务ID(如充值记录ID、积分变更ID、卡券Id等)
    /// </summary>
    [Key("7")]
    public required long BusinessId { get; init; }

    /// <summary>
    /// 业务单号(如充值单号、积分变更单号等)
    /// </summary>
    [Key("8")]
    public required string BusinessNo { get; init; }

    /// <summary>
    /// 账户变动金额(充值/退款金额、消费金额等) 
    /// </summary>
    [Key("9")]
    public required decimal ChangeAmount { get; init; }

    /// <summary>
    /// 积分变动数量
    /// </summary>
    [Key("10")]
    public required decimal ChangeScore { get; init; }

    /// <summary>
    /// 账户原余额(本金+赠送) 
    /// </summary>
    [Key("11")]
    public required decimal BeforeAmount { get; init; }

    /// <summary>
    /// 账户现余额(本金+赠送+活动新增)
    /// </summary>
    [Key("12")]
    public required decimal AfterAmount { get; init; }

    /// <summary>
    /// 原积分数量
    /// </summary>
    [Key("13")]
    public required decimal BeforeScore { get; init; }

    /// <summary>
    /// 现积分数量
    /// </summary>
    [Key("14")]
    public required decimal AfterScore { get; init; }

    /// <summary>
    /// 优惠券ID
    /// </summary>
    [Key("15")]
    public required long CouponId { get; init; }

    /// <summary>
    /// 事件发生时间
    /// </summary>
    [Key("16")]
    public required DateTime EventTime { get; init; }

    /// <summary>
    /// 事件路径(页面路由/接口名) 
    /// </summary>
    [Key("17")]
    public required string EventPath { get; init; }

    /// <summary>
    /// 终端标识(POS机ID/手机号等) 
    /// </summary>
    [Key("18")]
    public required string TerminalId { get; init; }

    /// <summary>
    /// 请求追踪ID(用于全链路日志关联)
    /// </summary>
    [Key("19")]
    public required string TraceId { get; init; }

    /// <summary>
    /// 客户端IP地址
    /// </summary>
    [Key("20")]
    public required string IpAddress { get; init; }

    /// <summary>
    /// 事件扩展字段(JSON格式) 
    /// </summary>
    [Key("21")]
    public required string EventExt { get; init; }
}
