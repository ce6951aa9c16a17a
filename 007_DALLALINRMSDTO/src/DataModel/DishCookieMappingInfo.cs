/*
 * Maps one row of dish_cookie_mapping, linking one dish id to one cookie id, so a dish with
 * several such rows has several cookie options.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// Every key here is an int rather than a long. StatusCode marks whether the row counts, so
    /// readers of this table should filter on it.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "dish_cookie_mapping")]
    public class DishCookieMappingInfo : Model
    {
        /// <summary>
        /// 菜品口味多选的主键Id
        /// </summary>
        [TableMapping(FieldName = "dish_cookie_mapping_id", PrimaryKey = true)]
        public int DishCookieMappingId { get; set; }

        /// <summary>
        /// 菜品Id
        /// </summary>
        [TableMapping(FieldName = "dish_id")]
        public int DishId { get; set; }

        /// <summary>
        /// 口味Id
        /// </summary>
        [TableMapping(FieldName = "dish_cookie_id")]
        public int DishCookieId { get; set; }

        /// <summary>
        /// 判断数据是否有效，1为有效
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
