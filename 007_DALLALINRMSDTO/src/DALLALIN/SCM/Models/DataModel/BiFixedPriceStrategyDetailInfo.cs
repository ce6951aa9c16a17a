/*
 * A row object for bi_fixed_price_strategy_detail, extending Model, with Id as the primary key. It
 * carries FixedPriceStrategyId, DishId and UnitId as uint columns alongside audit fields and an
 * int DataType. The constructor sets only SyncStatus, so every other value starts at its type
 * default until it is loaded or assigned. The nested Properties class returns property names as
 * strings, such as "DishId", for code that must name a field.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
using System.Linq.Expressions;

namespace DALLALIN.SCM.Models.DataModel
{
    /// <summary>
    /// 实体类 BiFixedPriceStrategyDetailInfo 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "bi_fixed_price_strategy_detail")]
    public class BiFixedPriceStrategyDetailInfo : Model
    {
        /// <summary>
        /// 功能描述：实体构造函数
        /// </summary>
        public BiFixedPriceStrategyDetailInfo()
        {
            // SyncStatus is a plain int here, unlike the sbyte on the print-bill model, so 0 is
            // stored directly. StatusCode and DataType are not set and so also start at 0.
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
        [TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { set; get; }
		/// <summary>
		/// 获取或设置 CreatedOrg
		/// </summary>
        [TableMapping(FieldName = "created_org")]
		public uint CreatedOrg { set; get; }
        /// <summary>
        /// 获取或设置 DataType
        /// </summary>
        [TableMapping(FieldName = "data_type")]
        public int DataType { set; get; }
        /// <summary>
        /// 获取或设置 DishId
        /// </summary>
        [TableMapping(FieldName = "dish_id")]
        public uint DishId { set; get; }
        /// <summary>
        /// 获取或设置 FixedPriceStrategyId
        /// </summary>
        [TableMapping(FieldName = "fixed_price_strategy_id")]
        public uint FixedPriceStrategyId { set; get; }
		/// <summary>
		/// 获取或设置 定价策略详情表id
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
        public int StatusCode { set; get; }
        /// <summary>
        /// 获取或设置 SyncStatus
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { set; get; }
        /// <summary>
        /// 获取或设置 UnitId
        /// </summary>
        [TableMapping(FieldName = "unit_id")]
        public uint UnitId { set; get; }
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
                // The string is the property name, not the column name created_by from its
                // TableMapping.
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
                // It matches CreatedOn, a non-nullable DateTime that holds DateTime.MinValue until
                // set.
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
                // It matches CreatedOrg, a uint like the other id columns of this model.
                get
                {
                    return "CreatedOrg";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string DishId
            {
                // DishId is a uint, so it cannot hold a negative id. A value above int.MaxValue
                // (2147483647) would overflow if cast to int, which with default unchecked
                // arithmetic gives a negative number.
                get
                {
                    return "DishId";
                }
            }
            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string FixedPriceStrategyId
            {
                // It has the same name as the primary key of BiFixedPriceStrategyInfo, so this
                // string equals that model's Properties entry.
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
                // It names the primary key, the only property here flagged with PrimaryKey = true.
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
                // ModifiedBy is a non-nullable uint here but uint? on BiFixedPriceStrategyInfo, so
                // copying from that model needs a choice for null.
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
                // ModifiedOn is a non-nullable DateTime here, so an unset value is
                // DateTime.MinValue, not null.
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
                // StatusCode is an int here but an sbyte on BiFixedPriceStrategyInfo, so copying a
                // value from this row to that one needs an explicit narrowing cast.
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
                // It matches SyncStatus, the only field the constructor sets.
                get
                {
                    return "SyncStatus";
                }
            }

            /// <summary>
            /// 类成员属性映射
            /// </summary>
            public static string UnitId
            {
                // It matches UnitId, a uint that starts at 0 until set, like DishId.
                get
                {
                    return "UnitId";
                }
            }

        }
        #endregion Method
    }
}
