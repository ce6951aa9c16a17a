/*
 * Maps one row of the dish_portions_mapping table onto a serializable Model, tying a dish id to a
 * portion id with that pairing's prices, VIP prices, estimated cost, default flag, sort position
 * and status. Each property is bound to its column by a TableMapping attribute.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
	///<summary>
	///DishPortionsMappingInfo
	///</summary>
	[TableMapping(TableName = "dish_portions_mapping")]
	[Serializable]
	public class DishPortionsMappingInfo : Model
	{
	    /// <summary>
	    /// All three id properties carry PrimaryKey = true, so the mapping declares a composite key
	    /// of dish_portions_mapping_id, dish_id and dish_portions_id.
	    /// </summary>
	    [TableMapping(FieldName = "dish_portions_mapping_id", PrimaryKey = true)]
        public int DishPortionsMappingId { get; set; }
        [TableMapping(FieldName = "dish_id", PrimaryKey = true)]
        public int DishId { get; set; }
        [TableMapping(FieldName = "dish_portions_id", PrimaryKey = true)]
        public int DishPortionsId { get; set; }
        [TableMapping(FieldName = "price_multiple")]
        public decimal PriceMultiple { get; set; }
        [TableMapping(FieldName = "price")]
        public decimal Price { get; set; }
        [TableMapping(FieldName = "price_pattern")]
        public int PricePattern { get; set; }
        /// <summary>
        /// IsDefault and HasFormula are ints, not bools, so callers test them by numeric value.
        /// </summary>
        [TableMapping(FieldName = "is_default")]
        public int IsDefault { get; set; }
        [TableMapping(FieldName = "sort_index")]
        public decimal SortIndex { get; set; }
        [TableMapping(FieldName = "has_formula")]
        public int HasFormula { get; set; }
        [TableMapping(FieldName = "vip_price")]
        public decimal VipPrice { get; set; }
        [TableMapping(FieldName = "vip_price1")]
        public decimal VipPrice1 { get; set; }
        [TableMapping(FieldName = "vip_price2")]
        public decimal VipPrice2 { get; set; }
        [TableMapping(FieldName = "price1")]
        public decimal Price1 { get; set; }
        [TableMapping(FieldName = "price2")]
        public decimal Price2 { get; set; }
        [TableMapping(FieldName = "estimated_cost")]
        public decimal EstimatedCost { get; set; }
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
	}
}
