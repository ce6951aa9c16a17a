/*
 * Maps one row of the dish_package_group table through TableMapping attributes: the class-level
 * attribute names the table, each property-level attribute names its column, and
 * DishPackageGroupId is the only property marked as primary key. PackageId ties a group to a
 * package, SortIndex orders groups, and the created and modified fields hold the usual audit
 * columns. DishNum, MinDishCount and OnlyOneForSameDish are all Decimal, so callers compare them
 * numerically rather than as counts or flags. The class derives from Model.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO {
    /// <summary>
    /// Serializable allows instances to go through .NET runtime serialization; the TableMapping
    /// attributes are separate and only describe the table and column names.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "dish_package_group")]
    public class DishPackageGroupInfo : Model {
        /// <summary>
        /// DishPackageGroupId
        /// </summary>
        [TableMapping(FieldName = "dish_package_group_id", PrimaryKey = true)]
        public int DishPackageGroupId { get; set; }
        /// <summary>
        /// DishPackageGroupName
        /// </summary>
        [TableMapping(FieldName = "dish_package_group_name")]
        public String DishPackageGroupName { get; set; }
        /// <summary>
        /// DishNum
        /// </summary>
        [TableMapping(FieldName = "dish_num")]
        public Decimal DishNum { get; set; }
        /// <summary>
        /// MinDishCount
        /// </summary>
        [TableMapping(FieldName = "min_dish_count")]
        public Decimal MinDishCount { get; set; }
        /// <summary>
        /// OnlyOneForSameDish
        /// </summary>
        [TableMapping(FieldName = "only_one_for_same_dish")]
        public Decimal OnlyOneForSameDish { get; set; }
        /// <summary>
        /// PackageId
        /// </summary>
        [TableMapping(FieldName = "package_id")]
        public Int32 PackageId { get; set; }
        /// <summary>
        /// SortIndex
        /// </summary>
        [TableMapping(FieldName = "sort_index")]
        public Int32 SortIndex { get; set; }
        /// <summary>
        /// StatusCode
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public Int32 StatusCode { get; set; }
        /// <summary>
        /// CreatedBy
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public Int32 CreatedBy { get; set; }
        /// <summary>
        /// CreatedOn
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// ModifiedBy
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public Int32 ModifiedBy { get; set; }
        /// <summary>
        /// ModifiedOn
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }
    }
}
