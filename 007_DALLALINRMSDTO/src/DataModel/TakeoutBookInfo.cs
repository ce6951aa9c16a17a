/*
 * Represents one scheduled takeout order in takeout_book. A row holds the third-party order id and
 * order JSON, the booking time and the time set for early printing. It records whether printing
 * has happened and when, plus the linked RMS order id and audit and sync columns. PrintStatus is 0
 * before printing and 1 after, and RealPrintTime holds the moment printing actually ran.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 预约
	/// </summary>
	[Serializable()]
	[TableMapping(TableName = "takeout_book")]
	public class TakeoutBookInfo : Model
	{
		/// <summary>
		/// Empty constructor; PrintStatus starts at 0, the not-printed value, and the three
		/// DateTime columns start at DateTime.MinValue.
		/// </summary>
		public TakeoutBookInfo ()
		{
		}
		
		/// <summary>
		/// TakeoutBookId is the long primary key.
		/// </summary>
		[TableMapping(FieldName = "takeout_book_id", PrimaryKey = true)]
		public long TakeoutBookId { get; set; }
		
		/// <summary>
		/// 外卖类型：100平台外卖，其他为第三方外卖
		/// </summary>
		[TableMapping(FieldName = "third_takeout_type")]
		public int ThirdTakeoutType { get; set; }
		
		/// <summary>
		/// ThirdOrderId is a string; with ThirdTakeoutType, 100 means a platform order and any
		/// other value a third-party one, so ThirdTakeoutType != 100 picks the third-party case.
		/// </summary>
		[TableMapping(FieldName = "third_order_id")]
		public string ThirdOrderId { get; set; }
		
		/// <summary>
		/// 预约时间
		/// </summary>
		[TableMapping(FieldName = "book_time")]
		public DateTime BookTime { get; set; }
		
		/// <summary>
		/// 提前打单时间
		/// </summary>
		[TableMapping(FieldName = "early_print_time")]
		public DateTime EarlyPrintTime { get; set; }
		
		/// <summary>
		/// 状态：0未打印，1已打印
		/// </summary>
		[TableMapping(FieldName = "print_status")]
		public int PrintStatus { get; set; }
		
		/// <summary>
		/// 实际提前打单时间
		/// </summary>
		[TableMapping(FieldName = "real_print_time")]
		public DateTime RealPrintTime { get; set; }
		
		/// <summary>
		/// rms_order_id
		/// </summary>
		[TableMapping(FieldName = "rms_order_id")]
		public long RmsOrderId { get; set; }
		
		/// <summary>
		/// 第三方外卖订单详情json
		/// </summary>
		[TableMapping(FieldName = "thid_order_json")]
		public string ThidOrderJson { get; set; }
		
		/// <summary>
		/// created_by has no summary and is an int, like modified_by.
		/// </summary>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy { get; set; }
		
		/// <summary>
		/// Unassigned, created_on stays DateTime.MinValue, as does modified_on.
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }
		
		[TableMapping(FieldName = "modified_by")]
		public int ModifiedBy { get; set; }
		
		/// <summary>
		/// modified_on is not updated by the class; the code that changes a row has to set it.
		/// </summary>
		[TableMapping(FieldName = "modified_on")]
		public DateTime ModifiedOn { get; set; }
		
		/// <summary>
		/// 状态
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }
		
		/// <summary>
		/// 同步状态
		/// </summary>
		[TableMapping(FieldName = "sync_status")]
		public int SyncStatus { get; set; }
		
	}
}
