/*
 * Defines a menu container and its two row types: menu headers, and the dish rows priced within
 * each menu. The container holds headers in Masters and rows in DishDetails. A dish row points
 * back to its header only through DishTimeMenuId, so a reader joins them by value. Each row pairs
 * a dish and spec with a price. Schedules and channels are kept as strings, and nothing here
 * parses them. Both lists are null until assigned.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// Neither list has an initializer, so a caller must null-check Masters and DishDetails.
    /// </summary>
    public class SyncMenuVModel
    {
        public List<SyncMenuDataModel> Masters { get; set; }
        public List<SyncMenuDishDetailDataModel> DishDetails { get; set; }
    }

    public class SyncMenuDataModel
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        /// <summary>
        /// DishTimeMenuId differs from Id; detail rows refer to DishTimeMenuId.
        /// </summary>
        public long DishTimeMenuId { get; set; }
        public string DishTimeMenuSerail { get; set; }
        public string DishTimeMenuName { get; set; }
        public int IsEnable { get; set; }
        /// <summary>
        /// IsCustomPrice is a plain int flag; this class does not decide whether DishPrice on the
        /// detail rows applies.
        /// </summary>
        public int IsCustomPrice { get; set; }
        /// <summary>
        /// SellBeginDate and SellEndDate are not checked against each other here.
        /// </summary>
        public DateTime SellBeginDate { get; set; }
        public DateTime SellEndDate { get; set; }
        /// <summary>
        /// 销售星期(1,2,3,4,5,6,7)
        /// </summary>
        public string SellWeeks { get; set; }
        /// <summary>
        /// IsAllSellDays is stored apart from SellDays, so both can be set and the reader picks
        /// which applies.
        /// </summary>
        public int IsAllSellDays { get; set; }
        public string SellDays { get; set; }
        /// <summary>
        /// SellTimespans and SellSaleChannels are free strings whose format is left to the code
        /// that reads them.
        /// </summary>
        public string SellTimespans { get; set; }
        public string SellSaleChannels { get; set; }
        public string ExtraConfigJson { get; set; }
        public string Description { get; set; }
        public int SortIndex { get; set; }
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
        /// <summary>
        /// CreatedSource is an int with no values defined here.
        /// </summary>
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
    /// Carries one dish-and-spec entry inside a menu, with its price, sort order, optional JSON
    /// override and audit fields.
    /// </summary>
    public class SyncMenuDishDetailDataModel
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        /// <summary>
        /// DishTimeMenuId is the only link to the header row, matched by value.
        /// </summary>
        public long DishTimeMenuId { get; set; }
        public long DishTimeMenuDetailId { get; set; }
        public long DishId { get; set; }
        public long SpecId { get; set; }
        /// <summary>
        /// DishPrice is 0 when unset, which cannot be told apart from a zero price here.
        /// </summary>
        public decimal DishPrice { get; set; }
        public int SortIndex { get; set; }
        /// <summary>
        /// 附加配置(为空[null]时，读取全局菜品配置)
        /// </summary>
        public string ExtraConfigJson { get; set; }
        public long CreatedOrg { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int StatusCode { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
