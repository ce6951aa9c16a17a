/*
 * Holds one dish record: identity and type links, units, sale and printing flags, tax, sale
 * limits, sale-time window, free custom fields, extra JSON configuration and audit fields. Flags
 * are ints, not bools, so any integer can be stored. The class holds no logic, so a caller must
 * check every relation between fields, such as a flag against the list it switches on. Unset
 * fields keep their type defaults.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    public class SyncDishVModel
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        public long DishId { get; set; }
        public long DishTypeId { get; set; }
        public string DishSerial { get; set; }
        public string DishName { get; set; }
        public string MnemonicCode { get; set; }
        public string DishAlias { get; set; }
        public int SortIndex { get; set; }
        public int IsEnable { get; set; }
        /// <summary>
        /// IsMultiSpec is a plain int; nothing here ties it to any count of spec rows.
        /// </summary>
        public int IsMultiSpec { get; set; }
        public long DepartmentId { get; set; }
        public long IncomeSubjectId { get; set; }
        public long UnitId { get; set; }
        /// <summary>
        /// UnitWeightRate is an int, so a fractional rate cannot be held; IsDoubleUnit and
        /// OrderUnitId sit beside it with no check between them.
        /// </summary>
        public int UnitWeightRate { get; set; }
        public int IsDoubleUnit { get; set; }
        public long OrderUnitId { get; set; }
        public long StatisticalTagId { get; set; }
        public int DishProperty { get; set; }
        public string ImageUrl { get; set; }
        public string ThumbnailImageUrl { get; set; }
        public string DishIntroduction { get; set; }
        public string DishDescription { get; set; }
        public int IsDetail { get; set; }
        public int IsDetailImgSlider { get; set; }
        public int IsCurrentPrice { get; set; }
        public int IsModifyNum { get; set; }
        public int TasteFixedNum { get; set; }
        public int FeedingFixedNum { get; set; }
        public int IsManualDiscount { get; set; }
        public int IsAllowedMixDish { get; set; }
        public int IsEatMore { get; set; }
        public int EatMoreType { get; set; }
        public int IsTemporary { get; set; }
        public int IsConfirmWeight { get; set; }
        public int IsManageStock { get; set; }
        public int IsPackingBoxDish { get; set; }
        public int IsFeedingDish { get; set; }
        public int IsPrintTag { get; set; }
        public int IsAllSaleChannels { get; set; }
        /// <summary>
        /// SaleChannels is a single string, and IsAllSaleChannels is stored apart from it, so both
        /// can be set at once; a reader must decide which one wins.
        /// </summary>
        public string SaleChannels { get; set; }
        public int IsKitPrint { get; set; }
        /// <summary>
        /// TaxRate is a decimal with no range check, so a caller must enforce any bound.
        /// </summary>
        public decimal TaxRate { get; set; }
        /// <summary>
        /// ShelfLife is a string, not a number or TimeSpan, so its format rests entirely with the
        /// code that writes and reads it.
        /// </summary>
        public string ShelfLife { get; set; }
        /// <summary>
        /// 是否套餐均摊
        /// </summary>
        public int PackagePriceShare { get; set; }
        /// <summary>
        /// SaleMinCount and SaleAddCount are decimals, so fractional quantities are allowed; both
        /// are 0 when unset.
        /// </summary>
        public decimal SaleMinCount { get; set; }
        public decimal SaleAddCount { get; set; }
        /// <summary>
        /// 是否指定销售时段，默认为0 全部时段
        /// </summary>
        public int SaleTimeStatus { get; set; }
        /// <summary>
        /// 开售时间
        /// </summary>
        public DateTime SaleBeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime SaleEndTime { get; set; }
        /// <summary>
        /// The five custom fields are free strings with no format or length rule here.
        /// </summary>
        public string CustomizeField1 { get; set; }
        public string CustomizeField2 { get; set; }
        public string CustomizeField3 { get; set; }
        public string CustomizeField4 { get; set; }
        public string CustomizeField5 { get; set; }
        /// <summary>
        /// ExtraConfigJson is kept as raw text; this class neither parses nor validates it, so
        /// malformed JSON passes through unchanged.
        /// </summary>
        public string ExtraConfigJson { get; set; }
        public int CreatedSource { get; set; }
        public long CreatedOrg { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int StatusCode { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
