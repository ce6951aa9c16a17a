#region using

using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;

#endregion using

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 必点方案模型
/// </summary>
public class MustOrderPlanVModel
{
    /// <summary>
    /// 必点方案
    /// </summary>
    public MustOrderPlanModel MustOrderPlan { get; set; }

    /// <summary>
    /// 必点明细
    /// </summary>
    public List<MustOrderPlanDetailsModel> MustOrderPlanDetails { get; set; }
}

/// <summary>
/// 必点方案单列模型
/// </summary>
public class MustOrderPlanModel
{
    /// <summary>
    /// Cache for ValidTimespansList, filled on first read while IsAllTimespans is 0.
    /// </summary>
    private List<TimeRange> _validTimespansList;

    /// <summary>
    /// 条索引
    /// </summary>
    public long Id { get; set; }

    /// <summary>
    /// 所属机构ID
    /// </summary>
    public long OrgId { get; set; }

    /// <summary>
    /// 方案ID
    /// </summary>
    public long PlanId { get; set; }

    /// <summary>
    /// 方案编号
    /// </summary>
    public string PlanSerial { get; set; }

    /// <summary>
    /// 方案名称
    /// </summary>
    public string PlanName { get; set; }

    /// <summary>
    /// 是否启用;0(默认)-否；1是；
    /// </summary>
    public int IsEnable { get; set; }

    /// <summary>
    /// 触发规则;0(默认)-开台后，必须点指定菜品；1-下单时，必须点指定菜品；
    /// </summary>
    public int TriggerRule { get; set; }

    /// <summary>
    /// 必点规则:0(默认)-指定数量，1-按开台人数
    /// </summary>
    public int MustOrderRule { get; set; }

    /// <summary>
    /// 必点数量是否按开台人数计算,0(默认)-指定人数(单位)，1-开台人数的N倍(完成人数后按员工角色设置的提成百分比进行提成)；2-开台人数的N倍(完成人数后按必点方案平摊)；
    /// </summary>
    public int MustOrderType { get; set; }

    /// <summary>
    /// 必点数量=必点数量类型、方案单位+针对（必点数量为0时），+ 每位开台人数最少点几份(份/份数)；
    /// </summary>
    public decimal MustOrderTypeCount { get; set; }

    /// <summary>
    /// 可加菜数量：0-不能加菜，大于0可以加菜份数;小于是可加菜数量(可加数量)
    /// </summary>
    public int CanAddCount { get; set; }

    /// <summary>
    /// 可减菜数量：0-不能减菜，大于0可以减菜份数;小于是可减菜数量(可减数量)
    /// </summary>
    public int CanReduceCount { get; set; }

    /// <summary>
    /// 开台是否默认加菜，加菜后但顾客未下单，前台页面 默认显示该必点下单里；0(默认)-否，1-是
    /// </summary>
    public int DefaultAddCart { get; set; }

    /// <summary>
    /// 必须下单后点餐结算，未下单的方案 顾客无法结算；0(默认)-否，1-是
    /// </summary>
    public int PlaceOrderMust { get; set; }

    /// <summary>
    /// 是否全天，未启用必点方案时，设置的时间；0(默认)-否；1是；
    /// </summary>
    public int IsAllDate { get; set; }

    /// <summary>
    /// 生效开始日期
    /// </summary>
    public DateTime ValidBeginDate { get; set; }

    /// <summary>
    /// 生效结束日期
    /// </summary>
    public DateTime ValidEndDate { get; set; }

    /// <summary>
    /// 是否每天生效，必点方案首页启用设置；0-非，1(默认为1)-是
    /// </summary>
    public int IsAllDays { get; set; }

    /// <summary>
    /// 生效自然日列表，对应IsAllDays，【IsAllDays = 0；存，否则为空】的JSON
    /// </summary>
    public string ValidDays { get; set; }

    /// <summary>
    /// 生效周列表，对应IsAllDays，【IsAllDays = 0；存，否则为空】的JSON
    /// </summary>
    public string ValidWeeks { get; set; }

    /// <summary>
    /// 是否全部开台/下单渠道
    /// </summary>
    public int IsAllChannel { get; set; }

    /// <summary>
    /// 有效的开台/下单渠道
    /// </summary>
    public string ValidSaleChannels { get; set; }

    /// <summary>
    /// 是否全部时间段
    /// </summary>
    public int IsAllTimespans { get; set; }

    /// <summary>
    /// 时间段（必点方案）；对应IsAllTimeSpans，【IsAllTimespans = 0；存，否则为空】的JSON；解析后可用时间区间、周
    /// </summary>
    public string ValidTimespans { get; set; }

    /// <summary>
    /// 是否全部楼层，0-否；1-是（默认）
    /// </summary>
    public int IsAllFloor { get; set; }

    /// <summary>
    /// 所在楼层；对应IsAllFloor，【IsAllFloor = 0；存，否则为空】的JSON；
    /// </summary>
    public string ValidFloorIdList { get; set; }

    /// <summary>
    /// 第三方配置JSON
    /// </summary>
    public string ExtraConfigJson { get; set; }

    /// <summary>
    /// 说明备注
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// 发布状态;0-未发布(默认)，1-已发布
    /// </summary>
    public int PublishedStatus { get; set; }

    /// <summary>
    /// 发布人
    /// </summary>
    public int PublishedBy { get; set; }

    /// <summary>
    /// 发布时间
    /// </summary>
    public DateTime PublishedOn { get; set; }

    /// <summary>
    /// 创建来源
    /// </summary>
    public int CreatedSource { get; set; }

    /// <summary>
    /// 修改时间
    /// </summary>
    public DateTime ModifiedOn { get; set; }


    /// <summary>
    /// 时间段列表
    /// </summary>
    public List<TimeRange> ValidTimespansList
    {
        // Parses ValidTimespans lazily and keeps the result, so later changes to ValidTimespans
        // are not picked up once the list is cached.
        get
        {
            // Only IsAllTimespans == 0 means specific time ranges apply; any other value is
            // treated as all time periods.
            if (IsAllTimespans == 0)
            {
                // Parses only once; a null result from Deserialize leaves the cache null, so
                // parsing is retried on the next read.
                if (_validTimespansList == null)
                {
                    _validTimespansList = SystemJsonConvert.Deserialize<List<TimeRange>>(ValidTimespans);
                }
                return _validTimespansList;
            }

            // When every time period applies, a new empty list is returned on each read and
            // nothing is cached.
            return new List<TimeRange>();
        }
    }
}

/// <summary>
/// 必点方案明细列表
/// </summary>
public class MustOrderPlanDetailsModel
{
    /// <summary>
    /// 方案明细条索引
    /// </summary>
    public long Id { get; set; }

    /// <summary>
    /// 方案ID
    /// </summary>
    public long PlanId { get; set; }

    /// <summary>
    /// 方案明细ID
    /// </summary>
    public long PlanDetailId { get; set; }

    /// <summary>
    /// 所属机构ID
    /// </summary>
    public long OrgId { get; set; }

    /// <summary>
    /// 数据类型【1- 菜品；2-SKU】;[模块：目前仅限菜品]
    /// </summary>
    public int DataType { get; set; }

    /// <summary>
    /// 数据ID【菜品ID；SKUID】
    /// </summary>
    public long DataId { get; set; }

    /// <summary>
    /// 菜品规格ID，默认0
    /// </summary>
    public long SpecId { get; set; }

    /// <summary>
    /// 序号
    /// </summary>
    public int SortIndex { get; set; }
}
