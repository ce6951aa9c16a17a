/*
 * Maps one row of bm_time_charge_offer, the header of a timed-charge offer, to a data object
 * through TableMapping attributes, with TimeChargeOfferId as primary key. Detail rows in
 * bm_time_charge_offer_details refer back to it through the same time_charge_offer_id column name.
 * Pricing settings such as the minimum time, the first period and the price cap are stored only as
 * columns, and nothing in this class applies them. As in the details class, the nested class _
 * repeats the status_code column name, which has to match the FieldName on StatusCode.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 计时收费项目
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "bm_time_charge_offer")]
    public class TimeChargeOfferInfo : Model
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
        /// 计时收费项目ID
        /// </summary>
        [TableMapping(FieldName = "time_charge_offer_id", PrimaryKey = true)]
        public int TimeChargeOfferId
        {
            get;
            set;
        }
        /// <summary>
        /// 编号
        /// </summary>
        [TableMapping(FieldName = "serial_number")]
        public string SerialNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 计时项目名称
        /// </summary>
        [TableMapping(FieldName = "offer_name")]
        public string OfferName
        {
            get;
            set;
        }

        /// <summary>
        /// 计时类型
        /// </summary>
        [TableMapping(FieldName = "time_charge_type")]
        public int TimeChargeType
        {
            get;
            set;
        }

        /// <summary>
        /// 最长计时价
        /// </summary>
        [TableMapping(FieldName = "limit_max_amount")]
        public decimal LimitMaxAmount
        {
            // LimitMaxAmount is decimal money, while LimitMinTime and TimeMinuteUnit below are
            // whole ints. No range is enforced on them, so zero or negative values are stored as
            // given.
            get;
            set;
        }

        /// <summary>
        /// 起计时间
        /// </summary>
        [TableMapping(FieldName = "limit_min_time")]
        public int LimitMinTime
        {
            get;
            set;
        }

        /// <summary>
        /// 计时单位
        /// </summary>
        [TableMapping(FieldName = "time_minute_unit")]
        public int TimeMinuteUnit
        {
            get;
            set;
        }

        /// <summary>
        /// 首段
        /// </summary>
        [TableMapping(FieldName = "enable_first_time")]
        public int EnableFirstTime
        {
            // Like EnableServiceCharge, this flag is an int column rather than a bool, so callers
            // compare it with numbers.
            get;
            set;
        }
        /// <summary>
        /// 首分钟
        /// </summary>
        [TableMapping(FieldName = "first_time_minute")]
        public int FirstTimeMinute
        {
            get;
            set;
        }

        /// <summary>
        /// 首分钟金额
        /// </summary>
        [TableMapping(FieldName = "first_time_amount")]
        public decimal FirstTimeAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 首分钟是否不单独计价
        /// </summary>
        [TableMapping(FieldName = "first_time_not_charge_alone")]
        public SByte FirstTimeNotChargeAlone
        {
            // SByte is a signed 8-bit value from -128 to 127, unlike the int flags beside it, so
            // assigning an int to it needs an explicit cast.
            get;
            set;
        }
        /// <summary>
        /// 启用服务费
        /// </summary>
        [TableMapping(FieldName = "enable_service_charge")]
        public int EnableServiceCharge
        {
            get;
            set;
        }

        /// <summary>
        /// 服务费设置
        /// </summary>
        [TableMapping(FieldName = "service_charge_setting")]
        public string ServiceChargeSetting
        {
            // ServiceChargeSetting and PackageSetting are kept as raw strings, and this class
            // never parses them, so their format depends entirely on the code that writes them.
            get;
            set;
        }

        /// <summary>
        /// 包价设置 
        /// </summary>
        [TableMapping(FieldName = "package_setting")]
        public string PackageSetting
        {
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
            // CreatedOrg, CreatedBy and ModifiedBy are int ids and the matching times are
            // DateTime. This class fills in none of them; each one stays at its default until set.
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
            get;
            set;
        }


        /// <summary>
        /// 初始化实体类
        /// </summary>
        public TimeChargeOfferInfo()
        {
        }
    }
}
