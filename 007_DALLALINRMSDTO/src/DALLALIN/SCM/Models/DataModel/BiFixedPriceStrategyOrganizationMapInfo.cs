/*
 * A row object for bi_fixed_price_strategy_organization_map that pairs a uint FixedPriceStrategyId
 * with a uint OrganizationId under its own uint Id primary key. The constructor sets only
 * SyncStatus, and every other field starts at its type default. OrganizationId is therefore 0
 * until it is assigned, and the doc comment on that field gives 0 a brand-level meaning, so a row
 * saved without setting it takes that meaning. The nested Properties class returns the property
 * names as strings.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
using System.Linq.Expressions;

namespace DALLALIN.SCM.Models.DataModel
{
    /// <summary>
    /// 实体类 BiFixedPriceStrategyOrganizationMapInfo 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "bi_fixed_price_strategy_organization_map")]
    public class BiFixedPriceStrategyOrganizationMapInfo : Model
    {
        /// <summary>
        /// 功能描述：实体构造函数
        /// </summary>
        public BiFixedPriceStrategyOrganizationMapInfo()
        {
            // SyncStatus is a non-nullable int here, so it would be 0 even without this line; the
            // assignment makes the starting value explicit.
            SyncStatus = 0;
        }

        #region Model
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
        /// 获取或设置 FixedPriceStrategyId
        /// </summary>
        [TableMapping(FieldName = "fixed_price_strategy_id")]
        public uint FixedPriceStrategyId { set; get; }
		/// <summary>
		/// 获取或设置 定价策略适用门店表id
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
		/// 获取或设置 门店id，若为0，则为品牌级
		/// </summary>
        [TableMapping(FieldName = "organization_id")]
		public uint OrganizationId { set; get; }
        /// <summary>
		/// 获取或设置 StatusCode
		/// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { set; get; }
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
                // It matches CreatedOn, a DateTime that holds DateTime.MinValue until set.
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
            public static string FixedPriceStrategyId
            {
                // It has the same name as the primary key of BiFixedPriceStrategyInfo, where that
                // property is also a uint, so values copy between them without a cast.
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
                // It names the primary key of this map, which is separate from both
                // FixedPriceStrategyId and OrganizationId.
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
                // ModifiedBy is a plain uint here, unlike the uint? on the strategy model.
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
            public static string OrganizationId
            {
                // It matches OrganizationId, whose default of 0 carries the brand-level meaning
                // described on that property.
                get
                {
                    return "OrganizationId";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string StatusCode
            {
                // StatusCode is an int here, so a value from the sbyte StatusCode of the strategy
                // or timespan models widens into it implicitly.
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
