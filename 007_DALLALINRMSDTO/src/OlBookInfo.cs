using System;

using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO
{
	/// <summary>
	/// ol_book表的实体类
	/// </summary>
	[Serializable()]
    [TableMapping(TableName = "ol_book")]
	public class OlBookInfo:Model
	{
		#region Model

        /// <summary>
		/// 微信端预订联系信息ID
        /// BookId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="book_id",PrimaryKey=true)]
        public int BookId{get;set;}

        /// <summary>
		/// 微信端订单记录ID
        /// OlOrderId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="ol_order_id")]
        public int OlOrderId{get;set;}

        /// <summary>
		/// 订单状态
        /// OrderStatus(int,3,0)
        ///</summary>
        [TableMapping(FieldName="order_status")]
        public int OrderStatus{get;set;}

        /// <summary>
		/// 预计到店时间
        /// ExpectedArrivalTime(DateTime,19,0)
        ///</summary>
        [TableMapping(FieldName="expected_arrival_time")]
        public DateTime ExpectedArrivalTime{get;set;}

        /// <summary>
		/// 保留餐位时间
        /// HoldTime(DateTime,19,0)
        ///</summary>
        [TableMapping(FieldName="hold_time")]
        public DateTime HoldTime{get;set;}

        /// <summary>
		/// 营业时段ID
        /// BusinessTimespanId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="business_timespan_id")]
        public int BusinessTimespanId{get;set;}

        /// <summary>
		/// 定金(门店预定规则最低定金需求)
        /// Deposit(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="deposit")]
        public decimal Deposit{get;set;}

        /// <summary>
		/// 退款金额(精确到分,单位元) 
        /// RefundAmount(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="refund_amount")]
        public decimal RefundAmount{get;set;}

        /// <summary>
		/// 已确认顾客到店
        /// ConfirmedComing(int,3,0)
        ///</summary>
        [TableMapping(FieldName="confirmed_coming")]
        public int ConfirmedComing{get;set;}

        /// <summary>
		/// 推广营销员工
        /// SalesmanId(int,10,0)
        ///</summary>
        [TableMapping(FieldName="salesman_id")]
        public int SalesmanId{get;set;}

        /// <summary>
		/// 取消时间
        /// CancelTime(DateTime,19,0)
        ///</summary>
        [TableMapping(FieldName="cancel_time")]
        public DateTime CancelTime{get;set;}

        /// <summary>
		/// 取消原因
        /// CancelReasonId(int,10,0)
        ///</summary>
        [TableMapping(FieldName="cancel_reason_id")]
        public int CancelReasonId{get;set;}

        /// <summary>
		/// 取消类型：0门店，1顾客，2平台
        /// CancelType(int,3,0)
        ///</summary>
        [TableMapping(FieldName="cancel_type")]
        public int CancelType{get;set;}

        /// <summary>
		/// 取消备注说明
        /// CancelRemark(string)
        ///</summary>
        [TableMapping(FieldName="cancel_remark")]
        public string CancelRemark{get;set;}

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
		
		#endregion
	}
}
