/*
 * Defines a plan container and its two row types: plan headers, and detail rows listing the items
 * each plan covers. The container holds headers in Masters and items in Details. Headers keep the
 * rule codes, counts and validity filters, each filter beside an all-or-listed flag. Detail rows
 * carry PlanId to join back by value. Lists and list-valued fields stay unparsed strings, and both
 * lists are null until assigned.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    public class SyncMustOrderPlanVModel
    {
        /// <summary>
        /// Masters and Details have no initializer, so a caller must null-check before use.
        /// </summary>
        public List<SyncMustOrderPlanDataModel> Masters { get; set; }
        public List<SyncMustOrderPlanDetailDataModel> Details { get; set; }
    }

    public class SyncMustOrderPlanDataModel
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        public long PlanId { get; set; }
        public string PlanSerial { get; set; }
        public string PlanName { get; set; }
        public int IsEnable { get; set; }
        /// <summary>
        /// TriggerRule, MustOrderRule and MustOrderType are plain int codes; no allowed values are
        /// defined in this class.
        /// </summary>
        public int TriggerRule { get; set; }
        public int MustOrderRule { get; set; }
        public int MustOrderType { get; set; }
        /// <summary>
        /// MustOrderTypeCount is a decimal, so fractional counts can be held, while CanAddCount and
        /// CanReduceCount beside it are ints.
        /// </summary>
        public decimal MustOrderTypeCount { get; set; }
        public int CanAddCount { get; set; }
        public int CanReduceCount { get; set; }
        public int DefaultAddCart { get; set; }
        public int PlaceOrderMust { get; set; }
        /// <summary>
        /// IsAllDate is stored apart from ValidBeginDate and ValidEndDate, which keep their values,
        /// DateTime.MinValue if unset, whatever the flag holds.
        /// </summary>
        public int IsAllDate { get; set; }
        public DateTime ValidBeginDate { get; set; }
        public DateTime ValidEndDate { get; set; }
        /// <summary>
        /// Each IsAll flag pairs with a list string stored independently; nothing here clears the
        /// list when its flag is set.
        /// </summary>
        public int IsAllDays { get; set; }
        public string ValidDays { get; set; }
        public string ValidWeeks { get; set; }
        public int IsAllChannel { get; set; }
        public string ValidSaleChannels { get; set; }
        public int IsAllTimespans { get; set; }
        public string ValidTimespans { get; set; }
        public int IsAllFloor { get; set; }
        /// <summary>
        /// ValidFloorIdList is a single string, not a collection, so splitting and parsing rest
        /// with the reader.
        /// </summary>
        public string ValidFloorIdList { get; set; }
        public string ExtraConfigJson { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// 发布状态(0.待发布;1.发布中)
        /// </summary>
        public int PublishedStatus { get; set; }
        /// <summary>
        /// 发布人（UserId）
        /// </summary>
        public int PublishedBy { get; set; }
        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime PublishedOn { get; set; }
        public int CreatedSource { get; set; }
        public long CreatedOrg { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int StatusCode { get; set; }
        public DateTime TimeStamp { get; set; }
    }

    /// <summary>
    /// Carries one item of a plan, with its PlanId, its own PlanDetailId, a data type and ID, an
    /// optional spec and a sort order.
    /// </summary>
    public class SyncMustOrderPlanDetailDataModel
    {
        public long Id { get; set; }
        /// <summary>
        /// PlanId is the join value back to a header row; no object reference is kept.
        /// </summary>
        public long PlanId { get; set; }
        public long PlanDetailId { get; set; }
        public long OrgId { get; set; }
        /// <summary>
        /// DataType is an int with no codes defined in this class, and DataId is read according to
        /// it.
        /// </summary>
        public int DataType { get; set; }
        /// <summary>
        /// 数据ID
        /// </summary>
        public long DataId { get; set; }
        public long SpecId { get; set; }
        public int SortIndex { get; set; }
    }
}
