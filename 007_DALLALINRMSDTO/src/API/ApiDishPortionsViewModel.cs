using System.Runtime.Serialization;

namespace DALLALIN.RMS.DTO.API
{
	/// <summary>
	/// 菜份量类型
	/// </summary>
	public class ApiDishPortionsViewModel
    {
		/// <summary>
		/// 份量类型
		/// </summary>
		[DataMember]
		public string PortionsName { get; set; }

		/// <summary>
		/// 价格
		/// </summary>
		[DataMember]
		public decimal Price { get; set; }

		/// <summary>
		/// 是否默认
		/// </summary>
		[DataMember]
		public int IsDefault { get; set; }

		/// <summary>
		/// 份量ID
		/// </summary>
		[DataMember]
		public int PortionsId { get; set; }
		/// <summary>
		/// 价格方式
		/// </summary>
		[DataMember]
		public int PriceType { get; set; }
		/// <summary>
		/// 份量最终价格
		/// </summary>
		[DataMember]
		public decimal LastPrice { get; set; }
		/// <summary>
		/// 排序码
		/// </summary>
		[DataMember]
		public int SortIndex { get; set; }

	}
}
