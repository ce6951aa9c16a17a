using System;

using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO
{
	/// <summary>
	/// ol_book_deposit表的实体类
	/// </summary>
	[Serializable()]
    [TableMapping(TableName = "ol_book_deposit")]
	public class OlBookDepositInfo:Model
	{
		#region Model

        /// <summary>
		/// 预订定金记录ID
        /// BookDepositId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="book_deposit_id",PrimaryKey=true)]
        public int BookDepositId{get;set;}

        /// <summary>
		/// 微信端订单记录ID
        /// OlOrderId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="ol_order_id")]
        public int OlOrderId{get;set;}

        /// <summary>
		/// 收款方式
        /// PaymentPatternId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="payment_pattern_id")]
        public int PaymentPatternId{get;set;}

        /// <summary>
		/// 金额
        /// PaymentMoney(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="payment_money")]
        public decimal PaymentMoney{get;set;}

        /// <summary>
		/// 是否为退款
        /// IsRefund(int,3,0)
        ///</summary>
        [TableMapping(FieldName="is_refund")]
        public int IsRefund{get;set;}

        /// <summary>
		/// 收款营业日
        /// BusinessDate(DateTime,19,0)
        ///</summary>
        [TableMapping(FieldName="business_date")]
        public DateTime BusinessDate{get;set;}

        /// <summary>
		/// 结账日志ID
        /// SettlementLogId(long,20,0)
        ///</summary>
        [TableMapping(FieldName="settlement_log_id")]
        public long SettlementLogId{get;set;}

        /// <summary>
		/// 收款的终端设备
        /// TerminalId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="terminal_id")]
        public int TerminalId{get;set;}

        /// <summary>
		/// 创建的组织
        /// CreatedOrg(int,10,0)
        ///</summary>
        [TableMapping(FieldName="created_org")]
        public int CreatedOrg{get;set;}

        /// <summary>
		/// 创建人
        /// CreatedBy(int,10,0)
        ///</summary>
        [TableMapping(FieldName="created_by")]
        public int CreatedBy{get;set;}

        /// <summary>
		/// 创建时间
        /// CreatedOn(DateTime,19,0)
        ///</summary>
        [TableMapping(FieldName="created_on")]
        public DateTime CreatedOn{get;set;}

        /// <summary>
		/// 更新人
        /// ModifiedBy(int,10,0)
        ///</summary>
        [TableMapping(FieldName="modified_by")]
        public int ModifiedBy{get;set;}

        /// <summary>
		/// 更新时间
        /// ModifiedOn(DateTime,19,0)
        ///</summary>
        [TableMapping(FieldName="modified_on")]
        public DateTime ModifiedOn{get;set;}

        /// <summary>
		/// 数据状态
        /// StatusCode(int,3,0)
        ///</summary>
        [TableMapping(FieldName="status_code")]
        public int StatusCode{get;set;}

        /// <summary>
		/// 同步状态
        /// SyncStatus(int,3,0)
        ///</summary>
        [TableMapping(FieldName="sync_status")]
        public int SyncStatus{get;set;}

        /// <summary>
		/// 实际收入
        /// ActualIncome(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="actual_income")]
        public decimal ActualIncome{get;set;}
		
		#endregion
	}
}
