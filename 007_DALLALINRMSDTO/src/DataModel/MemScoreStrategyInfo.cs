using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 会员消费积分策略策略表
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "mem_score_strategy")]
    public class MemScoreStrategyInfo : Model
    {
        /// <summary>
        /// 赠送积分策略ID
        /// </summary>
        [TableMapping(FieldName = "score_strategy_id", PrimaryKey = true)]
        public int ScoreStrategyId { get; set; }

        /// <summary>
        /// 流水号
        /// </summary>		
        [TableMapping(FieldName = "serial_number")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// 积分策略名称
        /// </summary>		
        [TableMapping(FieldName = "score_strategy_name")]
        public String ScoreStrategyName { get; set; }

        /// <summary>
        /// 企业品牌
        /// </summary>
        [TableMapping(FieldName = "enterprise_brand_id")]
        public int EnterpriseBrandId { get; set; }

        /// <summary>
        /// 积分策略描述
        /// </summary>	
        [TableMapping(FieldName = "description")]
        public String Description { get; set; }

        /// <summary>
        /// 积分赠送机制( 1-按消费次数 2-按消费金额）
        /// </summary>	
        [TableMapping(FieldName = "score_get_way")]
        public int ScoreGetWay { get; set; }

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
        /// 积分累积方式（1-分配累积;2-共享累积）
        /// </summary>	
        [TableMapping(FieldName = "score_way")]
        public int ScoreWay { get; set; }

        /// <summary>
        /// 是否菜品赠送（1-是；0-否）
        /// </summary>	
        [TableMapping(FieldName = "is_score_dish")]
        public int IsScoreDish { get; set; }

        /// <summary>
        /// 赠送方式（1-按最小金额；2-按最大金额）
        /// </summary>	
        [TableMapping(FieldName = "score_detail_type")]
        public int ScoreDetailType { get; set; }

        /// <summary>
        /// 适用会员（1:全部会员2：共享储值3：指定记录）
        /// </summary>		
        [TableMapping(FieldName = "apply_member_type")]
        public int ApplyMemberType { get; set; }

        /// <summary>
        /// 限支付方式（0-不限；1-指定）
        /// </summary>		
        [TableMapping(FieldName = "is_limit_payway")]
        public int IsLimitPayway { get; set; }

        /// <summary>
        /// 排除赠送金额（1-是；0-否）
        /// </summary>		
        [TableMapping(FieldName = "is_exclude_member_give_money")]
        public int IsExcludeMemberGiveMoney { get; set; }

        /// <summary>
        /// 排除特价品（1-是；0-否）
        /// </summary>		
        [TableMapping(FieldName = "is_exclude_specialdish")]
        public int IsExcludeSpecialdish { get; set; }

        /// <summary>
        /// 排除临时菜（1-是；0-否）
        /// </summary>		
        [TableMapping(FieldName = "is_exclude_tempdish")]
        public int IsExcludeTempdish { get; set; }

        /// <summary>
        /// 是否启用生日赠送积分策略（1-是；0-否）
        /// </summary>		
        [TableMapping(FieldName = "is_enable_birthday")]
        public int IsEnableBirthday { get; set; }

        /// <summary>
        /// 按会员生日前后范围（天）
        /// </summary>		
        [TableMapping(FieldName = "birthday_range")]
        public int BirthdayRange { get; set; }

        /// <summary>
        /// 生日赠送倍数
        /// </summary>		
        [TableMapping(FieldName = "birthday_multiple")]
        public int BirthdayMultiple { get; set; }

        /// <summary>
        /// 是否所有上线卡类型Y-是，N-否
        /// </summary>		
        [TableMapping(FieldName = "is_all_cardtype")]
        public int IsAllCardtype { get; set; }

        /// <summary>
        /// 审核人
        /// </summary>		
        [TableMapping(FieldName = "auditor_id")]
        public int AuditorId { get; set; }

        /// <summary>
        /// 审核状态（0-未审核；1-审核通过；2-反审核）
        /// </summary>		
        [TableMapping(FieldName = "audit_status")]
        public int AuditStatus { get; set; }

        /// <summary>
        /// 是否全部上线门店(0-否，1-是）
        /// </summary>		
        [TableMapping(FieldName = "is_all_organization")]
        public int IsAllOrganization { get; set; }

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
