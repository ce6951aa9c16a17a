/*
 * Maps a row of dish_package_replace, one alternative that may stand in for a package line whose
 * CanReplace is set. Each row names the package line it replaces through PackageDishId, repeats
 * the package id, and gives the substitute dish, its portion, its quantity and the price
 * difference it adds. SortIndex orders the alternatives, and status_code 1 soft-deletes a row.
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
    /// 套餐子菜品替换项表信息
    /// </summary>
    [Serializable()]
    [TableMapping(TableName = "dish_package_replace")]
    public class DishPackageReplaceInfo : Model
    {   
        /// <summary>
        ///  package_dish_replace_id:[primary,int(11),memo:ID]
        /// </summary>		
		[TableMappingAttribute(FieldName = "package_dish_replace_id", PrimaryKey = true)]
        public int PackageDishReplaceId
        {
            // Primary key of this alternative; several can share the same PackageDishId.
            get;set;
        }		
        /// <summary>
        ///  package_dish_id:[int(11),memo:套餐中子菜品项ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "package_dish_id")]
        public int PackageDishId
        {
            // Primary key of the dish_package line this row can replace.
            get;set;
        }		
        /// <summary>
        ///  package_id:[int(11),memo:套餐ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "package_id")]
        public int PackageId
        {
            // Package id stored again beside PackageDishId, so the alternatives can be looked up
            // by package directly.
            get;set;
        }		
        /// <summary>
        ///  dish_id:[int(11),memo:替换菜品ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_id")]
        public int DishId
        {
            // The substitute dish, not the dish being replaced; the dish being replaced is found
            // through PackageDishId.
            get;set;
        }
        /// <summary>
        ///  dish_num:[decimal(10,2),memo:替换菜品数量]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_num")]
        public decimal DishNum
        {
            // Quantity of the substitute as decimal(10,2), so fractional amounts such as 0.50 fit.
            get;set;
        }
        /// <summary>
        ///  price_changing:[double(8,2),memo:差价]
        /// </summary>		
        [TableMappingAttribute(FieldName = "price_changing")]
        public decimal PriceChanging
        {
            // Price difference added when this substitute is chosen. The column is double(8,2) but
            // the property is decimal, and the value is a signed decimal, so it can be negative.
            get;set;
        }		
        /// <summary>
        ///  dish_portions_id:[int(11),memo:替换菜品规格ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_portions_id")]
        public int DishPortionsId
        {
            // Portion of the substitute dish; it is a dish_portions id.
            get;set;
        }
        /// <summary>
        ///  sort_index:[decimal(10,2),memo:排序]
        /// </summary>		
        [TableMappingAttribute(FieldName = "sort_index")]
        public decimal SortIndex
        {
            // decimal(10,2) order among the alternatives of one line, so 1.50 can sit between 1.00
            // and 2.00.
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
            get;set;
        }
        /// <summary>
        /// status_code:[int(1),memo:状态(0=正常，1=删除)]
        /// </summary>
        [TableMappingAttribute(FieldName = "status_code")]
        public int StatusCode
        {
            // 0 means normal and 1 means deleted; a deleted alternative stays in the table.
            get;set;
        }
    }
}
