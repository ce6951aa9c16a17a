using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的服务费计划view model类
    /// </summary>
    public class SyncServiceFeePlanVModel
    {
        /// <summary>
        /// 服务费计划主表集合
        /// </summary>
        public List<SyncServiceFeePlanDataModel> Masters { get; set; }

        /// <summary>
        /// 服务费计划明细表集合
        /// </summary>
        public List<SyncServiceFeePlanDetailDataModel> Details { get; set; }
    }

    /// <summary>
    /// 同步的服务费计划主实体类
    /// </summary>
    public class SyncServiceFeePlanDataModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 服务费计划ID
        /// </summary>
        public long PlanId { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string PlanSerial { get; set; }

        /// <summary>
        /// 计划名称
        /// </summary>
        public string PlanName { get; set; }

        /// <summary>
        /// 服务费类型
        /// </summary>
        public int ServiceFeeType { get; set; }

        /// <summary>
        /// 服务费金额/比例
        /// </summary>
        public decimal ServiceFeeAmount { get; set; }

        /// <summary>
        /// 是否不限制日期
        /// </summary>
        public int IsAllDate { get; set; }

        /// <summary>
        /// 有效开始日期
        /// </summary>
        public DateTime ValidBeginDate { get; set; }

        /// <summary>
        /// 有效结束日期
        /// </summary>
        public DateTime ValidEndDate { get; set; }

        /// <summary>
        /// 可用的星期
        /// </summary>
        public string ValidWeeks { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public int IsEnable { get; set; }

        /// <summary>
        /// 是否不限制天
        /// </summary>
        public int IsAllDays { get; set; }

        /// <summary>
        /// 有效天列表(格式为1,2,3...)
        /// </summary>
        public string ValidDays { get; set; }

        /// <summary>
        /// 是否全部时段
        /// </summary>
        public int IsAllTimespans { get; set; }

        /// <summary>
        /// 有效时段列表(格式为1,2,3...)
        /// </summary>
        public string ValidTimespans { get; set; }

        /// <summary>
        /// 计费规则
        /// </summary>
        public string TimeRule { get; set; }

        /// <summary>
        /// 是否全部楼层
        /// </summary>
        public int IsAllFloor { get; set; }

        /// <summary>
        /// 有效楼层列表
        /// </summary>
        public string ValidFloorIdList { get; set; }

        /// <summary>
        /// 有效的菜品(0、所有菜品 1、部分菜品)
        /// </summary>
        public int ValidDish { get; set; }

        /// <summary>
        /// 自动加单(0、不自动加单 1、按次加单 2、按数量加单)
        /// </summary>
        public int AutoAddOrder { get; set; }

        /// <summary>
        /// 计费方式(0、手动 4小时整 3小时整 2小时整 1小时整 半小时)
        /// </summary>
        public int PricingType { get; set; }

        /// <summary>
        /// 允许菜品挣提成
        /// </summary>
        public int AllowDishSaleIncome { get; set; }

        /// <summary>
        /// 允许计算折扣
        /// </summary>
        public int AllowOrderDiscount { get; set; }

        /// <summary>
        /// 允许使用优惠券
        /// </summary>
        public int AllowUseCoupon { get; set; }

        /// <summary>
        /// 发布人
        /// </summary>
        public int PublishedBy { get; set; }

        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime PublishedOn { get; set; }

        /// <summary>
        /// 发布状态
        /// </summary>
        public int PublishedStatus { get; set; }

        /// <summary>
        /// 创建来源
        /// </summary>
        public int CreatedSource { get; set; }

        /// <summary>
        /// 创建机构Id
        /// </summary>
        public long CreatedOrg { get; set; }

        /// <summary>
        /// 创建者Id
        /// </summary>
        public long CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 修改者Id
        /// </summary>
        public long ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 状态码
        /// </summary>
        public int StatusCode { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public DateTime TimeStamp { get; set; }
    }

    /// <summary>
    /// 同步的服务费计划明细实体类
    /// </summary>
    public class SyncServiceFeePlanDetailDataModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 服务费计划ID
        /// </summary>
        public long PlanId { get; set; }

        /// <summary>
        /// 服务费计划明细ID
        /// </summary>
        public long PlanDetailId { get; set; }

        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 数据ID
        /// </summary>
        public long DataId { get; set; }

        /// <summary>
        /// 规格ID
        /// </summary>
        public long SpecId { get; set; }

        /// <summary>
        /// 排序索引
        /// </summary>
        public int SortIndex { get; set; }
    }
}
