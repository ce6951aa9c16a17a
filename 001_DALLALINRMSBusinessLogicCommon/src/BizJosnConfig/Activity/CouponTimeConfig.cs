using DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Activity
{
	/// <summary>
	/// Validity settings for a coupon: a date range or a delay and duration, weekly or monthly
	/// cycle days, daily time windows and excluded dates.
	/// </summary>
	public class CouponTimeConfig
	{
		/// <summary>
		/// 有效期类型(枚举)
		/// <see cref="ValidityPeriodType"/>
		/// </summary>
		public ValidityPeriodType ValidityPeriodType { get; set; }

		/// <summary>
		/// 开始时间
		/// </summary>
		public DateTime? BeginDate { get; set; }

		/// <summary>
		/// 结束时间
		/// </summary>
		public DateTime? EndDate { get; set; }

		/// <summary>
		/// 时间区间
		/// </summary>
		public List<DateTime?> RangeTime
		{
			// Always returns two items, begin then end, and either may be null. A new list is
			// built on each read, so adding to it changes nothing.
			get
			{
				var result = new List<DateTime?>();
				result.Add(BeginDate);
				result.Add(EndDate);
				return result;
			}
		}

		/// <summary>
		/// 延迟天
		/// </summary>
		public int DelayDay { get; set; }

		/// <summary>
		/// 生效天
		/// 获取优惠券当天为起始计算天数
		/// </summary>
		public int EffectiveDay { get; set; }

		/// <summary>
		/// 周期类型(枚举)
		/// <see cref="MemCycleType"/>
		/// </summary>
		public MemCycleType Cycle { get; set; }

		/// <summary>
		/// 周天
		/// </summary>
		public List<int> WeekDays { get; set; } = new List<int>();

		/// <summary>
		/// 月天
		/// </summary>
		public List<int> MonthDays { get; set; } = new List<int>();

		/// <summary>
		/// 日期时间段
		/// </summary>
		public List<CouponTimePeriod> TimePeriods { get; set; } = new List<CouponTimePeriod>();



		/// <summary>
		/// 全天
		/// </summary>
		public bool IsAllDay { get; set; }

		/// <summary>
		/// 除外日期
		/// </summary>
		public List<CouponDisableDate> DisableDates { get; set; } = new List<CouponDisableDate>();

		/// <summary>
		/// 是否限制法定节假日（中国特殊）
		/// </summary>
		public bool IsDisableStatutoryHoliday { get; set; }

		/// <summary>
		/// 券日期信息实体类
		/// </summary>
		public class CouponDisableDate
		{
			/// <summary>
			/// 开始日期
			/// </summary>
			public DateTime BeginTime { get; set; }

			/// <summary>
			/// 结束日期
			/// </summary>
			public DateTime EndTime { get; set; }

			/// <summary>
			/// 开始结束日期
			/// </summary>
			public List<DateTime> RangeTime
			{
				// An unset time (DateTime.MinValue) on either end gives an empty list instead of a
				// half range. Times are cut to the date, so the range is compared by whole days.
				get
				{
					var result = new List<DateTime>();
					if (BeginTime > DateTime.MinValue && EndTime > DateTime.MinValue)
					{
						result.Add(BeginTime.Date);
						result.Add(EndTime.Date);
					}
					return result;
				}
			}
		}

		/// <summary>
		/// 券有效期时间段实体类
		/// </summary>
		public class CouponTimePeriod
		{
			/// <summary>
			/// 起始小时
			/// </summary>
			public int BeginHour { get; set; }

			/// <summary>
			/// 起始分钟
			/// </summary>
			public int BeginMinute { get; set; }

			/// <summary>
			/// 结束小时
			/// </summary>
			public int EndHour { get; set; }

			/// <summary>
			/// 结束分钟
			/// </summary>
			public int EndMinute { get; set; }
		}
	}
}
