/*
 * Maps a row of dish_package, which places one dish inside a package: which dish, how many, in
 * which portion, whether it is required, whether it can be replaced, and how it fits a dish group.
 * The package is itself a dish, named by PackageId, and this row's primary key PackageDishId is
 * what dish_package_replace rows use to list alternatives. SubDishPrice and
 * DishAmountApportionmentRate supply the numbers for the package's amount split, which
 * DishInfo.PackageAmountApportionmentType selects.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Infrastructure.Util;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 套餐与菜品的关系表信息
    /// </summary>
    [Serializable()]
    [TableMapping(TableName = "dish_package")]
    public class DishPackageInfo : Model
    {   
        /// <summary>
        ///  package_dish_id:[primary,int(11),memo:ID]
        /// </summary>		
		[TableMappingAttribute(FieldName = "package_dish_id", PrimaryKey = true)]
        public int PackageDishId
        {
            // Primary key of this package line; dish_package_replace.package_dish_id points back
            // to it.
            get;set;
        }		
        /// <summary>
        ///  dish_id:[int(11),memo:菜品ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_id")]
        public int DishId
        {
            // Dish placed in the package, while PackageId names the package it belongs to.
            get;set;
        }		
        /// <summary>
        ///  dish_alias:[varchar(32),memo:菜品别名]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_alias")]
        public string DishAlias
        {
            // Name shown for the dish inside this package, up to 32 characters.
            get;set;
        }		
        /// <summary>
        ///  package_id:[int(11),memo:关联套餐ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "package_id")]
        public int PackageId
        {
            get;set;
        }		
        /// <summary>
        ///  is_must:[int(1),memo:是否必选]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_must")]
        public int IsMust
        {
            // Required flag: nonzero means the dish cannot be dropped from the package.
            get;set;
        }		
        /// <summary>
        ///  can_replace:[int(1),memo:是否可替换]
        /// </summary>		
        [TableMappingAttribute(FieldName = "can_replace")]
        public int CanReplace
        {
            // Replaceable flag; the alternatives are stored as dish_package_replace rows keyed by
            // this line's PackageDishId.
            get;set;
        }		
        /// <summary>
        ///  dish_num:[decimal(10,2),memo:菜品原始数量（相当于规格ID传0，规格ID>0，此字段备用）]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_num")]
        public decimal DishNum
        {
            // Original quantity of the dish. The memo says it applies when DishPortionsId is 0,
            // and when DishPortionsId is greater than 0 this field is a spare.
            get;set;
        }
        /// <summary>
        ///  order_num:[decimal(10,2),memo:菜品预设点菜数量]
        /// </summary>		
        [TableMappingAttribute(FieldName = "order_num")]
        public decimal OrderNum
        {
            // Preset quantity placed on the order by default, separate from DishNum.
            get;set;
        }
        /// <summary>
        ///  dish_portions_id:[int(11),memo:规格ID(与关联菜品规格id无关)]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_portions_id")]
        public int DishPortionsId
        {
            // Portion id for the dish in this line; by the memo it has no tie to the portion ids
            // in dish_multi_mapping.
            get;set;
        }		
        /// <summary>
        ///  is_default_select:[int(1),memo:套餐关联菜品组关系 0默认选中 1可选（仅在关联关系&lt;&gt;0时生效）]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_default_select")]
        public int IsDefaultSelect
        {
            // 0 means the dish starts selected and 1 means it is optional; by the memo this only
            // takes effect when DishPackageGroupId is not 0.
            get;set;
        }		
        /// <summary>
        ///  sub_dish_price:[float,memo:品项单价]
        /// </summary>		
        [TableMappingAttribute(FieldName = "sub_dish_price")]
        public decimal SubDishPrice
        {
            // The column is declared float but the property is decimal; this is the unit price
            // used when a package is split by sub-dish price (code 2).
            get;set;
        }		
        /// <summary>
        ///  dish_package_group_id:[int(11),memo:菜组关联关系 套餐下菜组和菜品的关联关系，配合default_print 设置下单打印在哪个打印机上]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_package_group_id")]
        public int DishPackageGroupId
        {
            // Id of the dish group this line belongs to inside the package; 0 means no group,
            // which also turns IsDefaultSelect off. The memo says it works with default_print to
            // choose the printer when an order is placed.
            get;set;
        }		
        /// <summary>
        ///  cooking_ids:[varchar(255),memo:减免原因]
        /// </summary>		
        [TableMappingAttribute(FieldName = "cooking_ids")]
        public string CookingIds
        {
            // Free-text list of ids in a varchar(255) column; the column memo calls them reduction
            // reasons, and nothing here parses them.
            get;set;
        }		
        /// <summary>
        ///  dish_amount_apportionment_rate:[int(11),memo:分摊权重比例]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_amount_apportionment_rate")]
        public decimal DishAmountApportionmentRate
        {
            // The column is int(11) but the property is decimal; it holds the weight used when the
            // package is split by weight (code 1).
            get;set;
        }		
        /// <summary>
        ///  status_code:[int(1),memo:状态(0=正常，1=删除)]
        /// </summary>		
        [TableMappingAttribute(FieldName = "status_code")]
        public int StatusCode
        {
            // 0 means normal and 1 means deleted; a deleted line remains in the table.
            get;set;
        }		
        /// <summary>
        ///  created_by:[int(11),memo:创建人ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "created_by")]
        public int CreatedBy
        {
            get;set;
        }		
        /// <summary>
        ///  created_on:[timestamp,memo:创建时间,default:CURRENT_TIMESTAMP]
        /// </summary>		
        [TableMappingAttribute(FieldName = "created_on")]
        public DateTime CreatedOn
        {
            // Non-nullable DateTime: it reads DateTime.MinValue when unset, while the column
            // defaults to CURRENT_TIMESTAMP.
            get;set;
        }
    }
}
