/*
 * A row object for bi_fixed_price_strategy, extending Model, with FixedPriceStrategyId as the
 * primary key. The detail, organization-map and timespan-map models carry a FixedPriceStrategyId
 * of the same uint type. AuditStatus, AuditTime, AuditorId, ModifiedBy, ModifiedOn and SyncStatus
 * are nullable, so unlike those models a strategy row can hold null in them. The flags IsAllShop
 * and IsEnable are plain ints, and ValidBeginDate and ValidEndDate are non-nullable DateTime
 * values. The nested Properties class supplies property names as strings for code that must name a
 * field.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
using System.Linq.Expressions;

namespace DALLALIN.SCM.Models.DataModel
{
    /// <summary>
    /// 实体类 BiFixedPriceStrategyInfo 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "bi_fixed_price_strategy")]
    public class BiFixedPriceStrategyInfo : Model
    {
        /// <summary>
        /// 功能描述：实体构造函数
        /// </summary>
        public BiFixedPriceStrategyInfo()
        {
            // SyncStatus is an int? here, so without this line a new instance would hold null.
            // Setting 0 gives it the same starting value as the three related models, whose
            // SyncStatus is a non-nullable int.
            SyncStatus = 0;
        }

        #region Model
        /// <summary>
        /// 获取或设置 AuditStatus
        /// </summary>
        [TableMapping(FieldName = "audit_status")]
        public int? AuditStatus { set; get; }
        /// <summary>
        /// 获取或设置 AuditTime
        /// </summary>
        [TableMapping(FieldName = "audit_time")]
        public DateTime? AuditTime { set; get; }
        /// <summary>
        /// 获取或设置 AuditorId
        /// </summary>
        [TableMapping(FieldName = "auditor_id")]
        public uint? AuditorId { set; get; }
        /// <summary>
        /// 获取或设置 CreatedBy
        /// </summary>
        [TableMapping(FieldName = "created_by")]
		public uint CreatedBy { set; get; }
		/// <summary>
		/// 获取或设置 CreatedOn
		/// </summary>
        [TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { set; get; }
		/// <summary>
		/// 获取或设置 CreatedOrg
		/// </summary>
        [TableMapping(FieldName = "created_org")]
		public uint CreatedOrg { set; get; }
        /// <summary>
        /// 获取或设置 Description
        /// </summary>
        [TableMapping(FieldName = "description")]
        public string Description { set; get; }
        /// <summary>
        /// 获取或设置 EnterpriseBrandId
        /// </summary>
        [TableMapping(FieldName = "enterprise_brand_id")]
        public uint EnterpriseBrandId { set; get; }
        /// <summary>
        /// 获取或设置 FixedPriceStrategyId
        /// </summary>
        [TableMapping(FieldName = "fixed_price_strategy_id", PrimaryKey=true)]
        public uint FixedPriceStrategyId { set; get; }
        /// <summary>
        /// 获取或设置 IsAllShop
        /// </summary>
        [TableMapping(FieldName = "is_all_shop")]
        public int IsAllShop { set; get; }
        /// <summary>
        /// 获取或设置 IsEnable
        /// </summary>
        [TableMapping(FieldName = "is_enable")]
        public int IsEnable { set; get; }
        /// <summary>
        /// 获取或设置 ModifiedBy
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public uint? ModifiedBy { set; get; }
        /// <summary>
        /// 获取或设置 ModifiedOn
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime? ModifiedOn { set; get; }
        /// <summary>
        /// 获取或设置 PeriodFilter
        /// </summary>
        [TableMapping(FieldName = "period_filter")]
        public string PeriodFilter { set; get; }
        /// <summary>
        /// 获取或设置 PeriodType
        /// </summary>
        [TableMapping(FieldName = "period_type")]
        public int PeriodType { set; get; }
        /// <summary>
        /// 获取或设置 StatusCode
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public sbyte StatusCode { set; get; }
        /// <summary>
        /// 获取或设置 StrategyName
        /// </summary>
        [TableMapping(FieldName = "strategy_name")]
        public string StrategyName { set; get; }
        /// <summary>
        /// 获取或设置 StrategySerial
        /// </summary>
        [TableMapping(FieldName = "strategy_serial")]
        public string StrategySerial { set; get; }
        /// <summary>
        /// 获取或设置 SyncStatus
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int? SyncStatus { set; get; }
        /// <summary>
        /// 获取或设置 UsePeriod
        /// </summary>
        [TableMapping(FieldName = "use_period")]
        public int UsePeriod { set; get; }
        /// <summary>
        /// 获取或设置 ValidBeginDate
        /// </summary>
        [TableMapping(FieldName = "valid_begin_date")]
        public DateTime ValidBeginDate { set; get; }
		/// <summary>
		/// 获取或设置 ValidEndDate
		/// </summary>
        [TableMapping(FieldName = "valid_end_date")]
		public DateTime ValidEndDate { set; get; }
		#endregion Model
		#region Method
        /// <summary>
        /// 类成员属性映射
        /// </summary>
        public class Properties
        {
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string AuditStatus
            {
                // AuditStatus is an int?, so comparisons or arithmetic on it need HasValue or
                // GetValueOrDefault. A lifted comparison such as AuditStatus == 1 is simply false
                // when it is null.
                get
                {
                    return "AuditStatus";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string AuditTime
            {
                // AuditTime is a DateTime?, unlike ValidBeginDate and ValidEndDate, so a missing
                // value here is null rather than DateTime.MinValue.
                get
                {
                    return "AuditTime";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string AuditorId
            {
                // AuditorId is a uint?, so a null must be handled before it is passed where a uint
                // is expected.
                get
                {
                    return "AuditorId";
                }
            }

            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string CreatedBy
            {
                // CreatedBy is a non-nullable uint, while ModifiedBy is a uint?, so a new row has
                // a creator of 0 but no modifier.
                get
                {
                    return "CreatedBy";
                }
            }

            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string CreatedOn
            {
                get
                {
                    return "CreatedOn";
                }
            }

            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string CreatedOrg
            {
                // It matches CreatedOrg, a non-nullable uint.
                get
                {
                    return "CreatedOrg";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string Description
            {
                // It matches Description, a string that is null until set.
                get
                {
                    return "Description";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string EnterpriseBrandId
            {
                // It matches EnterpriseBrandId, a non-nullable uint that starts at 0.
                get
                {
                    return "EnterpriseBrandId";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string FixedPriceStrategyId
            {
                // It names the primary key. The related models use the same property name for a
                // plain column, so this string fits their Properties entries too.
                get
                {
                    return "FixedPriceStrategyId";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string IsAllShop
            {
                // IsAllShop is an int, not a bool, so any integer can be stored; nothing here
                // restricts it to 0 and 1.
                get
                {
                    return "IsAllShop";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string IsEnable
            {
                // IsEnable is likewise an int with no range check in this class.
                get
                {
                    return "IsEnable";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string ModifiedBy
            {
                // ModifiedBy is a uint? here but a uint in the detail, organization-map and
                // timespan-map models, so assigning it to one of them needs .Value or a default
                // for null.
                get
                {
                    return "ModifiedBy";
                }
            }

            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string ModifiedOn
            {
                // ModifiedOn is a DateTime? here, so an unmodified row can read null instead of
                // DateTime.MinValue.
                get
                {
                    return "ModifiedOn";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string PeriodFilter
            {
                // PeriodFilter is a free string, and this class places no limit on its format.
                // PeriodType and UsePeriod are ints.
                get
                {
                    return "PeriodFilter";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string StatusCode
            {
                // StatusCode is an sbyte (-128 to 127) here, whereas the detail and
                // organization-map models use int.
                get
                {
                    return "StatusCode";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string StrategyName
            {
                get
                {
                    // It matches StrategyName, a string that is null until set.
                    return "StrategyName";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string StrategySerial
            {
                get
                {
                    // It matches StrategySerial, a string that this class does not generate or
                    // check.
                    return "StrategySerial";
                }
            }

            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string SyncStatus
            {
                get
                {
                    // It matches SyncStatus, the nullable int that the constructor sets to 0.
                    return "SyncStatus";
                }
            }

            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string UsePeriod
            {
                get
                {
                    // It matches UsePeriod, a non-nullable int that starts at 0.
                    return "UsePeriod";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string UseTimespan
            {
                get
                {
                    return "UseTimespan";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string ValidBeginDate
            {
                get
                {
                    // ValidBeginDate is a non-nullable DateTime, so an unset value is
                    // DateTime.MinValue.
                    return "ValidBeginDate";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string ValidEndDate
            {
                get
                {
                    // ValidEndDate left unset holds DateTime.MinValue, which is no later than any
                    // ValidBeginDate, so a range check on such a row yields an empty span.
                    return "ValidEndDate";
                }
            }
        }
        #endregion Method
    }
}
