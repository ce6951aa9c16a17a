/*
 * Represents one row of bi_payment_account_table_map. It links a payment account to a dining table
 * and floor setting, together with the scene and use type it applies to. The jhf aes key, merchant
 * code and private key columns are stored as plain strings alongside organization, audit and sync
 * columns. The ApplicableScene codes add up as flags: 1 dine-in, 2 take-away and 4 delivery. So 5
 * means dine-in plus delivery and 7 all three, and one scene can be tested with a bitwise AND, for
 * example (ApplicableScene & 4) != 0.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 支付账户桌台适用表
	/// </summary>
	[Serializable()]
	[TableMapping(TableName = "bi_payment_account_table_map")]
	public class PaymentAccountTableMapInfo : Model
	{
		/// <summary>
		/// Empty constructor; Id, PaymentAccountId and PaymentPatternId start at 0 until assigned.
		/// </summary>
		public PaymentAccountTableMapInfo ()
		{
		}
		
		/// <summary>
		/// 适用场景：1堂食,2外带,3堂食+外带,4外卖,5堂食+外卖,6外带+外卖,7堂食+外带+外卖
		/// </summary>
		[TableMapping(FieldName = "applicable_scene")]
		public int ApplicableScene { get; set; }
		
		/// <summary>
		/// 所属机构
		/// </summary>
		[TableMapping(FieldName = "belonged_org")]
		public int BelongedOrg { get; set; }
		
		/// <summary>
		/// created_by has no summary; it is an int like modified_by.
		/// </summary>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy { get; set; }
		
		/// <summary>
		/// Unassigned, created_on stays DateTime.MinValue.
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }
		
		/// <summary>
		/// created_org is an int, the same type as BelongedOrg.
		/// </summary>
		[TableMapping(FieldName = "created_org")]
		public int CreatedOrg { get; set; }
		
		/// <summary>
		/// DiningTableId and FloorSettingId are ints, while Id and PaymentAccountId are long.
		/// </summary>
		[TableMapping(FieldName = "dining_table_id")]
		public int DiningTableId { get; set; }
		
		[TableMapping(FieldName = "floor_setting_id")]
		public int FloorSettingId { get; set; }
		
		/// <summary>
		/// Id is a long primary key declared in the middle of the class; the PrimaryKey flag, not
		/// its position, is what marks it.
		/// </summary>
		[TableMapping(FieldName = "id", PrimaryKey = true)]
		public long Id { get; set; }
		
		/// <summary>
		/// 首付通aesKey
		/// </summary>
		[TableMapping(FieldName = "jhf_aes_key")]
		public string JhfAesKey { get; set; }
		
		/// <summary>
		/// 首付通商户号
		/// </summary>
		[TableMapping(FieldName = "jhf_merchant_code")]
		public string JhfMerchantCode { get; set; }
		
		/// <summary>
		/// 首付通私钥
		/// </summary>
		[TableMapping(FieldName = "jhf_private_key")]
		public string JhfPrivateKey { get; set; }
		
		/// <summary>
		/// modified_by and modified_on have no summary and are only changed when a caller sets
		/// them.
		/// </summary>
		[TableMapping(FieldName = "modified_by")]
		public int ModifiedBy { get; set; }
		
		[TableMapping(FieldName = "modified_on")]
		public DateTime ModifiedOn { get; set; }
		
		/// <summary>
		/// 支付账户ID
		/// </summary>
		[TableMapping(FieldName = "payment_account_id")]
		public long PaymentAccountId { get; set; }
		
		/// <summary>
		/// 支付账户类型：0微信，1支付宝，2首付通,3银盛,4闪惠,5平安,6 newPay,7POSTO-FisrtPay ,8 POSTO-O2OPay, 9 VPOS-POSONE,10 POSTO-PUZHONGPAY
		/// </summary>
		[TableMapping(FieldName = "payment_pattern_id")]
		public int PaymentPatternId { get; set; }
		
		/// <summary>
		/// StatusCode has no documented values in this class.
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }
		
		/// <summary>
		/// 同步状态:0未同步,1正在同步,2已同步
		/// </summary>
		[TableMapping(FieldName = "sync_status")]
		public int SyncStatus { get; set; }
		
		/// <summary>
		/// 使用类型：1正常扫码收钱，2预点单
		/// </summary>
		[TableMapping(FieldName = "use_type")]
		public int UseType { get; set; }
		
	}
}
