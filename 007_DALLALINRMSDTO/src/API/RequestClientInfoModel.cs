using System;

namespace DALLALIN.RMS.DTO.API
{
	/// <summary>
	/// 请求客户端信息
	/// </summary>
	[Serializable]
	public class RequestClientInfoModel
	{
		/// <summary>
		///请求接口签名
		/// </summary>
		public string AppSign { get; set; }

		/// <summary>
		/// 版本号
		/// </summary>
		public string AppVersion{get;set;}

		/// <summary>
		/// 设备类型
		/// </summary>
		public string DeviceType { get; set; }

		/// <summary>
		/// 设备号
		/// </summary>
		public string DeviceId { get; set; }

		/// <summary>
		///客户度端IP。默认可以不用传入
		/// </summary>
		public string ClientIP { get; set; }
	}
}
