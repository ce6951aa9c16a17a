/*
 * Holds the back-office business settings used at login and while ordering. It makes sure a
 * current business date exists, reads dining-config key values into a DiningConfigInfo with
 * fallbacks, and tests dates against the current business date. The date is read through
 * DicDataCanUpBiz and written through a DiningConfigCanUpKeyValueCollect. After writing a new date
 * at login, InitBusinessData removes the entry under DiningConfigCanUpBizCacheKey.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 后台业务设置 业务
    /// </summary>
    public class BusinessSettingBiz : BaseBiz
    {
        /// <summary>
        /// Singleton built on first use of Instance, with the same double check under a lock on
        /// obj.
        /// </summary>
        private static BusinessSettingBiz _instance;

        public const string DiningConfigCanUpBizCacheKey = "DiningConfigCanUpBizCacheKey";

        public static BusinessSettingBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new BusinessSettingBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        private BusinessSettingBiz() { }

        /// <summary>
        /// 当前实例对象锁
        /// </summary>
        private static readonly object obj = new object();

        /// <summary>
        /// 在登录之初，初始化一些默认值 供流传
        /// </summary>
        public void InitBusinessData()
        {
            var businessSetting = new DiningConfigCanUpKeyValueCollect();
            // A missing or unparsable value becomes Consts.NullDateTime; that date and
            // DateTime.MinValue both count as no date, and then today's date is written in
            // yyyy-MM-dd form.
            var curDate = TryConvertUtil.ToDateTime(businessSetting["current_business_date"], Consts.NullDateTime);
            if (curDate.Date == Consts.NullDateTime.Date || curDate.Date == DateTime.MinValue.Date)
            {
                businessSetting["current_business_date"] = RMSDateTime.Now.Date.ToString("yyyy-MM-dd");

                // The cache entry is removed only when a new date was written; an existing date
                // leaves the cache untouched.
                RemoveCache(DiningConfigCanUpBizCacheKey);///清理缓存
            }
        }
         
         
        /// <summary>
        /// 获取点餐设置
        /// </summary>
        /// <returns></returns>
        public DiningConfigInfo GetDiningConfig()
        {
            var config = new DiningConfigInfo();
            var keyValues = new DiningConfigKeyValueCollect();
            // Missing or non-integer values fall back: -1 for both cut-change settings, 1 for
            // automatic table clearing, 0 for the other flags.
            config.CutChangeRule = TryConvertUtil.ToInt(keyValues["cut_change_rule"], -1);
            config.CutChangeRuleType = TryConvertUtil.ToInt(keyValues["cut_change_rule_type"], -1);
            config.IsAutoClearTable = TryConvertUtil.ToInt(keyValues["is_auto_clear_table"], 1);
            config.IsAutoCutChange = TryConvertUtil.ToInt(keyValues["is_auto_cut_change"], 0);
            config.IsFeeInMinCharge = TryConvertUtil.ToInt(keyValues["is_fee_in_min_charge"], 0);
            config.IsMarkServingDish = TryConvertUtil.ToInt(keyValues["is_mark_serving_dish"], 0);
            // These three settings are copied as raw strings, with no parsing or default.
            config.SettlementBeginTime = keyValues["settlement_begin_time"];
            config.SettlementEndTime = keyValues["settlement_end_time"];
            config.OftenDiscount = keyValues["often_discount"];
            // Only the exact string "1" turns this on; any other value gives false.
            config.CookingNotUseCanRateDiscount = (keyValues["CookingNotUseCanRateDiscount"]=="1");//是否启用
            return config;
        }

        /// <summary>
        /// 比较当前业务日
        /// </summary>
        /// <param name="bizDate"></param>
        /// <returns></returns>
        public static bool IsCurBizDate(DateTime bizDate)
        {
            // DateTime.MinValue and DateTime.MaxValue always count as the current date; otherwise
            // only the date part is compared, so any time of day on the business date matches.
            return bizDate==DateTime.MinValue || bizDate==DateTime.MaxValue || bizDate.Date == Instance.CurrentBusinessDate;
        }

        /// <summary>
        /// 当前业务日期
        /// </summary>
        public DateTime CurrentBusinessDate
        {
            // Reads the date through DicDataCanUpBiz, while the setter writes through a new
            // DiningConfigCanUpKeyValueCollect.
            get { return DicDataCanUpBiz.Instance.GetCurrentBusinessDate(); }
            set
            {
                var val = new DiningConfigCanUpKeyValueCollect();
                // Only the date part is stored, as yyyy-MM-dd, so any time of day in the value is
                // dropped.
                val["current_business_date"] = value.Date.ToString("yyyy-MM-dd");

            }
        }
    }
}
