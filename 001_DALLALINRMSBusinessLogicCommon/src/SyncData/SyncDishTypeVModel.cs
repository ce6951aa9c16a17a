/*
 * Holds one dish type record with its serial, name, description, hierarchy fields, department and
 * income-subject links, and audit fields. It is a bare property bag: every field defaults to 0,
 * null or DateTime.MinValue until assigned.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 菜品类型
    /// </summary>
    public class SyncDishTypeVModel
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        public long DishTypeId { get; set; }
        public string DishTypeSerial { get; set; }
        public string DishTypeName { get; set; }
        public string MnemonicCode { get; set; }
        public int SortIndex { get; set; }
        public string DishTypeDescription { get; set; }
        /// <summary>
        /// ParentId, LevelId and LevelCode sit side by side, and nothing in this class keeps them
        /// consistent with one another.
        /// </summary>
        public long ParentId { get; set; }
        public int LevelId { get; set; }
        public string LevelCode { get; set; }
        public long DepartmentId { get; set; }
        public long IncomeSubjectId { get; set; }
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
