/*
 * Maps a row of dish_multi_mapping, which links a main dish in one portion size to a related dish
 * in one portion size, so that the pair fixes how portion prices correspond. The portion ids point
 * at dish_portions rows and the dish ids at dish rows; deleted links stay in the table with
 * status_code 1.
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
    /// 菜品规格价格对应关系表映射
    /// </summary>
    [Serializable()]
    [TableMapping(TableName = "dish_multi_mapping")]
    public class DishMultiMappingInfo : Model
    {   
        /// <summary>
        ///  dish_multi_mapping_id:[primary,int(11),memo:ID]
        /// </summary>		
		[TableMappingAttribute(FieldName = "dish_multi_mapping_id", PrimaryKey = true)]
        public int DishMultiMappingId
        {
            get;set;
        }		
        /// <summary>
        ///  main_dish_id:[int(11),memo:主菜品的ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "main_dish_id")]
        public int MainDishId
        {
            get;set;
        }		
        /// <summary>
        ///  main_dish_portions_id:[int(11),memo:主菜品规格ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "main_dish_portions_id")]
        public int MainDishPortionsId
        {
            // Portion of the main dish this link applies to; one main dish can have several rows,
            // one for each portion.
            get;set;
        }		
        /// <summary>
        ///  sub_dish_id:[int(11),memo:关联菜品ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "sub_dish_id")]
        public int SubDishId
        {
            get;set;
        }
        /// <summary>
        ///  sub_dish_portions_id:[int(11),memo:关联菜品规格ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "sub_dish_portions_id")]
        public int SubDishPortionsId
        {
            // Portion of the related dish that is paired with MainDishPortionsId in this row.
            get;set;
        }		
        /// <summary>
        /// status_code:[int(1),memo:状态(0=正常，1=删除)]
        /// </summary>
        [TableMappingAttribute(FieldName = "status_code")]
        public int StatusCode
        {
            // 0 means normal and 1 means deleted, so a removed link is still a row and readers
            // filter on 0.
            get;set;
        }

    }
}
