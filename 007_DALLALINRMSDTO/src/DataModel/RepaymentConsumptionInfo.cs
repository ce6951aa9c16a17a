/*
 * Holds one record of a reversed checkout as a plain data row. The TableMapping attribute on the
 * class ties it to the repayment_consumption table, and each property's attribute names its
 * column, with RepaymentConsumptionId the only one flagged as primary key. Every member is an
 * auto-property, so the class checks no amount or id itself. The constant RMS_MAIN_TABLE repeats
 * the table name written in the class attribute, so renaming the table means changing both
 * strings.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
  

namespace DALLALIN.RMS.DTO.DataModel
{	
	/// <summary>
    /// 反结账消费明细
	/// </summary>
	[Serializable]
	[TableMapping(TableName = "repayment_consumption")]
	public class RepaymentConsumptionInfo : Model
	{
		/// <summary>
		/// 本地库表名
		/// </summary>
		public const string RMS_MAIN_TABLE = "repayment_consumption";
		
	
		/// <summary>
		///反结账消费ID
		/// </summary>
		[TableMapping(FieldName = "repayment_consumption_id", PrimaryKey = true)]
        public Int64 RepaymentConsumptionId
		{
			// Int64 rather than Int32, as is ConsumptionId, so these ids keep a 64-bit range;
			// narrowing either to int can overflow.
			get;
			set;
		}	
		
			
		/// <summary>
		///账单ID
		/// </summary>
		[TableMapping(FieldName = "consumption_id")]
        public Int64 ConsumptionId
		{
			// Holds only the id of the bill being reopened, not the bill itself, so the bill has
			// to be loaded separately.
			get;
			set;
		}	
		
			
		/// <summary>
		///反结账授权人
		/// </summary>
		[TableMapping(FieldName = "repayment_authorizer")]
        public Int32 RepaymentAuthorizer
		{
			// Authorizer and operator are separate Int32 columns, so one reversal can record who
			// approved it apart from who carried it out.
			get;
			set;
		}	
		
			
		/// <summary>
		///反结帐原因ID
		/// </summary>
		[TableMapping(FieldName = "repayment_reason_id")]
        public Int32 RepaymentReasonId
		{
			get;
			set;
		}	
		
			
		/// <summary>
		///反结账操作人
		/// </summary>
		[TableMapping(FieldName = "repayment_operator")]
        public Int32 RepaymentOperator
		{
			get;
			set;
		}	
		
		/// <summary>
		///操作时间
		/// </summary>
		[TableMapping(FieldName = "Operation_time")]
		public DateTime OperationTime
		{
			// This column is spelled Operation_time with an upper-case first letter, as is
			// Consumption_amount below, unlike the other columns; any edit to these strings must
			// still match the column names exactly.
			get;
			set;
		}

		/// <summary>
		///消费金额
		/// </summary>
        [TableMapping(FieldName = "Consumption_amount")]
        public decimal ConsumptionAmount
        {
            // All money fields here are decimal, which keeps cent values exact when they are added
            // or compared.
            get;
            set;
        }

        /// <summary>
        /// 应收金额
        /// </summary>
        [TableMapping(FieldName = "need_pay_amount")]
        public decimal NeedPayAmount
        {
            get;
            set;
        }
        
        /// <summary>
        /// 低消
        /// </summary>
        [TableMapping(FieldName = "minimum_charge")]
        public decimal MinimumCharge
        {
            get;
            set;
        }

        /// <summary>
        /// 补足低消来源
        /// </summary>
        [TableMapping(FieldName = "source_fill_minimum_charge")]
        public decimal SourceFillMinimumCharge
        {
            get;
            set;
        }

		/// <summary>
		///补足低消
		/// </summary>
		[TableMapping(FieldName = "fill_minimum_charge")]
		public decimal FillMinimumCharge
		{
			get;
			set;
		}

        /// <summary>
        /// 服务费来源
        /// </summary>
        [TableMapping(FieldName = "source_service_fee")]
        public decimal SourceServiceFee
        {
            get;
            set;
        }

        /// <summary>
        /// 服务费
        /// </summary>
        [TableMapping(FieldName = "service_fee")]
        public decimal ServiceFee
        {
            get;
            set;
        }
        

		/// <summary>
		///手工切角金额
		/// </summary>
		[TableMapping(FieldName = "manual_cut_money")]
		public decimal ManualCutMoney
		{
			get;
			set;
		}

		/// <summary>
		///菜价折后
		/// </summary>
		[TableMapping(FieldName = "dish_sale_amount")]
		public decimal DishSaleAmount
		{
			get;
			set;
		}

		/// <summary>
		///未折扣菜价
		/// </summary>
		[TableMapping(FieldName = "dish_org_sale_amount")]
		public decimal DishOrgSaleAmount
		{
			get;
			set;
		}


		/// <summary>
		///赠送金额
		/// </summary>
		[TableMapping(FieldName = "present_amount")]
		public decimal PresentAmount
		{
			get;
			set;
		}

		/// <summary>
		///优惠金额
		/// </summary>
		[TableMapping(FieldName = "special_preferential_amount")]
		public decimal SpecialPreferentialAmount
		{
			get;
			set;
		}

		/// <summary>
		///会员优惠
		/// </summary>
		[TableMapping(FieldName = "member_preferential_amount")]		
		public decimal MemberPreferentialAmount
		{
			get;
			set;
		}

		/// <summary>
		///优惠总金额
		/// </summary>
		[TableMapping(FieldName = "preferential_amount")]
		public decimal PreferentialAmount
		{
			get;
			set;
		}

		/// <summary>
		///人次
		/// </summary>
		[TableMapping(FieldName = "people_num")]
		public Int32 PeopleNum
		{
			get;
			set;
		}

		/// <summary>
		///单数
		/// </summary>
		[TableMapping(FieldName = "order_num")]
		public Int32 OrderNum
		{
			// A whole count held as Int32, not an order number string.
			get;
			set;
		}

		/// <summary>
		///其他优惠
		/// </summary>
		[TableMapping(FieldName = "other_preferential_amount")]
		public decimal OtherPreferentialAmount
		{
			get;
			set;
		}

		/// <summary>
		///当前应收金额
		/// </summary>
		[TableMapping(FieldName = "current_need_pay_amount")]
		public decimal CurrentNeedPayAmount
		{
			get;
			set;
		}

	}	
}
