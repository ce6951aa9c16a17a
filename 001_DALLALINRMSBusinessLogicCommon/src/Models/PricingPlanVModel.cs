#region using

using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;

#endregion using

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 时价方案模型
/// </summary>
public class PricingPlanVModel
{
    /// <summary>
    /// 时价方案
    /// </summary>
    public PricingPlanModel PriceingPlan { get; set; }

    /// <summary>
    /// 时价明细
    /// </summary>
    public List<PricingPlanDetailsModel> PricingPlanDetails { get; set; }
}

/// <summary>
/// 时价方案模型
/// </summary>
public class PricingPlanModel
{
    /// <summary>
    /// Cache for ValidTimespansList, filled on first read.
    /// </summary>
    private List<TimeSpanVModel> _validTimespansList;

    /// <summary>
    /// 方案ID
    /// </summary>
    public long PlanId { get; set; }

    /// <summary>
    /// 方案名称
    /// </summary>
    public string PlanName { get; set; }

    /// <summary>
    /// 生效开始日期
    /// </summary>
    public DateTime ValidBeginDate { get; set; }

    /// <summary>
    /// 生效结束日期
    /// </summary>
    public DateTime ValidEndDate { get; set; }

    /// <summary>
    /// 方案类型;1-全部菜品 2-菜品套餐 4-特别菜品优先 8-部分菜品置灰
    /// </summary>
    public int PricingType { get; set; }

    /// <summary>
    /// 生效周列表
    /// </summary>
    public string ValidWeeks { get; set; }

    /// <summary>
    /// 是否全天，未启用时价方案时，设置的时间；0(默认)-否；1是；
    /// </summary>
    public int IsAllDays { get; set; }

    /// <summary>
    /// 生效日期列表(时价方案)；
    /// </summary>
    public string ValidDays { get; set; }

    /// <summary>
    /// 生效时间段JSON
    /// </summary>
    public string ValidTimespans { get; set; }

    /// <summary>
    /// "生效时间段;EnableTime是否有时间段"
    /// </summary>
    public List<TimeSpanVModel> ValidTimespansList
    {
        // Unlike the required-dish plan, this has no all-timespans check; it always parses
        // ValidTimespans.
        get
        {
            // Parses once and then reuses the list. A null result is not cached, so parsing runs
            // again on the next read.
            if (_validTimespansList == null)
            {
                _validTimespansList = SystemJsonConvert.Deserialize<List<TimeSpanVModel>>(ValidTimespans);
            }
            return _validTimespansList;
        }
    }

    /// <summary>
    /// 是否全部开台/下单渠道
    /// </summary>
    public int IsAllChannel { get; set; }

    /// <summary>
    /// 有效的开台/下单，渠道ID
    /// </summary>
    public string ValidSaleChannels { get; set; }

    /// <summary>
    /// 第三方配置JSON
    /// </summary>
    public string ExtraConfigJson { get; set; }

    /// <summary>
    /// 是否全部楼层，0-否；1-是（默认）
    /// </summary>
    public int IsAllFloor { get; set; }

    /// <summary>
    /// "所在楼层"
    /// </summary>
    public string ValidFloorList { get; set; }

    /// <summary>
    /// 修改时间
    /// </summary>
    public DateTime ModifiedOn { get; set; }
}

/// <summary>
/// 时价方案明细模型
/// </summary>
public class PricingPlanDetailsModel
{
    /// <summary>
    /// 数据类型【1- 菜品；2-SKU;4-口味做法；8-口味；16-做法；32-加料】
    /// </summary>
    public int DataType { get; set; }

    /// <summary>
    /// 数据ID
    /// </summary>
    public long DataId { get; set; }

    /// <summary>
    /// 时价规格ID
    /// </summary>
    public long SpecId { get; set; }

    /// <summary>
    /// 方案类型;1-时价菜 2-特价菜
    /// </summary>
    public int PricingType { get; set; }
}
