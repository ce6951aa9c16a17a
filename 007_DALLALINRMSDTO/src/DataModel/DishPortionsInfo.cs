/*
 * Maps a row of dish_portions, one named portion size with its mnemonic code, serial number,
 * default flag, audit fields and sort order. Its DishPortionsId is the value that
 * dish_multi_mapping, dish_package and dish_package_replace rows store in their portion-id
 * columns. Rows are soft-deleted through status_code rather than removed.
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
    /// 规格表映射
    /// </summary>
    [Serializable()]
    [TableMapping(TableName = "dish_portions")]
    public class DishPortionsInfo : Model
    {   
        /// <summary>
        ///  dish_portions_id:[primary,int(11),memo:规格ID]
        /// </summary>		
		[TableMappingAttribute(FieldName = "dish_portions_id", PrimaryKey = true)]
        public int DishPortionsId
        {
            // Primary key that the portion-id columns of the other mapped tables refer to.
            get;set;
        }		
        /// <summary>
        ///  dish_portions_name:[varchar(32),memo:规格名称]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_portions_name")]
        public string DishPortionsName
        {
            get;set;
        }		
        /// <summary>
        ///  mnemonic_code:[varchar(32),memo:助记码]
        /// </summary>		
        [TableMappingAttribute(FieldName = "mnemonic_code")]
        public string MnemonicCode
        {
            // Short lookup code, up to 32 characters, kept separate from the display name
            // DishPortionsName.
            get;set;
        }		
        /// <summary>
        ///  serial_number:[varchar(20),memo:规格编号]
        /// </summary>		
        [TableMappingAttribute(FieldName = "serial_number")]
        public string SerialNumber
        {
            // Portion serial number in a varchar(20), narrower than the name and mnemonic columns.
            get;set;
        }
        /// <summary>
        ///  is_default_portions:[int(1),memo:是否默认选中]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_default_portions")]
        public int IsDefaultPortions
        {
            // Flag for whether this portion is selected by default when the dish is chosen.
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
        ///  modified_by:[int(11),memo:修改人ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "modified_by")]
        public int ModifiedBy
        {
            get;set;
        }		
        /// <summary>
        ///  modified_on:[timestamp,memo:修改时间,default:CURRENT_TIMESTAMP]
        /// </summary>		
        [TableMappingAttribute(FieldName = "modified_on")]
        public DateTime ModifiedOn
        {
            // Non-nullable DateTime: it reads DateTime.MinValue when unset, even though the column
            // defaults to CURRENT_TIMESTAMP.
            get;set;
        }
        /// <summary>
        ///  sort_index:[decimal(10,2),memo:排序]
        /// </summary>		
        [TableMappingAttribute(FieldName = "sort_index")]
        public decimal SortIndex
        {
            // decimal(10,2) display order, so fractional values can place a portion between two
            // existing ones.
            get;set;
        }		
        /// <summary>
        /// status_code:[int(1),memo:状态(0=正常，1=删除)]
        /// </summary>
        [TableMappingAttribute(FieldName = "status_code")]
        public int StatusCode
        {
            // 0 means normal and 1 means deleted; rows in other tables that point at a deleted
            // portion still hold its id.
            get;set;
        }
    }
}
