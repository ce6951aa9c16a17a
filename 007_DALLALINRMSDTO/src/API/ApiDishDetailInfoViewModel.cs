using System.Runtime.Serialization;

namespace DALLALIN.RMS.DTO.API
{
	/// <summary>
	/// 菜品详细信息
	/// </summary>
	public class ApiDishDetailInfoViewModel
    {


        /// <summary>
        /// 菜品信息
        /// </summary>
        [DataMember]
        public ApiDishDetailViewModel DishInfo { get; set; }
    }
}
