using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.DTO.DataModel
{
/// <summary>
/// One shift or day settlement run, keyed by SettlementLogId. Status 101 means settled, 102 means
/// the settlement was reversed, and 103 means closed out. SyncStatus is an sbyte holding 1 to 5, so
/// a column that only fits a small signed integer is enough. UserName is an int despite its name,
/// so it holds a number rather than text, and Cashiers and Ip are the only free-text fields.
/// </summary>
[Serializable]
[TableMapping(TableName = "settlement_log")]
 public class SettlementLogInfo : Model
{
     /// <summary>
     /// 本地库表名
     /// </summary>
     public const string RMS_MAIN_TABLE = "settlement_log";

		///<Comment>
		///结账序号
		///</Comment>
		[TableMapping(FieldName = "settlement_log_id", PrimaryKey = true)]
		public long SettlementLogId { get; set; }
		///<Comment>
		///结账类型，参照枚举类SystemConst.SettlementType
		///</Comment>
		[TableMapping(FieldName = "settlement_type")]
		public int SettlementType { get; set; }
		///<Comment>
		///开始结账时间
		///</Comment>
		[TableMapping(FieldName = "begin_settle_time")]
		public DateTime BeginSettleTime { get; set; }
		///<Comment>
		///结账时间
		///</Comment>
		[TableMapping(FieldName = "settlement_time")]
		public DateTime SettlementTime { get; set; }
		///<Comment>
		///操作用户姓名
		///</Comment>
		[TableMapping(FieldName = "user_name")]
		public int UserName { get; set; }
		///<Comment>
		///收银员
		///</Comment>
		[TableMapping(FieldName = "cashiers")]
		public string Cashiers { get; set; }
		///<Comment>
		///操作人IP
		///</Comment>
		[TableMapping(FieldName = "ip")]
		public string Ip { get; set; }
		///<Comment>
		///预估金额
		///</Comment>
		[TableMapping(FieldName = "estimated_amount")]
		public decimal EstimatedAmount { get; set; }
		///<Comment>
		///开台笔数
		///</Comment>
		[TableMapping(FieldName = "total_size")]
		public int TotalSize { get; set; }
		///<Comment>
		///总金额
		///</Comment>
		[TableMapping(FieldName = "total_money")]
		public decimal TotalMoney { get; set; }
		///<Comment>
		///营业日期
		///</Comment>
		[TableMapping(FieldName = "business_date")]
		public DateTime BusinessDate { get; set; }
		///<Comment>
		///创建人
		///</Comment>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy { get; set; }
		///<Comment>
		///创建人终端
		///</Comment>
		[TableMapping(FieldName = "terminal_id")]
		public int TerminalId { get; set; }
		///<Comment>
		///创建时间
		///</Comment>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }
		///<Comment>
		///状态码：101=已结账；102=已反结账；103=已结算
		///</Comment>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }
		///<Comment>
		///同步状态：1:待同步  2：待更新 3已同步 4同步后需要更新  5同步后需要重新初始化数据
		///</Comment>
		[TableMapping(FieldName = "sync_status")]
		public sbyte SyncStatus { get; set; }

}
}
