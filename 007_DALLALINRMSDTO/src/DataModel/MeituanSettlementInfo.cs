/*
 * Holds one settlement record from ol_meituan_settlement, whose column names are camelCase and
 * match the property names apart from the first letter. Money fields are decimal, so amounts keep
 * exact base-10 fractions.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 美团结算表
	/// </summary>
	[Serializable()]
	[TableMapping(TableName = "ol_meituan_settlement")]
	public class MeituanSettlementInfo : Model
	{
		/// <summary>
		/// Empty constructor; every decimal amount starts at 0 until set.
		/// </summary>
		public MeituanSettlementInfo ()
		{
		}
		
		/// <summary>
		/// No member in this class is flagged PrimaryKey; OrderId is a string column.
		/// </summary>
		[TableMapping(FieldName = "orderId")]
		public string OrderId { get; set; }
		
		/// <summary>
		/// The column name is spelled commisionAmount and the property follows it; the attribute
		/// value is what names the column.
		/// </summary>
		[TableMapping(FieldName = "commisionAmount")]
		public decimal CommisionAmount { get; set; }
		
		[TableMapping(FieldName = "foodAmount")]
		public decimal FoodAmount { get; set; }
		
		[TableMapping(FieldName = "offlineOrderSkPayAmount")]
		public decimal OfflineOrderSkPayAmount { get; set; }
		
		[TableMapping(FieldName = "payType")]
		public int PayType { get; set; }
		
		[TableMapping(FieldName = "settleAmount")]
		public decimal SettleAmount { get; set; }
		
		[TableMapping(FieldName = "shippingAmount")]
		public decimal ShippingAmount { get; set; }
		
		[TableMapping(FieldName = "shippingType")]
		public int ShippingType { get; set; }
		
		[TableMapping(FieldName = "totalActivityAmount")]
		public decimal TotalActivityAmount { get; set; }
		
		[TableMapping(FieldName = "userPayAmount")]
		public decimal UserPayAmount { get; set; }
		
	}
}
