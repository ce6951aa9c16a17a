namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.DeductionCoupon
{
	/// <summary>
	/// 抵扣券基础数据配置
	/// </summary>
	public class DeductionCouponBasicConfig
	{
		/// <summary>
		/// 券面值
		/// </summary>
		public decimal FaceValue { get; set; }

		/// <summary>
		/// 券成本
		/// </summary>
		public decimal CouponCost { get; set; }

		/// <summary>
		/// 手续费
		/// </summary>
		public decimal ServiceCharge { get; set; }

		/// <summary>
		/// 打标发票
		/// </summary>
		public bool IsMarkInvoice { get; set; }

		/// <summary>
		/// 允许赠送（不可赠送时，积分）
		/// </summary>
		public bool IsGiftConsumeScore { get; set; }

		/// <summary>
		/// 是否打开钱箱
		/// </summary>
		public bool IsOpenMoneyBox { get; set; }

		/// <summary>
		/// 消费门店数量（方便前端取，总体消费模式消费门店数量）
		/// </summary>
		public int EnabledOrgCount { get; set; }

		/// <summary>
		/// 生效门店数量（方便前端取，门店授权数量）
		/// </summary>
		public int ApplyOrgCount { get; set; }
	}
}
