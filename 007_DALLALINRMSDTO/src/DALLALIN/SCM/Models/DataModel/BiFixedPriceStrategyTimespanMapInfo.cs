/*
 * A row object for bi_fixed_price_strategy_timespan_map. It holds BeginTime and EndTime as
 * TimeSpan values, together with a uint FixedPriceStrategyId and its own uint Id primary key. The
 * constructor sets only SyncStatus. Nothing here checks that BeginTime precedes EndTime or that
 * either stays within a day, so a span such as 22:00 to 02:00 is stored as given, with EndTime
 * smaller than BeginTime, and reading code decides how to treat it. The nested Properties class
 * returns the property names as strings.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
using System.Linq.Expressions;

namespace DALLALIN.SCM.Models.DataModel
{
    /// <summary>
    /// 实体类 BiFixedPriceStrategyTimespanMapInfo 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "bi_fixed_price_strategy_timespan_map")]
    public class BiFixedPriceStrategyTimespanMapInfo : Model
    {
        /// <summary>
        /// 功能描述：实体构造函数
        /// </summary>
        public BiFixedPriceStrategyTimespanMapInfo()
        {
            // As in the organization map, SyncStatus is a non-nullable int, so 0 is also its
            // default and this line only makes it explicit.
            SyncStatus = 0;
        }

        #region Model
		/// <summary>
		/// 获取或设置 BeginTime
		/// </summary>
        [TableMapping(FieldName = "begin_time")]
		public TimeSpan BeginTime { set; get; }
		/// <summary>
		/// 获取或设置 CreatedBy
		/// </summary>
        [TableMapping(FieldName = "created_by")]
		public uint CreatedBy { set; get; }
		/// <summary>
		/// 获取或设置 CreatedOn
		/// </summary>
        [TableMapping(FieldName = "created_on" )]
		public DateTime CreatedOn { set; get; }
		/// <summary>
		/// 获取或设置 CreatedOrg
		/// </summary>
        [TableMapping(FieldName = "created_org")]
		public uint CreatedOrg { set; get; }
		/// <summary>
		/// 获取或设置 EndTime
		/// </summary>
        [TableMapping(FieldName = "end_time")]
		public TimeSpan EndTime { set; get; }
        /// <summary>
        /// 获取或设置 FixedPriceStrategyId
        /// </summary>
        [TableMapping(FieldName = "fixed_price_strategy_id")]
        public uint FixedPriceStrategyId { set; get; }
		/// <summary>
		/// 获取或设置 适用门店适用时段明细Id，用于修改、删除检索
		/// </summary>
        [TableMapping(FieldName = "id", PrimaryKey=true)]
		public uint Id { set; get; }
		/// <summary>
		/// 获取或设置 ModifiedBy
		/// </summary>
        [TableMapping(FieldName = "modified_by")]
		public uint ModifiedBy { set; get; }
		/// <summary>
		/// 获取或设置 ModifiedOn
		/// </summary>
        [TableMapping(FieldName = "modified_on")]
		public DateTime ModifiedOn { set; get; }
        /// <summary>
		/// 获取或设置 StatusCode
		/// </summary>
        [TableMapping(FieldName = "status_code")]
        public sbyte StatusCode { set; get; }
        /// <summary>
        /// 获取或设置 SyncStatus
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { set; get; }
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
            public static string BeginTime
            {
                // It matches BeginTime, a TimeSpan that also accepts values of a day or more, such
                // as 1.02:00:00, or negative values; this class does not limit them.
                get
                {
                    return "BeginTime";
                }
            }

            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string CreatedBy
            {
                // The string is the property name, not the column created_by.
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
                // It matches CreatedOn, which holds DateTime.MinValue until set.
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
                // It matches CreatedOrg, a uint.
                get
                {
                    return "CreatedOrg";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string EndTime
            {
                // It matches EndTime. Both EndTime and BeginTime default to TimeSpan.Zero, so an
                // unset row describes a zero-length span at 00:00.
                get
                {
                    return "EndTime";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string FixedPriceStrategyId
            {
                // It matches FixedPriceStrategyId, a uint of the same type as the strategy model's
                // primary key.
                get
                {
                    return "FixedPriceStrategyId";
                }
            }

            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string Id
            {
                // It names the uint primary key, the only property here flagged with PrimaryKey =
                // true.
                get
                {
                    return "Id";
                }
            }

            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string ModifiedBy
            {
                // It matches ModifiedBy, a plain uint here.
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
                // It matches ModifiedOn, a non-nullable DateTime.
                get
                {
                    return "ModifiedOn";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string StatusCode
            {
                // StatusCode is an sbyte here, as on the strategy model, so a value from the int
                // StatusCode of the detail or organization-map models needs an explicit cast.
                get
                {
                    return "StatusCode";
                }
            }

            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string SyncStatus
            {
                get
                {
                    // It matches SyncStatus, the only field the constructor sets.
                    return "SyncStatus";
                }
            }

        }
        #endregion Method
    }
}
