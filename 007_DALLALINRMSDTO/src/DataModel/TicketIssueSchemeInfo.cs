using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.DTO.DataModel
{
/// <summary>
/// A rule that issues vouchers of TicketId, IssueNum per qualifying bill, when the bill amount
/// falls between MinMoney and MaxMoney, the payment method is in the "|"-separated
/// PaymentPatternList, and the date is between BeginDate and EndDate. For example, min 100 and max
/// 200 with IssueNum 1 gives one voucher for a 150 bill. SortIndex orders competing schemes. Issued
/// vouchers record this id in issue_scheme_id. StatusCode is 1 for live and 101 for deleted.
/// </summary>
[Serializable]
[TableMapping(TableName = "ticket_issue_scheme")]
 public class TicketIssueSchemeInfo : Model
{
		///<Comment>
		///方案编号
		///</Comment>
		[TableMapping(FieldName = "issue_scheme_id", PrimaryKey = true)]
		public int IssueSchemeId { get; set; }
		///<Comment>
		///开始日期
		///</Comment>
		[TableMapping(FieldName = "begin_date")]
		public DateTime BeginDate { get; set; }
		///<Comment>
		///结束日期
		///</Comment>
		[TableMapping(FieldName = "end_date")]
		public DateTime EndDate { get; set; }
		///<Comment>
		///代金券编号 关联代金券表编号
		///</Comment>
		[TableMapping(FieldName = "ticket_id")]
		public int TicketId { get; set; }
		///<Comment>
		///最小金额
		///</Comment>
		[TableMapping(FieldName = "min_money")]
		public decimal MinMoney { get; set; }
		///<Comment>
		///最大金额
		///</Comment>
		[TableMapping(FieldName = "max_money")]
		public decimal MaxMoney { get; set; }
		///<Comment>
		///发行数量
		///</Comment>
		[TableMapping(FieldName = "issue_num")]
		public int IssueNum { get; set; }
		///<Comment>
		///支付方式 多个以｜分隔
		///</Comment>
		[TableMapping(FieldName = "payment_pattern_list")]
		public string PaymentPatternList { get; set; }
		///<Comment>
		///代金券发行批次
		///</Comment>
		[TableMapping(FieldName = "ticket_create_batch_id")]
		public int TicketCreateBatchId { get; set; }
		///<Comment>
		///排序
		///</Comment>
		[TableMapping(FieldName = "sort_index")]
		public decimal SortIndex { get; set; }
		///<Comment>
		///创建人编号
		///</Comment>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy { get; set; }
		///<Comment>
		///创建时间
		///</Comment>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }
		///<Comment>
		///修改人编号
		///</Comment>
		[TableMapping(FieldName = "modified_by")]
		public int ModifiedBy { get; set; }
		///<Comment>
		///修改时间
		///</Comment>
		[TableMapping(FieldName = "modified_on")]
		public DateTime ModifiedOn { get; set; }
		///<Comment>
		///状态码:1为新增，修改，101为删除
		///</Comment>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }

}
}
