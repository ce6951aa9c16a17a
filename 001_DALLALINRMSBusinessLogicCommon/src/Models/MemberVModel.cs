#region using

using System;
using System.Collections.Generic;

#endregion using

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 会员信息模型
/// </summary>
public class MemberVModel
{
    /// <summary>
    /// 会员Id
    /// </summary>
    public long MemberId { get; set; }

    /// <summary>
    /// 会员姓名
    /// </summary>
    public string MemberName { get; set; }

    /// <summary>
    /// 会员手机
    /// </summary>
    public string Mobile { get; set; }

    /// <summary>
    /// 会员性别
    /// </summary>
    public int Sex { get; set; }

    /// <summary>
    /// 生日类型
    /// </summary>
    public int BirthdayType { get; set; }

    /// <summary>
    /// 生日(对应会员生日类型)
    /// </summary>
    public DateTime? Birthday { get; set; }

    /// <summary>
    /// 电子邮箱
    /// </summary>
    public string Email { get; set; }

    /// <summary>
    /// 地址
    /// </summary>
    public string Address { get; set; }

    /// <summary>
    /// 发票抬头
    /// </summary>
    public string InvoiceTitle { get; set; }

    /// <summary>
    /// 纳税人识别号
    /// </summary>
    public string TaxNumber { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    public string Remark { get; set; }

    /// <summary>
    /// 证件号
    /// </summary>
    public string IdentityCard { get; set; }

    /// <summary>
    /// 标签Id组
    /// </summary>
    public List<long> TagIds { get; set; }

    /// <summary>
    /// 创建时间
    /// </summary>
    public DateTime CreatedOn { get; set; }

    /// <summary>
    /// 修改时间
    /// </summary>
    public DateTime ModifiedOn { get; set; }
}
