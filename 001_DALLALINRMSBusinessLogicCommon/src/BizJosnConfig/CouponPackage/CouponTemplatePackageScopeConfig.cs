using DALLALIN.RMS.BusinessLogicCommon.Enums;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.CouponPackage
{
	/// <summary>
	/// Who can buy a coupon package and where: members, shops, card types and channels. The shop
	/// lists matter when IsAllShop is false.
	/// </summary>
	public class CouponTemplatePackageScopeConfig
	{
		/// <summary>
		/// 是否全部会员
		/// </summary>
		public bool IsAllMember { get; set; }

		/// <summary>
		/// 是否所有门店可用
		/// </summary>
		public bool IsAllShop { get; set; }

		/// <summary>
		/// 消费门店
		/// </summary>
		public List<long> OrgIds { get; set; } = new List<long>();

		/// <summary>
		/// 不可消费门店
		/// </summary>
		public List<long> ExcludeOrgIds { get; set; } = new List<long>();

		/// <summary>
		/// 可参与的会员卡类型
		/// </summary>
		public List<long> CardTypeIds { get; set; } = new List<long>();

		/// <summary>
		/// 可用渠道
		/// </summary>
		public List<ChannelType> Channels { get; set; } = new List<ChannelType>();
	}
}
