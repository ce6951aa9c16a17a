/*
 * Maps one row of the settlement_estimated_pay table onto a serializable Model subclass. Each
 * property's TableMapping attribute names the column it is read from and written to, and
 * settlement_estimated_pay_id is flagged as the primary key.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.DTO.DataModel
{
/// <summary>
/// SettlementLogId shares its column name and long type with the primary key of SettlementLogInfo.
/// </summary>
[Serializable]
[TableMapping(TableName = "settlement_estimated_pay")]
 public class SettlementEstimatedPayInfo : Model
{
		///<Comment>
		///主键编号
		///</Comment>
		[TableMapping(FieldName = "settlement_estimated_pay_id", PrimaryKey = true)]
		public long SettlementEstimatedPayId { get; set; }
		///<Comment>
		///结账序号
		///</Comment>
		[TableMapping(FieldName = "settlement_log_id")]
		public long SettlementLogId { get; set; }
		///<Comment>
		///交易类型
		///</Comment>
		[TableMapping(FieldName = "payment_type_id")]
		public int PaymentTypeId { get; set; }
		///<Comment>
		///进账金额
		///</Comment>
		[TableMapping(FieldName = "payment_money")]
		public decimal PaymentMoney { get; set; }
		///<Comment>
		///状态
		///</Comment>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }

}
}
