using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels.Book.Wkl;

/// <summary>
/// 预订信息
/// </summary>
public class WklOrderVModel
{
    /// <summary>
    /// （测试：系统自增） 预订记录id
    /// </summary>
    public int yuding_id { get; set; }

    /// <summary>
    /// 预订日期
    /// </summary>
    public DateTime yuding_date { get; set; }

    /// <summary>
    /// 时段名称
    /// </summary>
    public string yuding_shiduan { get; set; } = null!;

    /// <summary>
    /// 预订时间(cy接口这里是30，接待的接口这里是30.0)
    /// </summary>
    public string yuding_ddtime { get; set; } = null!;

    /// <summary>
    /// 客人姓名
    /// </summary>
    public string yuding_username { get; set; } = null!;

    /// <summary>
    /// 客人电话
    /// </summary>
    public string yuding_usertel { get; set; } = null!;

    /// <summary>
    /// 性别
    /// </summary>
    public string yuding_sex { get; set; } = null!;

    /// <summary>
    /// 接单员登录名
    /// </summary>
    public string login_name1 { get; set; } = null!;

    /// <summary>
    /// （测试：=预定人数） 座数
    /// </summary>
    public int yuding_zuoshu { get; set; }

    /// <summary>
    /// 人数
    /// </summary>
    public int yuding_renshu { get; set; }

    /// <summary>
    /// （测试：0）餐标
    /// </summary>
    public decimal yuding_canbiao { get; set; }

    /// <summary>
    /// 定金
    /// model.payType==1为预付款
    /// </summary>
    public decimal yuding_moneyd { get; set; }

    /// <summary>
    /// 包房名
    /// </summary>
    public string yuding_areas { get; set; } = null!;

    /// <summary>
    /// 包房ID
    /// </summary>
    public string yuding_areasapi { get; set; } = null!;

    /// <summary>
    /// 桌台名
    /// </summary>
    public string yuding_zuoshus { get; set; } = null!;

    /// <summary>
    /// 桌台ID
    /// </summary>
    public string yuding_renshus { get; set; } = null!;

    /// <summary>
    /// 订单id
    /// </summary>
    public string yuding_idapi { get; set; } = null!;

    /// <summary>
    /// 订单状态 未确认=1,已确认=2
    /// </summary>
    public int yuding_statu { get; set; }

    /// <summary>
    /// Ordered dishes for this reservation, each of which may nest package children.
    /// </summary>
    public List<WklOrderDishVModel> menulist { get; set; } = null!;
}
