/*
 * Defines a container and its two row types: promotion activities, and map rows that link an
 * activity to card levels and data items. The container keeps the activities in Masters and the
 * links in Maps. Map rows carry ActivityId but hold no reference to a master object. A reader must
 * match them by that value. The master row keeps each configuration section as a serialized
 * string, so this code never parses one, and both lists stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    public class SyncMemPromoActivityVModel
    {
        /// <summary>
        /// Masters and Maps have no initializer; a caller must null-check before iterating.
        /// </summary>
        public List<SyncMemPromoActivityDataModel> Masters { get; set; }
        public List<SyncMemPromoActivityMapsDataModel> Maps { get; set; }
    }

    /// <summary>
    /// Carries one activity with its identity, brand and card links, category and type codes,
    /// texts, status, date range, serialized configuration sections and audit fields.
    /// </summary>
    public class SyncMemPromoActivityDataModel
    {
        /// <summary>
        /// Id and ActivityId are separate values; map rows refer to ActivityId, not Id.
        /// </summary>
        public long Id { get; set; }
        public long ActivityId { get; set; }
        public long EquitiesCardId { get; set; }
        public long OrgId { get; set; }
        public long BrandId { get; set; }
        public int ActivityCategory { get; set; }
        public int ActivityType { get; set; }
        public string ActivityName { get; set; }
        public string ActivitySerial { get; set; }
        public string ActivityTitle { get; set; }
        public string ActivityShowTag { get; set; }
        public long ActivityGroupId { get; set; }
        public string ActivityRemark { get; set; }
        /// <summary>
        /// 活动描述(富文本)
        /// </summary>
        public string ActivityDescription { get; set; }
        /// <summary>
        /// ActivityStatus, ActivityCategory and ActivityType are plain ints; no allowed set of
        /// codes is defined in this class.
        /// </summary>
        public int ActivityStatus { get; set; }
        /// <summary>
        /// BeginDate and EndDate are not checked against each other, so EndDate may be earlier than
        /// BeginDate.
        /// </summary>
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 发布-基本设置(BasicConfig)节点数据序列化;
        /// 收市-基本设置(BasicConfig)节点数据序列化
        /// </summary>
        public string BasicConfig { get; set; }
        /// <summary>
        /// 发布-时间段设置(TimeConfig)节点数据序列化;
        /// 收市-时间段设置(TimeConfig)节点数据序列化
        /// </summary>
        public string TimeConfig { get; set; }
        /// <summary>
        /// 发布-使用门店(ScopeConfig)节点数据序列化;
        /// 收市-使用门店(ScopeConfig)节点数据序列化
        /// </summary>
        public string ScopeConfig { get; set; }
        /// <summary>
        /// 发布-使用渠道(ShareConfig)节点数据序列化;
        /// 收市-使用渠道(ShareConfig)节点数据序列化
        /// </summary>
        public string ShareConfig { get; set; }
        /// <summary>
        /// 发布-主题装修(ThemeDecorationConfig)节点数据序列化;
        /// 收市-主题装修(ThemeDecorationConfig)节点数据序列化
        /// </summary>
        public string ThemeDecorationConfig { get; set; }
        /// <summary>
        /// 发布-奖励设置(RewardConfig)节点数据序列化;
        /// 收市-奖励优惠(RewardConfig)节点数据序列化
        /// </summary>
        public string RewardConfig { get; set; }
        /// <summary>
        /// 发布-其它设置(OtherConfig)节点数据序列化;
        /// 收市-活动选项(OptionsConfig)节点数据序列化
        /// </summary>
        public string OtherConfig { get; set; }
        /// <summary>
        /// 发布.高级设置(AdvancedConfig)节点数据序列化;
        /// 收市.高级设置(AdvancedConfig)节点数据序列化
        /// </summary>
        public string AdvancedConfig { get; set; }
        /// <summary>
        /// CreatedSource is an int with no defined values here.
        /// </summary>
        public int CreatedSource { get; set; }
        public long CreatedOrg { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int StatusCode { get; set; }
        public DateTime TimeStamp { get; set; }
    }

    /// <summary>
    /// Carries one link from an activity to a card level and a data item, with per-link JSON
    /// settings.
    /// </summary>
    public class SyncMemPromoActivityMapsDataModel
    {
        /// <summary>
        /// MapId identifies the link row itself, separately from ActivityId.
        /// </summary>
        public long MapId { get; set; }
        public long ActivityId { get; set; }
        public long CardLevelId { get; set; }
        /// <summary>
        /// 数据类型:1.菜品大类ID;2.菜品-Id;3.加料组-Id;
        /// </summary>
        public int DataType { get; set; }
        /// <summary>
        /// DataId has no meaning on its own: the same number can name a different kind of record
        /// depending on DataType, so the two must always be read together.
        /// </summary>
        public long DataId { get; set; }
        /// <summary>
        /// SpecId is 0 when unset, which a reader cannot tell apart from an explicit 0.
        /// </summary>
        public long SpecId { get; set; }
        /// <summary>
        /// 配置详情
        /// </summary>
        public string ConfigJson { get; set; }
    }
}
