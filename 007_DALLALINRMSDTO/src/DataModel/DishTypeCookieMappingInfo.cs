/*
 * Maps a dish_type_cookie_mapping row that pairs a dish type id with a dish cookie id and a
 * status.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
	///<summary>
	///DishTypeCookieMappingInfo
	///</summary>
	[TableMapping(TableName = "dish_type_cookie_mapping")]
	[Serializable]
	public class DishTypeCookieMappingInfo : Model
	{
        /// <summary>
        /// No property here is marked PrimaryKey, so this mapping declares no key column.
        /// </summary>
        [TableMapping(FieldName = "dish_type_id")]
        public int DishTypeId { get; set; }
        [TableMapping(FieldName = "dish_cookie_id")]
        public int DishCookieId { get; set; }
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
	}
}
