using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 会员优惠券策略表
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "mem_coupon_strategy")]
    public class MemCouponStrategyInfo : Model
    {
        /// <summary>
        /// 优惠券策略ID
        /// </summary>
        [TableMapping(FieldName = "coupon_strategy_id", PrimaryKey = true)]
        public int CouponStrategyId { get; set; }

        /// <summary>
        /// 流水号
        /// </summary>		
        [TableMapping(FieldName = "serial_number")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// 优惠券名称
        /// </summary>		
        [TableMapping(FieldName = "coupon_strategy_name")]
        public String CouponStrategyName { get; set; }

        /// <summary>
        /// 企业品牌
        /// </summary>
        [TableMapping(FieldName = "enterprise_brand_id")]
        public int EnterpriseBrandId { get; set; }

        /// <summary>
        /// 优惠券描述
        /// </summary>	
        [TableMapping(FieldName = "description")]
        public String Description { get; set; }

        /// <summary>
        /// 优惠券类型（1：抵用券/2：折扣券）
        /// </summary>	
        [TableMapping(FieldName = "coupon_type")]
        public int CouponType { get; set; }

        /// <summary>
        /// 生效开始日期
        /// </summary>	
        [TableMapping(FieldName = "valid_begin_date")]
        public DateTime ValidBeginDate { get; set; }

        /// <summary>
        /// 生效截止日期
        /// </summary>	
        [TableMapping(FieldName = "valid_end_date")]
        public DateTime ValidEndDate { get; set; }

        /// <summary>
        /// 有效开始时间
        /// </summary>	
        [TableMapping(FieldName = "valid_begin_time")]
        public String ValidBeginTime { get; set; }

        /// <summary>
        /// 有效结束时间
        /// </summary>	
        [TableMapping(FieldName = "valid_end_time")]
        public String ValidEndTime { get; set; }

        /// <summary>
        /// 限支付方式（0-不限；1-限）
        /// </summary>		
        [TableMapping(FieldName = "is_limit_payway")]
        public int IsLimitPayway { get; set; }

        /// <summary>
        /// 叠加Y-会员折扣0-不叠加
        /// </summary>		
        [TableMapping(FieldName = "is_double_discount")]
        public int IsDoubleDiscount { get; set; }

        /// <summary>
        /// 适用会员（1:全部会员2：指定会员类型）
        /// </summary>		
        [TableMapping(FieldName = "apply_member_type")]
        public int ApplyMemberType { get; set; }

        /// <summary>
        /// 折扣类型（1：按折扣2：按单价）
        /// </summary>	
        [TableMapping(FieldName = "discount_type")]
        public int DiscountType { get; set; }

        /// <summary>
        /// 指定折扣
        /// </summary>	
        [TableMapping(FieldName = "assign_discount")]
        public decimal AssignDiscount { get; set; }

        /// <summary>
        /// 优惠方式（1:整单
        /// </summary>	
        [TableMapping(FieldName = "coupon_detail_type")]
        public int CouponDetailType { get; set; }

        /// <summary>
        /// 是否所有上线卡类型Y-是，N-否
        /// </summary>		
        [TableMapping(FieldName = "is_all_cardtype")]
        public int IsAllCardtype { get; set; }

        /// <summary>
        /// 是否所有台位类型(1、所有2、指定台位类型)
        /// </summary>		
        [TableMapping(FieldName = "is_all_dining_table_type")]
        public int IsAllDiningTableType { get; set; }

        /// <summary>
        /// 是否全部上线门店(0-否，1-是）
        /// </summary>		
        [TableMapping(FieldName = "is_all_organization")]
        public int IsAllOrganization { get; set; }

        /// <summary>
        /// 审核人
        /// </summary>		
        [TableMapping(FieldName = "auditor_id")]
        public int AuditorId { get; set; }

        /// <summary>
        /// 节假日（0否 1是）
        /// </summary>
        [TableMapping(FieldName = "is_holidays")]
        public int IsHolidays { get; set; }

        /// <summary>
        /// 审核状态（0-未审核；1-审核通过；2-反审核）
        /// </summary>		
        [TableMapping(FieldName = "audit_status")]
        public int AuditStatus { get; set; }

        /// <summary>
        /// 审核时间
        /// </summary>		
        [TableMapping(FieldName = "audit_time")]
        public DateTime AuditTime { get; set; }

        /// <summary>
        /// 创建人部门ID
        /// </summary>
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>		
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// 有效时间类型(0：指定时间；1：不限时间)
        /// </summary>		
        [TableMapping(FieldName = "valid_time_type")]
        public int ValidTimeType { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>		
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 状态（1-可用；0-禁用）
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 同步状态{0：未同步；1：已同步}
        /// </summary>	
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
    }
}
