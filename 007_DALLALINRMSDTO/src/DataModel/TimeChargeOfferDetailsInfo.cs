/*
 * Maps one row of bm_time_charge_offer_details, a time band of a timed-charge offer, to a data
 * object through TableMapping attributes on the class and on each property. TimeChargeOfferId uses
 * the same column name as the primary key of TimeChargeOfferInfo, and that shared column ties a
 * detail row to its offer. The nested class _ gives the status_code column name as a constant, so
 * queries need not spell the literal. That constant must stay equal to the FieldName on
 * StatusCode.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 计时收费项目明细 
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "bm_time_charge_offer_details")]
    public class TimeChargeOfferDetailsInfo : Model
    {
        /// <summary>
        /// 列名
        /// </summary>
        public static class _
        {
            /// <summary>
            /// 状态列名
            /// </summary>
            public const string StatusCode = "status_code";
        }

        /// <summary>
        /// 计时收费项目明细ID
        /// </summary>
        [TableMapping(FieldName = "time_charge_offer_details_id", PrimaryKey = true)]
        public int TimeChargeOfferDetailsId
        {
            get;
            set;
        }

        /// <summary>
        /// 计时收费项目ID
        /// </summary>
        [TableMapping(FieldName = "time_charge_offer_id")]
        public int TimeChargeOfferId
        {
            get;
            set;
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        [TableMapping(FieldName = "begin_time")]
        public DateTime BeginTime
        {
            // BeginTime and EndTime are full DateTime values. TimeMinutes is stored in its own
            // column as whole minutes and is not computed from them, so nothing in this class
            // keeps the three consistent.
            get;
            set;
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        [TableMapping(FieldName = "end_time")]
        public DateTime EndTime
        {
            get;
            set;
        }

        /// <summary>
        /// 时间（分钟）
        /// </summary>
        [TableMapping(FieldName = "time_minutes")]
        public int TimeMinutes
        {
            get;
            set;
        }
        /// <summary>
        /// 金额
        /// </summary>
        [TableMapping(FieldName = "amount")]
        public decimal Amount
        {
            get;
            set;
        }

        /// <summary>
        /// 折
        /// </summary>
        [TableMapping(FieldName = "discount")]
        public int Discount
        {
            // Discount is an int while Amount is decimal, so this column cannot hold a discount
            // with a fractional part.
            get;
            set;
        }

        /// <summary>
        /// 排序码
        /// </summary>
        [TableMapping(FieldName = "sort_index")]
        public decimal SortIndex
        {
            // SortIndex is decimal here, unlike the Int32 sort_index in DicDataCanUpInfo, so the
            // ordering may use fractional values.
            get;
            set;
        }

        /// <summary>
        /// 创建机构
        /// </summary>
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg
        {
            get;
            set;
        }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy
        {
            get;
            set;
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn
        {
            get;
            set;
        }

        /// <summary>
        /// 修改人
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy
        {
            get;
            set;
        }

        /// <summary>
        /// 修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn
        {
            get;
            set;
        }

        /// <summary>
        /// 状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode
        {
            get;
            set;
        }

       
        /// <summary>
        /// 同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus
        {
            // SyncStatus is int in this class, whereas DicDataCanUpInfo maps the same column name
            // to SByte.
            get;
            set;
        }

        /// <summary>
        /// 初始化实体类
        /// </summary>
        public TimeChargeOfferDetailsInfo()
        {
        }
    }
}
