/*
 * Holds one dish-and-spec pairing with its prices, packing-box settings, barcode and audit fields.
 * All values are plain settable properties, so nothing here derives one price from another or
 * checks that any price is non-negative.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    public class SyncDishSpecMapVModel
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        public long SpecId { get; set; }
        public long DishId { get; set; }
        public int IsDefault { get; set; }
        public decimal DishPrice { get; set; }
        public decimal MemberPrice { get; set; }
        public decimal EstimatedCosts { get; set; }
        public long PackingBoxDishId { get; set; }
        /// <summary>
        /// PackingBoxDishNum is a decimal, so a fractional quantity such as 0.5 can be held.
        /// </summary>
        public decimal PackingBoxDishNum { get; set; }
        /// <summary>
        /// DishPrice1 to DishPrice5 are five independent decimals; the class sets no relation
        /// between them and DishPrice or MemberPrice, and each is 0 until assigned.
        /// </summary>
        public decimal DishPrice1 { get; set; }
        public decimal DishPrice2 { get; set; }
        public decimal DishPrice3 { get; set; }
        public decimal DishPrice4 { get; set; }
        public decimal DishPrice5 { get; set; }
        public decimal TakeoutPrice { get; set; }
        public decimal TakeoutMemberPrice { get; set; }
        public string Barcode { get; set; }
        public int SortIndex { get; set; }
        public long CreatedOrg { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int StatusCode { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
