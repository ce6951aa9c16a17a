namespace DALLALIN.RMS.DTO.API
{
	/// <summary>
	/// 图片
	/// </summary>
	public class ApiBackgroundImageViewModel
    {
        /// <summary>
		/// 图片
		/// </summary>
		public string BackgroundImage { get; set; }

	}
}
